using UnityEngine;

public class StartUp : MonoBehaviour {
    void Start () {
        // The key is set first, then the device id is read and logged.
        AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY_HERE");
        print ("AppsFlyerId = " + AppsFlyer.getAppsFlyerId ());
	}

    // Update is called once per frame
    void Update()
    {
	}
}
