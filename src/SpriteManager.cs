/*
 * Builds a static key-to-sprite table from the paired sprites and keys arrays on Awake. Load
 * returns null for a key not in the table, and a repeated key keeps the later sprite.
 */
using UnityEngine;
using System.Collections;

public class SpriteManager : MonoBehaviour
{
	public static SpriteManager Instance;
	public const string FileName = "SpriteList";
	public const string Filter = "jpg|png";
	public Sprite[] sprites;
	public string[] keys;
	static Hashtable Sprites = new Hashtable();

	void Awake()
	{
		Instance = this;
		Init();
	}
	public void Init()
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			Sprites[keys[i]] = sprites[i];
		}
	}
	public static Sprite[] GetAll()
	{
		Sprite[] arr = new Sprite[Sprites.Count];
		int idx = 0;
		foreach (Sprite obj in Sprites.Values)
		{
			arr[idx++] = obj;
		}
		return arr;
	}
	public static Sprite Load(string key)
	{
		return Sprites[key] as Sprite;
	}
}
