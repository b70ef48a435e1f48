using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh game per test, its log, a local HTTP proxy, and a player's aimed throw.</summary>
static class TestHost
{
    /// <summary>"request line\nbody" of every request the proxy received.</summary>
    public static readonly List<string> Requests = new List<string>();
    public static StringWriter Log;

    [ModuleInitializer]
    internal static void StartProxy()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string proxy = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
        Environment.SetEnvironmentVariable("no_proxy", null);
        Environment.SetEnvironmentVariable("NO_PROXY", null);
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Answer(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            stream.ReadTimeout = 5000;
            var reader = new StreamReader(stream, Encoding.UTF8);
            string requestLine = reader.ReadLine(), line;
            int length = 0;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
            var body = new char[length];
            for (int read = 0; read < length;)
                read += reader.Read(body, read, length - read);
            lock (Requests)
                Requests.Add(requestLine + "\n" + new string(body));
            var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
            stream.Write(answer, 0, answer.Length);
        }
    }

    /// <summary>Starts the game on an empty PlayerPrefs store, with the switches a test may change reset.</summary>
    public static Session Fresh()
    {
        if (prefsFile != null)
            File.Delete(prefsFile);
        prefsFile = Path.Combine(Path.GetTempPath(), "knife-test-" + Guid.NewGuid().ToString("N") + ".json");
        return Restart(prefsFile);
    }

    static string prefsFile;

    /// <summary>Starts the game again on a saved store, as a new run of the app would.</summary>
    public static Session Restart(string prefsFile)
    {
        AndroidJavaObject.AdsAvailable = true;
        TJSDKBase.Paid = false;
        TJCfg.adOpen = false;
        TJCfg.config = false;
        foreach (var type in Enum.GetNames(typeof(TJAds.Type)))
            TJCfg.SetAdsRatio(type, 0.5f);
        GameManager.ShowAdTimes = 0;
        GameManager.CanWatchAd = true;
        SceneManager.SceneList.Clear();
        // Tear the last test's scene down first, so its OnDisable logs stay out of this test's log.
        EngineLoop.SceneBuilder = null;
        EngineLoop.LoadLevel(0);
        Console.SetError(Log = new StringWriter());
        return new Session(prefsFile);
    }

    /// <summary>Runs frames until the condition holds (at most the given seconds of game time).</summary>
    public static bool RunUntil(Func<bool> condition, float seconds = 20)
    {
        for (int frames = (int)(seconds * 60); frames > 0 && !condition(); frames--)
            EngineLoop.RunFrame();
        return condition();
    }

    /// <summary>Waits for a clear impact point (or, intoKnife, one a stuck knife holds) and throws.</summary>
    public static string Throw(Session session, bool intoKnife = false)
    {
        Assert.True(RunUntil(() => GameCtrl.CurrentKnife != null && GameCtrl.Bo_GameStart && GameCtrl.CurrentCircle != null
            && (intoKnife ? !GameCtrl.CurrentCircle.CheckHitPos(3) : GameCtrl.CurrentCircle.CheckHitPos(20))), "no shot came");
        return session.Execute("send GameCtrl Shoot");
    }

    /// <summary>Plays a round to the finish screen: one knife stuck, then one into it.</summary>
    public static void Lose(Session session)
    {
        if (GameCtrl.CurrentCircle == null || GameCtrl.CurrentCircle.KnifeList.Count == 0)
            Throw(session);
        Throw(session, true);
        Assert.True(RunUntil(() => SceneManager.CurrentScene == SceneManager.SceneName.Finish, 2));
    }
}
