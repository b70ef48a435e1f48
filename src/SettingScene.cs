/*
 * Settings screen with two toggles. Screen shake is stored as a PlayerPrefs int that defaults to 1
 * (on). Sound writes both AudioManager switches but reads back only SoundSwitch. Each toggle flips
 * its value and then calls CheckBtn to redraw both buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingScene : SceneCtrl
{
	public Sprite SpOff;
	public Image ScreenShakeImg, SoundImg;
	public GameObject[] ScreenShakeObj, SoundObj;

	#region 设置
	public static bool Bo_ScreenShake
	{
		get { return PlayerPrefs.GetInt("ScreenShake", 1) == 1; }
		set { PlayerPrefs.SetInt("ScreenShake", value ? 1 : 0); }
	}

	public static bool Bo_Sound
	{
		get { return AudioManager.SoundSwitch; }
		set
		{
			AudioManager.SoundSwitch = value;
			AudioManager.MusicSwitch = value;
		}
	}
	#endregion

	void OnEnable()
	{
		CheckBtn();
	}

	void CheckBtn()
	{
		ScreenShakeObj[0].SetActive(false);
		ScreenShakeObj[1].SetActive(false);
		SoundObj[0].SetActive(false);
		SoundObj[1].SetActive(false);
		// A null override shows the Image's own sprite for on and SpOff replaces it for off; index
		// 0 of each object pair is shown for on and index 1 for off.
		ScreenShakeImg.overrideSprite = Bo_ScreenShake ? null : SpOff;
		SoundImg.overrideSprite = Bo_Sound ? null : SpOff;
		(Bo_ScreenShake ? ScreenShakeObj[0] : ScreenShakeObj[1]).SetActive(true);
		(Bo_Sound ? SoundObj[0] : SoundObj[1]).SetActive(true);
	}

	public void ScreenShakeSwitch()
	{
		Bo_ScreenShake = !Bo_ScreenShake;
		CheckBtn();
	}

	public void SoundSwitch()
	{
		Bo_Sound = !Bo_Sound;
		CheckBtn();
	}

	public void Close()
	{
		SceneManager.instance.CloseScene(SceneManager.SceneName.Setting);
	}
}
