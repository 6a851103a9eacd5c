namespace Belvevik.Gdpr.UI
{
	using System;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Opens the game's consent screen; the answer goes to Gdpr and to the callback.
	/// </summary>
	public static class GdprConsentPopupWindow
	{
		public static void Show(Action<bool> onClosed)
		{
			var screen = UnityEngine.Object.FindObjectsOfType<GdprConsentScreen>(true).FirstOrDefault();
			if (screen == null)
			{
				Debug.LogWarning("[Gdpr] No GdprConsentScreen in the scene");
				onClosed?.Invoke(Gdpr.IsTrackingAllowed);
				return;
			}
			screen.Open(onClosed);
		}

		public static void ShowIfRequired(Action<bool> onClosed)
		{
			if (Gdpr.IsConsentPromptRequired) Show(onClosed);
			else onClosed?.Invoke(Gdpr.IsTrackingAllowed);
		}
	}
}
