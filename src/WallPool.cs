/*
 * Returns the first wall in the array whose own active flag is off, or null when every wall is in
 * use.
 */
using UnityEngine;

public class WallPool : MonoBehaviour
{
    [SerializeField] private GameObject[] wallPool;

    public GameObject WallPooling()
    {
        for (int i = 0; i < wallPool.Length; i++)
        {
            if (!wallPool[i].activeSelf)
            {
                return wallPool[i];
            }
        }

        return null;
    }
}
