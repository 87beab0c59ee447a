/*
 * Hands out the first ObstacleWave_2 in its array whose IsActive is false, logging an error and
 * returning null when every one is active.
 */
using UnityEngine;

public class ObstacleWavePool_2 : MonoBehaviour
{
    [SerializeField]
    private ObstacleWave_2[] obstacleWaves;

    public ObstacleWave_2 Pool()
    {
        for(int i = 0; i < obstacleWaves.Length; i++)
        {
            if (!obstacleWaves[i].IsActive)
            {
                return obstacleWaves[i];
            }
        }

        Debug.LogError("ObstacleWavePool Return NULL");
        return null;
    }

}
