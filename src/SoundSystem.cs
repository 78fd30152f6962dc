using UnityEngine;
using System.Collections;

/// <summary>
/// The fight's sound: one-shot effects and voice-overs found by clip name, random grunts, whips,
/// parries and impacts, and two music sources cross-faded between the pre-fight and the fight
/// tracks (Game.preMusicTrack and Game.musicTrack).
/// </summary>
public class SoundSystem : MonoBehaviour
{
	#region Declarations
	// Every clip played by name (effects, voice-overs, music).
	public AudioClip[] clips;
	
	// Clips picked at random.
	public AudioClip[] playerTaunts;
	public AudioClip[] playerGrunts;
	public AudioClip[] whips;
	public AudioClip[] parries;
	public AudioClip[] fistImpacts;
	public AudioClip[] weaponImpacts;
	public AudioClip intro;
	
	// Sources: effects, voice-overs, and the pre-fight and fight music.
	public AudioSource sfxSource;
	public AudioSource voSource;
	public AudioSource preMusicSource;
	public AudioSource musicSource;
	
	public float musicVolume = 0.5f;
	public float fadeTime = 1.0f;
	
	private Game game;
	private System.Collections.Generic.List<AudioSource> pausedSources = new System.Collections.Generic.List<AudioSource>();
	#endregion
	
	private void Awake()
	{
		game = FindObjectOfType(typeof(Game)) as Game;
	}
	
	#region Effects and voice
	// A one-shot by name.
	public void PlaySFX(string clipName)
	{
		sfxSource.PlayOneShot(Find(clipName));
	}
	
	// A voice-over by name.
	public void PlayVOClip(string clipName)
	{
		StopCoroutine("FadeVO");
		voSource.clip = Find(clipName);
		voSource.volume = 1f;
		voSource.Play();
	}
	
	// The level-intro voice-over.
	public void AudioPlayIntro()
	{
		voSource.clip = intro;
		voSource.volume = 1f;
		voSource.Play();
	}
	
	/// <summary>
	/// Fades the named voice-over up or out, when it is the one playing.
	/// </summary>
	public void FadeVOVolume(string clipName, bool up)
	{
		if (voSource.clip != null && voSource.clip.name == clipName)
		{
			StopCoroutine("FadeVO");
			StartCoroutine("FadeVO", up ? 1f : 0f);
		}
	}
	private IEnumerator FadeVO(float target)
	{
		yield return StartCoroutine(Fade(voSource, target));
		if (target <= 0f)
		{
			voSource.Stop();
		}
	}
	
	public void PlayPlayerTaunt()
	{
		sfxSource.PlayOneShot(Pick(playerTaunts));
	}
	public void AudioPlayPlayerGrunts()
	{
		sfxSource.PlayOneShot(Pick(playerGrunts));
	}
	public void AudioPlayWhip()
	{
		sfxSource.PlayOneShot(Pick(whips));
	}
	public void AudioPlayParry()
	{
		sfxSource.PlayOneShot(Pick(parries));
	}
	
	/// <summary>
	/// A fist (None) sounds a fist impact; any weapon a weapon impact.
	/// </summary>
	public void AudioPlayImpacts(EquippedWeapon weapon)
	{
		sfxSource.PlayOneShot(Pick(weapon == EquippedWeapon.None ? fistImpacts : weaponImpacts));
	}
	#endregion
	
	#region Music
	/// <summary>
	/// false: the pre-fight track; true: the fight track. The other fades out.
	/// </summary>
	public void CrossFade(bool toFight)
	{
		AudioSource fadeIn = toFight ? musicSource : preMusicSource;
		AudioSource fadeOut = toFight ? preMusicSource : musicSource;
		if (fadeIn.clip == null)
		{
			fadeIn.clip = Find(toFight ? game.musicTrack : game.preMusicTrack);
		}
		StopCoroutine("CrossFader");
		StartCoroutine("CrossFader", new AudioSource[] { fadeIn, fadeOut });
	}
	private IEnumerator CrossFader(AudioSource[] sources)
	{
		if (!sources[0].isPlaying)
		{
			sources[0].volume = 0f;
			sources[0].loop = true;
			sources[0].Play();
		}
		StartCoroutine(Fade(sources[1], 0f));
		yield return StartCoroutine(Fade(sources[0], musicVolume));
		sources[1].Stop();
	}
	
	// Pause or resume every source.
	public void Pause(bool paused)
	{
		if (paused)
		{
			pausedSources.Clear();
			foreach (AudioSource source in new AudioSource[] { voSource, preMusicSource, musicSource })
			{
				if (source.isPlaying)
				{
					source.Pause();
					pausedSources.Add(source);
				}
			}
		}
		else
		{
			foreach (AudioSource source in pausedSources)
			{
				source.Play();
			}
			pausedSources.Clear();
		}
	}
	#endregion
	
	#region Helpers
	private IEnumerator Fade(AudioSource source, float target)
	{
		float start = source.volume;
		for (float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(start, target, t / fadeTime);
			yield return null;
		}
		source.volume = target;
	}
	
	private AudioClip Find(string clipName)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip != null && clip.name == clipName)
			{
				return clip;
			}
		}
		return null;
	}
	
	private AudioClip Pick(AudioClip[] from)
	{
		return from.Length == 0 ? null : from[Random.Range(0, from.Length)];
	}
	#endregion
}
