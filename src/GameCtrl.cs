/*
 * Runs the level loop: builds each wheel from level or boss data, spins it through a looping list
 * of rotation steps, hands out one knife at a time and answers each landing with a level win or
 * game over. Static fields hold the current wheel, knife, boss choice and running flag that Knife
 * and Circle read. CreatCircle calls InitLvData before building anything, and the running flag
 * turns on only when the wheel's grow-in tween starts.
 */
using DG.Tweening;
using UnityEngine;

public class GameCtrl : MonoBehaviour
{
	public static GameCtrl instance;
	public static float _CircleHeight = 1.5f;
	public static float _KnifeHeight = -3.8f;
	public Color[] HitEFColorArray;
	public SpriteRenderer SRWhite;
	public ParticleSystem PSExplodeEF;
	public Animation ExplodeEF;
	public Animation HitKnifeEF;
	public Animation BossUIAnim;
	public Animation BossUIAnim2;
	public Knife Pref_Knife;
	public Circle Pref_Circle;
	public Tomato Pref_Tomato;
	public static Knife CurrentKnife;
	public static Circle CurrentCircle;
	public static bool Bo_GameStart;
	public static int _knifecount;
	/// <summary>
	/// Every set also refreshes the knife counter through GameScene.instance.
	/// </summary>
	public static int KnifeCount
	{
		get
		{
			return _knifecount;
		}
		set
		{
			_knifecount = value;
			GameScene.instance.CheckKnifeUI();
		}
	}
	private int Clockwise = 1;
	public bool Test;
	public int GMKnifeCount = 7;
	public int GMBossID = -1;
	public Vector2 GMAnimID = Vector2.zero;
	public Vector2 GMKnifeID = Vector2.zero;
	private int LvKnifeCount;
	private Vector2 LvAnimData;
	private Vector2 LvKnifeData;
	public static bool Bo_Boss;
	public static int BossID;
	private int TomatoCount;
	private int CircleAnimID;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		GameInit();
		CreatCircle();
	}

	void Update()
	{
		
	}

	void GameInit()
	{
		GameManager.CurrentLv = 0;
		GameManager.CurrentStage = 1;
		GameManager.Score = 0;
		GameManager.Bo_ResurrectChance = true;
	}
	void GameStart()
	{
		Bo_GameStart = true;
		CreatKnife();
	}
	public void GameRestart()
	{
		GameInit();
		CreatCircle();
	}
	/// <summary>
	/// Stops the wheel's rotation, bounces it, fades the white overlay from alpha 120 to 0, plays
	/// the hit effect 0.8 above the impact at the effect's own depth and opens Finish after 0.5s.
	/// </summary>
	public void GameOver(Vector3 _v)
	{
		Bo_GameStart = false;
		CurrentCircle.transform.DOKill();
		DateSetting.SetLocalPositionY(CurrentCircle.transform, _CircleHeight + 0.25f);
		CurrentCircle.transform.DOLocalMoveY(_CircleHeight, 0.25f).SetEase(Ease.OutBack);
		SRWhite.gameObject.SetActive(true);
		SRWhite.color = new Color32(255, 255, 255, 120);
		SRWhite.DOFade(0, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=> {
			SRWhite.gameObject.SetActive(false);
		});
		_v.z = HitKnifeEF.transform.position.z;
		_v.y += 0.8f;
		HitKnifeEF.transform.position = _v;
		HitKnifeEF.Play();
		StartCoroutine(MyFunction.DelayDo(() => {
			SceneManager.instance.OpenScene(SceneManager.SceneName.Finish);
		}, 0.5f));
	}
	public void GameRecovery()
	{
		if (CurrentCircle!=null)
			Destroy(CurrentCircle.gameObject);
		if (CurrentKnife != null)
			Destroy(CurrentKnife.gameObject);
	}
	/// <summary>
	/// Uses up the resurrect chance; rotation resumes from the current CircleAnimID step rather
	/// than the first.
	/// </summary>
	public void Resurrect()
	{
		GameManager.Bo_ResurrectChance = false;
		Bo_GameStart = true;
		CreatKnife();
		StartCircleAnim();
	}
	public void LvSuccess()
	{
		CurrentCircle.LvSuccess();
		if (Bo_Boss)
			PSExplodeEF.startColor = HitEFColorArray[BossID];
		else
			PSExplodeEF.startColor = new Color32(255, 207, 133, 255);
		PSExplodeEF.Play();
		ExplodeEF.Play();
		// After 0.5s the next wheel is built, delayed a further 1.42s or 1.8s behind a boss banner
		// when CurrentLv is 4 or 5.
		StartCoroutine(MyFunction.DelayDo(() => {
			if (GameManager.CurrentLv == 4)
			{
				BossUIAnim.Play();
				AudioManager.PlaySound(5);
				StartCoroutine(MyFunction.DelayDo(() => {
					CreatCircle();
				}, 1.4166666f));
			}
			else if(GameManager.CurrentLv == 5)
			{
				BossUIAnim2.Play();
				AudioManager.PlaySound(6);
				StartCoroutine(MyFunction.DelayDo(() => {
					CreatCircle();
				}, 1.8f));
			}
			else
			{
				CreatCircle();
			}
		}, 0.5f));
	}
	public void CreatCircle()
	{
		// Must run first, because KnifeCount and the knife and tomato layouts below all read what
		// it picks.
		InitLvData();
		Bo_GameStart = false;
		if (CurrentCircle != null)
		{
			Destroy(CurrentCircle.gameObject);
		}
		KnifeCount = LvKnifeCount;
		CurrentCircle = Instantiate(Pref_Circle, new Vector3(0, _CircleHeight, 0), Quaternion.identity, transform);
		// Rotating the wheel to each stored angle and then spawning the knife at a fixed world
		// point under it bakes that angle into the knife's local transform; the final random
		// rotation turns the whole set.
		for (int i = 0; i < CurrentKnifeData.Length; i++)
		{
			DateSetting.SetEulerAnglesZ(CurrentCircle.transform, CurrentKnifeData[i]);
			var go = Instantiate(Pref_Knife, new Vector3(0, _CircleHeight-1.7f, 0), Quaternion.identity, CurrentCircle.transform);
			// Pre-placed knives are flagged ShootOver so their own trigger handler never calls
			// Break.
			go.GetComponent<Animation>().Stop();
			go.ShootOver = true;
			CurrentCircle.KnifeList.Add(go);
		}
		if (!Bo_Boss)
		{
			int per = UnityEngine.Random.Range(0, 100);
			// Gives 0 to 4 tomatoes with weights 30, 25, 20, 15 and 10 percent.
			if (per < 30)
				TomatoCount = 0;
			else if (per < 55)
				TomatoCount = 1;
			else if (per < 75)
				TomatoCount = 2;
			else if (per < 90)
				TomatoCount = 3;
			else
				TomatoCount = 4;
			for (int i = 0; i < TomatoCount; i++)
			{
				DateSetting.SetEulerAnglesZ(CurrentCircle.transform, UnityEngine.Random.Range(0, 360));
				// A random spot within 15 degrees of a knife or 20 of a tomato is skipped, not
				// retried, so fewer than TomatoCount may appear.
				if (CurrentCircle.CheckTomatoPos())
				{
					var go = Instantiate(Pref_Tomato, new Vector3(0, _CircleHeight - 2.1f, 0), Quaternion.identity, CurrentCircle.transform);
					DateSetting.SetLocalPositionZ(go.transform, -0.21f);
					DateSetting.SetLocalScaleY(go.transform, -1);
					CurrentCircle.TomatoList.Add(go);
				}
			}
		}
		else
		{
			for (int i = 0; i < CurrentBossData.Tomato.Length; i++)
			{
				DateSetting.SetEulerAnglesZ(CurrentCircle.transform, CurrentBossData.Tomato[i]);
				var go = Instantiate(Pref_Tomato, new Vector3(0, _CircleHeight - 2.1f, 0), Quaternion.identity, CurrentCircle.transform);
				DateSetting.SetLocalPositionZ(go.transform, -0.21f);
				DateSetting.SetLocalScaleY(go.transform, -1);
				CurrentCircle.TomatoList.Add(go);
			}
		}
		DateSetting.SetEulerAnglesZ(CurrentCircle.transform, UnityEngine.Random.Range(0, 360));
		// The level counter, rotation and first knife start only when the grow tween from half to
		// full size begins.
		CurrentCircle.transform.DOScale(Vector3.one, 0.3f).ChangeStartValue(Vector3.one * 0.5f).SetEase(Ease.OutBack).OnStart((() => {
			GameManager.CurrentLv++;
			CircleAnimID = 0;
			StartCircleAnim();
			GameStart();
		}));
	}
	public void CreatKnife()
	{
		var go = Instantiate(Pref_Knife, new Vector3(0, _KnifeHeight, 0), Quaternion.identity, transform);
		CurrentKnife = go;
	}
	public void Shoot()
	{
		if (!CurrentKnife)
			return; 
		int num = 0;
		// Range(1, 3) yields 1 or 2, which Repeat leaves unchanged, so sound 11 or 12 plays.
		num += UnityEngine.Random.Range(1, 3);
		num = (int)Mathf.Repeat(num, 3);
		AudioManager.PlaySound(num + 10);
		CurrentKnife.Shoot();
		// Clearing CurrentKnife makes further taps return early until the thrown knife lands and
		// CreatKnife sets a new one.
		CurrentKnife = null;
	}

	private GameLvData.LvData CurrentLvData
	{
		get
		{
			// Maps stage and level to a table row, so stage 2 with CurrentLv 1 gives 7; CurrentLv
			// is read before the grow tween increments it.
			int lv = (GameManager.CurrentStage-1)*5 + GameManager.CurrentLv + 1;
			if (lv > 15)
			{
				if (lv % 5 == 0)
					lv = 15;
				else
					lv = 10 + lv % 5;
				return DataManager._GameLvData.LvDataList[lv];
			}
			return DataManager._GameLvData.LvDataList[lv];
		}
	}
	private GameLvData.AnimData CurrentAnimData
	{
		get
		{
			if (Bo_Boss)
			{
				return CurrentBossData.Anim;
			}
			else
			{
				return DataManager._GameLvData.DifficultyManager[(int)LvAnimData.x].AnimList[(int)LvAnimData.y];
			}
		}
	}
	private int[] CurrentKnifeData
	{
		get
		{
			if (Bo_Boss)
			{
				return CurrentBossData.Knife.data;
			}
			return DataManager._GameLvData.DifficultyManager[(int)LvKnifeData.x].KnifeList[(int)LvKnifeData.y].data;
		}
	}
	private GameLvData.BossData.Boss CurrentBossData
	{
		get
		{
			// BossID splits into a manager index and a boss index, so 7 gives manager 0, boss 7,
			// and 105 gives manager 1, boss 5.
			return DataManager._GameLvData.BossManager[BossID/100].BossList[BossID%100];
		}
	}

	private void InitLvData()
	{
		//test模式下可自己調整障礙數、圖案、動畫
		if (Test)
		{
			Bo_Boss = GMBossID >= 0;
			BossID = GMBossID;
		}
		else
		{
			//是否為BOSS關
			Bo_Boss = CurrentLvData.IsBoss;
			// Later stages draw from higher, overlapping ranges; the upper bound is exclusive, so
			// stage 1 picks 0 to 2.
			switch (GameManager.CurrentStage)
			{
				case 1:
					BossID = UnityEngine.Random.Range(0, 3);
					break;
				case 2:
					BossID = UnityEngine.Random.Range(2, 4);
					break;
				case 3:
					BossID = UnityEngine.Random.Range(4, 6);
					break;
				case 4:
					BossID = UnityEngine.Random.Range(5, 8);
					break;
				case 5:
					BossID = UnityEngine.Random.Range(6, 9);
					break;
				case 6:
					BossID = UnityEngine.Random.Range(7, 10);
					break;
				case 7:
					BossID = UnityEngine.Random.Range(8, 11);
					break;
				case 8:
					BossID = UnityEngine.Random.Range(9, 12);
					break;
				case 9:
					BossID = UnityEngine.Random.Range(10, 14);
					break;
				case 10:
					BossID = UnityEngine.Random.Range(11, 15);
					break;
				default:
					BossID = UnityEngine.Random.Range(11, 15);
					break;
			}
		}
		if (Bo_Boss)
		{
			LvKnifeCount = CurrentBossData.KnifeCount;
		} 
		else
		{
			// Picks a knife difficulty weighted by how many layouts each difficulty has: with
			// counts 3 and 2 at Difficulty 1 the total is 5, and a draw of 3 passes bucket 0 (sum
			// 3) and lands in bucket 1.
			int totalnum = 0;
			for (int i = 0; i <= CurrentLvData.Difficulty; i++)
			{
				totalnum += DataManager.LvKnifeDataCount[i];
			}
			int randnum = UnityEngine.Random.Range(0, totalnum);
			totalnum = 0;
			for (int i = 0; i <= CurrentLvData.Difficulty; i++)
			{
				totalnum += DataManager.LvKnifeDataCount[i];
				if (randnum < totalnum)
				{
					randnum = i;
					break;
				}
			}
			//非BOSS數據隨機轉向
			Clockwise = -1 + UnityEngine.Random.Range(0, 2) * 2;
			if (Test)
			{
				LvKnifeCount = GMKnifeCount;
				LvAnimData = GMAnimID;
				LvKnifeData = GMKnifeID;
			}
			else
			{
				LvKnifeCount = CurrentLvData.KnifeCount;
				LvKnifeData.x = randnum;
				LvKnifeData.y = UnityEngine.Random.Range(0, DataManager._GameLvData.DifficultyManager[(int)LvKnifeData.x].KnifeList.Count);
				// The rotation pattern takes the remaining difficulty, so the knife and rotation
				// difficulties sum to the level's Difficulty.
				LvAnimData.x = CurrentLvData.Difficulty - LvKnifeData.x;
				LvAnimData.y = UnityEngine.Random.Range(0, DataManager._GameLvData.DifficultyManager[(int)LvAnimData.x].AnimList.Count);
			}
		}
	}
	private void StartCircleAnim()
	{
		if (CurrentAnimData.animlist.Count == 0)
			return;
		var _a = CurrentAnimData.animlist[CircleAnimID];
		// Each step turns the wheel from its current z by angle times Clockwise, and FastBeyond360
		// allows turns past a full circle. On completion the step index wraps to 0 after the last
		// step, so the loop runs until the tween is killed, as in GameOver.
		CurrentCircle.transform.DORotate(new Vector3(0, 0, CurrentCircle.transform.eulerAngles.z + _a.angle * Clockwise), _a.angletime, RotateMode.FastBeyond360).SetEase(_a.animease).OnComplete(() => {
			CircleAnimID++;
			if (CircleAnimID >= CurrentAnimData.animlist.Count)
			{
				CircleAnimID = 0;
			}
			StartCircleAnim();
		});
	}	
}
