/*
 * Holds runtime settings in static dictionaries. Ad show ratios are kept per type and default to
 * 0.5 when unset. Module states count as on unless stored as exactly "off". WaitForData queues
 * callbacks until config is true or no Api component exists, then runs the whole queue and clears
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TJCfg
{
	public enum ModuleType
	{
		hutui,
		wugan,
		lockscreen,
		gdt,
		yixin
	}
	public class Api : VELMENEX.DevKit.KBI<Api>
	{
	}

	public static bool config = false;
	public static bool adOpen = false;
	static Dictionary<string, float> adsRatios = new Dictionary<string, float>();
	public static float GetAdsRatio(string type)
	{
		if (adsRatios.ContainsKey(type))
			return adsRatios[type];
		return 0.5f;
	}
	public static void SetAdsRatio(string type, float ratio)
	{
		adsRatios[type] = Mathf.Clamp01(ratio);
	}
	static Dictionary<string, string> moduleStates = new Dictionary<string, string>();
	public static bool GetModuleState(ModuleType type)
	{
		return GetModuleState(type.ToString());
	}
	public static bool GetModuleState(string type)
	{
		if (moduleStates.ContainsKey(type))
			return moduleStates[type] != "off";
		return true;
	}
	public static void SetModuleState(string type, string state)
	{
		moduleStates[type] = state;
	}

	static List<System.Action> waitForDataList = new List<System.Action>();
	public static void WaitForData(System.Action action)
	{
		if (action != null)
			waitForDataList.Add(action);
		var apis = VELMENEX.DevKit.TJDK.GetComponentsWithInit<Api>();
		// Queued actions run only during some later call made after config becomes true, and a
		// call passing null is enough to flush them.
		if (config || apis.Length < 1)
		{
			foreach (var waitForData in waitForDataList)
			{
				try
				{
					waitForData();
				}
				catch (System.Exception ex)
				{
					// Each action is isolated, so one that throws still lets the rest run before
					// the list is cleared.
					Debug.LogException(ex);
				}
			}
			waitForDataList.Clear();
		}
	}
}
