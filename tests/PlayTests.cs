/*
 * Plays the game end to end through text commands (press, release, drag, click, wait) and checks
 * the scene after each step: screens, labels, the ball chain, ring and block positions, sound and
 * particle play counts, and lines logged for ad and analytics calls. Each test starts a Game with
 * a seed and either mouse or touch input. Calling Start again on the same save folder shows what
 * the save carried over. Time moves only through wait commands and WaitFor, at 60 frames a second.
 * The long tests call Dodge on every frame to steer between rings, and several spend balls or set
 * progress directly to reach a failure or a clear quickly.
 */
using System;
using System.Linq;
using Percent;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The run, from launch to a cleared stage, played through the scene of example/.
/// </summary>
public class PlayTests : Play
{
    /// <summary>
    /// Indexed by zero-based stage: STAGE 01 uses index 0, so the home reset at STAGE 02 expects
    /// index 1.
    /// </summary>
    private Color BallColor(int index)
    {
        return Scene.Colors.BallColors[index];
    }

    [Fact]
    public void LaunchShowsHomeWithTheSavedStageColoursAndMute()
    {
        // A fresh save folder opens at STAGE 01 with four balls, the snow particle, the banner and
        // the no-ads button.
        Start();
        Assert.Equal(E_UIType.HomeUI, Screen);
        Assert.Equal("STAGE 01", Scene.StageLabel.text);
        Assert.Equal(4, Scene.SnakeNodes.SnakeMoveNodeList.Count);
        Assert.All(Scene.SnakeNodes.SnakeMoveNodeList, node => Assert.Equal(BallColor(0), node.NowMaterial.color));
        Assert.True(Scene.Objects["SnowParticle"].activeSelf);
        Assert.True(ADManager.Instance.IsBannerShown);
        Assert.True(Scene.Objects["NoAdsButton"].activeInHierarchy);
        Assert.Equal(-174, Scene.Objects["ButtonRow"].GetComponent<HorizontalLayoutGroup>().spacing);

        // Choosing stage 16 and muting from the settings panel must survive a relaunch. The second
        // Start reuses the same Data folder, so the label, particles, mute and colours below all
        // come from the save, with index 16 shown as STAGE 17.
        Do("click stage 16", "click setting", "wait 1", "click sound");
        Start();
        Assert.Equal("STAGE 17", Scene.StageLabel.text);
        Assert.True(Scene.Objects["StarParticle"].activeSelf);
        Assert.False(Scene.Objects["SnowParticle"].activeSelf);
        Assert.True(SoundControl.IsMute);
        Assert.All(Scene.Sounds.Values, source => Assert.True(source.mute));
        // The background material is read from a non-public field. Its _Color2 holds the top
        // colour and _Color the bottom one.
        Material background = (Material)Scene.Get(Scene.Objects["Background"].GetComponent<Background>(), "imageMaterial");
        Assert.Equal(Scene.Colors.TopColors[16], background.GetColor("_Color2"));
        Assert.Equal(Scene.Colors.BottomColors[16], background.GetColor("_Color"));
        Assert.Equal(Scene.Colors.PillarColors[16], Scene.Objects["Pillar"].GetComponent<MeshRenderer>().material.color);
        Assert.Equal(BallColor(16), Scene.SnakeNodes.SnakeMoveNodeList[0].NowMaterial.color);
    }

    [Theory]
    [InlineData(false, "release", "Disappear")]
    [InlineData(false, "drag 5", "DisappearToRight")]
    [InlineData(false, "drag -5", "DisappearToLeft")]
    [InlineData(true, "release", "Disappear")]
    [InlineData(true, "drag -5", "DisappearToRight")]
    [InlineData(true, "drag 5", "DisappearToLeft")]
    public void PressOrDragStartsARunWithTheMatchingTrigger(bool touch, string input, string trigger)
    {
        // Mouse and touch map drag signs oppositely: a mouse drag of +5 plays DisappearToRight, a
        // touch drag of +5 plays DisappearToLeft, and a plain release plays Disappear either way.
        // Pressing alone leaves the home screen up.
        Start(1, touch);
        Do("press");
        Assert.Equal(E_UIType.HomeUI, Screen);
        Do(input, "wait 0.5");
        Assert.Equal(trigger, Scene.Objects["HomeUI"].GetComponent<Animator>().triggers.Last());
        Assert.Equal(E_UIType.PlayingUI, Screen);
        Assert.True(Scene.Objects["PlayingUI"].activeSelf);
        Assert.False(Scene.Objects["HomeUI"].activeSelf);
        // 0.302 is the starting speed, and also the low end of the Lerp checked in the ring test.
        Assert.Equal(0.302f, SpeedControl.Speed, 3);
        Assert.True(Scene.Patterns[0].enabled);
        // A run begins with exactly one active ring, and that ring carries blocks.
        ObstacleWave_2 ring = Assert.Single(Scene.Rings, r => r.IsActive);
        Assert.NotEmpty(BlocksOf(ring));
    }

    [Fact]
    public void DragTurnsTheHeadClampedAndBlockedByWallsAndEdges()
    {
        Start();
        Do("press", "release", "wait 0.2", "press");
        float start = HeadAngle;
        // One drag unit turns 0.06 degrees, and a mouse drag is clamped to 16 units. So -100 and
        // -16 each turn 0.96 degrees to the left, for 1.92 in total.
        Do("drag -100");
        Assert.Equal(0.96f, TurnSince(start), 2);
        Do("drag -16", "wait 0.5");
        Assert.Equal(1.92f, TurnSince(start), 2);
        // After half a second the second node's rotation is within 0.2 degrees of the head's, so
        // the followers have taken up the head's turn.
        Assert.True(Quaternion.Angle(Scene.HeadBody.transform.rotation, Scene.SnakeNodes.SnakeMoveNodeList[1].transform.rotation) < 0.2f);

        // A wall 15 degrees to the left stops turns to the left only.
        ObstacleWave_2 spare = Scene.Rings[3];
        // The spare ring is moved to y = 1 so its wall sits just above the head, rotated from the
        // current head angle plus 15.
        spare.transform.position = Vector3.up;
        Wall wall = Scene.Walls[0];
        wall.gameObject.SetActive(true);
        wall.transform.parent = spare.transform;
        wall.transform.localPosition = Vector3.zero;
        wall.transform.localRotation = Quaternion.AngleAxis(HeadAngle + 15f, Vector3.forward);
        start = HeadAngle;
        Do("drag -16");
        // The 0.96-degree left turn is refused entirely, while the right drag that follows still
        // turns the head.
        Assert.Equal(0, TurnSince(start), 2);
        Do("drag 16", "release");
        Assert.True(TurnSince(start) < 0);

        // A block's right edge just above the head turns it to the right, until the head is clear.
        wall.ObstacleActiveFalse();
        start = HeadAngle;
        // With one Normal block placed at start + 36, the head must be pushed 12 to 15 degrees to
        // the right within 0.2 seconds, which is why TurnSince is negated.
        spare.Appear(new[] { 1 }, new[] { E_ObstacleType.Normal }, new[] { start + 36f }, 4);
        Do("wait 0.2");
        Assert.InRange(-TurnSince(start), 12f, 15f);
    }

    [Fact]
    public void TouchDragTurnsByTheWholeDelta()
    {
        Start(1, true);
        Do("press", "release", "wait 0.2");
        float start = HeadAngle;
        Do("press", "drag 100");
        // Touch drags are not clamped and turn the other way: +100 units × 0.06 gives -6 degrees.
        Assert.Equal(-6f, TurnSince(start), 2);
    }

    [Fact]
    public void RingsFallSpawnAndAreRecycledBelowTheDeadHeight()
    {
        Start(1, true);
        Do("press", "release");
        ObstacleWave_2 first = Scene.Rings.Single(r => r.IsActive);
        float height = first.transform.position.y;
        Do("wait 0.5");
        // At 60 frames a second, half a second is 30 frames of 0.302 each, so the ring should have
        // fallen 0.302 × 60 × 0.5 = 9.06 units, checked to one decimal.
        Assert.Equal(height - 0.302f * 60 * 0.5f, first.transform.position.y, 1);
        Assert.True(WaitFor(() => Scene.Rings.Count(r => r.IsActive) == 2));
        // The second ring spawns as the first crosses SpawnTriggerHeight. The 0.4 margin is larger
        // than one frame's fall of 0.302.
        Assert.InRange(first.transform.position.y, Scene.SpawnTriggerHeight - 0.4f, Scene.SpawnTriggerHeight);
        Dodge();
        // Either outcome passes: the ring has dropped below DeadHeight, or it has already been
        // recycled to above the spawn height.
        Assert.True(WaitFor(() => first.transform.position.y < Scene.DeadHeight || first.transform.position.y > Scene.SpawnTriggerHeight, 3));
        Assert.True(Scene.Rings.Count(r => r.IsActive) <= 2);
        ObstacleWave_2[] rings = Scene.Rings.Where(r => r.IsActive).ToArray();
        // Every active block and wall must hang under an active ring, so recycling leaves no stray
        // pieces.
        Assert.Equal(Scene.Blocks.Count(b => b.gameObject.activeSelf), rings.Sum(r => BlocksOf(r).Length));
        Assert.Equal(Scene.Walls.Count(w => w.gameObject.activeSelf), Scene.Walls.Count(w => rings.Any(r => w.transform.parent == r.transform)));
        // Passing one ring moves the speed a sixth of the way from 0.302 to 0.9: 0.302 + 0.598 / 6
        // ≈ 0.402.
        Assert.Equal(Mathf.Lerp(0.302f, 0.9f, 1 / 6f), SpeedControl.Speed, 3);
    }

    [Fact]
    public void HittingABlockSpendsBallsUntilItBreaks()
    {
        Start(1, true);
        Do("press", "release");
        ObstacleWave_2 ring = Scene.Rings.Single(r => r.IsActive);
        // Picks the weakest full 36-degree block, which should hold 2 or 3, so the first hit
        // leaves it standing. Steering to angle + 18 aims at its middle.
        var target = BlocksOf(ring).Where(b => b.width == 36).OrderBy(b => b.block.ObstacleCount).First();
        Assert.InRange(target.block.ObstacleCount, 2, 3);
        int number = target.block.ObstacleCount;
        SteerTo(target.angle + 18);
        // A hit stops the run. The count and the HP (4 to 3) each drop by one, the block recolours
        // for its new count, and the ring holds its height.
        Assert.True(WaitFor(() => SpeedControl.IsStopping, 5));
        float height = ring.transform.position.y;
        Assert.Equal(number - 1, target.block.ObstacleCount);
        Assert.Equal((4 - 1).ToString(), Scene.SnakeNodes.HpText.text);
        Assert.Equal(target.block.GetColorToCount(), target.block.GetComponent<MeshRenderer>().material.color);
        Assert.True(Scene.Sounds[E_SoundType.Hit_Block].playCount > 0);
        Assert.Contains((ParticleSystem[])Scene.Get(Scene.Objects["AttackParticles"].GetComponent<SnakeAttackParticle>(), "attackParticles"), p => p.playCount > 0);
        Assert.Equal(height, ring.transform.position.y);
        // Hits are spaced in time: after one frame-length wait the count is unchanged, and after a
        // second wait it has dropped again.
        Do("wait 0.017");
        Assert.Equal(number - 1, target.block.ObstacleCount);
        Do("wait 0.017");
        Assert.Equal(number - 2, target.block.ObstacleCount);

        // Breaking plays the Bloken sound once and one of the first four shared particles. Speed
        // then returns to 0.302 and the ring falls again.
        Assert.True(WaitFor(() => !target.block.gameObject.activeSelf, 1));
        Assert.Equal(1, Scene.Sounds[E_SoundType.Bloken].playCount);
        Assert.Contains(Scene.Particles.Take(4), p => p.playCount == 1);
        Assert.False(SpeedControl.IsStopping);
        Assert.Equal(0.302f, SpeedControl.Speed, 3);
        Do("wait 0.2");
        Assert.True(ring.transform.position.y < height);
    }

    [Fact]
    public void PickingUpAnItemAddsItsNumberAndSegments()
    {
        Start(1, true);
        // Every pooled item is shown with Appear(2) before the run, so one lies in reach, and the
        // lowest one is aimed at.
        foreach (SnakeNodeItem used in Scene.Items)
        {
            used.Appear(2);
        }

        Do("press", "release", "wait 0.2");
        SnakeNodeItem item = Scene.Items.Where(i => i.gameObject.activeSelf).OrderBy(i => i.transform.position.y).First();
        SteerTo(Scene.AngleOf(-item.transform.forward));
        int sounds = Scene.Sounds[E_SoundType.Get_Item].playCount;
        Assert.True(WaitFor(() => !item.gameObject.activeSelf, 3));
        // The HP text reads 5 as soon as the item is gone, but the fifth segment is still pending
        // and must arrive within half a second. The pickup sound is expected twice or more.
        Assert.Equal("5", Scene.SnakeNodes.HpText.text);
        Assert.Equal(4, Scene.SnakeNodes.SnakeMoveNodeList.Count);
        Assert.True(WaitFor(() => Scene.SnakeNodes.SnakeMoveNodeList.Count == 5, 0.5f));
        Assert.True(Scene.Sounds[E_SoundType.Get_Item].playCount >= sounds + 2);
    }

    [Fact]
    public void SixRingsWithoutAHitStartFeverWhichSmashesARing()
    {
        // Dodging seed 5 for up to 60 seconds must reach fever, which runs at 0.9, the top of the
        // speed Lerp.
        Start(5, true);
        Do("press", "release");
        Assert.True(WaitFor(() =>
        {
            Dodge();
            return SnakeFever.IsFever;
        }, 60));
        Assert.Equal(0.9f, SpeedControl.Speed, 3);
        Color fever = SnakeFever.FeverColor;
        // Fever recolours every node and the HP text with FeverColor and shows the fever particle.
        Assert.All(Scene.SnakeNodes.SnakeMoveNodeList, node => Assert.Equal(fever, node.NowMaterial.color));
        Assert.Equal(fever, Scene.SnakeNodes.HpText.color);
        Assert.True(Scene.Objects["FeverParticle"].activeSelf);

        ObstacleWave_2 next = Scene.Rings.Where(r => r.IsActive && r.transform.position.y > 1.5f).OrderBy(r => r.transform.position.y).First();
        var blocks = BlocksOf(next);
        // Steers into the middle of the next ring's first block. In fever the whole ring empties:
        // every one of its blocks is detached (parent null), not only the one hit, and fever
        // continues.
        SteerTo(blocks[0].angle + blocks[0].width / 2);
        Assert.True(WaitFor(() => BlocksOf(next).Length == 0, 5));
        Assert.True(SnakeFever.IsFever);
        Assert.All(blocks, b => Assert.Null(b.block.transform.parent));
        // The detached blocks later go inactive and return under their pool. The Replace lets a
        // Twice pool pass as the Normal one.
        Assert.True(WaitFor(() => blocks.All(b => !b.block.gameObject.activeSelf && !b.block.IsActive), 2));
        Assert.All(blocks, b => Assert.Equal("NormalObstaclePool", b.block.transform.parent.name.Replace("Twice", "Normal")));
    }

    [Fact]
    public void SpendingTheLastBallShowsTheFailedResultAndCountdown()
    {
        // Seed 1 with a mouse and no steering loses every ball within five seconds.
        Start();
        Do("press", "release");
        Assert.True(WaitFor(() => Scene.SnakeNodes.NodeCount == 0, 5));
        Do("wait 0.1");
        // Just after the last ball, the meshes and HP are hidden, one particle after the first
        // four has played, and play has stopped. Speed reaches 0 within another 0.2 seconds.
        Assert.False(Scene.Objects["Meshs"].activeSelf);
        Assert.False(Scene.SnakeNodes.HpText.gameObject.activeSelf);
        Assert.Contains(Scene.Particles.Skip(4), p => p.playCount == 1);
        Assert.False(GameControl.IsPlaying);
        Do("wait 0.2");
        Assert.Equal(0, SpeedControl.Speed);
        Assert.True(WaitFor(() => Scene.Objects["ResultUI"].activeSelf, 1.5f));
        Text result = Scene.Objects["NoneClearText"].GetComponent<Text>();
        // The progress is cut to a whole percent: 0.437 × 100 = 43.7 gives "43% COMPLETE".
        Assert.Equal((int)(Scene.StageProgress.StageProgressValue * 100) + "% COMPLETE", result.text);
        Assert.True(Scene.Objects["NoneClearIcon"].activeSelf);
        Assert.False(Scene.Objects["GameClearIcon"].activeSelf);
        // The countdown starts at 1 with the home button hidden. It must reach 0, and the home
        // button must appear, within 1.1 seconds each, after which the revive button is gone.
        Text count = Scene.Objects["MoreCountText"].GetComponent<Text>();
        Assert.Equal("1", count.text);
        Assert.False(Scene.Objects["ToHomeButton"].activeSelf);
        Assert.True(WaitFor(() => count.text == "0", 1.1f));
        Assert.True(WaitFor(() => Scene.Objects["ToHomeButton"].activeSelf, 1.1f));
        Assert.False(Scene.Objects["ReviveButton"].activeInHierarchy);
    }

    [Fact]
    public void ASecondFailureShowsTheHomeButtonAtOnce()
    {
        Start();
        Do("press", "release");
        Assert.True(WaitFor(() => Scene.Objects["ResultUI"].activeSelf, 5));
        // Reviving once and failing again shows the result screen with the home button up and no
        // countdown.
        Do("wait 0.2", "click revive");
        Assert.True(WaitFor(() => Scene.Objects["ResultUI"].activeSelf && Screen == E_UIType.ResultUI && Scene.Objects["ToHomeButton"].activeSelf, 20));
        Assert.False(Scene.Objects["MoreCountText"].activeSelf);
    }

    [Theory]
    [InlineData(1, "5", true)]
    [InlineData(6, "10", true)]
    [InlineData(9, "5", false)]
    public void ReviveWatchesAVideoAndBringsTheChainBack(int stage, string number, bool fever)
    {
        Start();
        Do("press", "release", "wait 0.3");
        // Two balls are added and then all spent, so the first run fails. It is abandoned through
        // home before the chosen stage is played.
        Scene.SnakeNodes.StartCoroutine(Scene.SnakeNodes.AddNodeRoutine(2));
        Do("wait 0.5");
        SpendAllBalls();
        Assert.True(WaitFor(() => Scene.Objects["ToHomeButton"].activeInHierarchy, 5));
        Do("click home", "wait 0.5", "click stage " + (stage - 1), "press", "release", "wait 0.3");
        SpendAllBalls();
        // The run at the chosen stage fails with revive offered. Reviving must restore the given
        // HP and fever state: stage 1 gives 5 with fever, stage 6 gives 10 with fever, stage 9
        // gives 5 without.
        Assert.True(WaitFor(() => Scene.Objects["ReviveButton"].activeInHierarchy, 3));
        Do("wait 0.2", "click revive", "wait 0.2");
        // Reviving goes through the rewarded video call, found in the log, and returns to
        // PlayingUI with speed above zero.
        Assert.True(Logged("ADManager.ShowRewardedVideo"));
        Assert.Equal(number, Scene.SnakeNodes.HpText.text);
        Assert.Equal(fever, SnakeFever.IsFever);
        Assert.True(GameControl.IsPlaying);
        Assert.True(SpeedControl.Speed > 0);
        Assert.Equal(E_UIType.PlayingUI, Screen);
        Assert.True(Scene.Objects["PlayingUI"].activeSelf);
    }

    /// <summary>
    /// Plays from home until the stage is cleared, with the bar set near its end.
    /// </summary>
    private void ClearStage()
    {
        Do("press", "release");
        // Progress is set to 0.975 right after the run starts, so only the last stretch has to be
        // dodged within the 60 seconds.
        Scene.StageProgress.StageProgressValue = 0.975f;
        Assert.True(WaitFor(() =>
        {
            Dodge();
            return Screen == E_UIType.ResultUI;
        }, 60));
    }

    [Fact]
    public void TouchingTheClearRingClearsTheStage()
    {
        Start(2, true);
        // The run is failed and revived first, so the clear happens on a revived run.
        Do("click stage 2", "press", "release", "wait 0.3");
        SpendAllBalls();
        Assert.True(WaitFor(() => Scene.Objects["ReviveButton"].activeInHierarchy, 3));
        Do("wait 0.2", "click revive");
        ClearStage();
        // The clear ring breaks apart: every one of its rigidbody pieces loses its parent.
        Assert.All((Rigidbody[])Scene.Get(Scene.ClearWave, "rigidbodys"), piece => Assert.Null(piece.transform.parent));
        // Clearing from here leaves GameStage at 4, and the analytics line logged for the clear
        // must be present.
        Assert.Equal(4, GameStage.Instance.Stage);
        Assert.True(Logged("Analytics.LogEvent Stage/Stage/Clear 1"));
        Assert.True(WaitFor(() => Scene.Objects["ResultUI"].activeSelf, 2));
        Assert.True(Scene.Objects["GameClearIcon"].activeSelf);
        Assert.False(Scene.Objects["NoneClearIcon"].activeSelf);
        Assert.Equal(1, Scene.Objects["ClearParticle"].GetComponent<ParticleSystem>().playCount);
        Assert.Equal(1, Scene.Sounds[E_SoundType.StageClear].playCount);
        // A clear shows the clear icon, particle and sound once each, with neither a countdown nor
        // revive.
        Assert.False(Scene.Objects["MoreCountText"].activeSelf);
        Assert.False(Scene.Objects["ReviveButton"].activeInHierarchy);
        // Going home after this clear opens RatingUI, and a relaunch shows STAGE 04 from the save.
        Do("wait 0.2", "click home", "wait 0.5");
        Assert.Equal(E_UIType.RatingUI, Screen);
        Start();
        Assert.Equal("STAGE 04", Scene.StageLabel.text);
    }

    [Fact]
    public void HomeResetsTheWorldAndAClearToStageFourAsksForARating()
    {
        Start();
        // Failing at STAGE 02 and going home shows an interstitial and resets rings, items, HP,
        // chain length and progress, while the stage stays the same.
        Do("click stage 1", "press", "release", "wait 0.3");
        SpendAllBalls();
        Assert.True(WaitFor(() => Scene.Objects["ToHomeButton"].activeInHierarchy, 5));
        Do("click home");
        Assert.True(Logged("ADManager.ShowInterstitialAd"));
        Assert.Equal(E_UIType.HomeUI, Screen);
        Do("wait 0.5");
        Assert.True(Scene.Objects["HomeUI"].activeSelf);
        Assert.DoesNotContain(Scene.Rings, r => r.IsActive);
        Assert.DoesNotContain(Scene.Items, i => i.gameObject.activeSelf);
        Assert.Equal("4", Scene.SnakeNodes.HpText.text);
        Assert.Equal(4, Scene.SnakeNodes.SnakeMoveNodeList.Count);
        Assert.Equal(BallColor(1), Scene.SnakeNodes.SnakeMoveNodeList[0].NowMaterial.color);
        Assert.Equal(0, Scene.StageProgress.StageProgressValue);
        Assert.Equal("STAGE 02", Scene.StageLabel.text);

        // A second game on the same folder clears the stage. Home then opens RatingUI at STAGE 04
        // with the first pattern already enabled, and rating-home returns to HomeUI.
        Start(2, true);
        Do("click stage 1");
        ClearStage();
        Do("wait 2", "click home", "wait 0.5");
        Assert.Equal(E_UIType.RatingUI, Screen);
        Assert.Equal("STAGE 04", Scene.StageLabel.text);
        Assert.True(Scene.Patterns[0].enabled);
        Do("click rating-home", "wait 0.5");
        Assert.Equal(E_UIType.HomeUI, Screen);
    }

    [Theory]
    [InlineData(2, 0)]
    [InlineData(3, 1)]
    [InlineData(6, 2)]
    [InlineData(9, 3)]
    [InlineData(12, 4)]
    public void EachStageStartsItsPattern(int stage, int pattern)
    {
        // Stage numbers are one-based and click indices zero-based. Stages 2, 3, 6, 9 and 12 must
        // enable patterns 0 to 4 in turn, and patterns 0 and 4 are checked only by index.
        Start();
        Do("click stage " + (stage - 1), "press", "release", "wait 0.1");
        Assert.Equal(pattern, Array.FindIndex(Scene.Patterns, p => p.enabled));
        ObstacleWave_2 ring = Scene.Rings.Single(r => r.IsActive);
        // Pattern 3 is checked after three seconds: its ring carries no blocks, items are out,
        // progress has begun and speed is above the default.
        if (pattern == 3)
        {
            Do("wait 3");
        }

        var blocks = BlocksOf(ring);
        switch (pattern)
        {
            case 1:
                // Pattern 1 must include at least one block with a count of 1.
                Assert.Contains(blocks, b => b.block.ObstacleCount == 1);
                break;
            case 2:
                // Pattern 2 sets HP to 99 behind a ring whose blocks cover all 360 degrees.
                // Recover brings HP down to 10 within 0.2 seconds.
                Assert.Equal("99", Scene.SnakeNodes.HpText.text);
                Assert.Equal(360, blocks.Sum(b => b.width));
                Scene.Patterns[2].Recover();
                Do("wait 0.2");
                Assert.Equal("10", Scene.SnakeNodes.HpText.text);
                break;
            case 3:
                Assert.Empty(blocks);
                Assert.Contains(Scene.Items, i => i.gameObject.activeSelf);
                Assert.True(Scene.StageProgress.StageProgressValue > 0);
                Assert.True(SpeedControl.Speed > SpeedControl.DefaultSpeed);
                break;
        }
    }
}
