using System.Collections.Generic;

/// <summary>
/// One row of the item table. Its properties are GameEnums members that say what the item is (a gun kind,
/// a currency, a boost, an expiring item, ...).
/// </summary>
public class ItemData
{
	public int id;
	/// <summary>The equipment slot (eSlot*), or eNone.</summary>
	public GameEnums st;
	/// <summary>Language keys of the name, the description and the short description.</summary>
	public string nk;
	public string dk;
	public string sdk;
	/// <summary>The sprite name.</summary>
	public string img;
	public List<GameEnums> props = new List<GameEnums>();

	public bool HasProperty(GameEnums property)
	{
		return props.Contains(property);
	}

	public bool HasPropertyByRange(GameEnums begin, GameEnums end)
	{
		return GameEnums.eUnkown != GetPropertyByRange(begin, end);
	}

	/// <summary>
	/// The first property strictly between begin and end, or eUnkown.
	/// </summary>
	public GameEnums GetPropertyByRange(GameEnums begin, GameEnums end)
	{
		foreach (GameEnums property in props)
		{
			if (begin < property && property < end)
			{
				return property;
			}
		}
		return GameEnums.eUnkown;
	}
}
