/*
 * Plays the attached ParticleSystem on start, polls every frame until it stops playing, then
 * destroys its whole GameObject.
 */
using UnityEngine;
using System.Collections;

public class DestroyParticleAfterFinish : MonoBehaviour
{
    ParticleSystem m_ps;

    void Start()
    {
        m_ps = GetComponent<ParticleSystem>();
        m_ps.Play();
        StartCoroutine ( WaitAndKill() );
    }

    IEnumerator WaitAndKill()
    {
        while(m_ps.isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }
}
