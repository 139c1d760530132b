using UnityEngine;

/// <summary>
/// One playable planet: the scene that plays it, its score multiplier, the score that reaches it,
/// the Mars population that gives access to it, and its UI colours.
/// </summary>
public class Planet
{
    public enum Type
    {
        Earth,
        Mars,
        Europa
    }

    public class PlanetColors
    {
        public Color Base;
        public Color Shadow;
    }

    public Type         Origin;
    public string       Scene;
    public float        ScoreMultiplier;
    public int          ReachScore;
    public int          AccessPeopleCount;
    public PlanetColors Colors;
}
