/*
 * Each test calls Start() to begin a fresh scene, sets values on the GameStage, SpeedControl and
 * BallCollectData singletons or on scene components, and checks the values derived from them.
 * Where a test nulls a singleton's instance field and reads Instance again, it expects the rebuilt
 * object to return the value set before, so those setters must persist. The fever, block and chain
 * tests need a running scene, which Do drives with input commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules play rests on: the stage formulas and save, the shared speed, the ball data, and in
/// the scene fever counting, a block's damage and colour and the chain's segment cap.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void StageFormulasFollowTheSavedStage()
    {
        Start();
        // At stage 10 the expected values are: speed 0.32, colour index 9, at most 20 obstacles,
        // and nothing, wall, half and normal percentages of 23, 23, 50 and 80.
        GameStage.Instance.Stage = 10;
        Assert.Equal(0.32f, GameStage.GetStageSpeed(), 4);
        Assert.Equal(9, GameStage.GetColorIndex());
        Assert.Equal(20, GameStage.GetMaxObstacleCount());
        Assert.Equal(23, GameStage.GetNothingObstaclePercentage());
        Assert.Equal(23, GameStage.GetWallAppearPercenrage());
        Assert.Equal(50, GameStage.GetHarfObstacleAppearPercentage());
        Assert.Equal(80, GameStage.GetNormalObstacleAppearPercentage());
        // Clearing the cached instance makes GameStage.Instance build a new object. The assertion
        // needs stage 10 back, so assigning Stage has to save it.
        GameStage.instance = null;
        Assert.Equal(10, GameStage.Instance.Stage);

        GameStage.Instance.Stage = 100;
        Assert.Equal(0.5f, GameStage.GetStageSpeed(), 4);
        Assert.Equal(7, GameStage.GetColorIndex());
        Assert.Equal(50, GameStage.GetMaxObstacleCount());
        Assert.Equal(20, GameStage.GetNothingObstaclePercentage());
        Assert.Equal(50, GameStage.GetWallAppearPercenrage());
        // The half-obstacle value is expected to be 130 here, so these percentages are not clamped
        // to 100.
        Assert.Equal(130, GameStage.GetHarfObstacleAppearPercentage());
    }

    [Fact]
    public void SpeedStopsOnceResumesAndIsCapped()
    {
        Start();
        // Writing 0.9 reads back as 0.7, so DefaultSpeed is capped at 0.7. The next lines show
        // Speed capped at 1.
        SpeedControl.DefaultSpeed = 0.9f;
        Assert.Equal(0.7f, SpeedControl.DefaultSpeed);
        SpeedControl.Speed = 1.5f;
        Assert.Equal(1f, SpeedControl.Speed);
        SpeedControl.Speed = 0.5f;
        SpeedControl.Stop();
        // A second Stop must not overwrite the remembered 0.5 with 0. Otherwise Start would resume
        // at 0 instead of 0.5.
        SpeedControl.Stop();
        Assert.True(SpeedControl.IsStopping);
        Assert.Equal(0f, SpeedControl.Speed);
        SpeedControl.Start();
        Assert.False(SpeedControl.IsStopping);
        Assert.Equal(0.5f, SpeedControl.Speed);
        SpeedControl.Stop();
        // Restart resumes at the default of 0.7, while Start resumes at the speed that was running
        // before Stop.
        SpeedControl.Restart();
        Assert.False(SpeedControl.IsStopping);
        Assert.Equal(0.7f, SpeedControl.Speed);
    }

    [Fact]
    public void BallDataStartsOnLookOneAndSavesTheChoice()
    {
        Start();
        Assert.Equal(1, BallCollectData.Instance.ChoiceBall);
        // Each bought flag becomes its index, or -1 when not bought, and the -1s are dropped. So a
        // fresh save owns only look 1.
        Assert.Equal(new[] { 1 }, BallCollectData.Instance.BoughtData.Select((bought, i) => bought ? i : -1).Where(i => i >= 0));
        int raised = 0;
        // The counter checks that one assignment raises the event exactly once.
        BallCollectData.Instance.ChangeChoiceBallEvent += () => raised++;
        BallCollectData.Instance.ChoiceBall = 5;
        Assert.Equal(1, raised);
        BallCollectData.instance = null;
        Assert.Equal(5, BallCollectData.Instance.ChoiceBall);
    }

    [Fact]
    public void FeverCountsPassedRingsAndAHitStartsAgain()
    {
        Start();
        // Press and release start a run, which sets the base speed of 0.302 that the fever lerp
        // starts from.
        Do("press", "release");
        SnakeFever fever = Scene.Objects["Snake"].GetComponent<SnakeFever>();
        for (int i = 1; i <= 3; i++)
        {
            fever.AddFeverCount();
            // Each counted ring moves the speed a sixth of the way to 0.9. For i = 1 that is 0.302
            // + 0.598 / 6 ≈ 0.4017.
            Assert.Equal(Mathf.Lerp(0.302f, 0.9f, i / 6f), SpeedControl.Speed, 4);
        }

        fever.ReSetFeverCount();
        for (int i = 1; i <= 5; i++)
        {
            fever.AddFeverCount();
        }

        // After a reset, five counts stay below fever. The sixth turns fever on and reaches t = 1,
        // which is speed 0.9.
        Assert.False(SnakeFever.IsFever);
        fever.AddFeverCount();
        Assert.True(SnakeFever.IsFever);
        Assert.Equal(0.9f, SpeedControl.Speed, 4);
        // A count beyond six leaves the speed at 0.9.
        fever.AddFeverCount();
        Assert.Equal(0.9f, SpeedControl.Speed, 4);
        // Fever survives two hits, and every chain node turns dark red (155, 0, 0). The third hit
        // ends fever and drops the speed straight back to the base of 0.302.
        fever.MinusFeverCount();
        fever.MinusFeverCount();
        Assert.True(SnakeFever.IsFever);
        Assert.All(Scene.SnakeNodes.SnakeMoveNodeList, node => Assert.Equal(new Color(155f / 255f, 0f, 0f), node.NowMaterial.color));
        fever.MinusFeverCount();
        Assert.False(SnakeFever.IsFever);
        Assert.Equal(0.302f, SpeedControl.Speed, 4);
        Assert.Equal(Scene.Colors.BallColors[0], Scene.SnakeNodes.HpText.color);
    }

    [Fact]
    public void ABlockShowsItsNumberGradesItsColourAndPopsAtZero()
    {
        Start();
        Obstacle block = Scene.Blocks[0];
        // The expected t values fit count / last argument × 1.5. Count 4 with 10 gives 0.6, and
        // count 3 gives 0.45. Count 1 with 1 gives 1.5, which Color.Lerp clamps to 1, giving
        // EndColor.
        block.InitObstacle(4, Scene.Rings[3].transform, 90, 10);
        StageColor colors = Scene.Colors.ObstacleColors[0];
        MeshRenderer mesh = block.GetComponent<MeshRenderer>();
        Assert.Equal(Color.Lerp(colors.StartColor, colors.EndColor, 0.6f), mesh.material.color);
        block.Damaged(1);
        Assert.Equal(3, block.ObstacleCount);
        Assert.Equal("3", ((TextMesh)Scene.Get(block, "hpCount")).text);
        Assert.Equal(Color.Lerp(colors.StartColor, colors.EndColor, 0.45f), mesh.material.color);
        // Damage of 3 on a count of 3 hides the block and plays the break sound once. IsActive is
        // still expected to be true afterwards.
        block.Damaged(3);
        Assert.False(block.gameObject.activeSelf);
        Assert.True(block.IsActive);
        Assert.Equal(1, Scene.Sounds[E_SoundType.Bloken].playCount);
        block.InitObstacle(1, Scene.Rings[3].transform, 90, 1);
        Assert.Equal(colors.EndColor, mesh.material.color);
    }

    [Fact]
    public void TheChainShowsFifteenSegmentsAtMost()
    {
        Start();
        SnakeNodes nodes = Scene.SnakeNodes;
        // Adding 20 gives 24, so the chain starts with 4 nodes. Only 15 of them become moving
        // segments.
        nodes.AddNode(20);
        Assert.Equal(24, nodes.NodeCount);
        Assert.Equal(15, nodes.SnakeMoveNodeList.Count);
        // Removing one leaves 23, which is still above the cap, so the segment list stays at 15.
        nodes.RemoveNode();
        Assert.Equal(15, nodes.SnakeMoveNodeList.Count);
        // At 12 nodes the count is under the cap, so the segments match it exactly.
        while (nodes.NodeCount > 12)
        {
            nodes.RemoveNode();
        }

        Assert.Equal(12, nodes.SnakeMoveNodeList.Count);
        // The routine raises the HP text to 17 at once, but the segments only catch up after a
        // wait, again capped at 15.
        nodes.StartCoroutine(nodes.AddNodeRoutine(5));
        Assert.Equal("17", nodes.HpText.text);
        Do("wait 1");
        Assert.Equal(15, nodes.SnakeMoveNodeList.Count);
    }
}
