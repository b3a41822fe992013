/*
 * On scene start, gives the attribution SDK its key and app ID, then initialises it with the name
 * of a callback object.
 */
using UnityEngine;
public class AppsFlyerKustom : MonoBehaviour
{
    void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
