/*
 * Keeps audio clips by key and plays them, reading volume and on/off switches from PlayerPrefs.
 * Awake adds two AudioSources and fills the lookup table, and music gets a third source made on
 * demand. Each setter of the stored settings calls CheckBGM so the music volume follows at once.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;
	public const string FileName = "SoundList";
	public const string Filter = "wav|mp3|ogg";
	public AudioClip[] sounds;
	public string[] keys;
	static Hashtable Sounds = new Hashtable();
	static AudioSource AS = null;
	static AudioSource hitAS = null;
	static AudioSource BGMAS = null;

	void Awake()
	{
		Instance = this;
		AS = gameObject.AddComponent<AudioSource>();
		hitAS = gameObject.AddComponent<AudioSource>();
		Init();
	}
	public void Init()
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			// A repeated key keeps the later clip, and keys must be at least as long as sounds.
			Sounds[keys[i]] = sounds[i];
		}
	}
	public static AudioClip[] GetAll()
	{
		AudioClip[] arr = new AudioClip[Sounds.Count];
		int idx = 0;
		foreach (AudioClip obj in Sounds.Values)
		{
			arr[idx++] = obj;
		}
		return arr;
	}
	public static AudioClip Load(string key)
	{
		return Sounds[key] as AudioClip;
	}
	/// <summary>
	/// Volume maps SoundValue 0..10 onto 0..1, e.g. 7 gives 0.7.
	/// </summary>
	public static void Play(string key,float pitch=1)
	{
		if(SoundState && SoundValue>0)
		{
			if (key == string.Empty)
			{
				hitAS.volume = SoundValue / 10.0f;
				hitAS.pitch = pitch;
				hitAS.clip = Load(key);
				hitAS.Play();
			}
			else
			{
				AS.volume = SoundValue / 10.0f;
				AS.pitch = pitch;
				AS.PlayOneShot(Load(key));
			}
		}
	}
	public static void PlayBGM()
	{
		// Only the first call creates and starts the looping source; later calls do nothing until
		// CloseBGM.
		if (BGMAS == null)
		{
			BGMAS = Instance.gameObject.AddComponent<AudioSource>();
			BGMAS.clip = Load(string.Empty);
			BGMAS.loop = true;
			BGMAS.Play();
			CheckBGM();
		}
	}
	public static void CloseBGM()
	{
		DestroyImmediate(BGMAS);
		// Resetting BGMAS to null lets a later PlayBGM build a fresh source.
		BGMAS = null;
	}
	/// <summary>
	/// Music plays at 80% of the sound volume, e.g. SoundValue 5 gives 0.4; it is silenced when
	/// sound or music is off or the value is 0.
	/// </summary>
	public static void CheckBGM()
	{
		if (BGMAS != null)
		{
			if (SoundState && MusicState && SoundValue > 0)
				BGMAS.volume = SoundValue / 10.0f * 0.8f;
			else
				BGMAS.volume = 0;
		}
	}
	public static int SoundValue
	{
		get
		{
			// Defaults to the full value 10 when nothing is stored.
			return PlayerPrefs.GetInt("SoundValue",10);
		}
		set
		{
			// Stored clamped to 0..10, so 14 saves 10.
			PlayerPrefs.SetInt("SoundValue", Mathf.Clamp(value, 0, 10));
			CheckBGM();
		}
	}
	public static bool SoundState
	{
		get
		{
			if (PlayerPrefs.GetInt("SoundState", 1) > 0)
				return true;
			return false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("SoundState", 1);
				// Also mutes or unmutes all audio through AudioListener, not only this manager's
				// sources.
				AudioListener.volume = 1;
			}
			else
			{
				PlayerPrefs.SetInt("SoundState", 0);
				AudioListener.volume = 0;
			}
			CheckBGM();
		}
	}
	public static bool MusicState
	{
		get
		{
			if (PlayerPrefs.GetInt("MusicState", 1) > 0)
				return true;
			return false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("MusicState", 1);
			}
			else
			{
				PlayerPrefs.SetInt("MusicState", 0);
			}
			CheckBGM();
		}
	}
}
