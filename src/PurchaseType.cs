/// <summary>
/// The purchase window's tabs, by the shop and purchase table type they list.
/// </summary>
public enum PurchaseType
{
    tiLi = 3,
    gold = 5,
    diamond = 6,
}
