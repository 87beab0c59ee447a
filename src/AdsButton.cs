/*
 * Shows the no-ads purchase button when NoAds.IsNoAds is true and hides it otherwise. The layout
 * spacing moves to match: -174 when shown, -422 when hidden. It reruns on Start, on each OnEnable
 * and when NoAds handles a purchase.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdsButton : MonoBehaviour
{
    [SerializeField] private GameObject noAdsButton;
    [SerializeField] private HorizontalLayoutGroup horizontalLayout;

    private void Start()
    {
        SettingButtons();
    }

    private void OnEnable()
    {
        SettingButtons();
    }

    public void SettingButtons()
    {
        if(NoAds.Instance.IsNoAds)
        {
            horizontalLayout.spacing = -174;

            noAdsButton.SetActive(true);
        }
        else
        {
            horizontalLayout.spacing = -422;

            noAdsButton.SetActive(false);
        }
    }
}
