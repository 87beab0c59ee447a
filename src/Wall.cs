/*
 * A pooled obstacle wall. Each enable swaps in a fresh copy of baseMaterial tinted with the
 * stage's obstacle start color. FeverPop detaches the wall, makes it physical and pushes it right
 * and backward with a random tilt. Half a second later ObstacleActiveFalse restores its pool
 * parent, rotation, scale and kinematic state, then deactivates it so WallPool can return it
 * again.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    [SerializeField] private Material baseMaterial;


    [SerializeField] private MeshRenderer meshRenderer;

    [SerializeField] private Rigidbody wallRigidbody;

    private Transform poolTransform;

    private Vector3 scale;


    private void Awake()
    {
        // Scale and parent are captured once in Awake as the pool state that ObstacleActiveFalse
        // returns to.
        scale = transform.localScale;

        poolTransform = transform.parent;
    }

    private void OnEnable()
    {
        // Destroys the previous instance before assigning a new one, so each re-enable does not
        // leave an extra material behind.
        Destroy(meshRenderer.material);
        meshRenderer.material = new Material(baseMaterial) { color = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].StartColor } ;
    }

    public void FeverPop()
    {
        // Detached so the wall moves independently of its pool parent while it flies.
        gameObject.transform.parent = null;
        wallRigidbody.isKinematic = false;

        // Force of 1800 along local right and 4000 along local back, in AddForce's default Force
        // mode.
        wallRigidbody.AddForce(gameObject.transform.right * 1800 + -gameObject.transform.forward * 4000);
        wallRigidbody.MoveRotation(Quaternion.Euler(Random.Range(-25f, 25f), Random.Range(-25f, 25f), 0) * transform.rotation);

        // Invoked by method name; renaming ObstacleActiveFalse would stop the wall from returning
        // to the pool, with no build error.
        Invoke("ObstacleActiveFalse", 0.5f);
    }

    public void ObstacleActiveFalse()
    {
        wallRigidbody.isKinematic = true;
        wallRigidbody.velocity = Vector3.zero;

        gameObject.transform.parent = poolTransform;
        gameObject.transform.localRotation = Quaternion.identity;
        transform.localScale = scale;

        gameObject.SetActive(false);
    }
}
