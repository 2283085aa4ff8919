using UnityEngine;

// 광고 선물 버튼 UI.
public class GMAdsUI : MonoBehaviour
{
	public GameObject obj_gift_button_;

	public void ADSActiveSupply(bool _active)
	{
		obj_gift_button_.SetActive(_active);
	}
}
