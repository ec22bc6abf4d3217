public static class ItemSystem
{
    /// <summary>
    /// ConfigItemShopData.type of the shop lists (PurchaseType names the purchase window's own).
    /// </summary>
    public enum DisplayType
    {
        FlyItem = 1,
        LiBao = 2,
        InGameItem = 4,
        Clothes = 6,
        Weapon = 7,
    }
}
