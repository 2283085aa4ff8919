/*
 * Reads game tables from CSV text assets in Resources. The three loaders are field initializers of
 * the static instance, so all three tables load the first time GMDBData is used, and a missing
 * table or a bad row throws then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GMData;

/// <summary>
/// 게임 데이터 테이블 (Resources의 CSV).
/// </summary>
public class GMDBData
{
	public static GMDBData instance = new GMDBData();

	public GMItemLoader _itemLoader = new GMItemLoader();
	public GMRecipeLoader _recipeLoader = new GMRecipeLoader();
	public GMDwarfUpgradeLoader _dwarfUpgradeLoader = new GMDwarfUpgradeLoader();

	// 머리 줄 다음의 행들; 마지막 열에는 쉼표가 들어가도 된다.
	public static IEnumerable<string[]> Table(string _name)
	{
		// Rows are trimmed, which drops a trailing \r, and split at the first comma only:
		// "7,Hello, world" gives 7 and "Hello, world".
		return Resources.Load<TextAsset>(_name).text.Split('\n').Skip(1)
			.Where(line => line.Trim().Length > 0).Select(line => line.Trim().Split(',', 2));
	}
}

public class GMItemLoader
{
	/// <summary>
	/// A duplicate id throws, and the type column must name a TYPE member in its exact case.
	/// </summary>
	Dictionary<int, ItemData> items_ = GMDBData.Table("Items").ToDictionary(
		r => int.Parse(r[0]), r => new ItemData { ID = int.Parse(r[0]), type = (TYPE)Enum.Parse(typeof(TYPE), r[1]) });

	public ItemData FindItem(int _id)
	{
		ItemData item;
		return items_.TryGetValue(_id, out item) ? item : null;
	}
}

public class RecipeData
{
	public int ID;
}

public class GMRecipeLoader
{
	public List<RecipeData> RecipeDataList_normal = new List<RecipeData>();
	public List<RecipeData> RecipeDataList_special = new List<RecipeData>();
	public List<RecipeData> RecipeDataList_legend = new List<RecipeData>();

	public GMRecipeLoader()
	{
		Dictionary<string, List<RecipeData>> grades = new Dictionary<string, List<RecipeData>>
		{
			{ "normal", RecipeDataList_normal }, { "special", RecipeDataList_special }, { "legend", RecipeDataList_legend }
		};
		// A grade other than normal, special or legend throws KeyNotFoundException.
		foreach (string[] r in GMDBData.Table("Recipes"))
			grades[r[1]].Add(new RecipeData { ID = int.Parse(r[0]) });
	}
}

public class GMDwarfUpgradeLoader
{
	Dictionary<int, int> max_levels_ = GMDBData.Table("DwarfUpgrade").ToDictionary(r => int.Parse(r[0]), r => int.Parse(r[1]));

	public int MaxLevel(int _tier) { return max_levels_[_tier]; }
}
