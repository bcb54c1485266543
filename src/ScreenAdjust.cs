/*
 * Requests a windowed 800 by 1280 screen resolution on Awake.
 */
using UnityEngine;

public class ScreenAdjust : MonoBehaviour {


	void Awake(){
		Screen.SetResolution ( 800, 1280, false);
	}
}
