/*
 * Quits the application through Application.Quit when GameExit is called.
 */
using UnityEngine;

public class ExitUI : MonoBehaviour
{
    public void GameExit()
    {
        Application.Quit();
    }
}
