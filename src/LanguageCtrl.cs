/*
 * Keeps a Text showing row ID of the language table in the current language, refreshing when
 * enabled and whenever LanguageManager.ChangeLanguage fires; an ID of -1 leaves the text
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageCtrl : MonoBehaviour
{
    private Text ShowText;
    public int ID = -1;

    private void Awake()
    {
        ShowText = GetComponent<Text>();
    }
    private void OnEnable()
    {
        LanguageManager.ChangeLanguage += Check;
        Check();
    }
    private void OnDisable()
    {
        LanguageManager.ChangeLanguage -= Check;
    }
    void Check()
    {
        if (ID == -1)
        {
            return;
        }
        ShowText.text = LanguageManager.Array[ID][LanguageManager.LanguageID];
    }
}
