namespace Belvevik.Gdpr.UI
{
	using System;

	/// <summary>
	/// The consent screen: accept allows tracking (personalised ads, analytics), decline refuses it.
	/// </summary>
	public class GdprConsentScreen : GlitchUIElement
	{
		Action<bool> _onClosed;

		public void Open(Action<bool> onClosed)
		{
			_onClosed = onClosed;
			Show();
		}

		public void OnAcceptPressed()
		{
			Answer(true);
		}

		public void OnDeclinePressed()
		{
			Answer(false);
		}

		void Answer(bool allowed)
		{
			Gdpr.SetTrackingAllowed(allowed);
			Hide();
			var onClosed = _onClosed;
			_onClosed = null;
			onClosed?.Invoke(allowed);
		}
	}
}
