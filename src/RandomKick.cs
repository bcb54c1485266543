/*
 * Launches the ball at a corner after a kick animation and returns it later. KickNow disables the
 * GameManager buttons, turns an empty direction into a random corner and sets that corner's
 * forces. It schedules Throw after 0.18 seconds for upper corners and 0.24 seconds for lower ones.
 * resetBallPhysics stops the ball and puts it back at its starting position.
 */
using UnityEngine;

public class RandomKick : MonoBehaviour {

	public GameObject  footballMain;
	Vector3 BallInitialPos;
	float HorizontalDirection; 
	public GameManager GM;
	float fudgeFactor = 1.0f;
	float lowestKickForce = 50;	
	/// <summary>
	/// Reduce to make minimun kick to lower value
	/// </summary>
	float verticalKickForce = 1f;
		
	void Start () {
		BallInitialPos = footballMain.transform.position;//ball initial pos
	}
	
	
	void Update () {
	
	}
	
	

	public void KickNow(string Dir) {
		GM.Kicked();
		Debug.Log(":: "+Dir);
		if(Dir == string.Empty)
		{int r = Random.Range (0, 4);
			switch(r)
			{
			case 0 : Dir = "UR";
				break;
			case 1 : Dir = "LR";
				break;
			case 2 : Dir = "UL";
				break;
			case 3 : Dir = "LL";
				break;

			}
		}

		// Right corners use the left-foot animation. Upper corners lift with 80, lower ones with
		// 10 or 5.
		if (Dir == "UR" || Dir == "LR") {
			GetComponent<Animation>().CrossFade ("kickLeftFoot");
			if (Dir == "UR") {
				lowestKickForce = 80;
				HorizontalDirection = -30;
				Invoke ("Throw", 0.18f);
			}
			else {//LR
				lowestKickForce = 10;
				HorizontalDirection = -40;
				Invoke ("Throw", 0.24f);}
				} 
				else if (Dir == "UL" || Dir == "LL") {
					if (Dir == "UL") {
						lowestKickForce = 80;
						HorizontalDirection = 40;
						Invoke ("Throw", 0.18f);}
					else {//LL
							lowestKickForce = 5;
							HorizontalDirection = 60;
							Invoke ("Throw", 0.24f);}			
					GetComponent<Animation>().CrossFade ("kickStandard");
				}
	}
	
	void Throw (){
		// For example, UR applies (-30, 80 + 0.5, -250).
		footballMain.GetComponent<Rigidbody>().AddForce(HorizontalDirection,lowestKickForce+verticalKickForce/2 ,-250);
	}

	public void resetBallPhysics() {
		footballMain.GetComponent<Rigidbody>().velocity = new Vector3(0.0f,0.0f,0.0f);
		footballMain.GetComponent<Rigidbody>().angularVelocity = new Vector3(0.0f,0.0f,0.0f);
		footballMain.transform.position = BallInitialPos;
		footballMain.GetComponent<BallStrategy>().Reset(); 
		// After a loss, the HUD comes back only once the ball is reset.
		if (GM.Losed) {
			GM.ResetHud ();
		}
	}
}
