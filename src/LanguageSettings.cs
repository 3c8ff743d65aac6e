/*
 * Switches the interface between Russian and English. Belarusian and Ukrainian count as Russian,
 * so a click moves them to English. Any other language leaves the title unchanged, and a click
 * does nothing. The choice is saved in the "Language" pref as the enum name, such as "English",
 * and the title is refreshed after each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettings : MonoBehaviour
{
    public Text title;
    public string rusName;
    public string engName;

    void Start()
    {
        SetLanguageName();
    }

    void SetLanguageName()
    {
        switch (Loc.DefaultLanguage)
        {
            case SystemLanguage.Belarusian:
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
                title.text = rusName;
                break;
            case SystemLanguage.English:
                title.text = engName;
                break;
        }
    }

    public void MouseDown()
    {
        switch (Loc.DefaultLanguage)
        {
            case SystemLanguage.Belarusian:
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
                Loc.DefaultLanguage = SystemLanguage.English;
                Prefs.SetString("Language", Loc.DefaultLanguage.ToString());
                break;

            case SystemLanguage.English:
                Loc.DefaultLanguage = SystemLanguage.Russian;
                Prefs.SetString("Language", Loc.DefaultLanguage.ToString());
                break;

            default:
                break;
        }
        SetLanguageName();
    }
}
