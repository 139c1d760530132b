using UnityEngine;

/// <summary>
/// The three planets as data, in travel order: Earth, then Mars, then Europa.
/// </summary>
public static class Planets
{
    static readonly Planet[] m_planets =
    {
        new Planet
        {
            Origin = Planet.Type.Earth, Scene = "Earth", ScoreMultiplier = 1f, ReachScore = 0, AccessPeopleCount = 0,
            Colors = new Planet.PlanetColors { Base = new Color(0.16f, 0.5f, 0.86f), Shadow = new Color(0.08f, 0.3f, 0.6f) }
        },
        new Planet
        {
            Origin = Planet.Type.Mars, Scene = "Mars", ScoreMultiplier = 2f, ReachScore = 4800, AccessPeopleCount = Constants.MarsPeopleRequiredForAccess,
            Colors = new Planet.PlanetColors { Base = new Color(0.86f, 0.36f, 0.2f), Shadow = new Color(0.6f, 0.2f, 0.1f) }
        },
        new Planet
        {
            Origin = Planet.Type.Europa, Scene = "Europa", ScoreMultiplier = 4f, ReachScore = 12000, AccessPeopleCount = Constants.MarsPeopleRequiredForAccess,
            Colors = new Planet.PlanetColors { Base = new Color(0.7f, 0.8f, 0.9f), Shadow = new Color(0.4f, 0.5f, 0.6f) }
        },
    };

    public static Planet GetPlanet(Planet.Type type)
    {
        return m_planets[(int)type];
    }

    /// <summary>
    /// The destination from a planet; Europa, the last, has no other.
    /// </summary>
    public static Planet GetNextPlanet(Planet.Type type)
    {
        return m_planets[Mathf.Min((int)type + 1, m_planets.Length - 1)];
    }
}
