/// <summary>
/// A colony rank: reached when the destination's population meets Requirement; its people earn
/// CoinsPerSecond and PeopleOnPlanet settlers stand on the planet.
/// </summary>
public class Rank
{
    public int      Index;
    public string   Title;
    public int      Requirement;
    public float    CoinsPerSecond;
    public int      PeopleOnPlanet;

    public Rank(int index, string title, int requirement, int peopleOnPlanet)
    {
        Index = index;
        Title = title;
        Requirement = requirement;
        // Every settler earns the same, so the rate follows the population the rank needs.
        CoinsPerSecond = requirement * Constants.PersonOnMarsCoinValue;
        PeopleOnPlanet = peopleOnPlanet;
    }
}
