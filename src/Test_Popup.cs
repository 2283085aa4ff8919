/*
 * Button handlers that change player data directly. Clk_EXP calls TestLevel100 and raises every
 * dwarf in the worker, warrior, chef and thief lists to its tier's max level. Clk_Coin calls Take
 * on three currencies, adds materials and items, and adds every recipe from the normal, special
 * and legend lists. The two gem handlers add fixed material IDs in bulk.
 */
using UnityEngine;

public class Test_Popup : MonoBehaviour {

	public void Clk_EXP(){
		GMData.Player.Playdata.TestLevel100();
		for( int i = 0; i < GMData.Player.WorkerList.Count; i++ ){
			DwarfMaxLevel( GMData.Player.WorkerList[i] );
		}
		for( int i = 0; i < GMData.Player.WarriorList.Count; i++ ){
			DwarfMaxLevel( GMData.Player.WarriorList[i] );
		}
		for( int i = 0; i < GMData.Player.ChefList.Count; i++ ){
			DwarfMaxLevel( GMData.Player.ChefList[i] );
		}
		for( int i = 0; i < GMData.Player.ThiefList.Count; i++ ){
			DwarfMaxLevel( GMData.Player.ThiefList[i] );
		}
	}

	void DwarfMaxLevel( GMData.Character character ){
		// Characters with a negative TIER are skipped. The loop calls LevelUP once per missing
		// level: LEVEL 3 with a max of 10 gives seven calls, and at or above the max it gives
		// none.
		if( character.TIER >= 0 ){
			int levelMax = GMDBData.instance._dwarfUpgradeLoader.MaxLevel( character.TIER );
			int lv = character.LEVEL;
			for( int i = lv; i < levelMax; i++ )
				character.LevelUP();
		}
	}

	public void Clk_Coin(){
		GMData.Player.COIN.Take( 999999999 );
		GMData.Player.DRAGON.Take( 50000 );
		GMData.Player.KEY.Take( 500 );

		GMData.Player.Inven.AddMaterial( 21202, 1 );
		GMData.Player.Inven.AddMaterial( 24001, 1 );
		GMData.Player.Inven.AddItem( 30001 );

		// Adds the ID of every recipe in each of the three lists, so the count follows the
		// loader's data.
		for( int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_normal.Count; i++ ){
			GMData.Player.recipe.AddItem( GMDBData.instance._recipeLoader.RecipeDataList_normal[i].ID );
		}
		for( int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_special.Count; i++ ){
			GMData.Player.recipe.AddItem( GMDBData.instance._recipeLoader.RecipeDataList_special[i].ID );
		}
		for( int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_legend.Count; i++ ){
			GMData.Player.recipe.AddItem( GMDBData.instance._recipeLoader.RecipeDataList_legend[i].ID );
		}
		GMData.Player.Inven.AddMaterial( 21101, 105 );

		GMData.Player.TakeItem( 31136, 1 );
		GMData.Player.TakeItem( 21403, 1 );
		GMData.Player.TakeItem( 22502, 1 );
		GMData.Player.TakeItem( 21401, 1 );
		GMData.Player.TakeItem( 53024, 1 );
		// Repeated IDs such as 22502 and 21401 are separate calls, each applied on its own.
		GMData.Player.TakeItem( 22502, 1 );
		GMData.Player.TakeItem( 24005, 1 );
		GMData.Player.TakeItem( 22502, 1 );
		GMData.Player.TakeItem( 21305, 1 );
		GMData.Player.TakeItem( 21401, 1 );
		GMData.Player.TakeItem( 30088, 1 );
		GMData.Player.TakeItem( 21102, 100 );
	}

	public void Clk_lowGem(){
		// Four material IDs, 150 of each.
		GMData.Player.Inven.AddMaterial( 22201, 150 );
		GMData.Player.Inven.AddMaterial( 22301, 150 );
		GMData.Player.Inven.AddMaterial( 22401, 150 );
		GMData.Player.Inven.AddMaterial( 22501, 150 );
	}

	public void Clk_norGem(){
		// Sixteen material IDs, 30 of each, grouped by their last digit from 2 to 5.
		GMData.Player.Inven.AddMaterial( 22202, 30 );
		GMData.Player.Inven.AddMaterial( 22302, 30 );
		GMData.Player.Inven.AddMaterial( 22402, 30 );
		GMData.Player.Inven.AddMaterial( 22502, 30 );

		GMData.Player.Inven.AddMaterial( 22203, 30 );
		GMData.Player.Inven.AddMaterial( 22303, 30 );
		GMData.Player.Inven.AddMaterial( 22403, 30 );
		GMData.Player.Inven.AddMaterial( 22503, 30 );
		GMData.Player.Inven.AddMaterial( 22204, 30 );
		GMData.Player.Inven.AddMaterial( 22304, 30 );
		GMData.Player.Inven.AddMaterial( 22404, 30 );
		GMData.Player.Inven.AddMaterial( 22504, 30 );
		GMData.Player.Inven.AddMaterial( 22205, 30 );
		GMData.Player.Inven.AddMaterial( 22305, 30 );
		GMData.Player.Inven.AddMaterial( 22405, 30 );
		GMData.Player.Inven.AddMaterial( 22505, 30 );
	}
}
