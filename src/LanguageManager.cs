/*
 * Loads a tab-separated language table from Resources and exposes it as rows of columns, where the
 * column index is the LanguageType value. It notifies subscribers such as LanguageCtrl when the
 * language changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour {
    public enum LanguageType { English, Chinese }
    public static LanguageType type;
    public static LanguageType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            if (ChangeLanguage != null)
            {
                ChangeLanguage();
            }
        }
    }

    public static int LanguageID
    {
        get
        {
            return (int)Type;
        }
    }

    public static string[][] Array;
    public static Action ChangeLanguage;

    /// <summary>
    /// LoadTextAsset must run first, because setting Type fires ChangeLanguage and the listeners
    /// read Array.
    /// </summary>
    public static void Init()
    {
        LoadTextAsset();
        CheckLanguage();
    }

    static void LoadTextAsset()
    {
        TextAsset textasset = Resources.Load("Language") as TextAsset;
        string[] rowList = textasset.text.Split('\n');
        Array = new string[rowList.Length][];
        for (int i = 0; i < rowList.Length; i++)
        {
            // Literal backslash-n sequences in the file become real line breaks before the row is
            // split on tabs.
            Array[i] = rowList[i].Replace("\\n", "\n").Split('\t');
        }
    }
    static void CheckLanguage()
    {
        // Always selects Chinese, which is column 1 of each row.
        Type = LanguageType.Chinese;
    }
    /// <summary>
    /// Compares against column 0, which is also the English text, and searches every row but the
    /// last; returns -1 when nothing matches.
    /// </summary>
    static public int GetTextID(string _str)
    {
        for (int i = 0; i < Array.GetLength(0) - 1; i++)
        {
            if (_str == Array[i][0])
            {
                return i;
            }
        }
        Debug.Log("本地化索引匹配错误：" + _str);
        return -1;
    }

    [ContextMenu("Check")]
    void AddLanguageCtrl()
    {
        Debug.Log("初始化本地化设置");
        LoadTextAsset();
        Text[] letextlist = GetComponentsInChildren<Text>(true);
        foreach (var letext in letextlist)
        {
            int x;
            // Texts driven by ShowGameData, or holding a plain integer, show live values, so they
            // get no translation.
            if (letext.gameObject.GetComponent<ShowGameData>() != null || int.TryParse(letext.text, out x))
            {
                continue;
            }
            if (letext.gameObject.GetComponent<LanguageCtrl>() == null)
            {
                letext.gameObject.AddComponent<LanguageCtrl>();
            }
            LanguageCtrl c = letext.gameObject.GetComponent<LanguageCtrl>();
            c.ID = GetTextID(c.gameObject.GetComponent<Text>().text);
        }
        Debug.Log("本地化设置结束");
    }
}
