/*
 * Debug helper that shifts GameStage.Stage by a given amount and resets the game. It refuses any
 * change that would leave the stage at 0 or below, e.g. Stage 1 with -1.
 */
using UnityEngine;

public class StageDebug : MonoBehaviour
{
    [SerializeField] private GameControl gameControl;

    public void StageAdd(int _value)
    {
        if (GameStage.Instance.Stage + _value <= 0)
            return;

        GameStage.Instance.Stage += _value;

        gameControl.ResetDebug();
    }
}
