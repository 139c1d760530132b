/// <summary>
/// The rank libraries of each destination, and the current rank from its population.
/// </summary>
public static class Ranks
{
    public static Rank[] LibraryMars =
    {
        new Rank(0, "Pioneer", 0, 5),
        new Rank(1, "Settler", 50, 6),
        new Rank(2, "Colonist", 200, 8),
        new Rank(3, "Founder", 1000, 10),
        new Rank(4, "Governor", 5000, 12),
        new Rank(5, "Emperor", 20000, 15),
    };

    public static Rank[] LibraryEuropa =
    {
        new Rank(0, "Diver", 0, 5),
        new Rank(1, "Ice Breaker", 100, 6),
        new Rank(2, "Deep Settler", 500, 8),
        new Rank(3, "Ocean Lord", 2500, 10),
    };

    /// <summary>
    /// The highest rank of the current origin's destination whose Requirement its population
    /// meets; the libraries are ordered by Requirement.
    /// </summary>
    public static Rank GetCurrentRank()
    {
        Rank[] library = LibraryMars;
        int people = ResourceManager.CurrentPeopleInMars;

        if (GameManager.CurrentPlanet.Origin != Planet.Type.Earth)
        {
            library = LibraryEuropa;
            people = ResourceManager.CurrentPeopleInEuropa;
        }

        Rank result = library[0];
        for (int i = 0; i < library.Length; i++)
        {
            if (people >= library[i].Requirement)
            {
                result = library[i];
            }
        }
        return result;
    }
}
