/*
 * Opens text popups, keeping one per type: the first Open of a type makes the object, its
 * component and label, and later calls reuse them. OK hides the popup, and the callback popup then
 * runs the callback from its shared static data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Popup
{
	public enum POPUP_TYPE
	{
		TextOk,
		TEXT_OK_CALLBACK
	}

	/// <summary>
	/// 팝업 열기: 종류마다 하나의 팝업을 만들어 두고 글을 라벨에 보인다.
	/// </summary>
	public static class Manager
	{
		static readonly Dictionary<POPUP_TYPE, GMTextPopup> popups_ = new Dictionary<POPUP_TYPE, GMTextPopup>();

		public static void Open(POPUP_TYPE type)
		{
			// Shows the text from the shared callback data, whichever type is opened.
			Open<string>(type, GMTextCallBackPopup.data.Text);
		}

		public static void Open<T>(POPUP_TYPE type, T data)
		{
			GMTextPopup popup;
			// A destroyed kept popup compares equal to null under Unity's equality, so a new one
			// is made.
			if (!popups_.TryGetValue(type, out popup) || popup == null)
			{
				GameObject obj = new GameObject(type.ToString());
				popup = type == POPUP_TYPE.TEXT_OK_CALLBACK ? obj.AddComponent<GMTextCallBackPopup>() : obj.AddComponent<GMTextPopup>();
				popup.label = obj.AddComponent<UILabel>();
				popups_[type] = popup;
			}
			popup.label.text = data.ToString();
			popup.gameObject.SetActive(true);
		}
	}

	public class GMTextPopup : MonoBehaviour
	{
		public UILabel label;

		public virtual void OK()
		{
			gameObject.SetActive(false);
		}
	}

	public class GMTextCallBackPopup : GMTextPopup
	{
		public class Data
		{
			public string Text;
			public System.Action callBack;
		}

		public static Data data = new Data();

		public override void OK()
		{
			base.OK();
			if (data.callBack != null)
				data.callBack();
		}
	}
}
