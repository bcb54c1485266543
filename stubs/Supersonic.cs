// Stand-in for the Supersonic ads SDK (rewarded video): it answers whether a video is available, a setting.
using UnityEngine;

public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();
	public bool rewardedVideoAvailable = true;

	public bool isRewardedVideoAvailable() => rewardedVideoAvailable;
	public void onPause() { Debug.Log("Supersonic paused"); }
	public void onResume() { Debug.Log("Supersonic resumed"); }
}

public class ShowRewardedVideoScript : MonoBehaviour { }
