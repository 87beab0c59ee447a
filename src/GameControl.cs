/*
 * Drives screen flow and run state. Button handlers and the Escape key ask UIControl to switch
 * between the home, exit, settings, shop, playing, result and rating screens. The static isPlaying
 * flag and SpeedControl record whether a run is under way. Other components subscribe to the
 * static Start, Stop, Reset and Recover events, which are raised as a run begins, ends, returns
 * home or is revived. StageClear raises the saved stage, and ResultToHome later rebuilds the speed
 * for that stage before raising ResetEvent.
 */
using UnityEngine;
using Percent;
using Percent.Event;

public class GameControl : MonoBehaviour
{
    [SerializeField] private UIControl uiControl = null;
    [SerializeField] private GameObject snake = null;
    [SerializeField] private SnakeFever snakeFever = null;
    /// <summary>
    /// Static, so the snake's death routine can clear it through IsPlaying without holding a
    /// reference to this component.
    /// </summary>
    private static bool isPlaying = false;

    public static event System.Action StartEvent;

    public static event System.Action StopEvent;

    public static event System.Action ResetEvent;

    public static event System.Action RecoverEvent;

    public static bool IsPlaying { get { return isPlaying; } set { isPlaying = value; } }

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        if(NoAds.Instance.IsNoAds)
        {
            ADManager.Instance.ShowBanner();
        }
        else
        {
            ADManager.Instance.HideBanner();
        }
    }

    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(uiControl.NowUIType == E_UIType.HomeUI)
            {
                ExitAsk(true);
            }

            if(uiControl.NowUIType == E_UIType.ExitUI)
            {
                ExitAsk(false);
            }
        }
    }

    public void ExitAsk(bool _asking)
    {
        if(_asking)
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.2f, E_UIType.ExitUI, 0.2f, false));
        }
        else
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ExitUI, 0.2f, E_UIType.HomeUI, 0.2f, false));
        }
    }
    
    /// <summary>
    /// Revives after a loss. It raises RecoverEvent so the snake regrows, restores the speed saved
    /// by SpeedControl.Stop, may start fever, and swaps the result screen back to the playing
    /// screen. With IsNoAds set, all of this runs only in the callback of a rewarded video.
    /// </summary>
    public void ReCoverGame()
    {
        if (NoAds.Instance.IsNoAds)
        {
            // ---RewardedVideo Ads
            ADManager.Instance.ShowRewardedVideo(delegate () {
                RecoverEvent();
                SpeedControl.Start();

                // Stage - 12 * (Stage / 12) is the stage's place in a cycle of 12, and dividing it
                // by 3 gives its block, 0 to 3. Fever starts here unless the stage is in the last
                // block: stage 5 gives block 1 and starts fever, while stage 10 gives block 3 and
                // does not.
                if ((GameStage.Instance.Stage - 12 * (GameStage.Instance.Stage / 12)) / 3 != 3)
                {
                    snake.GetComponent<SnakeFever>().Fever();
                }
                // A second chance for stages that are not multiples of 3, such as stage 10. Stage
                // 9 (block 3, 9 % 3 == 0) passes neither check.
                if (SnakeFever.IsFever == false && GameStage.Instance.Stage % 3 != 0)
                {
                    snake.GetComponent<SnakeFever>().Fever();
                }


                // Stops any screen transition still running on UIControl before switching back to
                // the playing screen, so the two do not run together.
                uiControl.StopAllCoroutines();
                uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ResultUI, 0.2f, E_UIType.PlayingUI, 0.2f, false));
                isPlaying = true;
                this.gameObject.AddComponent<PercentTracker>().triggerSeeAdsReward();
            });
        }
        else
        {
            RecoverEvent();
            SpeedControl.Start();

            if ((GameStage.Instance.Stage - 12 * (GameStage.Instance.Stage / 12)) / 3 != 3)
            {
                snake.GetComponent<SnakeFever>().Fever();
            }
            if (SnakeFever.IsFever == false && GameStage.Instance.Stage % 3 != 0)
            {
                snake.GetComponent<SnakeFever>().Fever();
            }


            uiControl.StopAllCoroutines();
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ResultUI, 0.2f, E_UIType.PlayingUI, 0.2f, false));
            isPlaying = true;
        }

    }

    /// <summary>
    /// The snake is hidden while settings are open. Each branch returns early when the requested
    /// screen is already current, and this also leaves the snake's visibility as it was.
    /// </summary>
    public void Setting(bool _isActive)
    {
        if(_isActive)
        {
            if (uiControl.NowUIType == E_UIType.SettingUI)
            {
                return;
            }

            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.2f, E_UIType.SettingUI, 0.2f, false));
            
        }
        else
        {
            if(uiControl.NowUIType == E_UIType.HomeUI)
            {
                return;
            }

            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.SettingUI, 0.0f, E_UIType.HomeUI, 0.4f, false));
        }

        snake.SetActive(!_isActive);

    }

    /// <summary>
    /// Only accepted from the home screen with no run active. Speed is set from the stage before
    /// StartEvent fires, so listeners start at the stage speed. _disappearType picks the home
    /// screen's exit animation from 1 to 3; any other value starts the run with no screen change.
    /// </summary>
    public void StartGame(int _disappearType)
    {
        if (isPlaying == true)
        {
            return;
        }

        if (uiControl.NowUIType != E_UIType.HomeUI)
        {
            return;
        }

        SpeedControl.DefaultSpeed = GameStage.GetStageSpeed();
        SpeedControl.Speed = SpeedControl.DefaultSpeed;
        if (StartEvent != null)
        { 
            StartEvent.Invoke();
        }
        isPlaying = true;

      
        switch (_disappearType)
        {
            case 1:
                uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.3f, E_UIType.PlayingUI, 0.1f, false, "Disappear"));
                break;

            case 2:
                uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.3f, E_UIType.PlayingUI, 0.1f, false, "DisappearToRight"));
                break;

            case 3:
                uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.3f, E_UIType.PlayingUI, 0.1f, false, "DisappearToLeft"));
                break;
        }
       
    }

    public void GameOver()
    {
        isPlaying = false;
        uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.PlayingUI, 0.3f, E_UIType.ResultUI, 0.1f, false));
        if(StopEvent != null)
        {
            StopEvent.Invoke();
        }
    }

    /// <summary>
    /// Reached after a result. If that result followed StageClear, Stage has already been raised,
    /// so Stage == 4 together with IsClear means stage 3 was just cleared, and that case leads to
    /// the rating screen instead of home.
    /// </summary>
    public void ResultToHome()
    {
        if (NoAds.Instance.IsNoAds)
        {
            // ---show Cross promotion ad
            if (CrossPromotion.isInterstitialShowable() == true)
            {
                ADManager.Instance.ShowInterstitialAd();

                this.gameObject.AddComponent<PercentTracker>().triggerSeeAdsInterstitial();
            }
        }

        isPlaying = false;
        if(uiControl.ResultUI.IsClear && GameStage.Instance.Stage == 4)
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ResultUI, 0.1f, E_UIType.RatingUI, 0.2f, false));
        }
        else
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ResultUI, 0.1f, E_UIType.HomeUI, 0.2f, false));
        }
        // Restart first returns the speed to the old default; then DefaultSpeed and Speed are
        // rebuilt from the current, possibly just-raised, stage.
        SpeedControl.Restart();
        SpeedControl.DefaultSpeed = GameStage.GetStageSpeed();
        SpeedControl.Speed = SpeedControl.DefaultSpeed;
        ResetEvent();
    }

    public void RatingToHome()
    {
        uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.RatingUI, 0.1f, E_UIType.HomeUI, 0.2f, false));
    }

    public void ResetDebug()
    {
        ResetEvent();
    }

    public void Shop(bool _active)
    {
        if(isPlaying)
        {
            return;
        }

        snake.SetActive(!_active);

        if(_active)
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.HomeUI, 0.1f, E_UIType.ShopUI, 0.4f, false));
        }
        else
        {
            uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.ShopUI, 0.1f, E_UIType.HomeUI, 0.4f, false));
        }
    }

    /// <summary>
    /// Clears isPlaying at once, so StartGame and Shop see no active run. It freezes speed and
    /// raises the saved stage, then shows the result screen with its clear flag one second later.
    /// </summary>
    public void StageClear()
    {
        isPlaying = false;
        SpeedControl.Stop();
        GameStage.Instance.Stage++;
        // Invoke looks the method up by this string, so renaming StageClear_2 breaks the call
        // without a compile error.
        Invoke("StageClear_2", 1.0f);
        GAManager.Instance.analytics.LogEvent("Stage", "Stage", "Clear", 1);
    }

    private void StageClear_2()
    {
        uiControl.StartCoroutine(uiControl.ChangeUI(E_UIType.PlayingUI, 0.3f, E_UIType.ResultUI, 0.1f, true));
    }
}
