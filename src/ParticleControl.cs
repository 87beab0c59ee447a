/*
 * Pools particle systems placed in the scene. On Awake each component registers its system in a
 * static list for its type. PlayParticle takes the first idle system of the requested type, moves
 * it to the given transform and plays it. While a system plays it drifts downward at the shared
 * SpeedControl speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleControl : MonoBehaviour
{
    [SerializeField] private ParticleSystem baseParticle = null;
    [SerializeField] private E_ParticleType e_ParticleType;
    /// <summary>
    /// Shared by all instances. The number of registered systems of a type bounds how many of those
    /// effects can play at once.
    /// </summary>
    private static List<ParticleSystem> obstacleParticles = new List<ParticleSystem>();
    private static List<ParticleSystem> ballParticles = new List<ParticleSystem>();

    private void Awake()
    {
        switch (e_ParticleType)
        {
            case E_ParticleType.ObstacleParticle:
                obstacleParticles.Add(baseParticle);
                break;

            case E_ParticleType.BallParticle:
                ballParticles.Add(baseParticle);
                break;
        }
    }

    private void Update()
    {
        if (baseParticle.isPlaying)
        {
            // Speed is treated as distance per frame at 60 fps. Scaling by deltaTime * 60 keeps
            // the distance per second the same at other frame rates: a speed of 0.3 moves 18 units
            // a second.
            baseParticle.gameObject.transform.position -= Vector3.up * SpeedControl.Speed * Time.deltaTime * 60.0f;
        }
    }

    public static void PlayParticle(E_ParticleType _particleType, Transform _playTransform, Material _particleMaterial = null)
    {
        ParticleSystem targetParticle = null;

        switch (_particleType)
        {
            case E_ParticleType.ObstacleParticle:
                for (int i = 0; i < obstacleParticles.Count; i++)
                {
                    if (!obstacleParticles[i].isPlaying)
                    {
                        targetParticle = obstacleParticles[i];
                        break;
                    }
                }
                break;

            case E_ParticleType.BallParticle:
                for (int i = 0; i < ballParticles.Count; i++)
                {
                    if (!ballParticles[i].isPlaying)
                    {
                        targetParticle = ballParticles[i];
                        break;
                    }
                }
                break;
        }


        // When every system of the type is busy, the request is dropped, not queued.
        if (targetParticle != null)
        {
            targetParticle.gameObject.transform.position = _playTransform.position;
            // Without a material, the system keeps whichever material it was last given.
            if (_particleMaterial != null)
            {
                targetParticle.GetComponent<ParticleSystemRenderer>().material = _particleMaterial;
            }
            targetParticle.Play();
        }
    }


}
