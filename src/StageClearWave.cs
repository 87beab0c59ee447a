/*
 * Runs the stage's final ring. Appear recolors its pieces, alternating the stage's end and start
 * obstacle colors, then starts a routine that triggers fever and lowers the ring each physics
 * step. When a collider tagged Player enters the trigger, Pop throws the pieces, and the routine
 * sets timeScale to 1 and calls StageClear. ResetStageClearWave puts the pieces back as kinematic
 * children and hides the ring.
 */
using System.Collections;
using UnityEngine;

public class StageClearWave : MonoBehaviour
{
    [SerializeField]
    private GameControl gameControl;
    [SerializeField]
    private Material baseMaterial;
    [SerializeField]
    private MeshRenderer[] meshRenderers;
    [SerializeField]
    private Rigidbody[] rigidbodys;

    [SerializeField]
    private Rigidbody waveRigidbody;

    [SerializeField]
    private SnakeFever snakeFever;

    [SerializeField]
    private Transform snakeTransform;

    private bool hadTriggingHead;
    private void Start()
    {
        GameControl.ResetEvent += ResetStageClearWave;
    }

    public void Appear()
    {
        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            // Reading material gives this renderer's own instance, which is destroyed before
            // replacement so repeated stages don't pile up materials.
            Destroy(meshRenderers[i].material);
            // Even pieces take the end color and odd pieces the start color.
            if (i % 2 == 0)
            {
                meshRenderers[i].material = new Material(baseMaterial) { color = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].EndColor };
            }
            else
            {
                meshRenderers[i].material = new Material(baseMaterial) { color = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].StartColor };
            }
        }
        StartCoroutine(StageClearRoutine());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            hadTriggingHead = true;
            Pop();
        }
    }

    public void Pop()
    {
        SoundControl.PlaySound(E_SoundType.Bloken_2);

        // Pieces are unparented so each flies on its own with 3000 right and 6000 forward force
        // and up to 40 degrees of random tilt.
        for (int i = 0; i < rigidbodys.Length; ++i)
        {
            rigidbodys[i].gameObject.transform.parent = null;
            rigidbodys[i].useGravity = true;
            rigidbodys[i].isKinematic = false;
            rigidbodys[i].AddForce((rigidbodys[i].transform.right * 3000) + (rigidbodys[i].transform.forward * 6000));
            rigidbodys[i].MoveRotation(Quaternion.Euler(Random.Range(-40f, 40f), Random.Range(-40f, 40f), 0f) * rigidbodys[i].transform.rotation);
        }
    }

    public IEnumerator StageClearRoutine()
    {
        snakeFever.Fever();

        while (true)
        {
            // Falls at speed units per 1/100 s, faster than normal rings, which use 1/60 s.
            waveRigidbody.MovePosition(gameObject.transform.position - Vector3.up * SpeedControl.Speed * Time.deltaTime * 100.0f);

            // The flag is checked after the wait, so the ring moves at least once per Appear.
            yield return new WaitForFixedUpdate();

            if (hadTriggingHead)
                break;
        }
        Time.timeScale = 1.0f;
        // Cleared so the next Appear's loop runs again.
        hadTriggingHead = false;
        gameControl.StageClear();
    }
    public void ResetStageClearWave()
    {
        snakeTransform.position = Vector3.zero;
        gameObject.transform.position = Vector3.zero;
        for (int i = 0; i < rigidbodys.Length; ++i)
        {
            rigidbodys[i].useGravity = false;
            rigidbodys[i].isKinematic = true;

            rigidbodys[i].transform.localPosition = Vector3.zero;
            // Piece i is turned i × 72 degrees about Y, so piece 2 sits at 144.
            rigidbodys[i].transform.rotation = Quaternion.Euler(-90, i * 72, 0);

            rigidbodys[i].gameObject.transform.parent = this.gameObject.transform;
        }
        this.gameObject.SetActive(false);
    }
}
