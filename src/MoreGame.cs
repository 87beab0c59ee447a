/*
 * Opens the link held by the Openlink referenced as aosStore when OpenMoreGame is called.
 */
using UnityEngine;

public class MoreGame : MonoBehaviour
{
    [SerializeField] private Openlink aosStore;
    [SerializeField] private Openlink iosStore;

    public void OpenMoreGame()
    {
        aosStore.OpenLink();
    }
}
