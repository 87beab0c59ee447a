/*
 * Toggles the license panel through the Animator bool ShowLicense and forwards purchase restore to
 * IapManager. showing resets on each OnEnable.
 */
using UnityEngine;

public class SettingUI : MonoBehaviour
{
    [SerializeField] private Animator settingUIAnimator;

    private bool showing;

    public void ToggleLicense()
    {
        showing = !showing;

        settingUIAnimator.SetBool("ShowLicense", showing);
    }

    private void OnEnable()
    {
        showing = false;
    }

    public void Restore()
    {
        IapManager.Instance.RestorePurchases();
    }
}
