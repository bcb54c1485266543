/*
 * Checks the Sounds component as the scene's music AudioSource plays it: which effects the Sound
 * and Music prefs let through, how goal and miss jingles hand back to the looping crowd clip, and
 * which match card texture names have a sound.
 */
using UnityEngine;
using Xunit;

public class SoundsTests : GameTest
{
	Sounds S => scene.Get<Sounds>();
	AudioSource Music => S.GetComponent<AudioSource>();

	[Fact]
	public void EffectsNeedSoundAndMusicNeedsSoundAndMusic()
	{
		// With Music at 0 the ball impact still plays but Play_Lose does not; with Sound at 0
		// neither plays.
		Do("wait 0.1", "PlayerPrefs.SetInt Music 0");
		Assert.Contains("plays impactBallAudioClip once", Do("Sounds.PlayBallImpact"));
		Assert.DoesNotContain("plays", Do("Sounds.Play_Lose"));

		Do("PlayerPrefs.SetInt Music 1", "PlayerPrefs.SetInt Sound 0");
		Assert.DoesNotContain("plays", Do("Sounds.PlayBallImpact", "Sounds.Play_Lose"));
	}

	[Fact]
	public void TheCrowdLoopComesBackAfterTheGoalAndMissJingles()
	{
		// At 1.6 seconds the non-looping Goal clip is still on, and by 1.8 the looping
		// AudienceBackground is back.
		Do("wait 0.1", "Sounds.Play_PenaltyStopped", "wait 1.6");
		Assert.Equal(("Goal", false), (Music.clip.name, Music.loop));
		Do("wait 0.2");
		Assert.Equal(("AudienceBackground", true), (Music.clip.name, Music.loop));

		// Missed still plays at 1.1 seconds and gives way to the crowd loop by 1.3.
		Do("Sounds.Play_Lose", "wait 1.1");
		Assert.Equal("Missed", Music.clip.name);
		Do("wait 0.2");
		Assert.Equal(("AudienceBackground", true), (Music.clip.name, Music.loop));
	}

	[Fact]
	public void AMatchCardPlaysItsOwnSound()
	{
		Do("wait 0.1");
		// The texture name picks the clip: "RedCard" plays RedCardSound once, while "BlueCard"
		// plays nothing.
		Assert.Contains("plays RedCardSound once", Log(() => S.Play_MatchCardSound(new Texture2D { name = "RedCard" })));
		Assert.DoesNotContain("plays", Log(() => S.Play_MatchCardSound(new Texture2D { name = "BlueCard" })));
	}
}
