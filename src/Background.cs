/*
 * Recolors the background gradient material and picks star or snow particles for the current
 * stage. This runs once at Start and again on each GameControl.ResetEvent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Material imageMaterial;
    [SerializeField] private GameObject starParticle;
    [SerializeField] private GameObject snowParticle;


    private Color startColor;
    private Color endColor;

    private void Start()
    {
        GameControl.ResetEvent += SetColorData;
        SetColorData();
    }

    public void SetColorData()
    {
        // With integer operands the divide and multiply round Stage down to a multiple of
        // MaxStage, and that is subtracted from stage; stars show only when the result is 17, snow
        // otherwise.
        if(GameStage.Instance.stage - GameStage.Instance.Stage / GameStage.MaxStage * GameStage.MaxStage == 17)
        {
            starParticle.SetActive(true);
            snowParticle.SetActive(false);
        }
        else
        {
            starParticle.SetActive(false);
            snowParticle.SetActive(true);
        }

        // Both colors use the same index, top list into _Color2 and bottom list into _Color; the
        // serialized material asset itself is changed.
        imageMaterial.SetColor("_Color2", StageColorContainer.Instance.TopColors[GameStage.GetColorIndex()]);
        imageMaterial.SetColor("_Color", StageColorContainer.Instance.BottomColors[GameStage.GetColorIndex()]);
    }

}
