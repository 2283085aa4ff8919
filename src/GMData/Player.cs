/*
 * Keeps the player's data in static fields: play level, four dwarf parties, three currencies,
 * inventory and known recipes. TakeItem looks the id up in the item table. It adds a card or
 * equipment to the item list once per count, or adds a material to a single counter.
 */
using System.Collections.Generic;

namespace GMData
{
	public enum TYPE
	{
		Card,
		Equip,
		Material
	}

	public class ItemData
	{
		public int ID;
		public TYPE type;
	}

	/// <summary>
	/// 드워프.
	/// </summary>
	public class Character
	{
		public int ID;
		public int TIER;
		public int LEVEL = 1;

		public void LevelUP() { LEVEL++; }
	}

	/// <summary>
	/// 재화 (코인, 드래곤, 열쇠).
	/// </summary>
	public class Currency
	{
		public long Value;

		/// <summary>
		/// Adds the count, so a negative count takes away.
		/// </summary>
		public void Take(long _count) { Value += _count; }
	}

	public class PlayData
	{
		public int Level = 1;

		public void TestLevel100() { Level = 100; }
	}

	public class Inventory
	{
		public List<int> Items = new List<int>();
		public Dictionary<int, int> Materials = new Dictionary<int, int>();

		public void AddItem(int _id) { Items.Add(_id); }

		public void AddMaterial(int _id, int _count)
		{
			int count;
			// count stays 0 for a new id: a first grant of 5 stores 5, and a second makes 10.
			Materials.TryGetValue(_id, out count);
			Materials[_id] = count + _count;
		}
	}

	public class Recipe
	{
		public HashSet<int> IDs = new HashSet<int>();

		public void AddItem(int _id) { IDs.Add(_id); }
	}

	/// <summary>
	/// 플레이어 데이터.
	/// </summary>
	public static class Player
	{
		public static PlayData Playdata = new PlayData();

		public static List<Character> WorkerList = new List<Character>();
		public static List<Character> WarriorList = new List<Character>();
		public static List<Character> ChefList = new List<Character>();
		public static List<Character> ThiefList = new List<Character>();

		public static Currency COIN = new Currency();
		public static Currency DRAGON = new Currency();
		public static Currency KEY = new Currency();

		public static Inventory Inven = new Inventory();
		public static Recipe recipe = new Recipe();

		/// <summary> 파티 순서: 0 일꾼, 1 전사, 2 요리사, 3 도둑. </summary>
		public static List<Character>[] Parties { get { return new[] { WorkerList, WarriorList, ChefList, ThiefList }; } }

		// 아이템 종류대로 지급; 없는 아이템은 무시.
		public static void TakeItem(int _id, int _count)
		{
			// An unknown id gives null, which matches no case, so nothing is granted.
			switch (GMDBData.instance._itemLoader.FindItem(_id)?.type)
			{
			case TYPE.Card:
			case TYPE.Equip:
				// A count of 0 or less appends nothing here, while a material with such a count
				// still gets an entry.
				for (int i = 0; i < _count; i++)
					Inven.AddItem(_id);
				break;
			case TYPE.Material:
				Inven.AddMaterial(_id, _count);
				break;
			}
		}
	}
}
