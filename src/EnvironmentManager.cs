/*
 * Picks one landscape at random on start and hides the rest, then lets callers turn the light to a
 * fixed Mars angle and place every extra planet found at start.
 */
using UnityEngine;

public class EnvironmentManager : SingletonBehaviour<EnvironmentManager>
{ 
    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public           GameObject[]           m_environments;
    public           Transform              m_light;


    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    ExtraPlanet[]                           m_extraPlanets;
    
    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------

    void Start()
    {
        // Randomize landscape
        int landscapeID = Random.Range(0, m_environments.Length);
       
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // drawn; the array must hold at least one entry.
        foreach (GameObject env in m_environments)
        {
            env.SetActive(false);
        }

        m_environments[landscapeID].SetActive(true);

        // Cached once, so planets created after Start are not placed by SetExtraPlanets.
        m_extraPlanets = FindObjectsOfType<ExtraPlanet>();
    }

    public void SetMarsLight()
    {
        Vector3 euler = new Vector3(-37, 63, 13);
        m_light.eulerAngles = euler;
    }

    public void SetExtraPlanets()
    {
        foreach(ExtraPlanet ep in m_extraPlanets)
        {
            ep.Place();
        }
    }
}
