/*
 * Enables exactly one pattern on start and after every reset: stages not divisible by 3 use index
 * 0, the others use (Stage mod 12) / 3, with 0 mapped to 4.
 */
using UnityEngine;

public class ObstacleSpawnPatternControl : MonoBehaviour
{
    [SerializeField]
    ObstacleSpawnPattern[] obstacleSpawnPatterns;

    private void Start()
    {
        GameControl.ResetEvent += SetObstacleSpawnPattern;
        SetObstacleSpawnPattern();
    }

    public void SetObstacleSpawnPattern()
    {
        for(int i = 0; i < obstacleSpawnPatterns.Length; i++)
        {
            obstacleSpawnPatterns[i].enabled = false;
        }

        if (GameStage.Instance.Stage % 3 == 0)
        {
            // Stage 6 gives 2, Stage 9 gives 3, Stage 12 gives 0 and so 4.
            int type = (GameStage.Instance.Stage - (12 * (GameStage.Instance.Stage / 12))) / 3;
            if(type == 0)
            {
                type = 4;
            }
            obstacleSpawnPatterns[type].enabled = true;
        }
        else
        {
            obstacleSpawnPatterns[0].enabled = true;
        }
    }

    enum E_ObstaclePattern
    {
        Normal,
        Just_1_Item,
        No_Item_Many,
        Last_100,
        Critical
    }
}
