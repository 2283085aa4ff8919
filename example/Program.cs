// The start: plays Unity's part for one scene. It makes the objects that the scene holds, wires their inspector
// fields, serves the JSON files beside it from the server stand-in, then runs frames; each stdin line
// "Object Method [arg]" is a click sent with SendMessage, "Object text …" types into that object's label,
// and every label whose text changed, popups among them, is printed.
using Belbevio;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Each component gets a new GameObject of that name, which is the name Input and the tests
	/// later pass to GameObject.Find.
	/// </summary>
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	public static StandInServer Build(string folder)
	{
		int port = StandInServer.FreePort();
		var server = new StandInServer(folder, port);
		// Each listed host maps to this server's port; WWW reads UNITY_WWW_HOSTS on each request
		// and sends those hosts to 127.0.0.1.
		var hosts = new[] { "version.example", "time-server.example", "api.xsolla.com", "game-server.example" };
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", string.Join(",", hosts.Select(h => h + "=" + port)));

		Add<TimeManager>("TimeManager");
		var scenes = Add<GMSceneManager>("GMSceneManager");
		scenes.PlayScene = Add<GMPlayScene>("GMPlayScene");
		scenes.UiScene = Add<GMUIScene>("GMUIScene");
		scenes.UiScene.serverPushItem = Add<GMServerPushItem>("GMServerPushItem");
		Add<GMMapMaker>("GMMapMaker");

		var title = Add<TestLogoOut>("TestLogoOut");
		title._tween = Add<UITweener>("Tween");
		// Left disabled so that enabled turning true shows PlayForward ran, since the UITweener
		// here only sets enabled in PlayForward.
		title._tween.enabled = false;
		title._chitMenuObject = new GameObject("Menu");
		title._backGround = new GameObject("BackGround");

		AdsButton("AdsButton", eIntervalType.R_Video_Key, "UI_ADS_KEY");
		var gift = Add<GMAdsUI>("GMAdsUI");
		gift.obj_gift_button_ = new GameObject("GiftButton");
		AdsButton("GiftAdsButton", eIntervalType.R_Video_Gift, "UI_ADS_KEY").obj_gmads_ = gift;
		var chest = Add<GMChestUI>("GMChestUI");
		chest.obj_box_open_ = new GameObject("BoxOpen");
		chest.obj_box_shut_ = new GameObject("BoxShut");
		AdsButton("ChestAdsButton", eIntervalType.R_Video_Key, "UI_ADS_CHEST").obj_chest_ = chest;

		var viewer = Add<XsollaWebViewer>("XsollaWebViewer");
		viewer.dialog_ = new GameObject("XsollaDialog");
		// Starts inactive, so GameObject.Find sees the dialog only while the pay station is open.
		viewer.dialog_.SetActive(false);
		viewer.reference_rect_transform_ = viewer.dialog_.AddComponent<RectTransform>();
		viewer.obj_close_button_ = new GameObject("XsollaCloseButton");

		Add<Test_Popup>("Test_Popup");
		var itemPopup = Add<testitempopup>("testitempopup");
		itemPopup.label = itemPopup.gameObject.AddComponent<UILabel>();
		return server;
	}

	static AdsButton AdsButton(string name, eIntervalType reward, string localId)
	{
		var button = Add<AdsButton>(name);
		button.target_reward_ = reward;
		button.local_id_ = localId;
		// The BoxCollider's enabled flag is what the tests read to tell whether the button takes
		// clicks.
		button.obj_ads_label_ = button.gameObject.AddComponent<UILabel>();
		button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	// One line of input: a click, or text typed into a label.
	public static void Input(string line)
	{
		// At most three parts, so typed text keeps its spaces: "TextOk text A B" gives TextOk,
		// text and "A B".
		var parts = line.Split(' ', 3);
		var target = GameObject.Find(parts[0]);
		// Only "text" followed by something sets a label; any other line, a bare "X text"
		// included, becomes SendMessage with the third part, if any, as a one-string array.
		if (target == null)
			Console.WriteLine("no active object " + parts[0]);
		else if (parts.Length > 2 && parts[1] == "text")
			target.GetComponent<UILabel>().text = parts[2];
		else
			target.SendMessage(parts[1], parts.Skip(2).ToArray());
	}
}

public static class Program
{
	public static void Main()
	{
		using var server = Scene.Build(AppContext.BaseDirectory);
		var connector = XsollaConnector.Instance;
		connector.OnResult = (token, status, a, b) => Console.WriteLine("OnResult " + status);
		connector.SetUserInfomation("player1", "Player One");
		connector.Init("merchant", "api-key", 1, "secret", false, result => Console.WriteLine("OnFinishedInit " + result));
		CBAdsManager.Instance.Init();

		var shown = new Dictionary<UILabel, string>();
		// The first pass uses an empty line, so the starting labels print before any input;
		// ReadLine returns null at end of input and stops the loop.
		for (string line = string.Empty; line != null; line = Console.ReadLine())
		{
			try
			{
				if (line.Trim().Length > 0)
					Scene.Input(line.Trim());
				PlayerLoop.Frame(3);
			}
			catch (Exception e)
			{
				// A failing line or frame only prints its message; the label diff below still
				// runs.
				Console.WriteLine("error: " + e.Message);
			}
			var labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>()
				.Where(l => l.text != null).ToDictionary(l => l, l => l.text);
			// A label prints when it is new or its text differs from the last pass, so a popup's
			// label prints when it appears and again only when it changes.
			foreach (var label in labels.Where(l => !shown.TryGetValue(l.Key, out var text) || text != l.Value))
				Console.WriteLine(label.Key.gameObject.name + ": " + label.Value);
			shown = labels;
		}
	}
}
