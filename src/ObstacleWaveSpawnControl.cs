/*
 * Moves every active wave down in FixedUpdate while the game plays. It spawns a new wave when the
 * newest drops below the trigger height and fewer than maxSpawnCount are active. It removes the
 * oldest below the dead height, adding a fever count. From 0.95 stage progress, spawning stops and
 * the stage clear wave appears instead.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ObstacleWaveSpawnControl : MonoBehaviour
{
    [SerializeField]
    private ObstacleWavePool obstacleWavePool;
    [SerializeField]
    private SnakeNodes snakeNodes;
    [SerializeField]
    private SnakeFever snakeFever;

    [SerializeField]
    private StageClearWave stageClearWave;
    [SerializeField]
    private StageProgress stageProgress;

    [SerializeField]
    private float obstacleSpawnPosition;

    public float ObstacleSpawnPosition
    {
        get { return obstacleSpawnPosition; }
    }
    [SerializeField]
    private float obstacleDeadYPosition;
    [SerializeField]
    private float obstacleSpawnTriggerYPoint;

    public float ObstacleSpawnTriggerYPoint
    {
        get { return obstacleSpawnTriggerYPoint; }
    }

    private List<ObstacleWave> activeObstacleWaveList = new List<ObstacleWave>();

    public List<ObstacleWave> ActiveObstacleWaveList
    {
        get { return activeObstacleWaveList; }
    }

    [SerializeField]
    private int maxSpawnCount = 2;

    private void Awake()
    {
        GameControl.StartEvent += ObstacleWaveSpawn;
        GameControl.ResetEvent += ResetObstacleWave;
        GameControl.RecoverEvent += Recover;
    }

    void FixedUpdate()
    {
        if (GameControl.IsPlaying)
            ObstacleWaveDown();
    }

    public void Recover()
    {
        // Keeps only the two newest waves, a fixed count separate from maxSpawnCount.
        while (activeObstacleWaveList.Count > 2)
            PopObstacleWave(0);
    }

    public void ResetObstacleWave()
    {
        for (int i = activeObstacleWaveList.Count - 1; i >= 0; --i)
        {
            PopObstacleWave(i);
        }
        stageClearWave.gameObject.SetActive(false);
    }

    public void ObstacleWaveSpawn()
    {
        if (stageProgress.StageProgressValue >= 0.95f)
        {
            // The activeSelf check shows the clear wave once; later calls just return.
            if (!stageClearWave.gameObject.activeSelf)
            {
                stageClearWave.gameObject.SetActive(true);
                // The clear wave starts 1.3 times as high as a normal spawn.
                stageClearWave.transform.position = obstacleSpawnPosition * Vector3.up * 1.3f;
                stageClearWave.Appear();

                stageProgress.StageProgressValue = 0.98f;
            }
            return;
        }

        var spawnWave = obstacleWavePool.Pool();
        activeObstacleWaveList.Add(spawnWave);
        spawnWave.transform.position = obstacleSpawnPosition * Vector3.up;
        // The wave reads the snake's node count at spawn time to size its obstacles.
        activeObstacleWaveList[activeObstacleWaveList.Count - 1].Appear(snakeNodes.NodeCount);
    }

    public void ObstacleWaveDown()
    {
        if (activeObstacleWaveList.Count == 0 || SpeedControl.IsStopping)
            return;

        //리지드바디를 사용해서 이동시켜야 트리거가 체크됨
        for (int i = 0; i < activeObstacleWaveList.Count; ++i)
        {
            // Moves speed units per 1/60 s; in FixedUpdate deltaTime is the fixed step, so speed
            // 0.1 with a 0.02 s step gives 0.12 units per step.
            activeObstacleWaveList[i].WaveRigidbody.MovePosition(
                activeObstacleWaveList[i].transform.position - Vector3.up * SpeedControl.Speed * Time.deltaTime * 60.0f);
        }

        CheckObstacleSpawn();
        CheckObstacleDead();
    }

    public void CheckObstacleSpawn()
    {
        // Only the newest wave is checked; the early return in ObstacleWaveDown keeps the list
        // non-empty here.
        if (activeObstacleWaveList[activeObstacleWaveList.Count - 1].transform.position.y < obstacleSpawnTriggerYPoint && activeObstacleWaveList.Count < maxSpawnCount)
        {
            ObstacleWaveSpawn();
        }
    }

    public void CheckObstacleDead()
    {
        // Removes at most one wave per physics step.
        if (activeObstacleWaveList[0].transform.position.y < obstacleDeadYPosition)
        {
            PopObstacleWave(0);
            snakeFever.AddFeverCount();
        }
    }

    public void PopObstacleWave(int _index)
    {
        // DisAppear runs before removal so the wave frees its pieces and clears isActive.
        activeObstacleWaveList[_index].DisAppear();
        activeObstacleWaveList.RemoveAt(_index);
    }
}
