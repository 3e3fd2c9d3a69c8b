/*
 * SuperEnum item identifier that can represent a dynamic item. The stored value becomes the
 * dynamic id, while prefID keeps the base id it came from, which GetPrefID and the description key
 * use.
 */
using UnityEngine;

using DB;

[System.Serializable]
public class ItemID : SuperEnum
{
	string overwritedLocale;
	string prefID;

	public ItemID(string _val)
	{
		if (!ItemDynamicDataDAO.IsDynamicItem(_val))
			Set(_val);
		else
		{
			string pref = DataManager.get.db.ItemDynamicData.GetPrefID(_val);
			Set(pref);
			SetDynamicID(_val);
		}
	}

	public string LocaleKey { get => "_" + ToString(); }
	public string LocaleDescKey { get => "_" + GetPrefID() + "_desc"; }

	public string Locale
	{
		get
		{
			// A non-empty override takes precedence over the locale lookup.
			return overwritedLocale != null && overwritedLocale != "" ? overwritedLocale : LocaleManager.getLiteral(LocaleKey);
		}
	}

	public string LocaleDesc { get => LocaleManager.getLiteral(LocaleDescKey); }

	public void OverwriteLocale(string s)
	{
		overwritedLocale = s;
	}

	public void SetDynamicID(string s)
	{
		// Captures the current value as the base id only once, so repeated calls keep the first
		// one.
		if (prefID == null || prefID == "")
			prefID = ToString();

		Set(s);
	}

	static public string GetLocale(Item item)
	{
		return item.id.Locale;
	}

	public string GetPrefID()
	{
		if (!IsDynamicItem())
			return ToString();

		return prefID;
	}

	public bool IsDynamicItem()
	{
		return prefID != null && prefID != "";
	}
}
