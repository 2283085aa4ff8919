/*
 * Remembers whether the chest was clicked; OnClick only sets the flag, and the open and shut boxes
 * change only when BoxRefresh runs.
 */
using UnityEngine;

// 광고 상자 UI: 상자를 클릭하면 열린다.
public class GMChestUI : MonoBehaviour
{
	public GameObject obj_box_open_;
	public GameObject obj_box_shut_;

	bool is_checked_ = false;

	public void OnClick()
	{
		is_checked_ = true;
	}

	public void BoxRefresh()
	{
		obj_box_open_.SetActive(is_checked_);
		obj_box_shut_.SetActive(!is_checked_);
	}

	public bool isItChecked() { return is_checked_; }
}
