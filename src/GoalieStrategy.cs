/*
 * Plays the keeper's dive toward one of four corners and sets where the ball goes. Each dive
 * method lights its circle and starts or delays a dive animation. It then asks RandomKick to shoot
 * at the same corner or at a random one, and schedules Reset 3.5 seconds later, which clears the
 * circles and returns the ball.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class GoalieStrategy : MonoBehaviour {
	
	public RandomKick RK;
	public GameObject[] Circles;
	public CapsuleCollider MyCollider;
	public BallStrategy BS;
    /// <summary>
    /// Rand.Next(3) yields 0, 1 or 2, so the forced same-corner shot happens one time in three.
    /// </summary>
    public ObscuredInt HowOfternPlayerWins = 3;
    System.Random Rand = new System.Random();
	float timer;
	
	void Start () {
        GetComponent<Animation>().CrossFade("idleWaitingForBall");
        HowOfternPlayerWins = 3;
	}
	
	void Update () {
	}
	
	public void DoubleRetryReset(){
	// Cancelling the scheduled Reset stops it firing during the retry.
	CancelInvoke ("Reset");
	Reset ();
		}
	
	#region moveFunctions
	
	public void UpperLeft() {
		Circles[0].SetActive(true);
		// Upper dives start 0.16 seconds later; lower dives play at once.
		Invoke("GoToUpperLeft",0.16f);
        // The random kick can also land in this corner, so the total chance is 1/3 + 2/3 × 1/4 =
        // 1/2.
        if (Rand.Next(HowOfternPlayerWins) == 0) {
			RK.KickNow("UL");
		}
		else
		{
			RK.KickNow(string.Empty);
		}
		Invoke("Reset",3.5f);
	}
	
	void GoToUpperLeft(){
			GetComponent<Animation>().CrossFade("keeperDiveTopL");
	}
	
	public void LowerLeft() {
		Circles[1].SetActive(true);
		GetComponent<Animation>().CrossFade("keeperDiveL");
        if (Rand.Next(HowOfternPlayerWins) == 0)
        {
			RK.KickNow("LL");
		}
		else
		{
			RK.KickNow(string.Empty);
		}
		Invoke("Reset",3.5f);
	}
	
	void GoToLowerLeft(){
			GetComponent<Animation>().CrossFade("keeperDiveL");
	}
	
	public void UpperRight() {
		Circles[2].SetActive(true);
		Invoke("GoToUpperRight",0.16f);
        if (Rand.Next(HowOfternPlayerWins) == 0)
        {
			RK.KickNow("UR");
		}
		else
		{
			RK.KickNow(string.Empty);
		}
		Invoke("Reset",3.5f);
	}
	
	void GoToUpperRight(){
			GetComponent<Animation>().CrossFade("keeperDiveTopR");
	}
	
	public void LowerRight() {
		Circles[3].SetActive(true);
		GetComponent<Animation>().CrossFade("keeperDiveR");
        if (Rand.Next(HowOfternPlayerWins) == 0)
        {
			RK.KickNow("LR");
		}
		else
		{
			RK.KickNow(string.Empty);
		}
		Invoke("Reset",3.5f);
	}
	
	void GoToLowerRight(){
			GetComponent<Animation>().CrossFade("keeperDiveR");
	}
	
	#endregion
	
	void Reset()
	{
		MyCollider.center = new Vector3(0.03f, 0, 0);
		foreach (GameObject circle in Circles)
			circle.SetActive(false);
		RK.resetBallPhysics();
	}
}
