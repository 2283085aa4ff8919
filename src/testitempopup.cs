/*
 * Adds the item whose numeric ID is typed in the label, then hides the popup.
 */
using UnityEngine;
using GMData;

/// <summary>
/// アイテムテスト用ポップアップのクラス.
/// </summary>
public class testitempopup : MonoBehaviour {
	public UILabel label;
	public void OK(){
		int itemIndex;
		// If the text is not a number, TryParse leaves itemIndex at 0 and that ID is looked up.
		int.TryParse( label.text, out itemIndex );
		ItemData item = GMDBData.instance._itemLoader.FindItem( itemIndex );
		if( item != null ){
			// Cards and equipment are added one at a time and materials ten at a time. Other types
			// and unknown IDs add nothing, but the popup still closes.
			switch( item.type ){
			case TYPE.Card:
			case TYPE.Equip:
				GMData.Player.Inven.AddItem( itemIndex );
				break;
			case TYPE.Material:
				GMData.Player.Inven.AddMaterial( itemIndex, 10 );
				break;
			}
		}

		this.gameObject.SetActive( false );
	}
}
