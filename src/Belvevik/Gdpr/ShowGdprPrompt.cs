namespace Belvevik.Gdpr
{
	using System.Collections;
	using Belvevik.Gdpr.UI;
	using UnityEngine;
	using UnityEngine.EventSystems;

	/// <summary>
	/// Attach this component to anywhere relevant which should trigger the GDPR prompt.
	/// </summary>
	public class ShowGdprPrompt : MonoBehaviour, IPointerClickHandler
	{
		public enum PromptTrigger
		{
			OnStart,
			OnClick
		}

		public PromptTrigger Trigger = PromptTrigger.OnStart;

		private IEnumerator Start()
		{
			if (Trigger != PromptTrigger.OnStart)
			{
				yield break;
			}

			// Taken before waiting, so the prompt shows no earlier than about 1s after level load.
			// Starting at 0.3s leaves 0.7s to wait after Gdpr initializes. Starting after 1s adds
			// no wait.
			float startTime = Time.timeSinceLevelLoad;
			yield return new WaitUntil(() => Gdpr.IsInitialized);

			// It might not be big enough a delay, so we add an extra safety of 1s
			float delayRemaining = 1 - startTime;
			if (delayRemaining > 0)
			{
				yield return new WaitForSeconds(delayRemaining);
			}

			// On start the popup appears only if required. A click always shows it, and both
			// ignore the result.
			GdprConsentPopupWindow.ShowIfRequired(_ => { });
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (this.Trigger != PromptTrigger.OnClick)
			{
				return;
			}

			GdprConsentPopupWindow.Show(_ => { });
		}
	}
}
