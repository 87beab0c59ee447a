/*
 * Holds the logic shared by the spawn patterns: a list of active waves drawn from an
 * ObstacleWavePool_2, moved down each physics step, then retired or followed by new ones according
 * to height. Each derived pattern here calls ObstacleWaveDown, CheckObstacleDead and
 * CheckObstacleSpawn in that order from FixedUpdate, so a passed wave is removed before the newest
 * is tested against obstacleSpawnTriggerYPoint. Subclasses supply ObstacleWaveSpawn, Recover and
 * CheckStageClearWave, and GameControl's start, reset and recover events reach them only while the
 * component is enabled, which is how ObstacleSpawnPatternControl picks one pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ObstacleSpawnPattern : MonoBehaviour
{
    #region ObstacleProperty
    [SerializeField]
    protected ObstacleWavePool_2 obstacleWavePool;

    /// <summary>
    /// Returns the live list itself, so callers see and can change the same waves.
    /// </summary>
    public List<ObstacleWave_2> ActiveWaveList
    {
        get
        {
            return activeWaveList;
        }
    }

    /// <summary>
    /// Ordered oldest first: new waves are appended and spawn checks read the last entry, while
    /// removal reads index 0.
    /// </summary>
    protected List<ObstacleWave_2> activeWaveList = new List<ObstacleWave_2>();

    [SerializeField]
    protected SnakeNodes snakeNodes;
    [SerializeField]
    protected SnakeFever snakeFever;
    [SerializeField]
    protected StageClearWave stageClearWave;
    [SerializeField]
    protected StageProgress stageProgress;

    /// <summary>
    /// CheckObstacleSpawn adds a ring only while fewer than this many waves are active.
    /// </summary>
    [SerializeField]
    protected int maxSpawnCount = 2;

    [SerializeField]
    protected SnakeItemSpawnControl snakeItemSpawnControl;
    /// <summary>
    /// Items placed in the ring being built; AppearItem checks it against a cap, and the spawners
    /// zero it after each ring.
    /// </summary>
    protected int snakeItemCount;

    [SerializeField]
    protected float obstacleSpawnPosition;
    [SerializeField]
    protected float obstacleDeadYPosition;
    [SerializeField]
    protected float obstacleSpawnTriggerYPoint;

    #endregion

    #region Event

    /// <summary>
    /// Events are bound only while enabled, so disabled patterns ignore start, reset and recover.
    /// </summary>
    private void OnEnable()
    {
        GameControl.StartEvent += ObstacleWaveSpawn;
        GameControl.ResetEvent += ResetObstacleWave;
        GameControl.RecoverEvent += Recover;
    }

    private void OnDisable()
    {
        GameControl.StartEvent -= ObstacleWaveSpawn;
        GameControl.ResetEvent -= ResetObstacleWave;
        GameControl.RecoverEvent -= Recover;
    }
    #endregion

    public int GetObstacleCount(int _nodeCount)
    {
        // With 5 nodes, (int)7.0 gives Range(1, 8), that is 1 to 7, before the cap; with 0 nodes
        // Range(1, 1) returns 1.
        int obstacleCount =  UnityEngine.Random.Range(1, ((int)(_nodeCount * 1.4)) + 1);
        if (obstacleCount > GameStage.GetMaxObstacleCount())
        {
            obstacleCount = GameStage.GetMaxObstacleCount();
        }

        return obstacleCount;
    }

    public void NormalObstacleWaveSpawn(int _nodeCount)
    {
        List<E_ObstacleType> obstacleTypeList = new List<E_ObstacleType>();
        List<int> obstacleCountList = new List<int>();
        List<float> obstacleAngleList = new List<float>();

        int maxNodeCount = (int)(_nodeCount * 1.5) / 3;

        int startAngle = (int)(GetRandom.GetRandomCount(0, 360.0f));
        int endAngle = 360;

        for (int angle = 0; angle < endAngle;)
        {
            if(UnityEngine.Random.Range(1, 101) < GameStage.GetNothingObstaclePercentage() && angle + 72 <= endAngle)
            {
                angle += 72;
                obstacleTypeList.Add(E_ObstacleType.Nothing);
                obstacleCountList.Add(0);
            }
            else
            {
                obstacleCountList.Add(GetObstacleCount(_nodeCount));

                if (obstacleCountList[obstacleCountList.Count - 1] > maxNodeCount * 2)
                {
                    if (UnityEngine.Random.Range(1, 101) < GameStage.GetHarfObstacleAppearPercentage() && angle + 72 <= endAngle)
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
            AppearItem(angle + startAngle);
        }

        activeWaveList.Add(obstacleWavePool.Pool());
        activeWaveList[activeWaveList.Count - 1].Appear(obstacleCountList.ToArray(), obstacleTypeList.ToArray(), obstacleAngleList.ToArray(),snakeNodes.NodeCount, false);

        snakeItemCount = 0;
    }

    public virtual void AppearItem(float _angle)
    {
        // Up to three items per ring, each when GetRandomCount(1, 100) returns 40 or less.
        if (snakeItemCount >= 3)
        {
            return;
        }

        if (GetRandom.GetRandomCount(1, 100) <= 40)
        {
            snakeItemSpawnControl.ItempSpawn(obstacleSpawnTriggerYPoint + 5, obstacleSpawnPosition - 5, Quaternion.AngleAxis(_angle, Vector3.up));
            snakeItemCount++;
        }
    }

    public virtual void ObstacleWaveDown()
    {
        // Nothing moves while no wave is active or SpeedControl.IsStopping is set.
        if(activeWaveList.Count == 0 || SpeedControl.IsStopping == true)
        {
            return;
        }

        for(int i = 0; i < activeWaveList.Count; i++)
        {
            // Moves through the Rigidbody by Speed * deltaTime * 60 per step: Speed 0.1 at a 0.02
            // step moves 0.12 units down.
            activeWaveList[i].WaveRigidbody.MovePosition(activeWaveList[i].transform.position - (Vector3.up * SpeedControl.Speed * Time.deltaTime * 60.0f));
        }
    }

    public virtual void CheckObstacleSpawn()
    {
        if (activeWaveList.Count >= 1)
        {
            // Only the newest wave triggers a spawn, once it is below the trigger height.
            if (activeWaveList[activeWaveList.Count - 1].transform.position.y < obstacleSpawnTriggerYPoint && activeWaveList.Count < maxSpawnCount)
            {
                ObstacleWaveSpawn();
            }
        }
    }

    public virtual void CheckObstacleDead()
    {
        if (activeWaveList.Count >= 1)
        {
            // Only the oldest wave is checked, so at most one wave is removed per call.
            if (activeWaveList[0].transform.position.y < obstacleDeadYPosition)
            {
                PopObstacleWave(0);
                snakeFever.AddFeverCount();
            }
        }
    }

    public virtual void PopObstacleWave(int _index)
    {
        // DisAppear runs before RemoveAt, while the index still refers to this wave.
        activeWaveList[_index].DisAppear();
        activeWaveList.RemoveAt(_index);
    }

    public virtual void ResetObstacleWave()
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for(int i = activeWaveList.Count - 1; i >= 0; i--)
        {
            PopObstacleWave(i);
        }
        stageClearWave.gameObject.SetActive(false);
    }

    public virtual void AppearStageClearWave()
    {
        // Activated before Appear, then placed at the spawn height along the up axis.
        stageClearWave.gameObject.SetActive(true);
        stageClearWave.Appear();
        stageClearWave.transform.position = obstacleSpawnPosition * Vector3.up;
    }



    public abstract void Recover();
    public abstract void ObstacleWaveSpawn();
    public abstract void CheckStageClearWave();
}
