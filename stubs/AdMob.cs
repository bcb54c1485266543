// Stand-in for the AdMob plug-in's banner and interstitial script: it logs the ad that it is asked to show.
using UnityEngine;

public class AndroidAdMobBannerInterstitial : MonoBehaviour
{
	public void ShowINT() { Debug.Log("AdMob shows an interstitial"); }
}
