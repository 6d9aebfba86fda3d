/// <summary>
/// The buff an item kind gives, at the player's level of its ability.
/// </summary>
public static class BuffFactory
{
	/// <summary>
	/// Only the four listed kinds make a buff; any other kind returns null, so callers must check.
	/// For example, eBoostExHP reads the row for the player's eAbilUseItemExHealth level.
	/// </summary>
	public static Buff CreateByGameEnums(GameEnums itemKind)
	{
		switch (itemKind)
		{
		case GameEnums.eBoostExHP:
			return new BuffExHP(Level<ItemLvExHP>(GameEnums.eAbilUseItemExHealth));
		case GameEnums.eBoostExMagazine:
			return new BuffExMagazine(Level<ItemLvExMagazine>(GameEnums.eAbilUseItemExMagzine));
		case GameEnums.eBoostExGear:
			return new BuffGear(Level<ItemLvGear>(GameEnums.eAbilUseItemExGrear));
		case GameEnums.eDropDamageUp:
			return new BuffPowerSkull(Level<ItemLvDamageUp>(GameEnums.eAbilUseItemDamageUp));
		}
		return null;
	}

	/// <summary>
	/// The saved level of the ability picks the table row of type T.
	/// </summary>
	private static T Level<T>(GameEnums abilType) where T : ItemLv
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		return gameMgr.dataMgr.GetItemLvData<T>(abilType, gameMgr.sgMgr.GetLvAtAbilUseItem(abilType));
	}
}
