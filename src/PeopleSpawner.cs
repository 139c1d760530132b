/*
 * Spawns the rocket's passengers at this object's position, one every m_delay seconds, as settlers
 * parented to the planet and added to its PeopleOnPlanet list, with a sound for each.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Added to the landed capsule: its passengers step out one by one as the planet's settlers.
/// </summary>
public class PeopleSpawner : MonoBehaviour
{
    public int      m_maxPeople = 20;
    public float    m_delay = 0.2f;

    public void StartSpawn()
    {
        StartCoroutine(SpawnSequence());
    }

    IEnumerator SpawnSequence()
    {
        IngamePlanet planet = IngamePlanet.Instance;
        // At most m_maxPeople appear: 35 passengers with the default 20 spawn 20, and zero
        // passengers spawn none.
        int count = Mathf.Min(ResourceManager.CurrentPeopleInRocket, m_maxPeople);

        for (int i = 0; i < count; i++)
        {
            GameObject person = Instantiate(planet.m_personPrefab, transform.position, Quaternion.identity);
            person.transform.parent = planet.transform;

            PeopleOnPlanet settler = person.GetComponent<PeopleOnPlanet>();
            settler.SetOnSurface(true);
            planet.PeopleOnPlanet.Add(settler);

            AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.peopleAppearOnMars, 0.5f);
            yield return new WaitForSeconds(m_delay);
        }
    }
}
