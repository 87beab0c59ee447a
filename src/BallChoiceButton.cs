/*
 * Drives one entry of the ball selection screen. The entry is marked chosen when
 * BallCollectData.ChoiceBall equals its ballType, and locked while GameStage.Stage is below
 * goalStage. Its meshes take the stage ball color, or black while locked. InitButton applies all
 * of this on every OnEnable and on each ChangeChoiceBallEvent, subscribed in Awake. SetBallType
 * only writes ballType into ChoiceBall. Entries flagged isAds hide their goal-stage texts and the
 * aaaaa images.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallChoiceButton : MonoBehaviour
{
    [SerializeField] private Button choiceButton;
    [SerializeField] private GameObject[] disInteractableObstacts;
    [SerializeField] private GameObject[] interactableObstacts;
    [SerializeField] private Text[] goalStageTexts;
    [SerializeField] private GameObject[] choiceObejcts;
    [SerializeField] private GameObject[] meshs;

    [SerializeField] private Material baseMaterial;

    /// <summary>
    /// Picks the SetMeshColor path: 15 keeps its materials, 0 tints the first mesh only, 3 to 14
    /// use SkinnedMeshRenderer, and every other value uses MeshRenderer.
    /// </summary>
    [SerializeField] private int ballType;
    /// <summary>
    /// Unlock threshold; the entry becomes usable once GameStage.Stage is at least this value.
    /// </summary>
    [SerializeField] private int goalStage;

    [SerializeField] private bool isAds;

    [SerializeField] private Image[] aaaaa;

    private void Awake()
    {
        // Subscribed in Awake rather than OnEnable, so the entry refreshes on a choice change
        // whether or not it is currently enabled.
        BallCollectData.Instance.ChangeChoiceBallEvent += InitButton;
    }

    private void OnEnable()
    {
        InitButton();
    }

    
    public void InitButton()
    {
        if (BallCollectData.Instance.ChoiceBall == ballType)
        {
            for (int i = 0; i < choiceObejcts.Length; i++)
            {
                choiceObejcts[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < choiceObejcts.Length; i++)
            {
                choiceObejcts[i].SetActive(false);
            }
        }
        SetMeshColor();
        SetCanChoiceButton();

        // The label is written even for ads entries; the isAds block below then hides it.
        for(int i = 0; i < goalStageTexts.Length; i++)
            goalStageTexts[i].text = "STAGE " + goalStage.ToString();


        if(isAds)
        {
            for (int i = 0; i < goalStageTexts.Length; i++)
                goalStageTexts[i].gameObject.SetActive(false);

            for (int i = 0; i < aaaaa.Length; i++)
                aaaaa[i].gameObject.SetActive(false);
        }
    }

    public void SetBallType()
    {
        BallCollectData.Instance.ChoiceBall = ballType;
    }

    public void SetCanChoiceButton()
    {
        // Strictly greater locks the entry; at equality it is usable, e.g. goalStage 5 with Stage
        // 5 unlocks.
        if (goalStage > GameStage.Instance.Stage)
        {
            for (int i = 0; i < disInteractableObstacts.Length; i++)
                disInteractableObstacts[i].SetActive(true);

            for (int i = 0; i < interactableObstacts.Length; i++)
                interactableObstacts[i].SetActive(false);
        }
        else
        {
            for (int i = 0; i < disInteractableObstacts.Length; i++)
                disInteractableObstacts[i].SetActive(false);

            for (int i = 0; i < interactableObstacts.Length; i++)
                interactableObstacts[i].SetActive(true);
        }

        choiceButton.interactable = goalStage <= GameStage.Instance.Stage;
    }

    public void SetMeshColor()
    {
        if (ballType == 15)
            return;

        // Reading .material gives this renderer its own material instance, so only meshs[0] is
        // tinted and no other object sharing the material changes.
        if (ballType == 0)
            meshs[0].GetComponent<MeshRenderer>().material.color = (goalStage <= GameStage.Instance.Stage ? StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()] : Color.black);
        else if (ballType >= 3 && ballType <= 15)
        {
            for (int i = 0; i < meshs.Length; i++)
            {
                // The old per-renderer material is destroyed before a fresh copy of baseMaterial
                // is assigned, so repeated InitButton calls do not pile up material instances.
                Destroy(meshs[i].GetComponent<SkinnedMeshRenderer>().material);
                meshs[i].GetComponent<SkinnedMeshRenderer>().material = new Material(baseMaterial) { color = (goalStage <= GameStage.Instance.Stage ? StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()] : Color.black) };
            }
        }
        else
        {
            // Reached for types 1 and 2, for values above 15 and for negatives, all of which need
            // a MeshRenderer on every mesh.
            for (int i = 0; i < meshs.Length; i++)
            {
                Destroy(meshs[i].GetComponent<MeshRenderer>().material);
                meshs[i].GetComponent<MeshRenderer>().material = new Material(baseMaterial) { color = (goalStage <= GameStage.Instance.Stage ? StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()] : Color.black) };
            }
        }
    }
}
