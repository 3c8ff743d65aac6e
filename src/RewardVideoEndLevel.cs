/*
 * Offers a rewarded video at the end of a match, worth half the session bid. Each time it is
 * enabled it recomputes the prize and hides itself if no ad is ready. A fully watched video adds
 * the prize to the coins and hides the offer.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardVideoEndLevel : MonoBehaviour {

    public int coinsPrize;
    public TextMesh titleCoins;

    private void OnEnable()
    {
        // Integer division rounds down, so a bid of 101 gives 50.
        coinsPrize = Session.bidCoins / 2;
        titleCoins.text = "+" + coinsPrize.ToString("# ### ##0").Trim();

        if (!Advertisement.IsReady())
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void MouseDown()
    {
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = ShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void ShowResult(ShowResult result)
    {
        // Skipped or failed views grant nothing and leave the offer visible.
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            Stats.coins += coinsPrize;
            gameObject.SetActive(false);
        }
    }
}
