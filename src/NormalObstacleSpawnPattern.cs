/*
 * Runs the default pattern: progress grows with time scaled by current speed, rings mix Nothing
 * gaps with counts tied to the snake's node count, and items appear only while the snake has no
 * more nodes than GameStage.GetMaxObstacleCount(). FixedUpdate adds to StageProgressValue while it
 * is at most 0.96, ObstacleWaveSpawn stops building rings past that, and CheckObstacleDead raises
 * the clear wave and sets progress to 0.98 once the last wave has gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class NormalObstacleSpawnPattern : ObstacleSpawnPattern
{
    #region FixedUpdate
    void FixedUpdate()
    {
        if (GameControl.IsPlaying == true)
        {
            ObstacleWaveDown();

            if(stageProgress.StageProgressValue <= 0.96f)
            {
                // At Speed equal to DefaultSpeed this adds 1.25 / 37.5, about 0.033 per second,
                // roughly 29 seconds from 0 to 0.96.
                stageProgress.StageProgressValue += (SpeedControl.Speed * Time.deltaTime * 1.25f / 15.0f / (SpeedControl.DefaultSpeed * 2.5f));
            }
        }
    }
    #endregion

    public override void Recover()
    {

    }

    public override void CheckStageClearWave()
    {

    }


    public override void ObstacleWaveSpawn()
    {
        if(stageProgress.StageProgressValue <= 0.96f)
        {
            NotCriticalObstacleWaveSpawn(snakeNodes.NodeCount);
        }
    }


    public void CriticalObstacleWaveSpawn()
    {
        // Five Twice slots of 999 at fixed angles.
        E_ObstacleType type = E_ObstacleType.Twice;

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(new int[] { 999, 999, 999, 999, 999 },
            new E_ObstacleType[] { type, type, type, type, type }, new float[] { 0, 72, 144, 216, 288 },snakeNodes.NodeCount,false);
    }

    public void NotCriticalObstacleWaveSpawn(int _nodeCount)
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        // With 10 nodes, (int)15 / 3 = 5, so counts above 10 may become Twice.
        int maxNodeCount = (int)(_nodeCount * 1.5) / 3;

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        for (int angle = 0; angle < endAngle;)
        {
            // Random.Range(1, 101) yields 1 to 100, so a percentage p takes this branch p - 1
            // percent of the time; a Nothing slot has count 0 and spans 72 degrees.
            if(Random.Range(1, 101) < GameStage.GetNothingObstaclePercentage() && angle + 72 <= endAngle)
            {
                angle += 72;
                obstacleTypeList.Add(E_ObstacleType.Nothing);
                obstacleCountList.Add(0);
            }
            else
            {
                // For 10 nodes GetObstacleCount draws 1 to 14 before the GameStage cap.
                obstacleCountList.Add(GetObstacleCount(_nodeCount));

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
            // Items sit 17.4 degrees past the slot angle.
            AppearItem(angle + startAngle + 17.4f);
        }

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(), snakeNodes.NodeCount,true);

        snakeItemCount = 0;
    }

    public override void ObstacleWaveDown()
    {
        base.ObstacleWaveDown();
        CheckObstacleDead();
        CheckObstacleSpawn();
    }

    public override void CheckObstacleDead()
    {
        base.CheckObstacleDead();

        if (stageProgress.StageProgressValue >= 0.96f && activeWaveList.Count == 0 && stageClearWave.gameObject.active == false)
        {
            AppearStageClearWave();
            stageProgress.StageProgressValue = 0.98f;
        }
    }

    public override void AppearItem(float _angle)
    {
        // Items are skipped for the whole ring while the snake is longer than the cap.
        if (snakeNodes.NodeCount > GameStage.GetMaxObstacleCount())
        {
            return;
        }

        base.AppearItem(_angle);
    }
}
