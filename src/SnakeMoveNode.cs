/*
 * Handles one snake node's look: it shows the mesh for the selected ball and colors it, and does
 * both again when BallCollectData reports a new selection. Selections 3 to 15 toggle the mesh's
 * parent object and tint a SkinnedMeshRenderer. The rest toggle the mesh object itself. Selection
 * 0 is recolored through a shared gem material, selection 15 is kept white or light red, and the
 * remaining ones tint a MeshRenderer. GetAnimation pulses the mesh scale.
 */
using System.Collections;
using UnityEngine;

public class SnakeMoveNode : MonoBehaviour
{
    #region Variables

    [SerializeField]
    private TextMesh nodeCount;
    public TextMesh NodeCount
    {
        get
        {
            return nodeCount;
        }
    }

    [SerializeField]
    private GameObject[] snakeMeshs;

    [SerializeField]
    private Transform snakeMeshTransform;
    public Transform SnakeMeshTransform
    {
        get
        {
            return snakeMeshTransform;
        }
    }

    [SerializeField]
    private Material baseMaterial;
    private Material nowMaterial;
    public Material NowMaterial
    {
        get
        {
            return nowMaterial;

        }
    }

    [SerializeField]
    private Material gemMeshMaterial;

    [SerializeField]
    private Rigidbody moveNodeRigidBody;
    public Rigidbody MoveNodeRigidBody
    {
        get
        {
            return moveNodeRigidBody;
        }
    }

    private float stopValue;
    public float StopValue
    {
        get
        {
            return stopValue;
        }

        set
        {
            stopValue = value;
        }
    }

    public float distance;
    public Quaternion[] tempQuater = new Quaternion[2];

    #endregion

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so destroyed nodes stop receiving
        // selection changes.
        BallCollectData.Instance.ChangeChoiceBallEvent += SetNodeMesh;
    }

    private void OnDestroy()
    {
        BallCollectData.Instance.ChangeChoiceBallEvent -= SetNodeMesh;
    }

    private void Start()
    {
        SetNodeMesh();
    }

    public IEnumerator GetAnimation()
    {
        // Scales from 1 up to 1.2 over about 0.1 s and back again; Lerp clamps t, so a frame that
        // overshoots 0.1 still gives 1.2.
        float animationValue = 0;

        while (animationValue < 0.1f)
        {
            snakeMeshTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, animationValue / 0.1f);
            animationValue += Time.deltaTime;
            yield return null;
        }

        while (animationValue > 0)
        {
            snakeMeshTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, animationValue / 0.1f);
            animationValue -= Time.deltaTime;
            yield return null;
        }
    }

    public void SetNodeMesh()
    {
        if (nodeCount != null)
        {
            nodeCount.color = StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()];
        }

        // Everything is hidden first so only the chosen mesh ends up visible; the same index split
        // then picks what to show, e.g. selection 5 activates snakeMeshs[5]'s parent, while
        // selection 1 activates snakeMeshs[1] itself.
        for (int i = 0; i < snakeMeshs.Length; i++)
        {
            if (i < 3 || i > 15)
            {
                snakeMeshs[i].SetActive(false);
            }
            else
            {
                snakeMeshs[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

        if (BallCollectData.Instance.ChoiceBall < 3 || BallCollectData.Instance.ChoiceBall > 15)
        {
            snakeMeshs[BallCollectData.Instance.ChoiceBall].SetActive(true);
        }
        else
        {
            snakeMeshs[BallCollectData.Instance.ChoiceBall].transform.parent.gameObject.SetActive(true);
        }

        if (SnakeFever.IsFever)
        {
            SetNodeMeshColor(new Color(179f, 0, 0));
        }
        else
        {
            SetNodeMeshColor(StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()]);
        }
    }

    /// <summary>
    /// A caller may pass the renderer to tint; when it is null, the renderer on the selected mesh
    /// is looked up instead.
    /// </summary>
    public void SetNodeMeshColor(Color _color, MeshRenderer _nodeMeshRenderer = null, SkinnedMeshRenderer _nodeSkinnedMeshRenderer = null)
    {
        // Selection 15 uses the color only to check for fever: it gets light red on a FeverColor
        // match and white otherwise, set on a copy of its current material.
        if (BallCollectData.Instance.ChoiceBall == 15)
        {
            if (_nodeSkinnedMeshRenderer == null)
            {
                _nodeSkinnedMeshRenderer = snakeMeshs[BallCollectData.Instance.ChoiceBall].GetComponent<SkinnedMeshRenderer>();
            }

            nowMaterial = new Material(_nodeSkinnedMeshRenderer.material);

            if (_color == SnakeFever.FeverColor)
            {
                nowMaterial.color = new Color(1f, 122f / 255f, 122f / 255f);
            }
            else
            {
                nowMaterial.color = Color.white;
            }

            _nodeSkinnedMeshRenderer.material = nowMaterial;
        }

        else if (BallCollectData.Instance.ChoiceBall == 0)
        {
            // Selection 0 writes into the shared gemMeshMaterial asset, so every node using that
            // material changes together.
            gemMeshMaterial.color = _color;
        }

        else if (BallCollectData.Instance.ChoiceBall >= 3 && BallCollectData.Instance.ChoiceBall <= 15)
        {
            if (_nodeSkinnedMeshRenderer == null)
            {
                _nodeSkinnedMeshRenderer = snakeMeshs[BallCollectData.Instance.ChoiceBall].GetComponent<SkinnedMeshRenderer>();
            }

            // Each call makes a new copy of baseMaterial and stores it in NowMaterial.
            nowMaterial = new Material(baseMaterial);
            nowMaterial.color = _color;
            _nodeSkinnedMeshRenderer.material = nowMaterial;
        }

        else
        {
            // Selections 1, 2 and those above 15 use a plain MeshRenderer.
            if (_nodeMeshRenderer == null)
            {
                _nodeMeshRenderer = snakeMeshs[BallCollectData.Instance.ChoiceBall].GetComponent<MeshRenderer>();
            }

            nowMaterial = new Material(baseMaterial);
            nowMaterial.color = _color;
            _nodeMeshRenderer.material = nowMaterial;
        }
    }
}
