/*
 * Decides which items pass a set of filters, each of which either allows items (valid true) or
 * excludes them (valid false). IsValid checks exclusions first: any matching exclusion rejects the
 * item. With no allow filters, every item that is not excluded passes; otherwise the item must
 * match at least one allow filter. GetListValid gathers items from the allow filters that are
 * available in the store at the given time, removes items listed by exclusion filters, then sorts
 * by type and then price. An empty filter array passes every item in IsValid but yields an empty
 * list from GetListValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DB;

[Serializable]
public class ValidItemsFilter
{
	[Serializable]
	public class ValidItemTypeFilter : ValidItemFilter
	{
		public InventoryItemType type;

		public FurnitureItemType furniture;

		public BrandID brand;

		/// <summary>
		/// By default every tier flag is set, so tier alone rejects nothing.
		/// </summary>
		public ItemTier tier = ItemTier.Poor | ItemTier.Common | ItemTier.Special | ItemTier.Epic | ItemTier.Legendary;

		public TrendName trend;

		public FilterTag filterTag;

		public override bool IsValid(ItemID itemID)
		{
			DB.ItemData byID = DataManager.instance.db.ItemData.GetByID(itemID.ToString());
			if (byID == null)
			{
				// Items missing from the item table pass this filter.
				return true;
			}
			bool typeMatches = type == InventoryItemType.None || type == byID.type;
			bool furnitureMatches = furniture == FurnitureItemType.None || furniture == byID.sub_type;
			bool brandMatches = brand == BrandID.None || brand == byID.brand;
			// With tier Common|Epic, an Epic item passes and a Poor item fails; a zero value on
			// either side always passes.
			bool tierMatches = ((tier == 0) || (byID.tier == 0) || tier.HasFlag(byID.tier));
			bool trendMatches = trend == TrendName.None || byID.trend_0 == trend || byID.trend_1 == trend || byID.trend_2 == trend;
			// The tag passes on a substring match anywhere in the item's filter_tags text.
			bool filterTagMatches = filterTag == null || string.IsNullOrEmpty(filterTag.ToString()) || (!string.IsNullOrEmpty(byID.filter_tags) && !string.IsNullOrWhiteSpace(byID.filter_tags) && byID.filter_tags.Contains(filterTag.ToString()));
			return typeMatches && furnitureMatches && brandMatches && brandMatches && tierMatches && trendMatches && filterTagMatches;
		}

		public override List<DB.ItemData> GetListValid()
		{
			// Runs IsValid over the whole item table.
			return DataManager.instance.db.ItemData.FillData((DB.ItemData item) => IsValid(item.ItemID));
		}
	}

	[Serializable]
	public class ValidItemIDFilter : ValidItemFilter
	{
		public ItemID itemID;

		public override bool IsValid(ItemID itemID)
		{
			return this.itemID == itemID;
		}

		public override List<DB.ItemData> GetListValid()
		{
			DB.ItemData byID = DataManager.instance.db.ItemData.GetByID(itemID.ToString());
			if (byID == null)
			{
				return null;
			}
			return new List<DB.ItemData> { byID };
		}
	}

	[Serializable]
	public abstract class ValidItemFilter
	{
		/// <summary>
		/// True makes this an allow filter, false an exclusion filter.
		/// </summary>
		public bool valid = true;

		public abstract bool IsValid(ItemID itemID);

		public abstract List<DB.ItemData> GetListValid();
	}

	[SerializeReference]
	public ValidItemFilter[] validItemFilters = new ValidItemFilter[0];

	public bool hasItems => validItemFilters != null && validItemFilters.Length != 0;

	public bool IsValid(ItemID itemID)
	{
		if (hasItems)
		{
			foreach (ValidItemFilter validItemFilter in validItemFilters)
			{
				// Example: with filters [allow a type, exclude item X], item X is rejected even if
				// it has that type.
				if (!validItemFilter.valid && validItemFilter.IsValid(itemID))
				{
					return false;
				}
			}
			if (!new List<ValidItemFilter>(validItemFilters).Exists((ValidItemFilter f) => f.valid))
			{
				return true;
			}
			foreach (ValidItemFilter validItemFilter in validItemFilters)
			{
				if (validItemFilter.valid && validItemFilter.IsValid(itemID))
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	public List<ItemID> GetListValid(GameDateTime timeToCheckStoreAvailability)
	{
		List<DB.ItemData> validItems = new List<DB.ItemData>();
		if (hasItems)
		{
			foreach (ValidItemFilter validItemFilter in validItemFilters)
			{
				if (validItemFilter.valid)
				{
					List<DB.ItemData> listValid = validItemFilter.GetListValid();
					if (listValid != null && listValid.Count > 0)
					{
						// An item matched by more than one allow filter is added once per filter.
						validItems.AddRange(listValid.FindAll((DB.ItemData item) => item.IsAvailableInStore(timeToCheckStoreAvailability)));
					}
				}
			}
			foreach (ValidItemFilter validItemFilter in validItemFilters)
			{
				if (!validItemFilter.valid)
				{
					List<DB.ItemData> listValidFilter = validItemFilter.GetListValid();
					if (listValidFilter != null && listValidFilter.Count > 0)
					{
						// Exclusions are applied after every allow filter has contributed,
						// regardless of order in the array.
						validItems.RemoveAll((DB.ItemData item) => listValidFilter.Contains(item));
					}
				}
			}
		}
		// Items of the same type are ordered by price, so prices 50 and 20 give 20 first;
		// otherwise they are ordered by type.
		validItems.Sort(delegate(DB.ItemData a, DB.ItemData b)
		{
			if (a.type == b.type)
			{
				return a.price.CompareTo(b.price);
			}
			return a.type.CompareTo(b.type);
		});
		return validItems.ConvertAll((DB.ItemData x) => x.ItemID);
	}

	public void AddValidID(ItemID item)
	{
		// Rebuilds the array with one more allow filter for the given ID, because valid defaults
		// to true.
		List<ValidItemFilter> filters = ((validItemFilters != null && validItemFilters.Length != 0) ? validItemFilters.ToList() : new List<ValidItemFilter>());
		ValidItemIDFilter idFilter = new ValidItemIDFilter
		{
			itemID = item
		};
		filters.Add(idFilter);
		validItemFilters = filters.ToArray();
	}

	private void AddValidFilter(ValidItemFilter validItemFilter)
	{
		List<ValidItemFilter> filters = ((validItemFilters != null && validItemFilters.Length != 0) ? validItemFilters.ToList() : new List<ValidItemFilter>());
		filters.Add(validItemFilter);
		validItemFilters = filters.ToArray();
	}

	private void AddValidID()
	{
		AddValidFilter(new ValidItemIDFilter());
	}

	/// <summary>
	/// A type filter with default fields has every criterion at None or all tiers, so it matches
	/// every item.
	/// </summary>
	private void AddValidType()
	{
		AddValidFilter(new ValidItemTypeFilter());
	}
}
