// Stand-in for the Google Analytics agent: there is no analytics service here; Stop is logged.
using UnityEngine;

public class GoogleAnalyticsAgent
{
    static readonly GoogleAnalyticsAgent instance = new GoogleAnalyticsAgent();
    public static GoogleAnalyticsAgent Instance { get { return instance; } }

    public void Stop() { Debug.Log("[analytics] stop"); }
}
