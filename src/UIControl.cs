/*
 * Switches between the game's UI screens with a three-phase coroutine and defines the UI and sound
 * enums. ChangeUI fires the outgoing screen's disappear trigger, waits waitTime and activates the
 * incoming screen. It then waits _beforeFalseTime and deactivates the outgoing one. Through
 * isChanging, any call made while a change runs does nothing at all. The result screen is told
 * whether the stage was cleared, and the shop camera follows the shop screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Values start at 1; any other value matches no case in ChangeUI, so that phase does nothing.
/// </summary>
public enum E_UIType
{
    HomeUI = 1,
    PlayingUI = 2,
    ResultUI = 3,
    ShopUI = 4,
    SettingUI = 5,
    RatingUI = 6,
    ExitUI = 7,
}

/// <summary>
/// Sound ids passed to SoundControl.PlaySound, e.g. by ResultUI and SoundButton.
/// </summary>
public enum E_SoundType
{
        UIReaction, Hit_Block, Get_Coin, Bloken, Bloken_2, StageClear, Get_Item, Fever_Charge
}

public class UIControl : MonoBehaviour
{
    [SerializeField] private GameObject homeUI;
    [SerializeField] private GameObject playingUI;
    [SerializeField] private ResultUI resultUI;
    [SerializeField] private GameObject shopUI;
    [SerializeField] private GameObject shopCamera;
    [SerializeField] private SettingUI settingUI;
    [SerializeField] private GameObject ratingUI;
    [SerializeField] private GameObject exitUI;

    /// <summary>
    /// Guards ChangeUI; a request made during a transition is dropped, not queued.
    /// </summary>
    private bool isChanging;

    /// <summary>
    /// Holds the target screen from the moment a change begins, before that screen is visible.
    /// </summary>
    private E_UIType nowUIType = E_UIType.HomeUI;

    public ResultUI ResultUI
    {
        get
        {
            return resultUI;
        }
    }

    public E_UIType NowUIType
    {
        get
        {
            return nowUIType;
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Must be run with StartCoroutine. _triggerName is only used for an outgoing HomeUI; every
    /// other screen gets the Disappear trigger.
    /// </summary>
    public IEnumerator ChangeUI(E_UIType _beforeUI, float waitTime, E_UIType _afterUI, float _beforeFalseTime, bool _isClearResult = false, string _triggerName = null)
    {
        if(!isChanging)
        {
            nowUIType = _afterUI;

            isChanging = true;
            // This phase only sets an Animator trigger, so the outgoing screen stays active while
            // it animates.
            switch (_beforeUI)
            {
                case E_UIType.HomeUI:
                    SetUIActive(homeUI, false, true, _triggerName);

                    break;
                case E_UIType.PlayingUI:
                    SetUIActive(playingUI, false, true);

                    break;
                case E_UIType.ResultUI:
                    SetUIActive(resultUI.gameObject, false, true);
                    break;
                case E_UIType.ShopUI:
                    SetUIActive(shopUI, false, true);
                    break;
                case E_UIType.SettingUI:
                    SetUIActive(settingUI.gameObject, false, true);
                    break;
                case E_UIType.RatingUI:
                    SetUIActive(ratingUI, false, true);
                    break;
                case E_UIType.ExitUI:
                    SetUIActive(exitUI, false, true);
                    break;
            }

            // For example, waitTime 0.5 and _beforeFalseTime 1 show the new screen 0.5 s in and
            // remove the old one 1.5 s in.
            yield return new WaitForSeconds(waitTime);

            switch (_afterUI)
            {
                case E_UIType.HomeUI:
                    SetUIActive(homeUI, true, false);
                    break;
                case E_UIType.PlayingUI:
                    SetUIActive(playingUI, true, false);
                    break;
                case E_UIType.ResultUI:
                    SetUIActive(resultUI.gameObject, true, false);
                    // Called after activation because Unity cannot start a coroutine on an
                    // inactive object, and ShowResult may start NoneClearRoutine.
                    resultUI.ShowResult(_isClearResult);
                    break;
                case E_UIType.ShopUI:
                    SetUIActive(shopUI, true, false);
                    shopCamera.SetActive(true);
                    break;
                case E_UIType.SettingUI:
                    SetUIActive(settingUI.gameObject, true, false);
                    break;
                case E_UIType.RatingUI:
                    SetUIActive(ratingUI, true, false);
                    break;
                case E_UIType.ExitUI:
                    SetUIActive(exitUI, true, false);
                    break;
            }

            yield return new WaitForSeconds(_beforeFalseTime);

            // If _beforeUI equals _afterUI, this final step hides the screen just shown.
            switch (_beforeUI)
            {
                case E_UIType.HomeUI:
                    SetUIActive(homeUI, false, false);
                    break;
                case E_UIType.PlayingUI:
                    SetUIActive(playingUI, false, false);
                    break;
                case E_UIType.ResultUI:
                    SetUIActive(resultUI.gameObject, false, false);
                    break;
                case E_UIType.ShopUI:
                    SetUIActive(shopUI, false, false);
                    shopCamera.SetActive(false);
                    break;
                case E_UIType.SettingUI:
                    SetUIActive(settingUI.gameObject, false, false);
                    break;
                case E_UIType.RatingUI:
                    SetUIActive(ratingUI, false, false);
                    break;
                case E_UIType.ExitUI:
                    SetUIActive(exitUI, false, false);
                    break;
            }

            isChanging = false;
        }
    }

    /// <summary>
    /// With _doAnimation it only sets an Animator trigger, ignores _active and needs an Animator on
    /// the object. Without it, it sets the active state directly.
    /// </summary>
    public void SetUIActive(GameObject _uiObject, bool _active, bool _doAnimation, string _triggerName = null)
    {
        if(_doAnimation)
        {
            if (_triggerName == null)
                _uiObject.GetComponent<Animator>().SetTrigger("Disappear");
            else
                _uiObject.GetComponent<Animator>().SetTrigger(_triggerName);
        }
        else
        {
            _uiObject.SetActive(_active);
        }
    }

    public void PushNoAds()
    {
        NoAds.Instance.OnBuyNoAds();
    }

}
