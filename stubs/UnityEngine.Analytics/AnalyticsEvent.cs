// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is printed with its parameters and kept in AnalyticsEvent.sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only Ok exists and every event returns it; Unity's AnalyticsResult also has failure values,
    /// such as NotInitialized, for events it does not send.
    /// </summary>
    public enum AnalyticsResult { Ok }
    /// <summary>
    /// These enums carry only some of Unity's values; Unity's AcquisitionType also has Premium.
    /// </summary>
    public enum AcquisitionType { Soft }
    public enum ShareType { Image, Video }
    public enum SocialNetwork { None }

    public static class AnalyticsEvent
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> sent = new List<KeyValuePair<string, Dictionary<string, object>>>();
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() => sent.Clear();
        static AnalyticsResult Send(string name, IDictionary<string, object> data, params (string k, object v)[] std)
        {
            var d = new Dictionary<string, object>();
            foreach (var (k, v) in std) if (v != null) d[k] = v;
            if (data != null) foreach (var kv in data) d[kv.Key] = kv.Value;
            sent.Add(new KeyValuePair<string, Dictionary<string, object>>(name, d));
            Console.Error.WriteLine("[Analytics] " + name + (d.Count == 0 ? "" : " " + string.Join(", ", d.Select(kv => kv.Key + "=" + kv.Value))));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) => Send(customEventName, eventData);
        public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
            => Send("ad_start", eventData, ("rewarded", rewarded), ("network", network), ("placement_id", placementId));
        public static AnalyticsResult AdComplete(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
            => Send("ad_complete", eventData, ("rewarded", rewarded), ("network", network), ("placement_id", placementId));
        public static AnalyticsResult AdSkip(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
            => Send("ad_skip", eventData, ("rewarded", rewarded), ("network", network), ("placement_id", placementId));
        public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
            => Send("iap_transaction", eventData, ("transaction_context", transactionContext), ("price", price), ("item_id", itemId), ("item_type", itemType), ("level", level), ("transaction_id", transactionId));
        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
            => Send("item_acquired", eventData, ("currency_type", currencyType), ("transaction_context", transactionContext), ("amount", amount), ("item_id", itemId), ("item_type", itemType), ("level", level), ("transaction_id", transactionId));
        public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId = null, string recipientId = null, IDictionary<string, object> eventData = null)
            => Send("social_share", eventData, ("share_type", shareType), ("social_network", socialNetwork), ("sender_id", senderId), ("recipient_id", recipientId));
        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null) => Send("tutorial_start", eventData, ("tutorial_id", tutorialId));
        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null) => Send("tutorial_complete", eventData, ("tutorial_id", tutorialId));
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) => Send("level_start", eventData, ("level_name", levelName));
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) => Send("level_complete", eventData, ("level_name", levelName));
    }
}
