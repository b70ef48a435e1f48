/*
 * Exposes the channel string held by the DevKit Manager instance.
 */
using VELMENEX.DevKit.APP;
using UnityEngine;

public class TJApp
{
	public static string channel { get { return VELMENEX.DevKit.KBI<Manager>.instance.channel; } }
}
