/*
 * Sets up the planet the rocket can land on. It spawns people inside a box area, shows planet
 * assets by Mars access, moves itself along with the score, and runs a loop that makes a random
 * nearby person speak after landing. Only people spawned within m_maxRadiusForSpeechBubble of
 * m_centerNode join PeopleOnPlanet, and IsWithinSpeechArea drops them once they move outside. The
 * speech flag stays set until SetSpeechBubbleActive(false) is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngamePlanet : SingletonBehaviour<IngamePlanet>
{
    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public       bool                    LandedOnEarth { get; set; }
    public       Transform               LandNode;
    public       Transform               CameraNode;
    public       float                   m_maxRadiusForSpeechBubble;

    // -----------------------------------------------------

    // Protected Properties

    // -----------------------------------------------------

    private                  bool        m_speechBubbleActive;
    public                   Transform   m_centerNode;
    public                   List<PeopleOnPlanet> PeopleOnPlanet = new List<PeopleOnPlanet>();

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    [SerializeField]
    public                      BoxCollider     m_peopleArea;
    [SerializeField]
    public                      GameObject      m_personPrefab;
    [SerializeField]
    public                     GameObject[]     m_planetAssets;

    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------

    private void Start()
    {
        Rank currentRank = Ranks.GetCurrentRank();
        if (currentRank.Index == 0) // create people based on current rewards collected
        {
            int count = 0;
            if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
            {
                // On the first rank the count comes from the stored people: Mars people when on
                // Earth, Europa people when on Mars, and none on any other planet.
                count = ResourceManager.CurrentPeopleInMars;
            }
            else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
            {
                count = ResourceManager.CurrentPeopleInEuropa;
            }

            // At most five people spawn on the first rank; 12 stored people give 5.
            count = Mathf.Clamp(count, 0, 5);

            for (int i = 0; i < count; i++)
            {
                InstantiatePerson();
            }
        }
        else // rank is greater than their first rank
        {
            // instantiate based on current rank
            for (int i = Ranks.GetCurrentRank().PeopleOnPlanet - 1; i >= 0; i--)
            {
                InstantiatePerson();
            }
        }

        // Spawn positions come from the collider's bounds, so the area is hidden only after every
        // person exists.
        m_peopleArea.gameObject.SetActive(false);
        SetPlanetAssets();

        StartCoroutine(SpeechBubbleRoutine());
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;

        Gizmos.DrawWireSphere(m_centerNode.position, m_maxRadiusForSpeechBubble);
    }

    private IEnumerator SpeechBubbleRoutine()
    {
        while (true)
        {
            // Polls every 0.1 seconds until someone is in speech range and the run has ended by
            // landing on the planet.
            if (PeopleOnPlanet.Count <= 0 || GameManager.Instance.EndReason != GameManager.EndSituation.LandedOnPlanet)
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }

            float delay = Random.Range(5f, 15f);

            yield return new WaitForSeconds(delay);

            // on spawn end
            if (!m_speechBubbleActive && !LandedOnEarth)
            {
                // Active speech bubble
                int index = Random.Range(0, PeopleOnPlanet.Count);
                // A bubble starts only when none is showing and the landing was not on Earth; the
                // flag then blocks further bubbles until it is cleared.
                SetSpeechBubbleActive(true);
                PeopleOnPlanet[index].MakeSpeechBubble(); // tell people to make a speech bubble
            }
        }
    }

    public void SetSpeechBubbleActive(bool active)
    {
        m_speechBubbleActive = active;
    }

    public void Place()
    {
        int height = GameManager.Instance.Score;
        bool accessibleMars = GameManager.IsPlanetEnabled(Planet.Type.Mars);
        Vector3 pos = Vector3.zero;

        // The planet moves only when the score is within 500 points of the next target and Mars is
        // enabled; otherwise it keeps its position.
        if (GameManager.Instance.IsPlanetReachedMinus())
        {
            if (accessibleMars)
            {
                pos.x = height * 0.09f;
                pos.y = height * 0.46f;
                // Position scales with score and is capped: 5000 gives (450, 2300), while 20000
                // gives (1800, 9200), clamped to (1190, 4985).
                pos.x = Mathf.Clamp(pos.x, 0, 1190f);
                pos.y = Mathf.Clamp(pos.y, 0, 4985f);
                transform.position = pos;
            }
        }
    }

    public void SetPlanetAssets()
    {
        // All assets share one switch, which is on when enough people are on Mars to access it.
        bool activeMars = GameManager.IsPlanetAccessible(Planet.Type.Mars);
        for (int i = 0; i < m_planetAssets.Length; i++)
        {
            m_planetAssets[i].SetActive(activeMars);
        }
    }

    private void InstantiatePerson()
    {
        // Determine location to spawn in people.
        Vector3 PeopleAreaMin = m_peopleArea.bounds.min;
        Vector3 PeopleAreaMax = m_peopleArea.bounds.max;

        Vector3 randPos = new Vector3(Random.Range(PeopleAreaMin.x, PeopleAreaMax.x),
           Random.Range(PeopleAreaMin.y, PeopleAreaMax.y),
           Random.Range(PeopleAreaMin.z, PeopleAreaMax.z));

        GameObject person = Instantiate(m_personPrefab, randPos, Quaternion.identity);
        // Reparenting keeps the random world position.
        person.transform.parent = transform;
        PeopleOnPlanet personPoP = person.GetComponent<PeopleOnPlanet>();
        personPoP.SetOnSurface(false); // set the people to not run around immediatly

        // Only people spawned within the speech radius can be picked to talk.
        if ((person.transform.position - m_centerNode.position).magnitude <= m_maxRadiusForSpeechBubble)
        {
            PeopleOnPlanet.Add(personPoP);
        }
    }

    public void IsWithinSpeechArea(PeopleOnPlanet p)
    {
        if (PeopleOnPlanet.Contains(p))
        {

            // People are only removed here and are never added back when they return inside the
            // radius.
            if ((p.transform.position - m_centerNode.position).magnitude >
            m_maxRadiusForSpeechBubble)
            {
                PeopleOnPlanet.Remove(p);
            }
        }
    }
}
