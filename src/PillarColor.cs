/*
 * Gives the pillar its own copy of baseMaterial, tinted with the stage's pillar color at Start and
 * on every reset, destroying the previous copy first.
 */
using UnityEngine;

public class PillarColor : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer meshRenderer;

    [SerializeField]
    private Material baseMaterial;

    private Material materialTemp;

    void Start()
    {
        GameControl.ResetEvent += SetPillarColor;

        SetPillarColor();
    }

    public void SetPillarColor()
    {
        Destroy(materialTemp);
        materialTemp = new Material(baseMaterial);
        materialTemp.color = StageColorContainer.Instance.PillarColors[GameStage.GetColorIndex()];
        meshRenderer.material = materialTemp;
    }
}
