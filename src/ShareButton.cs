/*
 * Posts a victory message to Google or Facebook sharing. EndLevel calls Set with the opponent's
 * name and both scores; a press then fills the localized template's %NAME%, %SCORE1% and %SCORE2%
 * placeholders and routes by Type. Analytics events record presses and confirmed shares.
 */
using UnityEngine;

using SA.Common.Pattern;

using Facebook.Unity;

public class ShareButton : MonoBehaviour {
	public string shareLink;

    private string Name;
    private int Score1;
    private int Score2;

    public enum eType
    {
        Google,
        Facebook
    }

    public eType Type;
    public bool isActive;

	/// <summary>
	/// Must run before a press; if it never ran, Name is null and Replace removes the %NAME%
	/// placeholder.
	/// </summary>
	public void Set (string Name, int Score1, int Score2) {
	    this.Name = Name;
        this.Score1 = Score1;
        this.Score2 = Score2;
	}

    private void MouseDown()
    {
        string text = Loc.Get("Текст шаринга победа") + "\n" + shareLink;
        text = text.Replace("%NAME%", Name);
        text = text.Replace("%SCORE1%", Score1.ToString());
        text = text.Replace("%SCORE2%", Score2.ToString());
       
        if (Type == eType.Google)
        {
            GoogleButton(text);
        }
        if (Type == eType.Facebook)
        {
            FacebookButton();
        }
    }

    /// <summary>
    /// The share callback is a static event, so this object unsubscribes when destroyed to stop
    /// being called afterwards.
    /// </summary>
    void OnDestroy()
    {
        AndroidSocialGate.OnShareIntentCallback -= CallBackGoogle;
    }

    /// <summary>
    /// Builds its own text without the link appended, because the link goes to ShareLink as a
    /// separate URI.
    /// </summary>
    private void FacebookButton()
    {
        string textShare = Loc.Get("Текст шаринга победа");
        textShare = textShare.Replace("%NAME%", Name);
        textShare = textShare.Replace("%SCORE1%", Score1.ToString());
        textShare = textShare.Replace("%SCORE2%", Score2.ToString());

		FB.ShareLink(new System.Uri(shareLink), "Soccer Online", textShare,new System.Uri("https://games.example/promo/soccer.jpg"), CallBackFacebook);
    }

    void CallBackFacebook(IShareResult result)
    {
        // A cancelled or failed share leaves PostId null or empty.
        if (!string.IsNullOrEmpty(result.PostId))
        {
            AndroidGoogleAnalytics.Instance.SendEvent("ShareButtonSend", "ShareButtonSend", "Facebook");
            AndroidGoogleAnalytics.Instance.SendView("ShareButtonSend");
        }
    }

    void GoogleButton(string textShare)
    {
        // Removing before adding keeps repeated presses from stacking handlers, so each confirmed
        // share is counted once.
        AndroidSocialGate.OnShareIntentCallback -= CallBackGoogle;
        AndroidSocialGate.OnShareIntentCallback += CallBackGoogle;
        AndroidSocialGate.StartShareIntent(Loc.Get("Футбол Онлайн"), textShare, "com.google.android.apps.plus");

        AndroidGoogleAnalytics.Instance.SendEvent("ShareButtonPress", "ShareButtonPress", "ShareButtonPress");
        AndroidGoogleAnalytics.Instance.SendView("ShareButtonPress");
    }

    void CallBackGoogle(bool res, string data)
    {
        if (res)
        {
            AndroidGoogleAnalytics.Instance.SendEvent("ShareButtonSend", "ShareButtonSend", "ShareButtonSend");
            AndroidGoogleAnalytics.Instance.SendView("ShareButtonSend");
        }
    }
}
