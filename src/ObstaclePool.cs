/*
 * Hands out the first obstacle that is both flagged inactive and hidden, activating and flagging
 * it first; logs an error and returns null when none qualifies.
 */
using UnityEngine;

public class ObstaclePool : MonoBehaviour
{
    [SerializeField]
    private Obstacle[] obstacles;

    public Obstacle ObstaclePooling()
    {
        for (int i = 0; i < obstacles.Length; ++i)
        {
            if (obstacles[i].IsActive == false && obstacles[i].gameObject.activeSelf == false)
            {
                obstacles[i].gameObject.SetActive(true);
                obstacles[i].IsActive = true;
                return obstacles[i];
            }
        }
        Debug.LogError("ObstaclePool Return Null");
        return null;
    }
}
