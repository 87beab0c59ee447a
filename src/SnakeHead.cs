/*
 * Makes the snake's head wear down obstacles. Outside fever, staying in an obstacle trigger stops
 * SpeedControl. A looping coroutine then deals one damage per tick and removes one node, ticking
 * faster as the fight goes on. Leaving the trigger or breaking the obstacle restarts movement and
 * resets the attack state. In fever, entering a trigger calls FeverDamaged and drains fever
 * instead, with a half-second cooldown between such hits.
 */
using System.Collections;
using UnityEngine;

public class SnakeHead : MonoBehaviour
{
    [SerializeField]
    private SnakeNodes snakeNodes;

    [SerializeField]
    private Material baseMaterial;

    [SerializeField]
    private SnakeFever snakeFever;

    [SerializeField]
    private SnakeAttackParticle attackParticles;

    /// <summary>
    /// Seconds between hits; it starts at 0.03 and drops by 0.001 per hit to a floor of 0.02.
    /// </summary>
    private float attackSpeed = 0.03f;
    private readonly float defaultAttackSpeed = 0.03f;

    /// <summary>
    /// Counts down to zero in Update; OnTriggerEnter allows a fever hit only at exactly zero, which
    /// is why the countdown is clamped.
    /// </summary>
    private float feverAttackCoolTime;

    private bool isFirstAttack = true;

    private Material nowMaterial;

    private RaycastHit hitObstacle;

    private Obstacle obstacleCollider;

    private void Awake()
    {
        GameControl.RecoverEvent += ReSetting;
        GameControl.ResetEvent += ReSetting;
    }

    private void OnDestroy()
    {
        GameControl.RecoverEvent -= ReSetting;
        GameControl.ResetEvent -= ReSetting;
    }

    private void OnEnable()
    {
        // The attack loop starts each time the object is enabled.
        StartCoroutine(AttackObstacle());
    }

    private void Start()
    {
        SetNowMaterial();
    }

    void Update()
    {
        if (feverAttackCoolTime > 0f)
        {
            feverAttackCoolTime -= Time.deltaTime;

            if (feverAttackCoolTime < 0f)
            {
                feverAttackCoolTime = 0f;
            }
        }
    }

    public void ReSetting()
    {
        attackSpeed = defaultAttackSpeed;
        obstacleCollider = null;
        isFirstAttack = true;
        SetNowMaterial();
    }

    public void SetNowMaterial()
    {

        // A copy of baseMaterial in the stage ball color, used to tint the attack particles.
        nowMaterial = new Material(baseMaterial);
        nowMaterial.color = StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()];
    }

    public IEnumerator AttackObstacle()
    {
        while (true)
        {
            // Each tick waits until movement is stopped and the game is playing before it hits.
            yield return new WaitUntil(() => SpeedControl.IsStopping);
            yield return new WaitUntil(() => GameControl.IsPlaying);
            if (obstacleCollider != null && snakeNodes.NodeCount != 0)
            {
                obstacleCollider.Damaged(1);

                snakeNodes.RemoveNode();

                // Example: after ten hits the delay is 0.03 - 10 × 0.001 = 0.02, and it stays at
                // that floor from then on.
                if (attackSpeed > 0.02f)
                {
                    attackSpeed -= 0.001f;
                }

                if (attackSpeed < 0.02f)
                {
                    attackSpeed = 0.02f;
                }

                // Every regular hit clears any fever build-up.
                snakeFever.ReSetFeverCount();
                SoundControl.PlaySound(E_SoundType.Hit_Block);

                // Particles start only on the first hit of an encounter, and their coroutine runs
                // until the encounter ends.
                if (isFirstAttack)
                {
                    attackParticles.StartCoroutine(attackParticles.Play(nowMaterial));
                    isFirstAttack = false;
                }

                // If the obstacle breaks with nodes left, the node count is stored in
                // RestartNodeCount and movement resumes just as it does on exit.
                if (obstacleCollider != null && obstacleCollider.ObstacleCount <= 0 && snakeNodes.NodeCount != 0)
                {
                    snakeNodes.RestartNodeCount = snakeNodes.NodeCount;
                    attackParticles.StopAllCoroutines();
                    attackSpeed = defaultAttackSpeed;
                    SpeedControl.Start();
                    isFirstAttack = true;
                    obstacleCollider = null;
                }
            }

            yield return new WaitForSeconds(attackSpeed);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ObstacleTrigger") && SnakeFever.IsFever && feverAttackCoolTime == 0)
        {
            // Clearing the stored obstacle keeps the attack loop from damaging it as well.
            obstacleCollider = null;
            other.transform.parent.GetComponent<Obstacle>().FeverDamaged();
            snakeFever.MinusFeverCount();
            feverAttackCoolTime = 0.5f;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Runs on every physics step inside the trigger, so both the target and the stop are
        // renewed while the overlap lasts.
        if (other.CompareTag("ObstacleTrigger") && SnakeFever.IsFever == false)
        {
            obstacleCollider = other.transform.parent.GetComponent<Obstacle>();
            SpeedControl.Stop();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("ObstacleTrigger"))
        {
            attackParticles.StopAllCoroutines();
            obstacleCollider = null;
            attackSpeed = defaultAttackSpeed;
            SpeedControl.Start();
            isFirstAttack = true;
        }
    }
}
