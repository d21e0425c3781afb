/// <summary>
/// Static score values that outlive scene loads; Reset sets all three to zero, city health
/// included.
/// </summary>
public static class ScoreData
{
    public static float TimePassed;
    public static float CityPercentageHealthLeft;
    public static float BossHealthLeft;
    
    public static void Reset()
    {
        TimePassed = 0;
        CityPercentageHealthLeft = 0;
        BossHealthLeft = 0;
    }
}
