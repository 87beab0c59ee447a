// Stand-in for the publisher's SDK: analytics, cross promotion, the purchase event and the ad
// tracker. Events are only logged through Debug.Log; an interstitial is always ready.
using UnityEngine;
using UnityEngine.Events;

namespace Percent
{
    public class BoolEvent : UnityEvent<bool>
    {
    }

    public class Analytics
    {
        public void LogEvent(string category, string action, string label, long value)
        {
            Debug.Log("Analytics.LogEvent " + category + "/" + action + "/" + label + " " + value);
        }
    }

    public class GAManager
    {
        private static GAManager instance;

        public static GAManager Instance { get { return instance ?? (instance = new GAManager()); } }

        public Analytics analytics = new Analytics();
    }

    public static class CrossPromotion
    {
        public static bool isInterstitialShowable()
        {
            return true;
        }
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerSeeAdsReward()
        {
            Debug.Log("PercentTracker.triggerSeeAdsReward");
        }

        public void triggerSeeAdsInterstitial()
        {
            Debug.Log("PercentTracker.triggerSeeAdsInterstitial");
        }
    }
}
