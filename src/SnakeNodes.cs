/*
 * Builds and animates the snake as a list of segments whose first entry is the head. New segments
 * are instantiated from a prefab behind the tail, and segments are destroyed from the tail.
 * nodeCount holds the points shown on hpText; segments match it only up to 15. SnakeMovement runs
 * as a coroutine started by GameControl's StartEvent, and each segment follows the rotation of the
 * one ahead. ResetEvent rebuilds the snake at four points, RecoverEvent regrows it after a revive,
 * and reaching zero points runs Die, which ends the run through GameControl.GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnakeNodes : MonoBehaviour
{
    [SerializeField] private Transform cameraTransform = null;
    [SerializeField] private GameControl gameControl = null;
    [SerializeField] private SnakeMoveNode head = null;
    [SerializeField] private SnakeMoveNode bodyPrefab = null;
    [SerializeField] private GameObject headMeshs = null;
    [SerializeField] private TextMesh hpText = null;
    [SerializeField] private SnakeAttackParticle attackParticle = null;
    private List<SnakeMoveNode> snakeMoveNodeList = new List<SnakeMoveNode>();
    private int nodeCount = 1;
    /// <summary>
    /// The points to restore on a revive. AddNodeRoutine sets it to the new total; 0 makes ReCover
    /// use 4.
    /// </summary>
    private int restartNodeCount = 0;
    public List<SnakeMoveNode> SnakeMoveNodeList { get { return snakeMoveNodeList; } }
    public TextMesh HpText { get { return hpText; } }
    public int NodeCount { get { return nodeCount; } }
    public int RestartNodeCount { set { restartNodeCount = value; } }

    private void Awake()
    {
        snakeMoveNodeList.Add(head);
        GameControl.ResetEvent += ReSpawn;
        GameControl.ResetEvent += StopAllCoroutines;
        GameControl.StartEvent += StartSnakeMovement;
    }

    private void Start()
    {
        ReSpawn();
        GameControl.RecoverEvent += ReCover;
    }

    private void LateUpdate()
    {
        // Runs after the frame's movement. The camera closes a 4 * smoothDeltaTime fraction of the
        // gap to the head's rotation each frame, so it trails turns smoothly.
        cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, snakeMoveNodeList[0].transform.rotation, 4.0f * Time.smoothDeltaTime);
    }

    /// <summary>
    /// Each outer pass snapshots every segment's rotation and the rotation of the segment ahead of
    /// it. It then blends between the two as lerpValue gains 18 * deltaTime per fixed step, so each
    /// segment reaches the rotation its predecessor had when the pass began.
    /// </summary>
    public IEnumerator SnakeMovement()
    {
        float lerpValue = 0;
        bool hadCorrection = false;
        while (true)
        {
            lerpValue = 0;
            hadCorrection = false;

            for (int i = 1; i < snakeMoveNodeList.Count; i++)
            {
                snakeMoveNodeList[i].tempQuater[0] = snakeMoveNodeList[i].transform.rotation;
                snakeMoveNodeList[i].tempQuater[1] = snakeMoveNodeList[i - 1].transform.rotation;
            }

            while (lerpValue < 1.0f)
            {
                lerpValue += Time.deltaTime * 18.0f;
                for (int i = snakeMoveNodeList.Count - 1; i > 0; i--)
                {
                    snakeMoveNodeList[i].transform.rotation = Quaternion.Lerp(snakeMoveNodeList[i].tempQuater[0], snakeMoveNodeList[i].tempQuater[1], lerpValue);
                }

                for (int i = 1; i < snakeMoveNodeList.Count; i++)
                {
                    // Sets height only, with x and z at zero. A segment sits 1.2 below the one
                    // ahead when both face the same way and rises to that segment's height as the
                    // angle between them reaches 31 degrees.
                    snakeMoveNodeList[i].gameObject.transform.position = Vector3.Lerp(Vector3.up * snakeMoveNodeList[i - 1].transform.position.y - Vector3.up * 1.2f, Vector3.up * snakeMoveNodeList[i - 1].transform.position.y, Quaternion.Angle(snakeMoveNodeList[i - 1].transform.rotation, snakeMoveNodeList[i].transform.rotation) / 31.0f);
                }

                for (int i = 1; i < snakeMoveNodeList.Count; i++)
                {
                    snakeMoveNodeList[i].distance = Vector3.Distance(snakeMoveNodeList[i].SnakeMeshTransform.position, snakeMoveNodeList[i - 1].SnakeMeshTransform.position);
                }

                // Where meshes drift more than 1.25 apart, the segment is turned further toward
                // its predecessor by (distance - 1.2) / 1.2; a gap of 1.5 turns it a quarter of
                // the way.
                for (int i = 1; i < snakeMoveNodeList.Count; i++)
                {
                    if (snakeMoveNodeList[i].distance > 1.25f)
                    {
                        snakeMoveNodeList[i].transform.rotation = Quaternion.Lerp(snakeMoveNodeList[i].transform.rotation,
                            snakeMoveNodeList[i - 1].transform.rotation, -(1.2f - snakeMoveNodeList[i].distance) / 1.2f);
                        hadCorrection = true;
                    }
                }

                // Any correction doubles this step's progress and ends the blend sooner.
                if (hadCorrection)
                {
                    lerpValue += Time.deltaTime * 18.0f;
                }

                yield return new WaitForFixedUpdate();
            }
        }

    }

    /// <summary>
    /// Trims the snake to the head, adds four, then trims back to four. From 9 points, the removals
    /// leave only the head at 1, AddNode(4) makes 5 points and 5 segments, and one more removal
    /// leaves 4 of each.
    /// </summary>
    public void ReSpawn()
    {
        hpText.gameObject.SetActive(true);
        headMeshs.gameObject.SetActive(true);
        // A new run remembers no count for a revive.
        restartNodeCount = 0;

        // After a death the head is still present at zero points. RemoveNode never goes below 0,
        // so the removal loop could not reach 1 from 0.
        if (nodeCount == 0)
        {
            nodeCount = 1;
        }
        else
        {
            while (nodeCount != 1)
            {
                RemoveNode();
            }
        }
        AddNode(4);

        while (nodeCount != 4)
        {
            RemoveNode();
        }

        for (int i = 0; i < snakeMoveNodeList.Count; i++)
        {
            snakeMoveNodeList[i].SetNodeMeshColor(StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()], null, null);
        }
        snakeMoveNodeList[0].NodeCount.color = StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()];
    }


    /// <summary>
    /// With _hadNodeAdd true, segments are added without changing the count. A segment is made only
    /// while nodeCount is at most 15. Each new segment starts 1.2 below the tail with the tail's
    /// rotation in both of its snapshot slots, so its first blend leaves it still.
    /// </summary>
    public void AddNode(int _count, bool _hadNodeAdd = false)
    {
        for (int i = 0; i < _count; i++)
        {
            if (!_hadNodeAdd)
            {
                nodeCount++;
                hpText.text = nodeCount.ToString();
            }

            if (nodeCount <= 15)
            {
                snakeMoveNodeList.Add(Instantiate(bodyPrefab, snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.position - Vector3.up * 1.2f,
                   snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.rotation, transform));
                snakeMoveNodeList[snakeMoveNodeList.Count - 1].tempQuater[0] = snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.rotation;
                snakeMoveNodeList[snakeMoveNodeList.Count - 1].tempQuater[1] = snakeMoveNodeList[snakeMoveNodeList.Count - 2].transform.rotation;
            }
        }
    }

    /// <summary>
    /// The count, text and revive total change at once. For each point, every segment's animation
    /// starts 0.01 s apart before one segment is added. beforeNodeCount + i decides the cap because
    /// nodeCount is already final: from 13, adding 4 creates segments only for 14 and 15.
    /// </summary>
    public IEnumerator AddNodeRoutine(int _count)
    {
        int beforeNodeCount = nodeCount;

        nodeCount += _count;
        hpText.text = nodeCount.ToString();
        restartNodeCount = nodeCount;

        for (int i = 1; i <= _count; i++)
        {
            for (int j = 0; j < snakeMoveNodeList.Count; j++)
            {
                snakeMoveNodeList[j].StartCoroutine(snakeMoveNodeList[j].GetAnimation());
                yield return new WaitForSeconds(0.01f);
            }

            if (beforeNodeCount + i <= 15)
            {
                snakeMoveNodeList.Add(Instantiate(bodyPrefab, snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.position - Vector3.up * 1.2f,
                   snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.rotation, transform));
                snakeMoveNodeList[snakeMoveNodeList.Count - 1].tempQuater[0] = snakeMoveNodeList[snakeMoveNodeList.Count - 1].transform.rotation;
                snakeMoveNodeList[snakeMoveNodeList.Count - 1].tempQuater[1] = snakeMoveNodeList[snakeMoveNodeList.Count - 2].transform.rotation;
            }
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps, so the pitch climbs from 1 to 1.5 over the first six sounds and then
    /// stays at 1.5. All the sounds fit within 0.2 s.
    /// </summary>
    public IEnumerator AddNodeSound(int _count)
    {
        for (int i=0; i<_count; i++)
        {
            SoundControl.SetSoundPitch(E_SoundType.Get_Item, Mathf.Lerp(1f, 1.5f, i / 5f));
            SoundControl.PlaySound(E_SoundType.Get_Item);
            yield return new WaitForSeconds(0.2f / _count);
        }
    }

    /// <summary>
    /// Segments are destroyed only at 14 points or fewer, matching the cap in AddNode, so removals
    /// above that only lower the number. At zero the head is kept and Die starts.
    /// </summary>
    public void RemoveNode()
    {
        if (nodeCount >= 1)
        {
            nodeCount--;
        }
        hpText.text = nodeCount.ToString();

        if (nodeCount <= 14)
        {
            if (nodeCount == 0)
            {
                StartCoroutine(Die());
            }
            else
            {
                Destroy(snakeMoveNodeList[snakeMoveNodeList.Count - 1].gameObject);
                snakeMoveNodeList.RemoveAt(snakeMoveNodeList.Count - 1);
            }
        }
    }

    /// <summary>
    /// Hides the text and head and bursts a ball particle in the head's material. It clears the run
    /// flag at once, freezes speed 0.2 s later and calls GameOver after another 0.8 s.
    /// </summary>
    public IEnumerator Die()
    {
        hpText.gameObject.SetActive(false);
        ParticleControl.PlayParticle(E_ParticleType.BallParticle, snakeMoveNodeList[0].transform, snakeMoveNodeList[0].NowMaterial);
        headMeshs.gameObject.SetActive(false);
        GameControl.IsPlaying = false;
        attackParticle.StopAllCoroutines();
        yield return new WaitForSeconds(0.2f);
        SpeedControl.Stop();
        yield return new WaitForSeconds(0.8f);
        gameControl.GameOver();
    }

    public void StartSnakeMovement()
    {
        StartCoroutine(SnakeMovement());
    }

    /// <summary>
    /// Zero points become one so the head counts, then each restored point goes through AddNode(1).
    /// A recorded total of 7 takes the count from 0 to 1 to 8.
    /// </summary>
    public void ReCover()
    {
        if (restartNodeCount == 0)
        {
            restartNodeCount = 4;
        }

        hpText.gameObject.SetActive(true);
        headMeshs.gameObject.SetActive(true);

        if (nodeCount == 0)
        {
            nodeCount = 1;
        }

        // On stages whose position in a cycle of 12 falls in the third block of three, and which
        // are a multiple of 3 (e.g. stage 6), no segments are added back.
        if (GameStage.Instance.Stage % 3 == 0 && (GameStage.Instance.Stage - 12 * (GameStage.Instance.Stage / 12)) / 3 == 2)
        {
            return;
        }
        else
        {
            for (int i = 0; i < restartNodeCount; i++)
            {
                AddNode(1);
            }
        }
    }

}
