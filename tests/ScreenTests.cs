/*
 * Each test starts a fresh scene, drives it with Do command strings (click, wait, escape, press,
 * release), and then checks the active screen, scene objects, Logged calls, PlayerPrefs and opened
 * URLs. A "wait 1" follows each screen change so the transition finishes before anything is
 * checked. Purchases succeed only after IapManager.Instance.AnswerPaidForTest(), and saved choices
 * are checked by calling Start() a second time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screens around the run: shop, settings, no-ads, exit, links, the stage debug, saves and
/// letter spacing, played through the scene of example/.
/// </summary>
public class ScreenTests : Play
{
    /// <summary>
    /// Reads the named GameObject[] field through Scene.Get and returns its first element. The cast
    /// throws InvalidCastException if the field holds anything else.
    /// </summary>
    private GameObject First(object component, string field)
    {
        return ((GameObject[])Scene.Get(component, field))[0];
    }

    [Fact]
    public void ShopLocksBallsBelowTheirStageAndTheChoiceFollowsEverywhere()
    {
        Start();
        Do("click shop", "wait 1");
        Assert.Equal(E_UIType.ShopUI, Screen);
        Assert.True(Scene.Objects["ShopCamera"].activeSelf);
        Assert.False(Scene.Objects["Snake"].activeSelf);
        // At the first stage ball 3 is locked: its button is not interactable, its lock overlay is
        // shown and its mesh is black. Do returns a message starting "'ball' is not on screen" for
        // a button that cannot be clicked.
        BallChoiceButton locked = Scene.BallButtons[3];
        Assert.False(locked.GetComponent<Button>().interactable);
        Assert.True(First(locked, "disInteractableObstacts").activeSelf);
        Assert.Equal(Color.black, First(locked, "meshs").GetComponent<SkinnedMeshRenderer>().material.color);
        Assert.StartsWith("'ball' is not on screen", Do("click ball 3"));

        // Ball 2 is also not clickable at first and unlocks through adverts. The counter reads 3,
        // drops to 2 after one rewarded video, and after three videos the ads button is hidden.
        Text left = Scene.Objects["LeftAds"].GetComponent<Text>();
        Assert.Equal("3 Ads", left.text);
        Assert.StartsWith("'ball' is not on screen", Do("click ball 2"));
        Do("click ads-ball");
        Assert.Equal("2 Ads", left.text);
        Assert.True(Logged("ADManager.ShowRewardedVideo"));
        Do("click ads-ball", "click ads-ball");
        Assert.False(Scene.Objects["AdsBall"].activeSelf);

        // Choosing ball 2 moves the choice marker from button 1 to button 2 and switches every
        // chain node to look 2.
        Do("click ball 2");
        Assert.Equal(2, BallCollectData.Instance.ChoiceBall);
        Assert.True(First(Scene.BallButtons[2], "choiceObejcts").activeSelf);
        Assert.False(First(Scene.BallButtons[1], "choiceObejcts").activeSelf);
        Assert.All(Scene.SnakeNodes.SnakeMoveNodeList, node =>
        {
            GameObject[] looks = (GameObject[])Scene.Get(node, "snakeMeshs");
            Assert.True(looks[2].activeSelf);
            Assert.False(looks[1].activeSelf);
        });

        Do("click shop-close", "wait 1");
        Assert.Equal(E_UIType.HomeUI, Screen);
        Assert.False(Scene.Objects["ShopCamera"].activeSelf);
        Assert.True(Scene.Objects["Snake"].activeSelf);
    }

    [Fact]
    public void SettingsMuteTheSoundsToggleTheLicenceAndRestore()
    {
        Start();
        Do("click setting", "wait 1");
        Assert.Equal(E_UIType.SettingUI, Screen);
        Assert.False(Scene.Objects["Snake"].activeSelf);
        Image button = Scene.Objects["SoundButton"].GetComponent<Image>();
        Assert.Equal("SoundOn", button.sprite.name);
        // Muting mutes every sound source and swaps the sprite to SoundOff, with no UI click
        // sound. Unmuting plays that sound once.
        Do("click sound");
        Assert.True(SoundControl.IsMute);
        Assert.All(Scene.Sounds.Values, source => Assert.True(source.mute));
        Assert.Equal("SoundOff", button.sprite.name);
        Assert.Equal(0, Scene.Sounds[E_SoundType.UIReaction].playCount);
        Do("click sound");
        Assert.False(Scene.Sounds[E_SoundType.Hit_Block].mute);
        Assert.Equal("SoundOn", button.sprite.name);
        Assert.Equal(1, Scene.Sounds[E_SoundType.UIReaction].playCount);

        Animator animator = Scene.Objects["SettingUI"].GetComponent<Animator>();
        // The licence button toggles ShowLicense. Closing and reopening settings resets it to
        // false, even if it was left open.
        Do("click license");
        Assert.True(animator.GetBool("ShowLicense"));
        Do("click license");
        Assert.False(animator.GetBool("ShowLicense"));
        Do("click license", "click setting-close", "wait 1", "click setting", "wait 1");
        Assert.False(animator.GetBool("ShowLicense"));
        Do("click license");
        Assert.True(animator.GetBool("ShowLicense"));
        Do("click restore");
        Assert.True(Logged("IapManager.RestorePurchases"));
        Do("click setting-close", "wait 1");
        Assert.Equal(E_UIType.HomeUI, Screen);
        Assert.True(Scene.Objects["Snake"].activeSelf);
    }

    [Fact]
    public void NoAdsChangesNothingUnpaidAndRemovesEveryAdOncePaid()
    {
        Start();
        HorizontalLayoutGroup row = Scene.Objects["ButtonRow"].GetComponent<HorizontalLayoutGroup>();
        // Without a paid answer, the buy attempt for product 0 is logged as unpaid and the banner
        // and button are left as they were.
        Do("click noads");
        Assert.True(Logged("IapManager.buy 0: unpaid"));
        Assert.True(ADManager.Instance.IsBannerShown);
        Assert.True(Scene.Objects["NoAdsButton"].activeSelf);

        // Once paid, the "Ads" pref is saved as "False", the banner and the button are hidden, and
        // the button row spacing becomes -422.
        IapManager.Instance.AnswerPaidForTest();
        Do("click noads");
        Assert.Equal("False", PlayerPrefs.GetString("Ads"));
        Assert.False(ADManager.Instance.IsBannerShown);
        Assert.False(Scene.Objects["NoAdsButton"].activeSelf);
        Assert.Equal(-422, row.spacing);

        // The log is cleared so that the final check sees only what this run logs: a revive and a
        // return home with no ADManager call.
        UnityEngine.Debug.history.Clear();
        Do("press", "release", "wait 0.3");
        SpendAllBalls();
        // WaitFor polls the condition for up to 3 seconds before failing.
        Assert.True(WaitFor(() => Scene.Objects["ReviveButton"].activeInHierarchy, 3));
        Do("wait 0.2", "click revive");
        Assert.Equal(E_UIType.PlayingUI, Screen);
        SpendAllBalls();
        Assert.True(WaitFor(() => Scene.Objects["ToHomeButton"].activeInHierarchy, 3));
        Do("wait 0.2", "click home");
        Assert.Equal(E_UIType.HomeUI, Screen);
        Assert.False(Logged("ADManager"));
    }

    [Fact]
    public void EscapeAsksToExitAndConfirmingQuits()
    {
        Start();
        Do("escape");
        Assert.Equal(E_UIType.ExitUI, Screen);
        Do("wait 1", "escape", "wait 1");
        Assert.Equal(E_UIType.HomeUI, Screen);
        // Escape opens the exit screen, and a second escape returns home. Confirming on the exit
        // screen sets Game.Quit.
        Do("escape", "wait 1", "click exit-yes");
        Assert.True(Game.Quit);
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        // This seed draws the top of the range for the SNS button.
        Start(42417545);
        // Exactly one of the Facebook and YouTube buttons is shown. The test clicks whichever is
        // visible and expects its own link to open last.
        GameObject facebook = Scene.Objects["FacebookButton"];
        Assert.NotEqual(facebook.activeSelf, Scene.Objects["YoutubeButton"].activeSelf);
        Do(facebook.activeSelf ? "click facebook" : "click youtube");
        Assert.Equal(facebook.activeSelf ? Startup.Instance.facebookLink : Startup.Instance.youtubeLink, Application.openedURLs.Last());
        Do("click more-game");
        Assert.Equal("market://search?q=pub:more-games", Application.openedURLs.Last());
        Do("click setting", "wait 1", "click rate");
        Assert.StartsWith("market://details?id=", Application.openedURLs.Last());
        Do("click link");
        Assert.Equal("https://www.example.com/privacy", Application.openedURLs.Last());
    }

    [Fact]
    public void StageDebugMovesTheStageButNotToZero()
    {
        Start();
        // Moving 5 from the first stage shows STAGE 06, with ball colour 5 and pattern 2 enabled.
        Do("click stage 5");
        Assert.Equal("STAGE 06", Scene.StageLabel.text);
        Assert.Equal(Scene.Colors.BallColors[5], Scene.SnakeNodes.SnakeMoveNodeList[0].NowMaterial.color);
        Assert.True(Scene.Patterns[2].enabled);
        // A -6 step would reach 0, so it is ignored. -5 reaches STAGE 01, and that value is kept
        // across Start().
        Do("click stage -6");
        Assert.Equal("STAGE 06", Scene.StageLabel.text);
        Do("click stage -5");
        Assert.Equal("STAGE 01", Scene.StageLabel.text);
        Start();
        Assert.Equal("STAGE 01", Scene.StageLabel.text);
    }

    [Fact]
    public void SavesOutliveARestart()
    {
        Start();
        IapManager.Instance.AnswerPaidForTest();
        // One pass sets the stage, buys no-ads, mutes, chooses ball 0 and watches one ball advert.
        // After Start(), each of these is expected to come back from the save.
        Do("click stage 4", "click noads", "click setting", "wait 1", "click sound", "click setting-close", "wait 1",
            "click shop", "wait 1", "click ball 0", "click ads-ball");
        Start();
        Assert.Equal("STAGE 05", Scene.StageLabel.text);
        Assert.True(SoundControl.IsMute);
        Assert.False(ADManager.Instance.IsBannerShown);
        Assert.Equal(0, BallCollectData.Instance.ChoiceBall);
        Do("click shop", "wait 1");
        Assert.Equal("2 Ads", Scene.Objects["LeftAds"].GetComponent<Text>().text);

        // DataSave writes JSON under the Data folder. Loading it back gives a GameStage whose
        // stage field is 5, the same number the label shows.
        DataSave.Save(GameStage.Instance, "stage.json");
        Assert.True(File.Exists(Path.Combine(Data, "stage.json")));
        Assert.Equal(5, DataSave.Load<GameStage>("stage.json").stage);
    }

    [Fact]
    public void LetterSpacingSpreadsTheGlyphsAroundTheAnchor()
    {
        Start();
        Text label = Scene.StageLabel;
        // With no spacing, the 8 glyphs sit 20 apart starting at -80.
        var plain = Enumerable.Range(0, 8).Select(j => -80f + 20f * j);
        // Centred text gains 4 per glyph at the default spacing and shifts back by half the added
        // width: 7 gaps × 4 / 2 = 14.
        Assert.Equal(plain.Select((x, j) => x + 4f * j - 14f), Game.GlyphPositions(label));
        label.GetComponent<LetterSpacing>().spacing = 20;
        // Spacing 20 doubles the step to 8 per glyph, and the shift becomes 7 × 8 / 2 = 28.
        Assert.Equal(plain.Select((x, j) => x + 8f * j - 28f), Game.GlyphPositions(label));
        label.alignment = TextAnchor.MiddleRight;
        label.SetVerticesDirty();
        // Right alignment moves the plain glyphs 80 left and shifts by the whole added width, 7 ×
        // 8 = 56, so the text still ends at the anchor.
        Assert.Equal(plain.Select((x, j) => x - 80f + 8f * j - 56f), Game.GlyphPositions(label));
    }
}
