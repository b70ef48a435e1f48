// Stand-in for TJSDKBase, the publisher's Android SDK bridge (SDK setup, quit, store rating,
// banner, rewarded video and billing). Nothing here reaches a real service: Setup inits the SDK
// components on the TJDK object, the rest logs or answers at once (video: the Java ad switch,
// billing: unpaid).
using System;
using UnityEngine;

public class TJSDKBase
{
    public static TJSDKBase Instance { get; } = new TJSDKBase();

    /// <summary>
    /// The billing stand-in answers unpaid; only a test's own call may set this to make it
    /// answer paid.
    /// </summary>
    public static bool Paid;

    /// <summary>
    /// Inits the SDK components on the TJDK object: each runs its DoInit (its OnInit, once), in
    /// the order they sit on the object.
    /// </summary>
    public void Setup()
    {
        (GameObject.Find("TJDK") ?? new GameObject("TJDK")).SendMessage("DoInit");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Would open the game's page in that channel's store; here it only logs (no network).
    /// </summary>
    public void RateGame(BelviNia.Rate.RateApp.Channel channel)
    {
        Debug.Log("TJSDKBase.RateGame: would open the game's page in the " + channel + " app store");
    }

    public void CloseBanner()
    {
        Debug.Log("TJSDKBase.CloseBanner");
    }

    /// <summary>
    /// A rewarded video: watched (true) while ads are available, else false.
    /// </summary>
    public void ShowIncent(Action<bool> callback)
    {
        Debug.Log("TJSDKBase.ShowIncent: ads available = " + AndroidJavaObject.AdsAvailable);
        callback(AndroidJavaObject.AdsAvailable);
    }

    /// <summary>
    /// Billing: answers Paid, false unless a test set it.
    /// </summary>
    public void PayAndroid(string id, string name, string desc, Action<bool> callback)
    {
        Debug.Log("TJSDKBase.PayAndroid(" + id + ", " + name + ", " + desc + "): paid = " + Paid);
        callback(Paid);
    }
}
