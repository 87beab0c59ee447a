/*
 * Runs a stage pattern whose rings lean toward single-count Normal obstacles, with progress driven
 * by elapsed time scaled by speed rather than by kills. Each FixedUpdate while playing moves the
 * waves through ObstacleWaveDown, which also retires passed waves and asks for a new ring when the
 * newest crosses the trigger height, then adds to StageProgressValue until it reaches 0.97. Rings
 * are built only below that value, so once progress is above it and every wave has gone,
 * CheckObstacleDead raises the clear wave.
 */
using System.Collections.Generic;
using UnityEngine;

public class Just1ItemObstacleSpawnPattern : ObstacleSpawnPattern
{
    /// <summary>
    /// Counts calls to ObstacleWaveSpawn; only CriticalObstacleWaveSpawn reads it, to scale its
    /// counts.
    /// </summary>
    int spawnCount = 0;
    int oneAppearCount = 0;

    /// <summary>
    /// Returns 100 minus the truncated Stage * 1.5, floored at 30: Stage 10 gives 85, Stage 60
    /// gives 10 and so returns 30.
    /// </summary>
    public int GetOneObstacleAppearPercentage()
    {
        if(100 - ((int)(GameStage.Instance.Stage * 1.5f)) < 30)
        {
            return 30;
        }
        else
        {
            return 100 - ((int)(GameStage.Instance.Stage * 1.5f));
        }
    }


    void FixedUpdate()
    {
        if(GameControl.IsPlaying == true)
        {
            ObstacleWaveDown();

            if(stageProgress.StageProgressValue < 0.97f)
            {
                // At Speed equal to DefaultSpeed this adds 1.7 / 37.5, about 0.045 per second, so
                // progress climbs from 0 to 0.97 in roughly 21 seconds; higher speed shortens
                // that.
                stageProgress.StageProgressValue += (SpeedControl.Speed * Time.deltaTime * 1.7f / 15.0f / (SpeedControl.DefaultSpeed * 2.5f));
            }
        }
    }

    public override void Recover()
    {
    }

    public override void CheckStageClearWave()
    {
    }


    public override void ObstacleWaveSpawn()
    {
        spawnCount++;
        oneAppearCount = 0;

        if (stageProgress.StageProgressValue < 0.97f)
        {
            NotCriticalObstacleWaveSpawn(snakeNodes.NodeCount);
        }
    }


    public void CriticalObstacleWaveSpawn()
    {
        // Five Twice slots 72 degrees apart from a random start, with counts growing with
        // spawnCount: spawnCount 3 gives 12, 6, 1, 6, 12.
        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));

        E_ObstacleType type = E_ObstacleType.Twice;

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(new int[] { spawnCount * 4, spawnCount * 2, 1, spawnCount * 2, spawnCount * 4 },
            new E_ObstacleType[] { type, type, type, type, type }, new float[] { startAngle, startAngle+72, startAngle +144, startAngle + 216,startAngle + 288 },snakeNodes.NodeCount,false);
    }

    public void NotCriticalObstacleWaveSpawn(int _nodeCount)
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        int maxNodeCount = (int)(_nodeCount * 1.5) / 3;

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        bool is0ObstacleAppeared = false;

        // Angle is a multiple of 36 that grows by 36 or 72 per slot until the ring is covered; the
        // recorded value is the angle after the step plus startAngle, so it can exceed 360.
        for (int angle = 0; angle < endAngle;)
        {
            // Only slots starting at 288 or 324 meet angle + 73 > 360, so the last slots are
            // forced to a count of 1 while fewer than three singles have been placed.
            if (oneAppearCount < 3 && angle + 73 > endAngle)
            {
                angle += 36;
                obstacleTypeList.Add(E_ObstacleType.Normal);
                obstacleCountList.Add(1);
                oneAppearCount++;
            }
            else if (is0ObstacleAppeared == false)
            {
                is0ObstacleAppeared = true;
                angle += 36;
                obstacleTypeList.Add(E_ObstacleType.Normal);
                obstacleCountList.Add(1);
                oneAppearCount++;
            }
            else if (Random.Range(1, 101) < GetOneObstacleAppearPercentage())
            {
                angle += 36;
                obstacleTypeList.Add(E_ObstacleType.Normal);
                obstacleCountList.Add(1);
                oneAppearCount++;
            }
            else
            {
                // Counts are 1 to 5, so with 4 or more nodes maxNodeCount * 2 is at least 4
                // and Twice slots become rare.
                obstacleCountList.Add(Random.Range(1, 5 + 1));

                if (obstacleCountList[obstacleCountList.Count - 1] > maxNodeCount * 2)
                {
                    if (Random.Range(1, 101) < GameStage.GetHarfObstacleAppearPercentage() && angle + 72 <= endAngle)
                    {
                        angle += 72;
                        obstacleTypeList.Add(E_ObstacleType.Twice);
                    }
                    else if (angle + 36 <= endAngle)
                    {
                        angle += 36;
                        obstacleTypeList.Add(E_ObstacleType.Normal);
                    }
                    else
                    {
                        angle += 72;
                        obstacleTypeList.Add(E_ObstacleType.Nothing);
                    }
                }
                else
                {
                    if (angle + 36 <= endAngle)
                    {
                        angle += 36;
                        obstacleTypeList.Add(E_ObstacleType.Normal);
                    }
                    else
                    {
                        angle += 72;
                        obstacleTypeList.Add(E_ObstacleType.Nothing);
                    }
                }
            }

            obstacleAngleList.Add(angle + startAngle);

            // Items sit 17 degrees past the slot angle; snakeItemCount is zeroed only after the
            // loop, so the cap counts per ring.
            AppearItem(angle + startAngle + 17);
        }


        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(),5, false);

        snakeItemCount = 0;
    }

    public override void ObstacleWaveDown()
    {
        base.ObstacleWaveDown();
        CheckObstacleDead();
        CheckObstacleSpawn();
    }

    public override void AppearItem(float _angle)
    {
        // At most four items per ring, each placed when GetRandomCount(1, 100) returns 60 or less,
        // 5 above the trigger height and 5 below the spawn position.
        if (snakeItemCount >= 4)
        {
            return;
        }

        if (GetRandom.GetRandomCount(1, 100) <= 60)
        {
            snakeItemSpawnControl.ItempSpawn(obstacleSpawnTriggerYPoint + 5, obstacleSpawnPosition - 5, Quaternion.AngleAxis(_angle, Vector3.up), 1);
            snakeItemCount++;
        }
    }

    public override void CheckObstacleDead()
    {
        base.CheckObstacleDead();

        // The inactive check keeps the clear wave from being raised twice; progress is then pinned
        // at 0.98.
        if (stageProgress.StageProgressValue > 0.97f && activeWaveList.Count == 0 && stageClearWave.gameObject.active == false)
        {
            AppearStageClearWave();
            stageProgress.StageProgressValue = 0.98f;
        }
    }
}
