/*
 * Plays music and sound effects by pooling AudioSource components on the one AudioManager object,
 * reusing any idle source and adding a new one when all are busy. Music and sound keep separate
 * static pools. The music, sound and master switches are stored in PlayerPrefs as 1 or 0, so they
 * persist between sessions. Clips are picked by index into AudioCp on Instance, so Awake must have
 * run before any play call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static play method reads AudioCp through it and adds new sources to its
    /// GameObject.
    /// </summary>
    public static AudioManager Instance;
    public AudioClip[] AudioCp;
    /// <summary>
    /// Static lists outlive the instance; a new AudioManager empties them in Awake, since the
    /// sources added to the previous object went with it.
    /// </summary>
    static List<AudioSource> List_SoundAS = new List<AudioSource>();
    static List<AudioSource> List_MusicAS = new List<AudioSource>();
    /// <summary>
    /// Unlike SoundSwitch, setting this also rewrites the volume of every existing music source at
    /// once, using the stored 1 or 0 directly as the volume.
    /// </summary>
    public static bool MusicSwitch
    {
        get { return PlayerPrefs.GetInt("MusicSwitch", 1) == 1; }
        set
        {
            if (value) PlayerPrefs.SetInt("MusicSwitch", 1);
            else PlayerPrefs.SetInt("MusicSwitch", 0);
            foreach (AudioSource AS in List_MusicAS)
            {
                AS.volume = PlayerPrefs.GetInt("MusicSwitch");
            }
        }
    }
    /// <summary>
    /// Only read when a sound starts, so changing it leaves sounds that are already playing at
    /// their old volume.
    /// </summary>
    public static bool SoundSwitch
    {
        get { return PlayerPrefs.GetInt("SoundSwitch", 1) == 1; }
        set
        {
            if (value)
                PlayerPrefs.SetInt("SoundSwitch", 1);
            else
                PlayerPrefs.SetInt("SoundSwitch", 0);
        }
    }

    /// <summary>
    /// Master switch that drives AudioListener.volume, which scales every source; the stored value
    /// is that volume cast to int, so 1 or 0.
    /// </summary>
    public static bool Switch
    {
        get
        {
            return PlayerPrefs.GetInt("AudioSwitch", 1) == 1;
        }

        set
        {
            if (value)
                AudioListener.volume = 1;
            else
                AudioListener.volume = 0;
            PlayerPrefs.SetInt("AudioSwitch", (int)AudioListener.volume);
        }
    }
    /// <summary>
    /// Checks the sound pool only, so looping music sources do not count as playing.
    /// </summary>
    public static bool IsPlaying
    {
        get
        {
            foreach (AudioSource AS in List_SoundAS)
            {
                if (AS.isPlaying)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Reapplies the saved master switch, because AudioListener.volume itself is not stored between
    /// runs.
    /// </summary>
    void Awake()
    {
        Instance = this;
        List_SoundAS.Clear();
        List_MusicAS.Clear();
        if (Switch)
            AudioListener.volume = 1;
        else
            AudioListener.volume = 0;
    }

    public static void PlayMusic(int id)
    {
        // 检查可用AS组件
        foreach (AudioSource AS in List_MusicAS)
        {
            // Reuses the first music source that has stopped; id must be a valid index into
            // Instance.AudioCp.
            if (!AS.isPlaying)
            {
                AS.clip = Instance.AudioCp[id];
                AS.volume = MusicVolume(id);
                AS.loop = true;
                AS.Play();
                return;
            }
        }

        // Music always loops and never stops here, so each extra call keeps one more
        // source busy.
        List_MusicAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        // playOnAwake is turned off so the new component does not start on its own; it is then set
        // up the same way as a reused source.
        List_MusicAS[List_MusicAS.Count - 1].playOnAwake = false;
        List_MusicAS[List_MusicAS.Count - 1].clip = Instance.AudioCp[id];
        List_MusicAS[List_MusicAS.Count - 1].volume = MusicVolume(id);
        List_MusicAS[List_MusicAS.Count - 1].loop = true;
        List_MusicAS[List_MusicAS.Count - 1].Play();
    }
    public static void PlaySound(int id, bool loop = false)
    {
        // 检查可用AS组件
        foreach (AudioSource AS in List_SoundAS)
        {
            // Same reuse rule as PlayMusic, but for the sound pool, and looping is chosen by the
            // caller.
            if (!AS.isPlaying)
            {
                AS.clip = Instance.AudioCp[id];
                AS.volume = SoundVolume(id);
                AS.loop = loop;
                AS.Play();
                return;
            }
        }

        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = Instance.AudioCp[id];
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundVolume(id);
        List_SoundAS[List_SoundAS.Count - 1].loop = loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }
    /// <summary>
    /// Overload for a clip passed in directly rather than by index; its volume follows SoundSwitch
    /// exactly as SoundVolume does.
    /// </summary>
    public static void PlaySound(AudioClip _ac, bool loop = false)
    {
        // 检查可用AS组件
        foreach (AudioSource AS in List_SoundAS)
        {
            if (!AS.isPlaying)
            {
                AS.clip = _ac;
                AS.volume = SoundSwitch ? 1 : 0;
                AS.loop = loop;
                AS.Play();
                return;
            }
        }

        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = _ac;
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundSwitch ? 1 : 0;
        List_SoundAS[List_SoundAS.Count - 1].loop = loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }
    /// <summary>
    /// Stops every playing sound source whose clip is AudioCp[id], so overlapping copies of one
    /// effect all stop; music sources are not searched.
    /// </summary>
    public static void Stop(int id)
    {
        foreach (AudioSource AS in List_SoundAS)
        {
            if (AS.isPlaying && AS.clip == Instance.AudioCp[id])
            {
                AS.Stop();
            }
        }
    }
    /// <summary>
    /// Returns 0 or 1 from the switch alone; id does not change the result.
    /// </summary>
    static float MusicVolume(int id)
    {
        if (!MusicSwitch)//当音乐开关关闭时
        {
            return 0;
        }

        return 1;
    }
    static float SoundVolume(int id)
    {
        if (!SoundSwitch)//当音效开关关闭时
        {
            return 0;
        }

        return 1;
    }
}
