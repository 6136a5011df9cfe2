// Stand-ins for the ad and analytics plug-ins: PlayHaven, AdColony, Chartboost (Android), DirectTap (Android),
// AdMob (AdMobManager), Prime31's P31RestKit and the Ralletec analytics manager. Each logs the call and does
// nothing else; AdColony never has a video to show.
using System;
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager
	{
		public static PlayHavenManager instance = new PlayHavenManager();
		public void ContentRequest(string placement) { if (Debug.isDebugBuild) Debug.Log("PlayHaven ContentRequest " + placement); }
		public void ShowCrossPromotionWidget() { if (Debug.isDebugBuild) Debug.Log("PlayHaven ShowCrossPromotionWidget"); }
	}
}

namespace P31RestKit
{
	// Only the namespace is used (using P31RestKit;).
	public static class NamespaceMarker { }
}

public static class AdColony
{
	/// <summary>
	/// The video events are never raised in this stub because no video ever plays. The real
	/// AdColony plug-in raises them around a video it shows.
	/// </summary>
	public static event Action OnVideoStarted;
	public static event Action OnVideoFinished;
	public static event Action<bool, string, int> OnV4VCResult;
	public static bool IsV4VCAvailable(string zoneId) { if (Debug.isDebugBuild) Debug.Log("AdColony IsV4VCAvailable " + zoneId + ": no"); return false; }
	public static void ShowV4VC(bool popup, string zoneId) { if (Debug.isDebugBuild) Debug.Log("AdColony ShowV4VC " + zoneId); }
}

public static class ChartboostAndroid
{
	public static void cacheInterstitial(string location) { if (Debug.isDebugBuild) Debug.Log("Chartboost cacheInterstitial " + location); }
}

public static class DirectTapPluginAndroid
{
	public class FinishScreen
	{
		public FinishScreen SetUseListener(bool useListener) { return this; }
		public FinishScreen SetNoWait(bool noWait) { return this; }
		public void Show() { if (Debug.isDebugBuild) Debug.Log("DirectTap FinishScreen Show"); }
	}
}

public static class AdMobManager
{
	public static void initializeAdMob(string publisherId, int width, int height, int x) { if (Debug.isDebugBuild) Debug.Log("AdMob initializeAdMob " + width + "x" + height + " at " + x); }
	public static void showAds() { if (Debug.isDebugBuild) Debug.Log("AdMob showAds"); }
	public static void hideAds() { if (Debug.isDebugBuild) Debug.Log("AdMob hideAds"); }
	public static void destroyAdMob() { if (Debug.isDebugBuild) Debug.Log("AdMob destroyAdMob"); }
}

public class RalletecMobileAnalyticsManager
{
	static readonly RalletecMobileAnalyticsManager instance = new RalletecMobileAnalyticsManager();
	public static RalletecMobileAnalyticsManager getInstance() { return instance; }
	public void SendEvent(string category, string action, string label = null, string value = null, string extra = null)
	{
		if (Debug.isDebugBuild) Debug.Log("Analytics SendEvent " + category + " " + action + " " + label + " " + value + " " + extra);
	}
}
