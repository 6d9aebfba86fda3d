using System;

public static class GameEnumUtil
{
	/// <summary>
	/// The GameEnums member of that name, or eUnkown.
	/// </summary>
	public static GameEnums StringToEnum(string name)
	{
		GameEnums value;
		return Enum.TryParse(name, out value) ? value : GameEnums.eUnkown;
	}
}
