/*
 * Tracks how many rewarded videos are still needed for one ball, stored in PlayerPrefs under
 * "AdsBall_" plus adsCode. Init loads the saved count and hides the button once it reaches zero.
 * ShowAds plays a rewarded video through ADManager. Its callback then decrements and clamps the
 * count at zero, saves it, and refreshes the label and visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsBallButton : MonoBehaviour
{
    [SerializeField] private int adsCode;
    [SerializeField] private int leftAds = 10;

    [SerializeField] private Text leftAdsText;
    [SerializeField] private Image backImage;

    [SerializeField] private BallChoiceButton ballChoiceButton;

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        LoadState();
        leftAdsText.text = leftAds + " Ads";

        if (leftAds == 0)
            gameObject.SetActive(false);
        else
            gameObject.SetActive(true);

        leftAdsText.text = leftAds + " Ads";
    }

    public void SaveState()
    {
        PlayerPrefs.SetInt("AdsBall_" + adsCode.ToString(), leftAds);
        PlayerPrefs.Save();
    }

    public void LoadState()
    {
        // The current field value is the default, so with no saved key the Inspector value (10
        // unless changed) is kept.
        leftAds = PlayerPrefs.GetInt("AdsBall_" + adsCode.ToString(), leftAds);
    }

    public void ShowAds()
    {
        if (leftAds == 0)
            return;

        ADManager.Instance.ShowRewardedVideo(() => { leftAds--; if (leftAds <= 0) leftAds = 0;
            SaveState();
            if (leftAds == 0)
                gameObject.SetActive(false);
            else
                gameObject.SetActive(true);
            leftAdsText.text = leftAds + " Ads"; });
    }
}
