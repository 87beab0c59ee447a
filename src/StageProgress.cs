/*
 * Wraps the stage progress slider and paints its two ends. Icons take the stage's obstacle end
 * color and bar images its start color, and the labels show the current and next stage numbers.
 * These refresh on each OnEnable. The slider returns to 0 on each GameControl.ResetEvent,
 * subscribed in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageProgress : MonoBehaviour
{
    [SerializeField] private Slider stageBar;
    [SerializeField] private Image[] stageBarImage = new Image[2];
    [SerializeField] private Image[] stageIcon = new Image[2];
    [SerializeField] private Text[] stageText = new Text[2];

    /// <summary>
    /// Read by ResultUI, which multiplies it by 100 for the percent text.
    /// </summary>
    public float StageProgressValue
    {
        get
        {
            return stageBar.value;
        }
        set
        {
            stageBar.value = value;
        }
    }

    private void Awake()
    {
        GameControl.ResetEvent += ReSetting;
    }

    private void OnEnable()
    {
        SetProgressToStage();
    }

    public void SetProgressToStage()
    {
        // Index 0 labels the current stage and 1 the next, e.g. Stage 7 shows 7 and 8; each array
        // must hold at least two entries.
        for(int i = 0; i < 2; i++)
        {
            stageIcon[i].color = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].EndColor;
            stageText[i].text = (GameStage.instance.Stage + i).ToString();

            stageBarImage[i].color = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].StartColor;
        }
    }

    private void Update()
    {
    }

    public void ReSetting()
    {
        stageBar.value = 0;
    }
}
