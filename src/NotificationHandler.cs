/*
 * MonoBehaviour whose Start and Update callbacks contain no statements.
 */
using UnityEngine;

public class NotificationHandler : MonoBehaviour {

	void Start () {
	}
	
	
	void Update () {
	
	}
}
