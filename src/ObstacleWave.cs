/*
 * Builds one falling ring of obstacles procedurally. Appear walks 360 degrees from a random start,
 * filling Normal slots of 36 degrees and Twice or empty slots of 72 degrees. Each slot may also
 * get a snake item, and filled slots may get a wall. Obstacles and walls come from pools, are
 * parented to this wave and are tracked in lists. DisAppear hides and releases them and resets the
 * per-wave state, while FeverDisAppear throws them instead. isActive marks the wave as taken for
 * ObstacleWavePool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleWave : MonoBehaviour
{
    //아래 방향으로 내려와야하므로 리지드바디를 베이스에
    [SerializeField]
    private Rigidbody waveRigidbody;
    public Rigidbody WaveRigidbody
    {
        get { return waveRigidbody; }
    }
    [SerializeField]
    private ObstaclePool normalObstaclePool;
    [SerializeField]
    private ObstaclePool twiceObstaclePool;
    [SerializeField]
    private WallPool wallPool;

    private bool isBeforeApeearWall;

    private List<Obstacle> obstacles = new List<Obstacle>();
    private List<GameObject> walls = new List<GameObject>();

    [SerializeField]
    private SnakeItemSpawnControl snakeItemSpawnControl;
    private int snakeItemCount;

    [SerializeField]
    private ObstacleWaveSpawnControl obstacleWaveSpawnControl;
    [SerializeField]
    private SnakeNodes snakeNodes;

    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
    }

    private static readonly int maxObstacleRotation = 360;

    private bool isFirstWallTry = true;

    /// <summary>
    /// The int Random.Range excludes its max: with 4 nodes, (int)6.0 + 1 = 7 gives 1 to 6 before
    /// the stage cap; with 0 nodes, Range(1, 1) returns 1.
    /// </summary>
    public int GetObstacleCount(int _nodeCount)
    {
        int obstacleCount = Random.Range(1, (int)(_nodeCount * 1.5f) + 1);
        if (obstacleCount > GameStage.GetMaxObstacleCount())
            obstacleCount = GameStage.GetMaxObstacleCount();
        return obstacleCount;
    }

    public void Appear(int _nodeCount)
    {
        obstacles.Clear();

        //기본적으로 최대 레벨
        int maxNodeCount = (int)(_nodeCount * 1.5f) / 3;
        int angleRandom = (int)GetRandom.GetRandomCount(0.0f, 360.0f);
        int obstacleCount;

        isActive = true;

        E_ObstacleType e_ObstacleType;

        // Each pass adds 36 or 72 degrees, so the loop ends once a full turn is used.
        for (int angleCount = 0; angleCount < maxObstacleRotation; )
        {
            // Range(1, 101) yields 1 to 100 and the test is strict, so a percentage of 30 passes
            // on 29 values; an empty slot also needs 72 degrees left.
            if (Random.Range(1, 101) < GameStage.GetNothingObstaclePercentage() && angleCount + 72 <= maxObstacleRotation)
            {
                e_ObstacleType = E_ObstacleType.Nothing;
                obstacleCount = 1;
            }
            else
            {
                obstacleCount = GetObstacleCount(_nodeCount);
                e_ObstacleType = E_ObstacleType.Nothing;
                // maxNodeCount is (int)(n * 1.5) / 3 with integer division: for 4 nodes it is 2,
                // so only counts above 4 may become Twice.
                if (obstacleCount > maxNodeCount * 2)
                {
                    if (Random.Range(1, 101) < GameStage.GetHarfObstacleAppearPercentage() && angleCount + 72 <= maxObstacleRotation)
                    {
                        e_ObstacleType = E_ObstacleType.Twice;
                    }
                    else if (angleCount + 36 <= maxObstacleRotation)
                    {
                        e_ObstacleType = E_ObstacleType.Normal;
                    }
                    else
                    {
                        e_ObstacleType = E_ObstacleType.Nothing;
                    }
                }
                else if (angleCount + 36 <= maxObstacleRotation)
                {
                    e_ObstacleType = E_ObstacleType.Normal;
                }
                else
                {
                    e_ObstacleType = E_ObstacleType.Nothing;
                }
            }


            switch (e_ObstacleType)
            {
                case E_ObstacleType.Nothing:
                    // Empty slots still advance 72 degrees and can hold an item, keeping a gap in
                    // the ring.
                    angleCount += 72;

                    AppearItem(angleRandom + angleCount + 16);
                    break;
                case E_ObstacleType.Normal:
                    // The obstacle sits at the end of its slot, since the angle is taken after the
                    // step is added.
                    angleCount += 36;

                    AppearItem(angleRandom + angleCount + 15);

                    SetObstacle(e_ObstacleType, obstacleCount, angleRandom + angleCount);
                    AppearWall(angleRandom + angleCount);
                    break;
                case E_ObstacleType.Twice:
                    angleCount += 72;

                    AppearItem(angleRandom + angleCount + 16);

                    SetObstacle(e_ObstacleType, obstacleCount, angleRandom + angleCount);
                    AppearWall(angleRandom + angleCount);
                    break;
                default:
                    Debug.LogError("ObstacleWave Nothing Set");
                    break;
            }
        }
    }


    /// <summary>
    /// The first filled slot of each wave never gets a wall, and a slot right after a wall is
    /// skipped, so no two consecutive filled slots both have walls.
    /// </summary>
    public void AppearWall(int _angle)
    {
        if (isFirstWallTry)
        {
            isFirstWallTry = false;
            return;
        }

        if (isBeforeApeearWall)
        {
            isBeforeApeearWall = false;
            return;
        }

        // Range(0, 101) yields 0 to 100, so a percentage P passes on P of 101 values.
        if (Random.Range(0, 101) < GameStage.GetWallAppearPercenrage())
        {
            GameObject wall = wallPool.WallPooling();
            wall.SetActive(true);
            wall.transform.parent = this.gameObject.transform;
            // The slight negative z offset places the wall just off the obstacle's plane; the
            // extra 6 degrees in the rotation turns it off the slot edge.
            wall.transform.localPosition = Vector3.zero - Vector3.forward * 0.0037f;
            walls.Add(wall);
            wall.transform.localRotation = Quaternion.AngleAxis(_angle + 6, Vector3.forward);
            isBeforeApeearWall = true;
        }
    }

    /// <summary>
    /// Items per wave are limited by snakeItemCount, which only DisAppear resets.
    /// </summary>
    public void AppearItem(int _angle)
    {
        //스네이크 아이템 3개씩만 생성
        if (snakeItemCount >= 3)
            return;
        if( GetRandom.GetRandomCount(1.0f, 100.0f) <= 40.0f)
        {
            // Items spawn between 5 above the spawn trigger and 5 below the spawn position, turned
            // about the world up axis by the slot angle.
            snakeItemSpawnControl.ItempSpawn(obstacleWaveSpawnControl.ObstacleSpawnTriggerYPoint + 5.0f, 
                                                obstacleWaveSpawnControl.ObstacleSpawnPosition - 5.0f, 
                                                Quaternion.AngleAxis(_angle, Vector3.up));
            snakeItemCount++;
        }
    }

    public void SetObstacle(E_ObstacleType e_ObstacleType, int _obstacleCount, float _angle)
    {
        Obstacle obstacle;
        switch (e_ObstacleType)
        {
            case E_ObstacleType.Normal:
                obstacle = normalObstaclePool.ObstaclePooling();
                break;
            case E_ObstacleType.Twice:
                obstacle = twiceObstaclePool.ObstaclePooling();
                break;
            default:
                Debug.LogError("ObstacleWave Nothing Set");
                obstacle = null;
                break;
        }

        obstacles.Add(obstacle);
        // The snake's current node count becomes the obstacle's color scale.
        obstacle.InitObstacle(_obstacleCount, transform, _angle, snakeNodes.NodeCount);
    }

    public void DisAppear()
    {
        // Pop with _wavePop hides each obstacle silently and clears its IsActive so the pools can
        // reuse it.
        for (int i = obstacles.Count - 1; i >= 0; --i)
        {
            obstacles[i].Pop(false, true);
            obstacles.RemoveAt(i);
        }
        obstacles.Clear();

        for (int i = 0; i < walls.Count; ++i)
        {
            walls[i].SetActive(false);
        }
        walls.Clear();

        // Resets the item count and wall flags so the next Appear starts fresh.
        snakeItemCount = 0;
        isBeforeApeearWall = false;
        isFirstWallTry = true;

        isActive = false;
    }

    /// <summary>
    /// Throws every tracked obstacle and wall but leaves isActive and the item and wall flags as
    /// they are, so the wave stays taken until DisAppear.
    /// </summary>
    public void FeverDisAppear()
    {
        SoundControl.PlaySound(E_SoundType.Bloken_2);

        for (int i = obstacles.Count - 1; i >= 0; --i)
        {
            obstacles[i].FeverPop();

            obstacles.RemoveAt(i);
        }
        obstacles.Clear();

        for (int i = 0; i < walls.Count; ++i)
        {
            walls[i].GetComponent<Wall>().FeverPop();
        }
        walls.Clear();
    }
}
