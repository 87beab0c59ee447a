/*
 * Writes the STAGE label in white, padding stages below 10 with a leading zero. For example, 7
 * becomes STAGE 07 and 12 stays STAGE 12. It runs at Start and on each GameControl.ResetEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageUI : MonoBehaviour
{
    [SerializeField] private Text stageText;

    private void Start()
    {
        GameControl.ResetEvent += SetStageText;
        SetStageText();
    }

    public void SetStageText()
    {
        stageText.color = new Color(1, 1, 1);
        stageText.text = "STAGE " + ((GameStage.Instance.Stage >= 10) ? GameStage.Instance.Stage.ToString() : "0" + GameStage.Instance.Stage.ToString());
    }
}
