// Replaces the AppsFlyer attribution plug-in (see README.md): that service is not rebuilt,
// so each call is only logged.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string devKey) => Debug.Log("AppsFlyer.setAppsFlyerKey(" + devKey + ")");
	public static void setAppID(string appID) => Debug.Log("AppsFlyer.setAppID(" + appID + ")");
	public static void setIsDebug(bool isDebug) => Debug.Log("AppsFlyer.setIsDebug(" + isDebug + ")");
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
		=> Debug.Log("AppsFlyer.loadConversionData(" + callbackObject + ", " + callbackMethod + ", " + callbackFailedMethod + ")");
}
