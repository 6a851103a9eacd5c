namespace Belvevik.Gdpr
{
	using System.Globalization;
	using UnityEngine;

	/// <summary>
	/// Whether the GDPR applies, from the device's region, and the player's answer, kept in PlayerPrefs.
	/// Where it does not apply, tracking is allowed without asking.
	/// </summary>
	public static class Gdpr
	{
		const string ConsentKey = "GDPR_TRACKINGALLOWED";
		// The EU members, the other EEA states and the UK.
		const string Regions = "AT BE BG HR CY CZ DK EE FI FR DE GR HU IE IT LV LT LU MT NL PL PT RO SK SI ES SE IS LI NO GB";

		static bool? _applicable;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void Initialize()
		{
			// CurrentRegion is cached; this makes it follow the culture the run has set.
			CultureInfo.CurrentCulture.ClearCachedData();
			string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			_applicable = region.Length == 2 && Regions.Contains(region);
		}

		public static bool IsInitialized
		{
			get { return _applicable.HasValue; }
		}

		public static bool IsGdprApplicable
		{
			get
			{
				if (!IsInitialized) Initialize();
				return _applicable.Value;
			}
		}

		public static bool IsConsentPromptRequired
		{
			get { return IsGdprApplicable && !PlayerPrefs.HasKey(ConsentKey); }
		}

		public static bool IsTrackingAllowed
		{
			get { return !IsGdprApplicable || PlayerPrefs.GetInt(ConsentKey, 0) == 1; }
		}

		/// <summary>
		/// Yield on it in a coroutine: it waits until the player has answered where that is needed.
		/// </summary>
		public static CustomYieldInstruction WaitForIsTrackingAllowed()
		{
			return new WaitForAnswer();
		}

		public static void SetTrackingAllowed(bool allowed)
		{
			PlayerPrefs.SetInt(ConsentKey, allowed ? 1 : 0);
			PlayerPrefs.Save();
		}

		class WaitForAnswer : CustomYieldInstruction
		{
			public override bool keepWaiting
			{
				get { return IsConsentPromptRequired; }
			}
		}
	}
}
