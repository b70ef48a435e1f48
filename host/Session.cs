// The player's side of the host: typed commands become the taps, clicks, typing, swipes and key
// presses a player makes; game time passes in frames of 1/60 s; after each command it prints
// what the player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Session
{
    /// <summary>Game time that passes after each command, as a player's next tap would come.</summary>
    public const float SettleSeconds = 0.5f;

    public const string Help = "commands: send OBJECT METHOD [ARG] | click BUTTON | type FIELD TEXT | drag KnifeCollection POSITION | key Escape | wait SECONDS | quit";

    public bool Quit { get; private set; }

    /// <summary>Starts the game as an Android device would, keeping its saved data in prefsFile.</summary>
    public Session(string prefsFile)
    {
        // The prefs file and the Android platform are set before LoadLevel, so the game has both
        // from its first frame. SceneBuilder ignores the level number and always builds Scene.
        PlayerPrefs.FilePath = prefsFile;
        Application.platform = RuntimePlatform.Android;
        Application.quitting += () => Quit = true;
        EngineLoop.SceneBuilder = level => Scene.Build();
        EngineLoop.LoadLevel(0);
        Wait(SettleSeconds);
    }

    public void Wait(float seconds)
    {
        // The frame count is rounded: 0.5 s at 1/60 s gives 30 frames, and 0.008 s rounds to 0 and
        // runs none. A zero or negative time runs nothing, and a quit ends the loop early.
        for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0 && !Quit; frames--)
            EngineLoop.RunFrame();
    }

    public string Execute(string line)
    {
        // Splits into at most three words: the command, a name, and the rest of the line kept
        // whole, so "type Code ab cd" types "ab cd".
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "", name = words.Length > 1 ? words[1] : "";
        string rest = words.Length > 2 ? words[2] : null;
        // The lookup runs for every command, even key and wait, where the second word is a key
        // name or a number of seconds, not an object.
        var target = GameObject.Find(name);
        try
        {
            switch (command)
            {
                // Each when guard lets a command through only if its target exists and has the
                // needed component. Otherwise the command falls to the shared reply further down.
                case "send" when target != null && rest != null:
                    var method = rest.Split(' ', 2);
                    if (!target.SendMessage(method[0], method.Length > 1 ? method[1] : null))
                        return "nothing on screen called '" + name + "' takes " + method[0];
                    break;
                case "click" when target != null && target.GetComponent<Button>() != null:
                    target.GetComponent<Button>().onClick.Invoke();
                    break;
                case "type" when target != null && target.GetComponent<InputField>() != null:
                    target.GetComponent<InputField>().text = rest ?? "";
                    break;
                case "drag" when target != null && target.GetComponent<ScrollRect>() != null:
                    // The position is set between pointer-down and end-drag, bracketing the move
                    // as a swipe would.
                    KnifeShopScene.Instance.SRPointDown();
                    // With no position given, float.Parse gets null and throws
                    // ArgumentNullException, which is an ArgumentException, so the catch below
                    // answers it.
                    target.GetComponent<ScrollRect>().horizontalNormalizedPosition = float.Parse(rest, CultureInfo.InvariantCulture);
                    KnifeShopScene.Instance.SREndDrag();
                    break;
                case "key":
                    EngineLoop.PressKey(Enum.Parse<KeyCode>(name));
                    break;
                case "wait":
                    // Wait has already run the frames, so this returns the screen without the
                    // extra settle time.
                    Wait(float.Parse(name, CultureInfo.InvariantCulture));
                    return Screen();
                case "quit":
                    Quit = true;
                    return "bye";
                case "send":
                case "click":
                case "type":
                case "drag":
                    return "nothing on screen called '" + name + "' takes that";
                default:
                    return Help;
            }
        }
        catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
        {
            return "can't do that: " + ex.Message;
        }
        // Half a second of frames after each action lets the game react before the screen is read.
        Wait(SettleSeconds);
        return Quit ? "the game has quit" : Screen();
    }

    /// <summary>The open panels, every visible text and picture, and a line for play.</summary>
    public string Screen()
    {
        var scene = Scene.Current;
        var text = new StringBuilder();
        text.AppendLine("panels: " + string.Join(", ", scene.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)));
        // A text is printed only if it is enabled, not empty and has an effective alpha above
        // 0.01. A button's Label child is printed under the button's name.
        foreach (var label in scene.MainCanvas.GetComponentsInChildren<Text>())
            if (label.enabled && label.text != "" && Alpha(label) > 0.01f)
                text.AppendLine("  " + (label.name == "Label" ? label.transform.parent.name : label.name) + ": " + label.text);
        foreach (var image in scene.MainCanvas.GetComponentsInChildren<Image>())
            if (image.enabled && (image.overrideSprite ?? image.sprite) != null && image.transform.parent.GetComponent<UIKnife>() == null)
                text.AppendLine("  " + image.name + ": [" + (image.overrideSprite ?? image.sprite).name + "]");
        if (scene.KnifeIcons.gameObject.activeInHierarchy)
        {
            var icons = scene.KnifeIcons.GetComponentsInChildren<Image>();
            var circle = GameCtrl.CurrentCircle;
            text.AppendLine("game: knives left " + icons.Count(i => i.color == Color.white) + " of " + icons.Length
                + " | level points lit " + scene.LevelPoints.Count(p => p.color != (Color)new Color32(122, 181, 221, 255)) + " of 5"
                + " | target " + (circle != null && circle.CircleImg.enabled ? circle.CircleImg.sprite.name : "-"));
        }
        return text.ToString().TrimEnd();
    }

    static float Alpha(Text label)
    {
        // Multiplies the text's alpha by every CanvasGroup up to the root. Alpha 1 under two
        // groups at 0.5 gives 0.25 and is printed; under the tip's group at 0 it gives 0 and is
        // skipped.
        float alpha = label.color.a;
        for (var t = label.transform; t != null; t = t.parent)
            foreach (var group in t.GetComponents<CanvasGroup>())
                alpha *= group.alpha;
        return alpha;
    }
}
