/*
 * Chooses among ad providers. Every Api component that reports ready for an ad type is wrapped in
 * an AdsCount, the list is sorted by each provider's per-session show count, and providers are
 * tried in that order until one shows. Each exposure raises the provider's count by its AdsCounter
 * step, so providers with small steps come up more often. A provider that signals no ad hands the
 * request to the next. Banner and normal ads are skipped when freeAd is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TJAds
{
	public class Param
	{
		public string id;
		public Place place;
		public CallbackInfo cbi = new CallbackInfo();
		/// <summary>
		/// 额外广告（奖励广告关闭后再展一个普通的）
		/// </summary>
		public bool extraAd = true;		
	}
	public class Api : VELMENEX.DevKit.KBI<Api>
	{
		public virtual float AdsCounter(Type type)
		{
			return 1;
		}
		public virtual bool ADReady(Param param, Type type)
		{
			return false;
		}
		public virtual void ShowAD(Param param, Type type)
		{
		}
		public virtual void RemoveAD(Param param, Type type)
		{
		}
	}
	public enum Place
	{
		LEFT = 3,
		RIGHT = 5,
		CENTER = 17,
		TOP = 48,
		BOTTOM = 80
	}
	public enum Type
	{
		banner,
		normal,
		reward1,
		reward2,
		reward3,
	}
	public static float CfgRatio2Counter(Type type)
	{
		return Ratio2Counter(TJCfg.GetAdsRatio(type.ToString()));
	}
	/// <summary>
	/// Turns a show ratio into a per-exposure count step: 0.5 gives 1/(1-0.5)-1 = 1, 0.75 gives 3,
	/// 0 gives 0, and a clamped ratio of 1 gives -1.
	/// </summary>
	public static float Ratio2Counter(float ratio)
	{
		ratio = Mathf.Clamp01(ratio);
		if (ratio < 1)
			return 1 / (1 - ratio) - 1;
		return -1;
	}
	static Api lastBannerApi;
	static List<AdsCount> ReadyAds(Param param, Type type)
	{
		var apis = VELMENEX.DevKit.TJDK.GetComponentsWithInit<Api>();
		var list = new List<AdsCount>();
		foreach (var api in apis)
		{
			var ready = api.ADReady(param, type);
			Debug.LogWarning(api.GetType() + " ready = " + ready);
			if (ready)
			{
				var ac = new AdsCount(type.ToString(), api);
				var counter = api.AdsCounter(type);
				// A step of 0 sets the count to -1, putting the provider ahead of the others; a
				// step of -1 sets it to 999. Both assignments overwrite the stored count.
				if (counter == 0)
					ac.count = -1;
				if (counter == -1)
					ac.count = 999;
				list.Add(ac);
			}
		}
		return list;
	}
	static void ShowAds(Param param, Type type)
	{
		if (type == Type.banner || type == Type.normal)
		{
			if (!freeAd)
			{
                Debug.Log("freeAd = " + freeAd);
                return;
			}
		}
		var list = ReadyAds(param, type);
		// The ascending sort puts the lowest count first, so that provider gets the first try.
		list.Sort((a, b) =>
		{
			if (a.count > b.count) return 1;
			if (a.count < b.count) return -1;
			return 0;
		});

		foreach (var l in list)
			Debug.LogWarning(l.ads.GetType() + " = " + l.count);

		QueueShowAd(list, param, type);
	}
	static void QueueShowAd(List<AdsCount> readies, Param param, Type type)
	{
		if (readies.Count > 0)
		{
			var ac = readies[0];
			readies.RemoveAt(0);

			// The clone keeps the callbacks as they were before this attempt's handlers were
			// added. The no-ad handler restores it before trying the next provider, so each
			// attempt starts again from the caller's callbacks.
			var callback = param.cbi.Clone();
			param.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
			{
				var counter = ac.ads.AdsCounter(type);
				// A negative step adds 999, which moves the provider behind all providers with
				// ordinary counts.
				ac.count += counter < 0 ? 999 : counter;
				Debug.LogWarning(ac.ads.GetType() + " 曝光 counter = " + counter);
			});
			param.cbi.Set(VELMENEX.DevKit.EventType.没有广告, () =>
			{
				param.cbi = callback;
				QueueShowAd(readies, param, type);
			});
			Debug.LogWarning(ac.ads.GetType() + " show ad");
			switch (type)
			{
				case Type.banner:
					lastBannerApi = ac.ads;
					break;
			}
			ac.ads.ShowAD(param, type);
		}
		else
		{
			Debug.LogWarning(type + " no ads");
			// With no provider left, the caller's no-ad handler runs; in ShowReward that handler
			// starts the next reward type.
			param.cbi.Run(VELMENEX.DevKit.EventType.没有广告);
		}
	}
	class AdsCount
	{
		string type;
		public Api ads;
		public AdsCount(string type, Api ads)
		{
			this.type = type;
			this.ads = ads;
		}
		public float count
		{
			get
			{
				// Counts are keyed by ad type plus provider instance ID and live in a static
				// dictionary for the life of the process; a key not yet stored reads as 0.
				var key = type + ":" + ads.GetInstanceID();
				if (AdsDic.ContainsKey(key))
					return AdsDic[key];
				return 0;
			}
			set
			{
				var key = type + ":" + ads.GetInstanceID();
				AdsDic[key] = value;
			}
		}
	}
	public static bool freeAd
	{
		// Stored in PlayerPrefs as True or False text, defaulting to true.
		get { return bool.Parse(PlayerPrefs.GetString("TJAds.freeAd", bool.TrueString)); }
		set { PlayerPrefs.SetString("TJAds.freeAd", value.ToString()); }
	}
	static Dictionary<string, float> AdsDic = new Dictionary<string, float>();

	public static void ShowBanner()
	{
		ShowBanner(new Param());
	}
	public static void ShowBanner(Param param)
	{
		Debug.LogWarning("TJAds.ShowBanner");
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				// The previous banner is removed before a new one is requested, because
				// lastBannerApi tracks only one banner.
				RemoveBanner(param);
				ShowAds(param, Type.banner);
				break;
		}
	}
	public static void RemoveBanner()
	{
		RemoveBanner(new Param());
	}
	public static void RemoveBanner(Param param)
	{
		Debug.LogWarning("TJAds.RemoveBanner");
		if (lastBannerApi != null)
		{
			lastBannerApi.RemoveAD(param, Type.banner);
			lastBannerApi = null;
		}
	}
	public static bool NormalReady()
	{
		return NormalReady(new Param());
	}
	public static bool NormalReady(Param param)
	{
		var list = ReadyAds(param, Type.normal);
		return list.Count > 0;
	}
	public static void ShowNormal()
	{
		ShowNormal(new Param());
	}
	public static void ShowNormal(Param param)
	{
		Debug.LogWarning("TJAds.ShowNormal");
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				ShowAds(param, Type.normal);
				break;
		}
	}
	public static bool RewardReady()
	{
		return RewardReady(new Param());
	}
	public static bool RewardReady(Param param)
	{
		var list = ReadyAds(param, Type.reward1);
		if (list.Count > 0)
			return true;
		list = ReadyAds(param, Type.reward2);
		if (list.Count > 0)
			return true;
		list = ReadyAds(param, Type.reward3);
		return list.Count > 0;
	}
	public static void ShowReward()
	{
		ShowReward(new Param());
	}
	public static void ShowReward(Param param)
	{
		Debug.LogWarning("TJAds.ShowReward");
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				// Reward types are tried as a chain: reward1 first, its no-ad handler tries
				// reward2, and that handler tries reward3. Only after all three fail does the
				// caller's original no-ad callback run. When extraAd is set, closing the reward ad
				// also shows a normal ad.
				var callback = param.cbi.Clone();
				if (param.extraAd)
				{
					param.cbi.Add(VELMENEX.DevKit.EventType.关闭, () =>
					{
						ShowNormal();
					});
				}
				param.cbi.Set(VELMENEX.DevKit.EventType.没有广告, () =>
				{
					param.cbi.Set(VELMENEX.DevKit.EventType.没有广告, () =>
					{
						param.cbi.Set(VELMENEX.DevKit.EventType.没有广告, () =>
						{
							callback.Run(VELMENEX.DevKit.EventType.没有广告);
						});
						ShowAds(param, Type.reward3);
					});
					ShowAds(param, Type.reward2);
				});
				ShowAds(param, Type.reward1);
				break;
			default:
				// Platforms other than Android and iPhone grant the reward at once without showing
				// an ad.
				param.cbi.Run(VELMENEX.DevKit.EventType.发放奖励);
				break;
		}
	}
}
