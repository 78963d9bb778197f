/// <summary>
/// Plain name and value pair for one row of the stats view.
/// </summary>
public class StatsInfo
{
    public string name;
    public string value;
}
