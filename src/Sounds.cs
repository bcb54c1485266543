/*
 * Plays the game's audio clips, which are assigned in the inspector. Every method first checks the
 * PlayerPrefs "Sound" flag, and the music methods also check "Music"; a missing key counts as 1,
 * meaning on. Short effects use AudioSource.PlayClipAtPoint at the main camera's position, so they
 * can overlap. Music and longer clips share the one AudioSource on this GameObject, so each call
 * replaces whatever that source was playing. Play_PenaltyStopped and Play_Lose play a one-shot
 * clip, then hand back to the looping audience background through Invoke.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    public AudioClip Bark;
    public AudioClip PhotonClicked;
    public AudioClip Button;
    public AudioClip UnLockedButton;
    public AudioClip ObjectThrow;
    /// <summary>
    /// Indexed by the level number passed to Play_Levels.
    /// </summary>
    public AudioClip[] Levels;
    public AudioClip LevelComplete;
    public AudioClip Intro;
    public AudioClip AudienceBackground;
    public AudioClip Goal;
    public AudioClip Missed;
    public AudioClip Collect;
    public AudioClip LevelFail;
    public AudioClip BackGround;
    public AudioClip VideoSound;
    /// <summary>
    /// Parallel to MatchCard: the sound at index i belongs to the card texture at index i.
    /// </summary>
    public AudioClip[] MatchCardSound;
    public Texture2D[] MatchCard;
    public AudioClip Blast;
    public AudioClip impactBallAudioClip;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayBallImpact()
    {
        // GetInt defaults to 1, so sound is on until the key is saved as some other value.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(impactBallAudioClip, Camera.main.transform.position);
        }

    }

    public void Play_Collect()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(Collect, Camera.main.transform.position);
        }
    }

    public void Play_LevelFail()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(LevelFail, Camera.main.transform.position);
        }
    }

    public void Play_Bark()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(Bark, Camera.main.transform.position);
        }
    }

    public void Play_PhotonClicked()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(PhotonClicked, Camera.main.transform.position);
        }
    }

    /// <summary>
    /// Plays the Button clip.
    /// </summary>
    public void Play_LockedButton()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(Button, Camera.main.transform.position);
        }
    }

    public void Play_UnLockedButton()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            AudioSource.PlayClipAtPoint(UnLockedButton, Camera.main.transform.position);
        }
    }

    public void Play_ObjectThrow()
    {
        // The loop flag is left as the last caller set it: after Play_LevelsMenu this clip
        // repeats, after Play_Lose it does not.
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = ObjectThrow;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play_Levels(int l)
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            // l must be a valid index into Levels, or the array access throws before anything
            // plays.
            gameObject.GetComponent<AudioSource>().clip = Levels[l];
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play_IntroDialogue()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = Intro;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play_LevelComplete()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = LevelComplete;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play_PenaltyStopped()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = Goal;
            gameObject.GetComponent<AudioSource>().Play();
            gameObject.GetComponent<AudioSource>().loop = false;
            // Invoke finds the method by its name string, so renaming Play_LevelsMenu silently
            // breaks this handoff. At 1.7 s the preferences are read again, so muting during the
            // goal clip prevents the background from starting.
            Invoke("Play_LevelsMenu", 1.7f);
        }
    }

    public void Play_Lose()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = Missed;
            gameObject.GetComponent<AudioSource>().Play();
            gameObject.GetComponent<AudioSource>().loop = false;
            // Same handoff as the goal clip, but after 1.2 s.
            Invoke("Play_LevelsMenu", 1.2f);
        }
    }

    public void Play_LevelsMenu()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = AudienceBackground;
            gameObject.GetComponent<AudioSource>().Play();
            // Only this method turns looping on, and the next clip played here keeps looping
            // unless its method resets the flag.
            gameObject.GetComponent<AudioSource>().loop = true;
        }
    }

    public void Play_Video()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {
            gameObject.GetComponent<AudioSource>().clip = VideoSound;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Play_LoseHeart()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            // Reuses the Collect clip.
            AudioSource.PlayClipAtPoint(Collect, Camera.main.transform.position);
        }
    }

    public void Play_Background()
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1 && PlayerPrefs.GetInt("Music", 1) == 1)
        {

            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().clip = BackGround;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void Stop_Background()
    {
        // Stops any clip on the shared source, not only BackGround, and ignores the preferences.
        gameObject.GetComponent<AudioSource>().Stop();
    }

    public void Play_MatchCardSound(Texture UT)
    {
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            // The bound is MatchCardSound.Length, so MatchCard needs at least that many entries.
            // For example, with three sounds and two cards, an unmatched texture throws at i = 2.
            for (int i = 0; i < MatchCardSound.Length; i++)
            {
                // Matches by texture name, not by reference. The break means the first card with
                // that name wins, and a texture matching no card plays nothing.
                if (UT.name == MatchCard[i].name)
                {
                    AudioSource.PlayClipAtPoint(MatchCardSound[i], Camera.main.transform.position);
                    break;
                }
            }
        }
    }
}
