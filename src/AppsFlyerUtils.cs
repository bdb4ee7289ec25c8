/*
 * Configures AppsFlyer at Start with a developer key and the Android bundle from Config, turns on
 * debug mode, and requests conversion data delivered to named callback methods.
 */
using UnityEngine;

namespace CyvaRex.SportsParty
{
    public class AppsFlyerUtils : MonoBehaviour    
    {
        static string appsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";

        void Start()
        {
            AppsFlyer.setAppsFlyerKey(appsFlyerKey);
            AppsFlyer.setAppID(Config.spAndroidBundle);
            AppsFlyer.setIsDebug(true);        
            AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        }
    }
}
