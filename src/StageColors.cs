/*
 * StageColor is a serializable pair of start and end colors set in the Inspector.
 * StageColorContainer exposes per-stage color arrays through a static Instance taken from the
 * first container to wake. SnakeNodes indexes BallColors with GameStage.GetColorIndex, so that
 * array needs 23 entries.
 */
using UnityEngine;

[System.Serializable]
public class StageColor
{
    [SerializeField] private Color startColor= new Color();
    [SerializeField] private Color endColor = new Color();

    public Color StartColor { get { return startColor; } }
    public Color EndColor { get { return endColor; } }

}

public class StageColorContainer : MonoBehaviour
{
    [SerializeField] private StageColor[] obstacleColors = null;
    [SerializeField] private Color[] topColors = null;
    [SerializeField] private Color[] bottomColors = null;
    [SerializeField] private Color[] pillarColors = null;
    [SerializeField] private Color[] ballColors = null;
    private static StageColorContainer instance = null;

    public static StageColorContainer Instance { get { return instance; } }
    public StageColor[] ObstacleColors {  get { return obstacleColors; } }
    public Color[] TopColors { get { return topColors; } }
    public Color[] BottomColors { get { return bottomColors; } }
    public Color[] PillarColors { get { return pillarColors; } }
    public Color[] BallColors { get { return ballColors; } }

    private void Awake()
    {
        // Later containers leave the first in place, and Instance stays null until one has run
        // Awake.
        if(instance == null)
        {
            instance = this;
        }
    }

}
