/// <summary>
/// The leaderboards the planet scenes report to.
/// </summary>
public class LeaderboardID
{
    public enum ID
    {
        Earth,
        Mars
    }
}
