/*
 * Moves a settler across the planet once SetOnSurface(true) is called: every m_turnTime seconds it
 * picks a new random heading in the horizontal plane, walks at m_speed and reports to IngamePlanet
 * each frame. MakeSpeechBubble shows its bubble for m_speechTime seconds, then tells IngamePlanet
 * the bubble is gone.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A settler: stands still until put on the surface, then wanders and may speak.
/// </summary>
public class PeopleOnPlanet : MonoBehaviour
{
    public GameObject   m_speechBubble;
    public float        m_speed = 0.5f;
    public float        m_speechTime = 3f;
    public float        m_turnTime = 2f;

    bool                m_onSurface;
    Vector3             m_direction;
    float               m_turnTimer;

    void Start()
    {
        m_speechBubble.SetActive(false);
    }

    public void SetOnSurface(bool onSurface)
    {
        m_onSurface = onSurface;
    }

    void Update()
    {
        if (!m_onSurface)
        {
            return;
        }

        // m_turnTimer starts at zero, so the first frame on the surface picks a heading right
        // away.
        m_turnTimer -= Time.deltaTime;
        if (m_turnTimer <= 0)
        {
            m_turnTimer = m_turnTime;
            m_direction = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward;
        }

        transform.position += m_direction * m_speed * Time.deltaTime;

        IngamePlanet.Instance.IsWithinSpeechArea(this);
    }

    public void MakeSpeechBubble()
    {
        StartCoroutine(SpeechBubbleSequence());
    }

    IEnumerator SpeechBubbleSequence()
    {
        m_speechBubble.SetActive(true);
        yield return new WaitForSeconds(m_speechTime);
        m_speechBubble.SetActive(false);

        IngamePlanet.Instance.SetSpeechBubbleActive(false);
    }
}
