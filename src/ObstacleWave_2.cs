/*
 * A ring whose layout is given by the caller as parallel arrays of hit counts, types and angles
 * rather than generated. Appear places an obstacle for each non-Nothing entry and, when asked,
 * tries a wall for each one, using the same first-try and no-consecutive rules as ObstacleWave.
 * Any of its obstacles can trigger FeverDisAppear through FeverDamaged. DisAppear hides everything
 * silently and resets the wave for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleWave_2 : MonoBehaviour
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

    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
    }

    private static readonly int maxObstacleRotation = 360;

    private bool isFirstWallTry = true;

    /// <summary>
    /// Random.Range excludes its max, so 4 nodes yield 1 to 6, then the stage cap applies.
    /// </summary>
    public int GetObstacleCount(int _nodeCount)
    {
        int obstacleCount = Random.Range(1, (int)(_nodeCount * 1.5f) + 1);
        if (obstacleCount > GameStage.GetMaxObstacleCount())
            obstacleCount = GameStage.GetMaxObstacleCount();
        return obstacleCount;
    }

    public void Appear(int[] _obstaclesHps, E_ObstacleType[] _obstacleTypes, float[] _obstacleAngle, int _snakeCount, bool _wallAppear = false)
    {
        obstacles.Clear();
        isActive = true;

        // _obstaclesHps sets the length, so the type and angle arrays need at least as many
        // entries.
        for (int i = 0; i < _obstaclesHps.Length; ++i)
        {
            SetObstacle(_obstacleTypes[i],_obstaclesHps[i], _obstacleAngle[i], _snakeCount);
            if (_wallAppear)
            {
                // Nothing entries place no obstacle and are not offered a wall.
                if (_obstacleTypes[i] != E_ObstacleType.Nothing)
                {
                    AppearWall(_obstacleAngle[i]);
                }
            }
        }
    }

    public void AppearWall(float _angle)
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
            wall.transform.localPosition = Vector3.zero - Vector3.forward * 0.0037f;
            walls.Add(wall);
            wall.transform.localRotation = Quaternion.AngleAxis(_angle + 6.0f, Vector3.forward);
            isBeforeApeearWall = true;
        }
    }

    public void SetObstacle(E_ObstacleType e_ObstacleType, int _obstacleCount, float _angle, int _snakeCount)
    {
        // Nothing leaves that angle empty, so no obstacle is drawn from a pool.
        if (e_ObstacleType == E_ObstacleType.Nothing)
            return;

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
        // _snakeCount scales the obstacle's color blend.
        obstacle.InitObstacle(_obstacleCount, transform, _angle, _snakeCount);
    }

    public void DisAppear()
    {
        // Pop with _wavePop hides each obstacle and clears IsActive so its pool can reuse it.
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

        // Resets the wall flags so the next Appear skips its first wall again.
        isBeforeApeearWall = false;
        isFirstWallTry = true;

        isActive = false;
    }

    public void FeverDisAppear()
    {
        // Plays one sound for the whole ring, then throws each obstacle and wall; isActive stays
        // true until DisAppear.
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
