/*
 * ScriptableObject asset holding a list of knife entries, each with an id, a price and a name.
 */
using UnityEngine;
using System.Collections.Generic;

public class KnifeInfo : ScriptableObject
{
	public List<PerKnifeInfo> list;
}
[System.Serializable]
public class PerKnifeInfo
{
	public int id;
	public int price;
	public string name;
}
