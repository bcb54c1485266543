using UnityEngine;
#pragma warning disable 0219
#pragma warning disable 0414
public class BallStrategy : MonoBehaviour {
	// Use this for initialization
	public AudioClip impactBallAudioClip, audienceGoal,audienceMiss;
	int Streak;
	bool Active = true;
	public GameObject Blocker;
	public Sounds S;
	public int Often;
	public GameManager GM;
	void Start () {
		S.Play_LevelsMenu();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Active makes only the first qualifying contact count until Reset. Touching "Spine" is a save
	/// and grows the streak. Anything except Earth or Blocker is a miss and resets the streak.
	/// Earth and Blocker contacts are ignored.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (!Active) {
			return;
		}
		if (collision.gameObject.name.Contains ("Spine")) {
			Often =0;
			Blocker.SetActive (true);
			Active = false;
			Streak++;
			S.PlayBallImpact();
			S.Play_PenaltyStopped();
			GM.WinPenalty(Streak);
		}else if(!collision.gameObject.name.Contains ("Earth") && !collision.gameObject.name.Contains ("Blocker")){// If the ball impacts on net is a MISS
			Often++;
			Streak = 0;
			S.Play_Lose ();
			Active = false;
			GM.LosePenalty();
		}
	}
	public void Reset(){
		Active = true;
		Blocker.SetActive(false);
	}



}
