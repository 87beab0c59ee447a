/*
 * Singleton that keeps the no-ads purchase state as the string "Ads" in PlayerPrefs. OnBuyNoAds
 * asks IapManager to buy product 0, passing onNoAdsEvent, whose listener NoAdss is added in Awake.
 * On success NoAdss stores false and hides the banner. Whether or not the purchase succeeded, it
 * then refreshes the AdsButton layout and saves PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Events;
using Percent;

public class NoAds : MonoBehaviour
{
    public static NoAds Instance;

    [SerializeField] private AdsButton adsButton;

    /// <summary>
    /// A missing "Ads" value counts as true and an unparseable one as false; the purchase stores
    /// false.
    /// </summary>
    public bool IsNoAds
    {
        get
        {
            bool re = true;
            bool.TryParse(PlayerPrefs.GetString("Ads", true.ToString()), out re);

            return re;
        }
    }

    BoolEvent onNoAdsEvent = new BoolEvent();

    private void Awake()
    {
        // Only the first instance becomes Instance, yet every copy still registers its own
        // listener below.
        if(Instance == null)
        {
            Instance = this;
        }

        onNoAdsEvent.AddListener(NoAdss);
    }

    public void OnBuyNoAds()
    {
        IapManager.Instance.buy(0, onNoAdsEvent);
    }

    public void NoAdss(bool _result)
    {
        if (_result)
        {
            PlayerPrefs.SetString("Ads", false.ToString());

            ADManager.Instance.HideBanner();
        }
        // Runs even on a failed purchase, so the buttons always match the stored flag afterwards.
        adsButton.SettingButtons();

        PlayerPrefs.Save();
    }
}
