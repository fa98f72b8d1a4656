// Stand-in for the Google Universal Analytics plug-in: prints every hit it is asked to send.
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public void sendAppScreenHit(string screenName)
	{
		Debug.Log("[GAnalytics] screen " + screenName);
	}

	public void sendEventHit(string category, string action, string label = null, int value = -1)
	{
		Debug.Log("[GAnalytics] event " + category + " / " + action + " / " + label + (value >= 0 ? " / " + value : ""));
	}
}

public static class GAnalytics
{
	public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();

	public static void setPlayerPref_disableAnalyticsByUserOptOut(bool optOut)
	{
		Debug.Log("[GAnalytics] user opt-out " + optOut);
	}
}
