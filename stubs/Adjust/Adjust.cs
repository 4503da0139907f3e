// Stand-in for the Adjust SDK for Unity: Adjust.trackEvent and AdjustEvent (token, setRevenue).
// Each call is recorded in the log and nothing more.
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal double? revenue;
        internal string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust.trackEvent(" + adjustEvent.eventToken
                + (adjustEvent.revenue.HasValue ? ", revenue " + adjustEvent.revenue.Value + " " + adjustEvent.currency : "") + ")");
        }
    }
}
