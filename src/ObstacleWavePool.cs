/*
 * Returns the first wave not flagged IsActive; a wave is only claimed once its Appear runs. Logs
 * and returns null when none is free.
 */
using UnityEngine;

public class ObstacleWavePool : MonoBehaviour
{
    [SerializeField]
    private ObstacleWave[] obstacleWaves;

    public ObstacleWave Pool()
    {
        for (int i = 0; i < obstacleWaves.Length; ++i)
        {
            if (obstacleWaves[i].IsActive == false)
            {
                return obstacleWaves[i];
            }
        }
        Debug.LogError("ObstacleWavePool Return NULL");
        return null;
    }
}
