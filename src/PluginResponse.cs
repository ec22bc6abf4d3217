/// <summary>
/// 平台应答: what the platform answered, and the purchase the game is paying for.
/// </summary>
public class PluginResponse : Singleton<PluginResponse>
{
    public string orderID { get; set; }

    public ConfigPurchaseData m_cpd;

    public bool IsShowGameCenter;
}
