public static class ItemSystem
{
    /// <summary>
    /// ConfigItemShopData.type of the shop lists (PurchaseType names the purchase window's own).
    /// </summary>
    public enum DisplayType
    {
        Clothes = 1,
        Weapon = 2,
        LiBao = 4,
        FlyItem = 6,
        InGameItem = 7,
    }
}
