/*
 * Runs the snake's fever mode. AddFeverCount raises a count that moves SpeedControl.Speed step by
 * step, and at six it enters fever: nodes and HP text are tinted, particles start and a rising
 * charge sound plays. While in fever, MinusFeverCount drains the count, and at zero StopFever
 * restores the stage ball color. A game reset clears the count and ends any fever. The fever flag
 * is static, so other classes read it through IsFever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnakeFever : MonoBehaviour
{
    [SerializeField]
    private SnakeNodes snakeNodes;
    [SerializeField]
    private ParticleSystem feverParticle;
    [SerializeField]
    private ParticleSystem[] backParticle;

    private static bool isFever;
    public static bool IsFever
    {
        get
        {
            return isFever;
        }
    }

    /// <summary>
    /// Returns orangeColor; SnakeMoveNode compares colors against this value to choose its fever
    /// tint.
    /// </summary>
    public static Color FeverColor
    {
        get
        {
            return orangeColor;
        }
    }

    private static readonly Color yellowColor = new Color(1f, 80f/255f, 0f);
    private static readonly Color orangeColor = new Color(225f / 255f, 0f, 0f);

    private static readonly Color feverColor = new Color(155f / 255f, 0f, 0f);

    private int feverCount;
    /// <summary>
    /// Number of AddFeverCount calls that triggers fever.
    /// </summary>
    private readonly int MaxFeverCount = 6;

    private void Awake()
    {
        GameControl.ResetEvent += ReSetFeverCount;
    }

    public void AddFeverCount()
    {
        // Calls are ignored during fever, so the count cannot climb past six.
        if (isFever)
        {
            return;
        }

        feverCount += 1;
        // Speed moves linearly from the default toward 0.9 as the count rises; a count of 3 gives
        // t = 3 / 6 = 0.5, halfway between them.
        SpeedControl.Speed = Mathf.Lerp(SpeedControl.DefaultSpeed, 0.9f, (float)feverCount / MaxFeverCount);
        SpeedControl.BeforeSpeed = SpeedControl.Speed;

        if (feverCount == MaxFeverCount)
        {
            Fever();
        }
    }

    /// <summary>
    /// Each fever block hit takes away two counts, and the tint changes as the count falls through
    /// 4 and 2; the third hit ends fever.
    /// </summary>
    public void MinusFeverCount()
    {
        if (!isFever)
        {
            return;
        }

        feverCount = feverCount - 2;

        if(feverCount == 0)
        {
            SpeedControl.Speed = SpeedControl.DefaultSpeed;
            StopFever();
            return;
        }
        else if (feverCount == 4)
        {
            for (int i = 0; i < snakeNodes.SnakeMoveNodeList.Count; i++)
            {
                snakeNodes.SnakeMoveNodeList[i].SetNodeMeshColor(orangeColor);
            }
        }
        else if(feverCount == 2)
        {
            for (int i = 0; i < snakeNodes.SnakeMoveNodeList.Count; i++)
            {
                snakeNodes.SnakeMoveNodeList[i].SetNodeMeshColor(feverColor);
            }
        }

        SpeedControl.Speed = Mathf.Lerp(1.05f, 0.7f, (float)feverCount / feverCount / MaxFeverCount);
        SpeedControl.BeforeSpeed = SpeedControl.Speed ;
    }

    public void Fever()
    {
        StartCoroutine(FeverSound());
        // Forcing the count to six lets a direct call enter fever too, and gives MinusFeverCount
        // its starting value of six.
        feverCount = MaxFeverCount;
        SpeedControl.Speed = Mathf.Lerp(SpeedControl.DefaultSpeed, 0.9f, (float)feverCount / MaxFeverCount);
        SpeedControl.BeforeSpeed = SpeedControl.Speed;
        SpeedControl.Start();
        isFever = true;
        feverParticle.gameObject.SetActive(true);
        backParticle[1].Play();

        for (int i = 0; i < snakeNodes.SnakeMoveNodeList.Count; i++)
        {
            snakeNodes.SnakeMoveNodeList[i].SetNodeMeshColor(orangeColor);
        }

        snakeNodes.HpText.color = orangeColor;
    }

    public void ReSetFeverCount()
    {
        // Only BeforeSpeed goes back to the default here; Speed is not changed.
        SpeedControl.BeforeSpeed = SpeedControl.DefaultSpeed;
        feverCount = 0;
        if(isFever)
        {
            StopFever();
        }
    }

    public void StopFever()
    {        
        isFever = false;
        feverParticle.gameObject.SetActive(false);
        backParticle[1].Stop();

        for (int i = 0; i < snakeNodes.SnakeMoveNodeList.Count; i++)
        {
            // Nodes return to the ball color that StageColorContainer gives for the current
            // stage's color index.
            snakeNodes.SnakeMoveNodeList[i].SetNodeMeshColor(StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()]);           
        }

        snakeNodes.HpText.color = StageColorContainer.Instance.BallColors[GameStage.GetColorIndex()];
    }

    public IEnumerator FeverSound()
    {
        // Plays ten times, 0.025 s apart, with the pitch rising from 1; the last step, i = 9,
        // gives 1 + 1.5 × 0.9 = 2.35, so 2.5 is never reached.
        for (int i = 0; i < 10; i++)
        {
            SoundControl.SetSoundPitch(E_SoundType.Fever_Charge, Mathf.Lerp(1f,2.5f, i/10f));
            SoundControl.PlaySound(E_SoundType.Fever_Charge);
            yield return new WaitForSeconds(0.025f);
        }
    }
}
