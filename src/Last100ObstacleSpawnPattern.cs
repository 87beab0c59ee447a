/*
 * Runs a pattern whose progress counts items rather than time or kills. Each item placement in
 * AppearItem adds one or two to itemAppearCount, and StageProgressValue and SpeedControl.Speed are
 * recomputed from itemAppearCount / maxItemCount. Once progress reaches 0.98 with one wave still
 * active, ObstacleWaveSpawn sends a single ring of five Twice obstacles of 99 each, and after that
 * wave passes the clear wave appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class Last100ObstacleSpawnPattern : ObstacleSpawnPattern
{
    int itemAppearCount = 0;
    bool ferverGuardAppeard = false;
    int maxItemCount = 220;

    /// <summary>
    /// 450 minus the truncated Stage * 0.8, floored at 260: Stage 100 gives 370, Stage 250 gives
    /// 250 and so 260.
    /// </summary>
    public void SetMaxItemCount()
    {
        maxItemCount = 450 - ((int)(GameStage.Instance.Stage * 0.8f));

        if(maxItemCount < 260)
        {
            maxItemCount = 260;
        }
    }

    void FixedUpdate()
    {
        if(GameControl.IsPlaying == true)
        {
            ObstacleWaveDown();
        }
    }

    /// <summary>
    /// Sets maxItemCount before the first spawn.
    /// </summary>
    private void Start()
    {
        ResetObstacleWave();
    }

    public override void ResetObstacleWave()
    {
        base.ResetObstacleWave();
        itemAppearCount = 0;
        ferverGuardAppeard = false;

        SetMaxItemCount();
    }


    public override void Recover()
    {
        ResetObstacleWave();
        while(activeWaveList.Count != 0)
        {
            PopObstacleWave(0);
        }
        activeWaveList.Clear();
        ferverGuardAppeard = false;

        // Restarts at half: with maxItemCount 370 this gives 185 items, progress 0.5 - 0.02 =
        // 0.48, and a speed 48 percent of the way from DefaultSpeed to 0.8.
        itemAppearCount = maxItemCount / 2;
        stageProgress.StageProgressValue = (((float)itemAppearCount / maxItemCount) > 0.02) ? (float)itemAppearCount / maxItemCount - 0.02f : 0;
        SpeedControl.Start();
        SpeedControl.Speed = Mathf.Lerp(SpeedControl.DefaultSpeed, 0.8f, stageProgress.StageProgressValue);
        ObstacleWaveSpawn();
    }

    public override void CheckStageClearWave()
    {
    }

    public override void ObstacleWaveSpawn()
    {
        // The one-wave check matches the call from CheckObstacleSpawn, which runs only with a
        // non-empty list below maxSpawnCount; after the final ring is sent neither branch runs, so
        // no further rings appear.
        if(stageProgress.StageProgressValue >= 0.98f && ferverGuardAppeard == false && activeWaveList.Count == 1)
        {
            ferverGuardAppeard = true;
            Last100ObstacleWaveSpawn();
        }
        else if(stageProgress.StageProgressValue < 0.98f)
        {
            NotCriticalObstacleWaveSpawn(snakeNodes.NodeCount);
        }
    }

    /// <summary>
    /// Sends the final ring directly, skipping the flag and progress checks.
    /// </summary>
    public void AppaerLast100()
    {
        Last100ObstacleWaveSpawn();
    }


    public void FeverGuardObstacleWaveSpawn()
    {
        E_ObstacleType type = E_ObstacleType.Twice;

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(new int[] { 1, 1, 1, 1, 1 },
            new E_ObstacleType[] { type, type, type, type, type }, new float[] { 0, 72, 144, 216, 288 }, snakeNodes.NodeCount,false);
    }

    /// <summary>
    /// Fixed angles with no random offset.
    /// </summary>
    public void Last100ObstacleWaveSpawn()
    {
        E_ObstacleType type = E_ObstacleType.Twice;

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(new int[] { 99, 99, 99, 99, 99 },
            new E_ObstacleType[] { type, type, type, type, type }, new float[] { 0, 72, 144, 216, 288 }, snakeNodes.NodeCount, false);
    }

    public void NotCriticalObstacleWaveSpawn(int _nodeCount)
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        for (int angle = 0; angle < endAngle;)
        {
            // Each step is 72 degrees with the GetHarfObstacleAppearPercentage chance, otherwise
            // 36; an item may be placed at each step's end angle.
            if (Random.Range(1, 101) < GameStage.GetHarfObstacleAppearPercentage() && angle + 72 <= endAngle)
            {
                angle += 72;
            }
            else if (angle + 36 <= endAngle)
            {
                angle += 36;
            }
            else
            {
                angle += 72;
            }

            AppearItem(angle + startAngle);
        }

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(), snakeNodes.NodeCount, false);

        snakeItemCount = 0;
    }

    public override void AppearItem(float _angle)
    {
        // At most six placements per ring; Random.Range(1, 3) gives 1 or 2 items, spawned at the
        // trigger height and spawn position without the base class's 5-unit offsets.
        if (snakeItemCount >= 6)
        {
            return;
        }

        if (GetRandom.GetRandomCount(1, 100) <= 70)
        {
            int itemCount = UnityEngine.Random.Range(1, 3);
            itemAppearCount += itemCount;
            snakeItemSpawnControl.ItempSpawn(obstacleSpawnTriggerYPoint, obstacleSpawnPosition, Quaternion.AngleAxis(_angle, Vector3.up), itemCount);
            snakeItemCount++;
        }

        // Recomputed on every uncapped call, even when no item spawned: 111 of 370 gives 0.3 -
        // 0.02 = 0.28, and ratios of 0.02 or less give 0.
        stageProgress.StageProgressValue = (((float)itemAppearCount / maxItemCount) > 0.02) ? (float)itemAppearCount / maxItemCount - 0.02f : 0;
        SpeedControl.Speed = Mathf.Lerp(SpeedControl.DefaultSpeed, 0.8f, stageProgress.StageProgressValue);
    }

    public override void ObstacleWaveDown()
    {
        base.ObstacleWaveDown();
        CheckObstacleDead();
        CheckObstacleSpawn();
    }

    public override void CheckObstacleDead()
    {
        // The base version is not called, so passed waves add no fever count; the clear wave needs
        // the final ring sent, no waves left and progress above 0.9.
        if (activeWaveList.Count >= 1)
        {
            if (activeWaveList[0].transform.position.y < obstacleDeadYPosition)
            {
                PopObstacleWave(0);

                if (ferverGuardAppeard && activeWaveList.Count == 0 && stageClearWave.gameObject.active == false && stageProgress.StageProgressValue > 0.9f)
                {
                    AppearStageClearWave();
                }
            }
        }
    }
}
