/*
 * Drives one pooled ring obstacle. InitObstacle attaches it to a wave and sets its hit count,
 * rotation and color, and Damaged lowers the count and either recolors the obstacle or pops it.
 * The color blends from the stage's start color toward its end color, scaled by the count over the
 * snake node count. Pop only hides the obstacle unless _wavePop is set, so a block broken by hits
 * stays flagged active until its wave clears it. FeverPop instead throws the obstacle with
 * physics, and a coroutine later returns it to its pool parent.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField]
    private Rigidbody obstacleRigidbody;

    [SerializeField]
    private Animator obstacleAnimator;
    [SerializeField]
    private TextMesh hpCount;

    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private Material baseMaterial;

    [SerializeField]
    private Collider obstacleTrigger_1;
    [SerializeField]
    private Collider obstacleTrigger_2;

    /// <summary>
    /// Holds the parent at Awake, taken as the pool object; ObstacleActiveFalse reparents here so
    /// the obstacle sits inside its pool again.
    /// </summary>
    private Transform obstaclePoolTransform;

    private Color startColor;
    private Color endColor;
    private Material materialTemp;

    private int nodeCountToSpawn;

    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    /// <summary>
    /// False after FeverDamaged, so hits are ignored until InitObstacle sets it again.
    /// </summary>
    private bool canDamaged;

    private int obstacleCount;
    public int ObstacleCount
    {
        get { return obstacleCount; }
    }

    private void Awake()
    {
        obstaclePoolTransform = this.transform.parent;
    }

    /// <summary>
    /// Copies baseMaterial so the tint affects only this renderer; the copy stays in materialTemp
    /// for the break particle in Pop.
    /// </summary>
    public void SetColor()
    {
        materialTemp = new Material(baseMaterial);
        materialTemp.color = GetColorToCount();
        meshRenderer.material = materialTemp;
    }

    public Color GetColorToCount()
    {
        // Color.Lerp clamps t, so the end color is reached at two thirds of nodeCountToSpawn: with
        // 10 nodes, a count of 4 gives t = 0.4 * 1.5 = 0.6, and a count of 7 gives 1.05, clamped
        // to 1.
        return Color.Lerp(startColor, endColor, ((float)obstacleCount / nodeCountToSpawn) * 1.5f);
    }

    public void InitObstacle(int _obstacleCount, Transform _obstacleWaveTransform, float _angle, int _nodeCountToSpawn)
    {
        // Stops a running ObstacleActiveFalse from an earlier fever pop so it can't later hide or
        // reparent this reused obstacle.
        StopAllCoroutines();
        IsActive = true;
        canDamaged = true;
        this.gameObject.SetActive(true);
        this.transform.parent = _obstacleWaveTransform.transform;
        this.transform.localPosition = Vector3.zero;
        this.obstacleCount = _obstacleCount;
        this.hpCount.text = this.obstacleCount.ToString();
        this.transform.localRotation = Quaternion.AngleAxis(_angle, Vector3.forward);

        // The colors and nodeCountToSpawn must be set before SetColor runs, because it reads them.
        startColor = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].StartColor;
        endColor = StageColorContainer.Instance.ObstacleColors[GameStage.GetColorIndex()].EndColor;

        nodeCountToSpawn = _nodeCountToSpawn;

        SetColor();
    }

    public void Damaged(int _damage)
    {
        if (!canDamaged)
            return;

        obstacleAnimator.SetTrigger("Damaged");
        this.obstacleCount -= _damage;
        // A count at or below zero pops with sound and particles but leaves IsActive true, so the
        // pool skips this obstacle until the wave's DisAppear.
        if (obstacleCount <= 0)
        {
            this.Pop(true, false);
        }
        else
        {
            this.hpCount.text = this.obstacleCount.ToString();
            SetColor();
        }
    }

    public void Pop(bool _soundPlay, bool _wavePop)
    {
        if (_soundPlay)
        {
            SoundControl.PlaySound(E_SoundType.Bloken);
            ParticleControl.PlayParticle(E_ParticleType.ObstacleParticle, transform, materialTemp);
        }
        this.gameObject.SetActive(false);
        if(_wavePop)
            this.isActive = false;
    }

    public void FeverDamaged()
    {
        canDamaged = false;
        // Expects the parent set by InitObstacle to carry ObstacleWave_2, which then fever-pops
        // every obstacle and wall it tracks.
        transform.parent.GetComponent<ObstacleWave_2>().FeverDisAppear();
    }

    public void FeverPop()
    {
        // Solid colliders let the thrown pieces hit things instead of passing through as triggers.
        obstacleTrigger_1.isTrigger = false;
        obstacleTrigger_2.isTrigger = false;

        StartCoroutine(ObstacleActiveFalse());
    }

    public IEnumerator ObstacleActiveFalse()
    {
        // Detached so the wave's MovePosition no longer carries it.
        gameObject.transform.parent = null;

        obstacleRigidbody.useGravity = true;
        obstacleRigidbody.isKinematic = false;

        // Waiting one physics step after turning kinematic off lets AddForce and MoveRotation act
        // on a simulated body.
        yield return new WaitForFixedUpdate();

        obstacleRigidbody.AddForce(gameObject.transform.right * 1800 + gameObject.transform.forward * 5000);
        obstacleRigidbody.MoveRotation(Quaternion.Euler(Random.Range(-25f, 25f), Random.Range(-25f, 25f), 0) * transform.rotation);

        yield return new WaitForSeconds(1f);

        // After one second of flight the body is frozen, then moved back under the pool with its
        // scale, rotation and triggers restored.
        obstacleRigidbody.isKinematic = true;

        yield return new WaitForFixedUpdate();

        obstacleRigidbody.velocity = Vector3.zero;
        gameObject.transform.parent = obstaclePoolTransform;

        yield return new WaitForFixedUpdate();

        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localRotation = Quaternion.identity;

        obstacleTrigger_1.isTrigger = true;
        obstacleTrigger_2.isTrigger = true;
        yield return new WaitForFixedUpdate();

        obstacleRigidbody.useGravity = false;

        gameObject.SetActive(false);
        // Only after this can ObstaclePool hand the obstacle out again.
        isActive = false;
    }
}
