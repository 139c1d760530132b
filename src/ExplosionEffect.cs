/*
 * Reusable explosion: Initialize stops every child particle system, and Explode moves the object
 * to a point and replays them all there.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
    private ParticleSystem[] m_particles;

    private void Awake()
    {
        m_particles = GetComponentsInChildren<ParticleSystem>();
    }

    public void Initialize()
    {
        foreach (ParticleSystem ps in m_particles)
        {
            ps.Stop();
        }
    }

    public void Explode(Vector3 pos)
    {
        transform.position = pos;

        foreach (ParticleSystem ps in m_particles)
        {
            ps.Play();
        }
    }
}
