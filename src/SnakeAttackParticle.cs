/*
 * Plays pooled attack particle systems one at a time, every 0.2 seconds, each tinted with the
 * given material, until the coroutine is stopped or the game stops playing.
 */
using System.Collections;
using UnityEngine;

public class SnakeAttackParticle : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] attackParticles;

    public IEnumerator Play(Material _material)
    {
        while(true)
        {
            if(!GameControl.IsPlaying)
            {
                StopAllCoroutines();
            }

            for (int i = 0; i < attackParticles.Length; i++)
            {
                // Only the first idle system plays on each tick; if all of them are busy, that
                // tick emits nothing.
                if (!attackParticles[i].isPlaying)
                {
                    attackParticles[i].GetComponent<ParticleSystemRenderer>().material = _material;

                    attackParticles[i].Play();
                    break;
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
