/*
 * Runs a pattern that places no items: the first spawn grows the snake to 99 nodes, then up to 51
 * rings of random-hp obstacles follow, every trapObstacleCycle-th built by TrapObstacleWaveSpawn
 * and the rest by OneObstacleWaveSpawn. Progress is set each FixedUpdate from deadCount, the
 * number of waves that have passed, and each passed wave adds to the fever count. The clear wave
 * appears once at least 50 rings have been sent and none remain, and Resetting, hooked to
 * GameControl.ResetEvent in Start, zeroes the counters.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoItemManyObstacleSpawnPattern : ObstacleSpawnPattern
{
    int deadCount = 0;

    int obstacleSpawn = 0;
    int trapObstacleCycle = 4;
    private void Start()
    {
        GameControl.ResetEvent += Resetting;
        obstacleSpawn = 0;

        trapObstacleCycle = GetTrapObstacleCycle();
    }

    void FixedUpdate()
    {
        if (GameControl.IsPlaying == true)
        {
            ObstacleWaveDown();
        }
    }

    /// <summary>
    /// 5 minus the truncated Stage * 0.07, at least 2: Stage 15 gives 4, Stage 30 gives 3, Stage 43
    /// and above give 2.
    /// </summary>
    public int GetTrapObstacleCycle()
    {
        return ((5 - (int)(GameStage.Instance.Stage * 0.07f)) > 2) ? 5 - (int)(GameStage.Instance.Stage * 0.07f) : 2;
    }

    public int GetObstacleHp()
    {
        // randomValue runs 0 to 100; the stage term, capped at 20, lowers the cut-offs 35, 75, 85
        // and 93, the 2-hp band shrinking fastest: a term of 20 gives 30, 55, 80 and 88, so 10 hp
        // comes from 13 of 101 values rather than 8.
        int stage = (int)(GameStage.Instance.stage / 1.8f);
        if(stage > 20)
        {
            stage = 20;
        }

        int randomValue = UnityEngine.Random.Range(0, 101);
        if (randomValue < 35 - (stage / 4))
        {
            return 1;
        }
        else if (randomValue < 75 - (stage))
        {
            return 2;
        }
        else if(randomValue < 85 - (stage / 4))
        {
            return 3;
        }
        else if(randomValue < 93 - (stage / 4))
        {
            return 4;
        }
        else if(randomValue <= 100)
        {
            return 10;
        }
        return 2;
    }

    public override void Recover()
    {
        // Invoke finds Recover_2 by its name string after 0.1 seconds, so renaming that method
        // breaks recovery.
        base.Invoke("Recover_2", 0.1f);
    }


    public void Recover_2()
    {
        // Brings the snake to exactly 10 nodes, one node at a time.
        while (snakeNodes.NodeCount < 10)
        {
            snakeNodes.AddNode(1, false);
        }
        while (snakeNodes.NodeCount > 10)
        {
            snakeNodes.RemoveNode();
        }
    }

    public void Resetting()
    {
        obstacleSpawn = 0;
        trapObstacleCycle = GetTrapObstacleCycle();
        deadCount = 0;
    }


    public override void ObstacleWaveSpawn()
    {
        // The counter is checked before it is incremented, so 51 rings are sent in all.
        if(obstacleSpawn > 50)
        {
            return;
        }

        if(obstacleSpawn == 0)
        {
            while (snakeNodes.NodeCount < 99)
            {
                snakeNodes.AddNode(1, false);
            }
        }

        obstacleSpawn++;

        // With a cycle of 4, rings 4, 8, 12 and so on are trap rings.
        if (obstacleSpawn % trapObstacleCycle == 0)
        {
            TrapObstacleWaveSpawn();
        }
        else
        {
            OneObstacleWaveSpawn();
        }
    }

    public void TrapObstacleWaveSpawn()
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        for (int angle = 0; angle < endAngle;)
        {
            if (angle == 0)
            {
                // The first slot of a trap ring gets 1 or 2; the rest use GetObstacleHp.
                obstacleCountList.Add(UnityEngine.Random.Range(1, 3));
            }
            else
            {
                obstacleCountList.Add(GetObstacleHp());
            }

            // Angles stay multiples of 36 below 360 inside the loop, so one branch always adds a
            // type and the three lists stay the same length.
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

            obstacleAngleList.Add(angle + startAngle);
        }

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(), 20, false);
    }

    public void OneObstacleWaveSpawn()
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        for (int angle = 0; angle < endAngle;)
        {
            obstacleCountList.Add(GetObstacleHp());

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

            obstacleAngleList.Add(angle + startAngle);
        }

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].transform.position = obstacleSpawnPosition * Vector3.up;
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(), 10, false);
    }

    public override void ObstacleWaveDown()
    {
        base.ObstacleWaveDown();
        CheckObstacleDead();
        CheckObstacleSpawn();
    }

    public override void CheckObstacleDead()
    {
        if (activeWaveList.Count >= 1)
        {
            if (activeWaveList[0].transform.position.y < obstacleDeadYPosition)
            {
                PopObstacleWave(0);
                // Fever is added here because the base CheckObstacleDead is not called.
                snakeFever.AddFeverCount();
                deadCount++;
            }
        }
        CheckStageClearWave();

        // deadCount 25 gives 0.48, 50 gives 0.98, and 1 or fewer gives 0.
        stageProgress.StageProgressValue = ((deadCount / 50.0f - 0.02f) > 0f) ? deadCount / 50.0f - 0.02f : 0;
    }

    public override void CheckStageClearWave()
    {
        if(obstacleSpawn >= 50 && activeWaveList.Count == 0 && stageClearWave.gameObject.active == false)
        {
            AppearStageClearWave();
        }
    }
}
