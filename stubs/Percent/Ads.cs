// Stand-in for the publisher's SDK: ads and the store. No ad is shown and nothing is sold: a
// rewarded video grants its reward at once, an interstitial is always ready, the banner's shown or
// hidden state is kept, the store answers unpaid unless a test's own call says otherwise, and a
// restore finds nothing. Each call is logged through Debug.Log.
using System;
using Percent;
using UnityEngine;

public class ADManager
{
    private static ADManager instance;

    public static ADManager Instance { get { return instance ?? (instance = new ADManager()); } }

    public bool IsBannerShown { get; private set; }

    public void ShowBanner()
    {
        IsBannerShown = true;
        Debug.Log("ADManager.ShowBanner");
    }

    public void HideBanner()
    {
        IsBannerShown = false;
        Debug.Log("ADManager.HideBanner");
    }

    public void ShowRewardedVideo(Action onRewarded)
    {
        Debug.Log("ADManager.ShowRewardedVideo: rewarded");
        onRewarded();
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("ADManager.ShowInterstitialAd");
    }
}

public class IapManager
{
    private static IapManager instance;

    public static IapManager Instance { get { return instance ?? (instance = new IapManager()); } }

    private bool answersPaid;

    /// <summary>
    /// For a test's own call only: the next purchases are answered paid.
    /// </summary>
    public void AnswerPaidForTest()
    {
        answersPaid = true;
    }

    public void buy(int productIndex, BoolEvent onResult)
    {
        Debug.Log("IapManager.buy " + productIndex + ": " + (answersPaid ? "paid" : "unpaid"));
        onResult.Invoke(answersPaid);
    }

    public void RestorePurchases()
    {
        Debug.Log("IapManager.RestorePurchases: nothing to restore");
    }
}

public class Startup
{
    private static Startup instance;

    public static Startup Instance { get { return instance ?? (instance = new Startup()); } }

    public string facebookLink = "https://www.facebook.com/";
    public string youtubeLink = "https://www.youtube.com/";
}
