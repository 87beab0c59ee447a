using UnityEngine;

public class FallObjectPool : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour[] fallObjects;

    /// <summary>
    /// Hands out the first object whose GameObject is off, switched on; returns null when all are
    /// in use.
    /// </summary>
    public MonoBehaviour FallObjectPooling()
    {
        for (int i = 0; i < fallObjects.Length; ++i)
        {
            if (fallObjects[i].gameObject.activeSelf == false)
            {
                fallObjects[i].gameObject.SetActive(true);
                return fallObjects[i];
            }
        }
        Debug.LogError("FallObjectPool Return Null");
        return null;
    }
}
