using System.Collections;
using UnityEngine;

/// <summary>
/// 게임 씬과 UI 씬.
/// </summary>
public class GMSceneManager : MonoBehaviour
{
	public static GMSceneManager SceneMgr;

	public GMPlayScene PlayScene;
	public GMUIScene UiScene;

	void Awake()
	{
		SceneMgr = this;
	}
}

public class GMPlayScene : MonoBehaviour
{
	public static bool isCameraLoad = false;

	/// <summary> 카메라 위치 (맵 위의 높이)와 시작 위치. </summary>
	public float camera_pos_;
	public float start_camera_pos_;

	public void InitCameraPos()
	{
		camera_pos_ = start_camera_pos_;
	}

	public void StartCamera()
	{
		isCameraLoad = true;
	}
}

public class GMUIScene : MonoBehaviour
{
	public GMServerPushItem serverPushItem;
}

/// <summary>
/// 게임 서버가 보낸 아이템 ([{"id":…, "count":…}])을 받아 지급한다.
/// </summary>
public class GMServerPushItem : MonoBehaviour
{
	public string pushItemServer = @"http://game-server.example/push_items";

	public void OnServerConnect()
	{
		StartCoroutine(Fetch());
	}

	IEnumerator Fetch()
	{
		WWW www = new WWW(pushItemServer);

		yield return www;

		if (!string.IsNullOrEmpty(www.error))
			yield break;

		SimpleJSON.JSONNode items = SimpleJSON.JSON.Parse(www.text);
		for (int i = 0; i < items.Count; i++)
			GMData.Player.TakeItem(int.Parse(items[i]["id"].Value), int.Parse(items[i]["count"].Value));
	}
}
