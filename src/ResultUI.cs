/*
 * Shows the end-of-stage result: clear or fail text and icons, plus the completion percent taken
 * from StageProgress. On a failure a two-second countdown gauge runs before the home button
 * appears. watchAds records that this countdown already ran in the current stage, so ShowResult
 * then skips it. ResetEvent clears watchAds through SetNoneWatchAds, subscribed in Start. A clear
 * plays the particle and sound and offers home at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
    [SerializeField] private Text gameClearText;
    [SerializeField] private Text noneClearText;
    [SerializeField] private GameObject gameClearIcon;
    [SerializeField] private GameObject noneClearIcon;

    [SerializeField] private GameObject adsTimerWrap;
    [SerializeField] private GameObject toHomeButton;

    [SerializeField] private Image adsGage;

    [SerializeField] private StageProgress stageProgress;

    [SerializeField] private ParticleSystem clearParticle;

    [SerializeField] private Text moreCountText;
    [SerializeField] private Text moreText;

    /// <summary>
    /// Set when the countdown starts and cleared only on GameControl.ResetEvent, so a second
    /// failure in the same stage goes straight to the home button.
    /// </summary>
    private bool watchAds;
    private bool isClear;

    /// <summary>
    /// Seconds left shown on the countdown label, reset to 2 at each run.
    /// </summary>
    private float timeTemp =2;

    public bool IsClear
    {
        get
        {
            return isClear;
        }
    }

    private void Start()
    {
        GameControl.ResetEvent += SetNoneWatchAds;
    }

    public void SetNoneWatchAds()
    {
        watchAds = false;
    }

    public void ShowResult(bool _isClear = false)
    {
        isClear = _isClear;

        gameClearText.gameObject.SetActive(_isClear);
        noneClearText.gameObject.SetActive(!_isClear);

        gameClearIcon.SetActive(_isClear);
        noneClearIcon.SetActive(!_isClear);

        if (!_isClear)
        {
            if (watchAds == false)
            {
                // The coroutine runs on this component, so disabling the result object stops the
                // countdown partway and leaves the home button hidden.
                StartCoroutine(NoneClearRoutine());
            }
            else
            {
                NoneClearNSawAds();
            }
        }
        if (_isClear)
        {
            // A clear offers home at once, even after a countdown cut short by a revive.
            NoneClearNSawAds();
            clearParticle.Play();
            SoundControl.PlaySound(E_SoundType.StageClear);
        }

        // The slider value is scaled and truncated, e.g. 0.876 gives 87% COMPLETE; it is set on
        // clears too, though only the fail text is visible then.
        noneClearText.text = ((int)(stageProgress.StageProgressValue * 100)).ToString() + "% COMPLETE";
    }

    public IEnumerator NoneClearRoutine()
    {
        // Set before waiting so any later ShowResult in the same stage takes the direct path.
        watchAds = true;
        timeTemp = 2;

        moreText.gameObject.SetActive(true);
        moreCountText.gameObject.SetActive(true);

        toHomeButton.SetActive(false);

        adsGage.transform.parent.gameObject.SetActive(true);

        adsGage.fillAmount = 1;

        // Fill drops by deltaTime/2 each frame, emptying in about two seconds to match timeTemp;
        // the label truncates, e.g. 1.4 s left shows 1.
        while(adsGage.fillAmount > 0)
        {
            timeTemp -= Time.deltaTime;

            adsGage.fillAmount -= Time.deltaTime / 2;

            moreCountText.text = ((int)timeTemp).ToString();

            yield return null;
        }


        // After the gauge empties, the screen ends in the same state NoneClearNSawAds sets.
        toHomeButton.SetActive(true);
        adsGage.transform.parent.gameObject.SetActive(false);


        moreText.gameObject.SetActive(false);
        moreCountText.gameObject.SetActive(false);
    }

    public void NoneClearNSawAds()
    {
        toHomeButton.SetActive(true);
        adsGage.transform.parent.gameObject.SetActive(false);

        moreText.gameObject.SetActive(false);
        moreCountText.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
    }

    public void StopParticle()
    {
        clearParticle.Stop();
    }
}
