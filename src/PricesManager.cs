/// <summary>
/// Singleton holding the two theme prices and the mission reward.
/// </summary>
public class PricesManager : Singleton<PricesManager> 
{
    public int StandartThemePrice;
    public int SpecialThemePrice;

    public int MissionReward;
}
