using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's tables, read from Resources/Xml: settings, items and their levels, hero levels, products,
/// stages, missions, attendance, achievements, popups, tips, monster HP and the language pack.
/// </summary>
public class DataMgr
{
	private static readonly string[] _langCodes = { "us", "kr" };

	public Conf conf { get; private set; }
	public List<ProductItem> products { get; private set; }
	public List<MissionDailyData> missionDailyPack { get; private set; }
	public List<AchieverItem> achievemTable { get; private set; }
	public List<string> resultTipPack { get; private set; }
	/// <summary>Stage id, then zombie kind, to HP.</summary>
	public Dictionary<int, Dictionary<GameEnums, int>> monsterHPTbl { get; private set; }
	public int cachedStaminaULItemID { get; private set; }
	public string langCode { get; private set; }

	private Dictionary<int, ItemData> _items = new Dictionary<int, ItemData>();
	private List<ItemLv> _itemLvs;
	private List<WeaponLv> _weaponLvs;
	private List<HeroLv> _heroLvs;
	private List<HeroProperty> _heroes;
	private List<StageProperty> _stages;
	private List<MissionData> _missions;
	private List<DailyAttendance> _attendance;
	private List<PopupTableData> _popups;
	private List<SkillData> _skills;
	private Dictionary<string, string> _lang = new Dictionary<string, string>();

	/// <summary>
	/// Reads every table, then the language pack of langCode, the one kept under PrefsKeys.KeyLanguage.
	/// </summary>
	public void Load()
	{
		conf = Rows<Conf>("Xml/conf")[0];
		foreach (var item in Rows<ItemData>("Xml/items"))
		{
			_items[item.id] = item;
			if (item.HasProperty(GameEnums.eStaminaUL)) cachedStaminaULItemID = item.id;
		}
		_itemLvs = Rows<ItemLv>("Xml/levels");
		_weaponLvs = Rows<WeaponLv>("Xml/levels");
		_heroLvs = Rows<HeroLv>("Xml/levels");
		_heroes = Rows<HeroProperty>("Xml/levels");
		products = Rows<ProductItem>("Xml/products");
		var stageTypes = Rows<StageTypeProperty>("Xml/stages");
		_stages = Rows<StageProperty>("Xml/stages");
		foreach (var stage in _stages) stage.linkStageTyPty = stageTypes.Find(t => t.clearType == stage.clearType);
		monsterHPTbl = new Dictionary<int, Dictionary<GameEnums, int>>();
		foreach (var hp in Rows<MonsterHP>("Xml/stages"))
		{
			if (false == monsterHPTbl.ContainsKey(hp.stageID)) monsterHPTbl[hp.stageID] = new Dictionary<GameEnums, int>();
			monsterHPTbl[hp.stageID][hp.zombieType] = hp.hp;
		}
		_missions = Rows<MissionData>("Xml/missions");
		missionDailyPack = Rows<MissionDailyData>("Xml/missions");
		_attendance = Rows<DailyAttendance>("Xml/missions");
		achievemTable = Rows<AchieverItem>("Xml/missions");
		_popups = Rows<PopupTableData>("Xml/popups");
		_skills = Rows<SkillData>("Xml/skills");
		resultTipPack = new List<string>();
		foreach (XmlNode node in Nodes("Xml/popups", "TIP")) resultTipPack.Add(node.Attributes["key"].Value);
		langCode = SecurityPlayerPrefs.GetString(PrefsKeys.KeyLanguage, _langCodes[0]);
		LoadLang(langCode);
	}

	/// <summary>
	/// A monster HP row of Xml/stages: a zombie kind's HP at a stage.
	/// </summary>
	private class MonsterHP
	{
		public int stageID;
		public GameEnums zombieType;
		public int hp;
	}

	/// <summary>
	/// The elements named node of the XML at path (a Resources path), handed to onLoaded.
	/// </summary>
	public static IEnumerator LoadXmlToNodeList(MonoBehaviour owner, string path, string node, Action<XmlNodeList> onLoaded)
	{
		onLoaded(Nodes(path, node));
		yield break;
	}

	private static XmlNodeList Nodes(string path, string node)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Resources.Load<TextAsset>(path).text);
		return doc.GetElementsByTagName(node);
	}

	/// <summary>
	/// The rows of a table file whose element name is the name of T or of a class derived from it.
	/// </summary>
	private static List<T> Rows<T>(string path)
	{
		var rows = new List<T>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Resources.Load<TextAsset>(path).text);
		foreach (XmlNode n in doc.DocumentElement.ChildNodes)
		{
			Type type = (n is XmlElement) ? typeof(DataMgr).Assembly.GetType(n.Name) ?? typeof(DataMgr).GetNestedType(n.Name, BindingFlags.NonPublic) : null;
			if (null != type && typeof(T).IsAssignableFrom(type)) rows.Add((T)Row(type, n));
		}
		return rows;
	}

	/// <summary>
	/// A row from an element: each public field from the attribute of its name; a list of rows from the
	/// child elements; any other class-typed field from the same element's attributes.
	/// </summary>
	private static object Row(Type type, XmlNode node)
	{
		object row = Activator.CreateInstance(type, true);
		foreach (FieldInfo f in type.GetFields())
		{
			Type t = f.FieldType;
			XmlAttribute attr = node.Attributes[f.Name];
			if (t.IsGenericType && t.GetGenericArguments()[0].IsClass && t.GetGenericArguments()[0] != typeof(string))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child is XmlElement) list.Add(Row(t.GetGenericArguments()[0], child));
				}
				f.SetValue(row, list);
			}
			else if (null != attr)
			{
				f.SetValue(row, Parse(t, attr.Value));
			}
			else if (t.IsClass && t != typeof(string) && false == t.IsArray && false == t.IsGenericType && t != typeof(SecurityInt) && t != typeof(SecurityLong))
			{
				f.SetValue(row, Row(t, node));
			}
		}
		return row;
	}

	private static object Parse(Type t, string text)
	{
		if (t == typeof(SecurityInt))
		{
			var v = new SecurityInt();
			v.SetValue(int.Parse(text));
			return v;
		}
		if (t == typeof(SecurityLong))
		{
			var v = new SecurityLong();
			v.SetValue(long.Parse(text));
			return v;
		}
		if (t.IsEnum) return Enum.Parse(t, text);
		if (t.IsArray || t.IsGenericType)
		{
			Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
			foreach (string part in parts) list.Add(Parse(e, part));
			if (false == t.IsArray) return list;
			Array array = Array.CreateInstance(e, list.Count);
			list.CopyTo(array, 0);
			return array;
		}
		return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
	}

	private void LoadLang(string code)
	{
		_lang.Clear();
		foreach (XmlNode node in Nodes("Xml/lang_" + code, "TEXT")) _lang[node.Attributes["key"].Value] = node.InnerText;
	}

	/// <summary>
	/// Loads the language pack of code and makes it the current language, kept under PrefsKeys.KeyLanguage.
	/// </summary>
	public IEnumerator LoadLangPackXML(string code)
	{
		LoadLang(code);
		langCode = code;
		SecurityPlayerPrefs.SetString(PrefsKeys.KeyLanguage, code);
		SecurityPlayerPrefs.Save();
		yield break;
	}

	/// <summary>
	/// Moves langCode to the next language; the pack is read by LoadLangPackXML.
	/// </summary>
	public void ChangeNextLanguage()
	{
		langCode = _langCodes[(Array.IndexOf(_langCodes, langCode) + 1) % _langCodes.Length];
	}

	public string GetLang(string key)
	{
		string text;
		if (null != key && _lang.TryGetValue(key, out text)) return text;
		Debug.LogWarning("No language text for " + key);
		return key;
	}

	public string GetLangWithOutLog(string key)
	{
		string text;
		return (null != key && _lang.TryGetValue(key, out text)) ? text : key;
	}

	public T GetItemDataByID<T>(int id) where T : ItemData
	{
		ItemData item;
		return _items.TryGetValue(id, out item) ? item as T : null;
	}

	public void ForEachItemPack(Action<ItemData> action)
	{
		foreach (var item in _items.Values) action(item);
	}

	public void ForeachPromotionPack(Action<PromotionPack> action)
	{
		foreach (var item in _items.Values)
		{
			if (item is PromotionPack) action((PromotionPack)item);
		}
	}

	/// <summary>
	/// The weapon kind of an item (a gun, melee or throw kind), or eUnkown when it is no weapon.
	/// </summary>
	public GameEnums GetWeaponType(ItemData itemData)
	{
		if (null == itemData) return GameEnums.eUnkown;
		GameEnums kind = itemData.GetPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd);
		if (GameEnums.eUnkown == kind) kind = itemData.GetPropertyByRange(GameEnums.eMeleeBegin, GameEnums.eMeleeEnd);
		if (GameEnums.eUnkown == kind) kind = itemData.GetPropertyByRange(GameEnums.eThrowBegin, GameEnums.eThrowEnd);
		return kind;
	}

	public T GetItemLvData<T>(GameEnums abilType, int lv) where T : ItemLv
	{
		return _itemLvs.Find(r => r.type == abilType && r.lv == lv) as T;
	}

	public WeaponLv GetWeaponLv(int itemID, int lv)
	{
		return _weaponLvs.Find(r => r.itemID == itemID && r.lv == lv);
	}

	public int GetWeaponMaxLv(int itemID)
	{
		int max = 0;
		foreach (var r in _weaponLvs)
		{
			if (r.itemID == itemID && max < r.lv) max = r.lv;
		}
		return max;
	}

	public HeroLv GetHeroLv(long lv)
	{
		return _heroLvs.Find(r => r.lv == lv);
	}

	public HeroProperty GetHeroByID(int id)
	{
		return _heroes.Find(r => r.id == id);
	}

	public ProductItem FindProductItemByOnePFSKU(string sku)
	{
		return products.Find(p => p.skuData.sku == sku);
	}

	public ProductItem FindProductItemByShopID(int shopID)
	{
		return products.Find(p => p.shopID == shopID);
	}

	public StageProperty GetStagePropertyByID(int stageID)
	{
		return _stages.Find(s => s.stageID == stageID);
	}

	public StageProperty GetStageByIndex(int epIndex, int stageIndex)
	{
		return _stages.Find(s => s.epIndex == epIndex && s.stageIndex == stageIndex);
	}

	public int GetStageCountByEpIndex(int epIndex)
	{
		return _stages.FindAll(s => s.epIndex == epIndex).Count;
	}

	public MissionData GetMissionData(int missionID)
	{
		return _missions.Find(m => m.missionID == missionID);
	}

	public MissionDailyData GetMissionDailyData(int missionID)
	{
		return missionDailyPack.Find(m => m.missionID == missionID);
	}

	/// <summary>
	/// The attendance row of a day (day 1 is the first row): the week repeats, so day 0 is the week's last.
	/// </summary>
	public int DayToDailyAttendanceIndex(int day)
	{
		int count = Math.Max(1, _attendance.Count);
		return ((day - 1) % count + count) % count;
	}

	public DailyAttendance GetDailyAttendanceByIndex(int index)
	{
		return (0 <= index && index < _attendance.Count) ? _attendance[index] : null;
	}

	public SkillData GetSkillData(string skillName)
	{
		return _skills.Find(s => s.skillName == skillName);
	}

	public PopupTableData GetPopupTableData(string popupKey)
	{
		return _popups.Find(p => p.popupKey == popupKey);
	}
}
