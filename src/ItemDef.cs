/// <summary>
/// Holds the item type enums and a helper that uses an owned item. SubType numbers restart for each
/// MainType group, so many names share a value (CopperCoin, StartAccel, LetterDebris, Glider,
/// MoneyDiamond and LanuchTower are all 1) and only the pair of MainType and SubType identifies a
/// kind. Use finds the config for that pair; with checkDeduct it returns false unless the user owns
/// one, then spends it and records the use in the run results. With addBuff it applies every entry
/// in the config's buff list to the player, zeros included, and otherwise returns true.
/// </summary>
public class ItemDef
{
	public enum MainType
	{
		InitProp = 1,
		SceneProp = 2,
		Debris = 3,
		Obstacle = 4,
		Assets = 5,
		VipCards = 6
	}

	public enum SubType
	{ 
		General = 0,

		StartAccel = 1,
		SprintAccel = 2,
		Shield = 3,
		DoubleGoldCoin = 4,

		CopperCoin = 1,
		SilverCoin = 2,
		GoldCoin = 3,
		GoldCoinBig = 4,
		ColorCoin = 5,
		TreasureBox = 6,
		Magnet = 7,
		Propeller = 8,
		GoldStar = 9,
		Accel = 10,
		Slow = 11,
		Vigor = 12,
		BangBangTang = 13,
		QiYiGuo = 14,
		TangGuo = 15,
		XiangJiao = 16,
		JumpPad = 17,
		Battery01 = 18,
		Battery02 = 19,
		IceCream = 20,
		Cat01 = 21,
		Ball01 = 22,
		Shoes01 = 23,
		Drum01 = 24,
		Drum02 = 25,
		Mask01 = 26,
		Pizza01 = 27,

		LetterDebris = 1,
		RoleDebris = 2,
		
		Glider = 1,
		AirBus1 = 2,
		AirBus2 = 3,
		Boat01 = 4,
		Boat02 = 5,
		Boat03 = 6,
		Boat04 = 7,
		Boat05 = 8,
		FireBalloon1 = 12,
		FireBalloon2 = 13,
		FireBalloon3 = 14,
		Parachute = 15,
		Bridge1 = 22,
		Bridge2 = 23,
		Ice01 = 24,
		Ice02 = 25,
		Ice03 = 26,
		Ice04 = 27,
		Ice05 = 28,
		IceBoat01 = 29,
		Penguin = 34,
		Ice06 = 35,
		QianZi01 = 37,
		BianFu = 38,
		FireBalloon4 = 39,
		FireBalloon5 = 40,
		FireBalloon6 = 41,
		JiGuan = 42,
		JiGuanQiang = 43,
		JiGuanZhu = 44,
		JuShiZhu = 45,
		Parachute02 = 46,
		ShiMen = 47,
		ShiQiao = 48,
		ShiZhu01 = 49,
		ShiZhu02 = 50,
		ShiZhu03 = 51,
		ShiZhu04 = 52,
		ShiMen02 = 53,
		ShiMenZhu = 54,
		XueRen01 = 55,
Robot01 = 56,
		Plate01 = 57,
		Slope01 = 58,
		Arm01 = 59,
		Door01 = 60,
		Door01L = 61,
		Door01R = 62,
		Door02 = 63,
		Door02L = 64,
		Door02M = 65,
		Door02R = 66,
		Door03 = 67,
		Gear = 68,
		ArmBase01 = 69,
		Slope02 = 70,
		Device01 = 71,
		HuLan01 = 72,
		MoTuo = 73,
		WuShi = 74,
		Slope03 = 75,
		Dragon01 = 76,

		StrongBullet01 = 1001,
		StrongBullet02 = 1002,

		MoneyDiamond = 1,
		MoneyCoins = 2,
		MoneyVigor = 3,

		LanuchTower = 1
	}

	public static bool Use(MainType mainType, ItemDef.SubType subType, bool checkDeduct = true, bool addBuff = true)
	{
		var cid = ConfigItemDataMgr.Get(mainType, subType);

		if(checkDeduct)
		{
			if(!Singleton<User>.Instance.HasItems(cid.id, 1))
			{
				return false;
			}

			Singleton<User>.Instance.RemoveItems(cid.id, 1);
			Singleton<User>.Instance.AddKupaoResultUseItems(cid.id, 1);
		}

		if(addBuff)
		{
			for(int i = 0; i < cid.buffs.Length; ++ i)
			{
				Player.Instance.AddBuff(cid.buffs[i]);
			}
		}

		return true;
	}
}
