/*
 * Keeps a static key-to-prefab table filled from the paired keys and prefabs arrays. Load looks a
 * key up and New clones the result.
 */
using UnityEngine;
using System.Collections;

public class PrefabManager : MonoBehaviour
{
	public static PrefabManager Instance;
	public const string FileName = "PrefabList";
	public const string Filter = "prefab";
	public GameObject[] prefabs;
	public string[] keys;
	static Hashtable Prefabs = new Hashtable();

	void Awake()
	{
		Instance = this;
	}
	public void Init()
	{
		for (int i = 0; i < prefabs.Length; i++)
		{
			Prefabs[keys[i]] = prefabs[i];
		}
	}
	public static GameObject[] GetAll()
	{
		GameObject[] arr = new GameObject[Prefabs.Count];
		int idx = 0;
		foreach (GameObject obj in Prefabs.Values)
		{
			arr[idx++] = obj;
		}
		return arr;
	}
	public static GameObject Load(string key)
	{
		return Prefabs[key] as GameObject;
	}
	public static GameObject New(string key)
	{
		// New appends .prefab to the key, and Awake does not call Init here, so lookups find
		// nothing until Init has run.
		return GameObject.Instantiate(Load(key+".prefab"));
	}
}
