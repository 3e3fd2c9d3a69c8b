/*
 * Scores a set of fashion items, as the sum of three parts. One part adds traditionalTrends scores
 * for every trend the items carry. One part counts colour matches between pairs of items, using
 * the static ColorMatching table. One part counts items carrying a given season trend. Only trends
 * that are keys in ColorMatching count as colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Item))]
public class LooksItem : MonoBehaviour
{
	private static Dictionary<TrendName, TrendName[]> ColorMatching = new Dictionary<TrendName, TrendName[]>();

	private Item item;

	public TrendScore[] traditionalTrends;

	public Item Item
	{
		get
		{
			if (item == null)
			{
				item = GetComponent<Item>();
			}
			return item;
		}
	}

	private int GetLookFashionItemsScore(List<FashionItem> fashionItems)
	{
		int lookAdequacyScore = GetLookAdequacyScore(fashionItems);
		int colorMatchingScore = GetColorMatchingScore(fashionItems);
		int seasonMatchingScore = GetSeasonMatchingScore(fashionItems);
		return lookAdequacyScore + colorMatchingScore + seasonMatchingScore;
	}

	/// <summary>
	/// A trend repeated across items is scored once per occurrence. Trends missing from
	/// traditionalTrends add nothing.
	/// </summary>
	private int GetLookAdequacyScore(List<FashionItem> fashionItems)
	{
		int score = 0;
		foreach (TrendName fashionItemsTrend in GetFashionItemsTrends(fashionItems))
		{
			TrendScore trendScore = Array.Find(traditionalTrends, (TrendScore t) => t.trendName == fashionItemsTrend);
			if (trendScore != null)
			{
				score += trendScore.score;
			}
		}
		return score;
	}

	private List<TrendName> GetFashionItemsTrends(List<FashionItem> fashionItems)
	{
		List<TrendName> trends = new List<TrendName>();
		foreach (FashionItem fashionItem in fashionItems)
		{
			if (fashionItem.Item.Trends.Count > 0)
			{
				trends.AddRange(fashionItem.Item.Trends);
			}
		}
		return trends;
	}

	/// <summary>
	/// Ordered pairs are checked, so A against B and B against A count separately. Three items that
	/// all match each other give 6.
	/// </summary>
	private int GetColorMatchingScore(List<FashionItem> fashionItems)
	{
		int matchCount = 0;
		foreach (FashionItem fashionItem in fashionItems)
		{
			List<TrendName> itemColors = GetItemColors(fashionItem);
			foreach (FashionItem otherFashionItem in fashionItems)
			{
				if (!(fashionItem == otherFashionItem))
				{
					List<TrendName> otherItemColors = GetItemColors(otherFashionItem);
					if (CheckItemsColorsMatch(itemColors, otherItemColors))
					{
						matchCount++;
					}
				}
			}
		}
		return matchCount;
	}

	private bool CheckItemsColorsMatch(List<TrendName> colors, List<TrendName> otherColors)
	{
		foreach (TrendName color in colors)
		{
			foreach (TrendName otherColor in otherColors)
			{
				// The lookup is safe because GetItemColors kept only trends that are keys in
				// ColorMatching.
				if (Array.Exists(ColorMatching[color], (TrendName c) => c == otherColor))
				{
					return true;
				}
			}
		}
		return false;
	}

	private List<TrendName> GetItemColors(FashionItem item)
	{
		List<TrendName> colors = new List<TrendName>();
		TrendName[] itemTrends = item.Item.Trends.ToArray();
		foreach (TrendName trendName in itemTrends)
		{
			if (ColorMatching.ContainsKey(trendName))
			{
				colors.Add(trendName);
			}
		}
		return colors;
	}

	/// <summary>
	/// Adds one for each item whose trends include currentSeason.
	/// </summary>
	private int GetSeasonMatchingScore(List<FashionItem> fashionItems)
	{
		int score = 0;
		TrendName currentSeason = TrendName.None;
		foreach (FashionItem fashionItem in fashionItems)
		{
			if (HasSeason(fashionItem, currentSeason))
			{
				score++;
			}
		}
		return score;
	}

	private bool HasSeason(FashionItem item, TrendName season)
	{
		return item.Item.Trends.Exists((TrendName x) => x == season);
	}

	private TrendName GetCurrentSeason(ESeasonOfYear season)
	{
		switch (season)
		{
		case ESeasonOfYear.Spring:
			return TrendName.Aaron;
		case ESeasonOfYear.Summer:
			return TrendName.Aaron;
		case ESeasonOfYear.Autumn:
			return TrendName.Aaron;
		default:
			return TrendName.Aaron;
		}
	}
}
