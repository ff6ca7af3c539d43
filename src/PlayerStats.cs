/// <summary>
/// The player's counts over the whole game: zombies killed and waves survived.
/// </summary>
public static class PlayerStats
{
    public static int kills;
    public static int waves;

    public static void IncreaseKills()
    {
        kills++;
    }

    public static void IncreaseWaves()
    {
        waves++;
    }
}
