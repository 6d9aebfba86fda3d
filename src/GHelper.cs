using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The game's shared helpers.
/// </summary>
public static class GHelper
{
	public static string GetUniqueSerialKey()
	{
		return Guid.NewGuid().ToString();
	}

	public static long GetUnixTimestampWithUtc()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static long ToUnixTimeByDateTimeUtc(DateTime dateTimeUtc)
	{
		return new DateTimeOffset(dateTimeUtc.ToUniversalTime()).ToUnixTimeSeconds();
	}

	public static DateTime ToDateTimeUtcByUnixTime(long unixTime)
	{
		return DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime;
	}

	/// <summary>
	/// Today's local date as yyyyMMdd, so a later day is always a larger section.
	/// </summary>
	public static long TimeSectionByLocal()
	{
		return long.Parse(DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The value under key, converted to T; false with the default when the key is missing or does not
	/// convert.
	/// </summary>
	public static bool DicToObject<T>(Dictionary<string, object> dic, string key, T defaultValue, out T value)
	{
		value = defaultValue;
		object found;
		if (null == dic || false == dic.TryGetValue(key, out found) || null == found)
		{
			return false;
		}
		try
		{
			value = (found is T) ? (T)found : (T)Convert.ChangeType(found, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public static T DicToObject<T>(Dictionary<string, object> dic, string key, T defaultValue)
	{
		T value;
		DicToObject(dic, key, defaultValue, out value);
		return value;
	}

	/// <summary>
	/// string.Format that gives the format itself back when the arguments do not fit it.
	/// </summary>
	public static string TryStringFormat(string format, params object[] args)
	{
		try
		{
			return string.Format(format, args);
		}
		catch (FormatException)
		{
			return format;
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle in place; range(min, max) gives an index from min up to, not including, max.
	/// </summary>
	public static void Shuffle(List<int> list, Func<int, int, int> range)
	{
		for (int i = list.Count - 1; 0 < i; --i)
		{
			int j = range(0, i + 1);
			int tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// The soft currency that the next level of the item's ability costs: the price on its current level's
	/// row, or 0 when there is no such row.
	/// </summary>
	public static int GetLvUpPriceByAbilUseItem(int itemID)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		ItemData itemData = gameMgr.dataMgr.GetItemDataByID<ItemData>(itemID);
		if (null == itemData)
		{
			return 0;
		}
		GameEnums abilType = itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		ItemLv itemLv = gameMgr.dataMgr.GetItemLvData<ItemLv>(abilType, gameMgr.sgMgr.GetLvAtAbilUseItem(abilType));
		return (null == itemLv) ? 0 : itemLv.upgradePrice.GetValue();
	}

	public static string XmlInnerTextOrEmpty(this XmlElement element)
	{
		return (null == element) ? string.Empty : element.InnerText;
	}
}
