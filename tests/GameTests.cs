// One test a job of the scene that example/ builds, then the rules and error paths that the jobs rest on.
using System.Globalization;
using System.Text.Json.Nodes;
using Belbevio;
using ChartboostSDK;
using GMData;
using IgaworksUnityAOS;
using UnityEngine;
using Xunit;
using static Belbevio.XsollaConnector.eXsollaInitResult;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance per test, giving each a fresh scene, server and PlayerPrefs file;
/// Player's static data carries over, so tests read counts before acting and check the difference.
/// </summary>
public class GameTests : IDisposable
{
	readonly StandInServer server_;

	public GameTests()
	{
		// A new file each test, so cooldowns saved by one test are not read by the next.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
		server_ = Scene.Build(AppContext.BaseDirectory);
	}

	public void Dispose()
	{
		PlayerLoop.Clear();
		server_.Dispose();
	}

	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static bool Active(string name) { return GameObject.Find(name) != null; }
	static int Material(int id) { return Player.Inven.Materials.GetValueOrDefault(id); }

	string Folder(string file, string json)
	{
		// Only this file is in the folder, so every other file-backed path now answers 404.
		var folder = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(Path.Combine(folder, file), json);
		return folder;
	}

	List<XsollaConnector.eXsollaInitResult> InitXsolla()
	{
		var results = new List<XsollaConnector.eXsollaInitResult>();
		XsollaConnector.Instance.SetUserInfomation("player1", "Player One");
		XsollaConnector.Instance.Init("merchant", "api-key", 1, "secret", false, results.Add);
		PlayerLoop.Frame();
		return results;
	}

	// --- ads ---

	[Fact]
	public void GiftButtonFollowsGMAdsUIAndCheckedChestKeepsItsLabel()
	{
		PlayerLoop.Frame(3);
		Assert.True(Active("GiftButton"));
		// Starting the gift cooldown is expected to hide the gift button within a frame.
		AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Gift);
		PlayerLoop.Frame();
		Assert.False(Active("GiftButton"));

		Assert.Equal("Watch an ad to open the chest", Find<UILabel>("ChestAdsButton").text);
		Assert.True(Active("BoxShut"));
		// The click only sets the chest's flag; the text written next must survive the frame once
		// the chest is checked.
		GameObject.Find("GMChestUI").SendMessage("OnClick");
		Find<UILabel>("ChestAdsButton").text = "checked";
		PlayerLoop.Frame();
		Assert.True(Active("BoxOpen"));
		Assert.False(Active("BoxShut"));
		Assert.Equal("checked", Find<UILabel>("ChestAdsButton").text);
	}

	[Fact]
	public void AdButtonShowsLoadingUntilReadyAndDuringCooldown()
	{
		var label = Find<UILabel>("AdsButton");
		var collider = Find<BoxCollider>("AdsButton");
		// On the first frame the label shows "..." with clicks off; two more frames bring the
		// ready text.
		PlayerLoop.Frame();
		Assert.Equal("...", label.text);
		Assert.False(collider.enabled);
		PlayerLoop.Frame(2);
		Assert.Equal("Watch an ad for a key", label.text);
		Assert.True(collider.enabled);

		Find<AdsButton>("AdsButton").target_reward_ = eIntervalType.R_Video_Gift;
		AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Gift);
		PlayerLoop.Frame();
		Assert.Equal("...", label.text);
		Assert.False(collider.enabled);
	}

	[Fact]
	public void AdCooldownStartsOnRefreshAndPauseFlagIsKept()
	{
		var ads = AdsIntervalManager.Instance;
		Assert.True(ads.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
		// 180 seconds is the gift interval; right after the refresh the time left is 180, or 179
		// if a second boundary passed.
		Assert.Equal(180, ads.GetInterval(eIntervalType.R_Video_Gift));
		ads.RefreshAdsInterval(eIntervalType.R_Video_Gift);
		Assert.False(ads.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
		Assert.InRange(ads.GetLeftTime(eIntervalType.R_Video_Gift), 179, 180);

		ads.PauseNow();
		Assert.True(ads.isPauseByReward());
		ads.ClearPauseInformation();
		Assert.False(ads.isPauseByReward());
	}

	[Fact]
	public void AdCooldownIsReadBackAfterRestartAndEndsOnlyPastItsLastSecond()
	{
		AdsIntervalManager.Instance.RefreshAdsInterval(eIntervalType.R_Video_Gift);
		PlayerLoop.Clear();
		Assert.False(AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
		Assert.InRange(AdsIntervalManager.Instance.GetLeftTime(eIntervalType.R_Video_Gift), 179, 180);

		int start = TimeManager.Now;
		// Waits for a new second, so Now does not change between writing the saved time and the
		// check.
		while (TimeManager.Now == start)
			Thread.Sleep(5);
		// Saved under the enum's name; exactly 180 elapsed seconds still counts as cooling down,
		// and 181 ends it.
		PlayerPrefs.SetInt("R_Video_Gift", TimeManager.Now - 180);
		PlayerLoop.Clear();
		Assert.False(AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
		PlayerPrefs.SetInt("R_Video_Gift", TimeManager.Now - 181);
		PlayerLoop.Clear();
		Assert.True(AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
	}

	[Fact]
	public void ChartboostInterstitialIsReadyAfterThePollAndShows()
	{
		var ads = CBAdsManager.Instance;
		ads.Init();
		Assert.False(ads.isReady());
		// Ready only after 31 frames; after Show the ad is still cached, which the Chartboost
		// class here allows only if auto-cache recached it or nothing was shown.
		PlayerLoop.Frame(31);
		Assert.True(ads.isReady());
		ads.Show();
		Assert.True(Chartboost.hasInterstitial(CBLocation.Default));
	}

	// --- Xsolla store ---

	[Fact]
	public void XsollaInitLoadsPackagesAndReportsSuccess()
	{
		// Exactly one SUCCESS; the amounts and prices come from the JSON files served beside the
		// program.
		Assert.Equal(new[] { SUCCESS }, InitXsolla());
		Assert.Equal(100, XsollaConnector.Instance.vc_packages_["gems_100"].amount_);
		Assert.Equal(6f, XsollaConnector.Instance.vc_packages_["starter_pack"].price_);
	}

	[Fact]
	public void XsollaInitReportsMissingPackagesAndAFailedTokenRequest()
	{
		server_.folder = Folder("version.json", "{}");
		// Two package failures are reported against the bare folder, yet init ends in SUCCESS
		// since the token path needs no file.
		Assert.Equal(new[] { FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES, FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES, SUCCESS }, InitXsolla());
		// UNITY_WWW_HOSTS now maps only api.xsolla.com, to a just-freed port with no listener, so
		// its requests fail to connect and init ends in FAILED.
		Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", "api.xsolla.com=" + StandInServer.FreePort());
		Assert.Equal(new[] { FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES, FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES, FAILED }, InitXsolla());
	}

	[Fact]
	public void PurchaseKeepsTheTransactionAndOpensThePayStation()
	{
		InitXsolla();
		var connector = XsollaConnector.Instance;
		connector.OpenPaymentVirtualCurrencyPackage("gems_100");
		connector.OpenPaymentVirtualItemPackage("starter_pack");
		PlayerLoop.Frame();
		Assert.Equal(new[] { "gems_100", "starter_pack" }, connector.transactions_.Values.Select(t => t.sku_));
		// The web view is expected to hold the pay station URL for the first transaction's token.
		var token = connector.transactions_.Keys.First();
		Assert.Equal("https://secure.xsolla.com/paystation2/?access_token=" + token, Find<XsollaWebViewer>("XsollaWebViewer").webView_.Url);

		// Only id, name and SKU are set, so email and mode must be absent keys, which JsonNode
		// reads as null.
		var request = new XC_JsonGenerator("player1", 7) { sku_ = "starter_pack" };
		request.user.name = "Player One";
		var json = JsonNode.Parse(request.GetPrepared());
		Assert.Equal("player1", (string)json["user"]["id"]["value"]);
		Assert.Null(json["user"]["email"]);
		Assert.Equal(7, (int)json["settings"]["project_id"]);
		Assert.Null(json["settings"]["mode"]);
		Assert.Equal("starter_pack", (string)json["purchase"]["virtual_items"]["items"][0]["sku"]);
		request.vc_.quantity = 100;
		Assert.Equal(100, (int)JsonNode.Parse(request.GetPrepared())["purchase"]["virtual_currency"]["quantity"]);
	}

	List<string> Results()
	{
		var results = new List<string>();
		// Replacing OnResult keeps only this test's results, as "token status" strings.
		XsollaConnector.Instance.OnResult = (token, status, a, b) => results.Add(token + " " + status);
		return results;
	}

	[Fact]
	public void PayStationShowsCloseButtonAfterLoadOrErrorAndDoneMessageReportsAndCloses()
	{
		var results = Results();
		var viewer = Find<XsollaWebViewer>("XsollaWebViewer");
		viewer.Show("token1");
		Assert.True(Active("XsollaDialog"));
		Assert.False(Active("XsollaCloseButton"));
		// The web view reports the page on its next Update, so the close button shows after a
		// frame.
		PlayerLoop.Frame();
		Assert.True(Active("XsollaCloseButton"));
		viewer.webView_.ReceiveMessage(new UniWebViewMessage { Args = { ["status"] = "done" } });
		Assert.Equal(new[] { "token1 done" }, results);
		Assert.False(Active("XsollaDialog"));

		viewer.Show("token2");
		// Set after Show, the error still applies because the load is reported on the next Update;
		// the close button must show on that path too.
		viewer.webView_.pageError = "offline";
		PlayerLoop.Frame();
		Assert.True(Active("XsollaCloseButton"));
	}

	[Fact]
	public void PayStationClosedByHandReportsOnlyAPaidPage()
	{
		var results = Results();
		var viewer = Find<XsollaWebViewer>("XsollaWebViewer");
		viewer.Show("unpaid");
		// The page answers unpaid by default, so closing by hand reports nothing.
		viewer.CloseWebView(false);
		Assert.Empty(results);
		Assert.False(Active("XsollaDialog"));

		viewer.Show("paid");
		// With the page at a done status, the back button's OnShouldClose closes the viewer and
		// reports "done".
		viewer.webView_.scriptResult = "https://secure.xsolla.com/paystation2/?status=done";
		viewer.webView_.PressBack();
		Assert.Equal(new[] { "paid done" }, results);
		Assert.False(Active("XsollaDialog"));
	}

	// --- LiveOps, singleton, time ---

	[Fact]
	public void LiveOpsPopupEventsReachTheManager()
	{
		var activity = new AndroidJavaObject("android.app.Activity");
		AndroidJavaClass.SetStatic("com.unity3d.player.UnityPlayer", "currentActivity", activity);
		var manager = new LiveOpsPopupEventManager();
		int clicks = 0, cancels = 0;
		manager.OnPopupClick += (s, e) => clicks++;
		manager.OnCancelPopupBtnClick += (s, e) => cancels++;

		var plugin = AndroidJavaObject.made.Last();
		Assert.Same(activity, plugin.args[0]);
		var proxy = (AndroidJavaProxy)plugin.args[1];
		// Calling the proxy by method name imitates Java; each call must raise the matching
		// manager event once.
		proxy.Invoke("onPopupClick", new object[0]);
		proxy.Invoke("onCancelPopupBtnClick", new object[0]);
		Assert.Equal((1, 1), (clicks, cancels));
	}

	[Fact]
	public void SingletonIsFoundInTheSceneOrMadeOnce()
	{
		Assert.Same(Find<TimeManager>("TimeManager"), TimeManager.Instance);
		// After Clear, Instance is expected to make a new object named "(singleton) TimeManager"
		// and keep returning it.
		PlayerLoop.Clear();
		var made = TimeManager.Instance;
		Assert.Equal("(singleton) TimeManager", made.gameObject.name);
		Assert.Same(made, TimeManager.Instance);
	}

	[Fact]
	public void TimeSyncsTicksEachSecondAndResyncsOnResume()
	{
		var time = TimeManager.Instance;
		int afterSync = 0, everySync = 0;
		var ticks = new List<long>();
		time.AfterSync(t => afterSync++);
		time.AfterEverySync(t => everySync++);
		time.AddTimerHandler(ticks.Add);
		// At 0.5 s a frame, two frames make one second, and four frames give two ticks one second
		// apart.
		Time.deltaTime = 0.5f;
		PlayerLoop.Frame(2);
		Assert.True(time.IsSynced);
		Assert.InRange(TimeManager.CurrentTime, TimeManager.Now - 2, TimeManager.Now + 2);
		Assert.Equal((1, 1), (afterSync, everySync));

		ticks.Clear();
		PlayerLoop.Frame(4);
		Assert.Equal(2, ticks.Count);
		Assert.Equal(ticks[0] + 1, ticks[1]);

		// Pausing drops the sync and keeps the current time as PausedTime; one frame after
		// resuming resyncs, raising AfterEverySync but not AfterSync again.
		PlayerLoop.Pause(true);
		Assert.False(time.IsSynced);
		Assert.Equal(TimeManager.CurrentTime, TimeManager.PausedTime);
		PlayerLoop.Pause(false);
		PlayerLoop.Frame();
		Assert.True(time.IsSynced);
		Assert.Equal((1, 2), (afterSync, everySync));
	}

	[Fact]
	public void TimeFormatsAndDates()
	{
		// 3661 s is 1 h 1 min 1 s, so HM gives 01:01 and HMS 01:01:01; 3725 s in MS is 02:05;
		// GetMinute with true counts all 61 minutes.
		Assert.Equal("01:01", TimeManager.ToString(3661, TimeManager.TimeFormat.HM));
		Assert.Equal("01:01:01", TimeManager.ToString(3661, TimeManager.TimeFormat.HMS));
		Assert.Equal("02:05", TimeManager.ToString(3725, TimeManager.TimeFormat.MS));
		// 86400 s after the Unix epoch is 1970-01-02, and adding 30 days to it gives 1970-02-01.
		Assert.Equal("1970-01-02", TimeManager.ToString(86400 + 3661, TimeManager.TimeFormat.Date));
		Assert.Equal("1970-01-02 01:01:01", TimeManager.ToString(86400 + 3661));
		Assert.Equal("3661", TimeManager.ToString(3661, TimeManager.TimeFormat.Cooltime));
		Assert.Equal((1, 61, 1), (TimeManager.GetHour(3661), TimeManager.GetMinute(3661, true), TimeManager.GetSecond(3661)));
		Assert.Equal(19700102, TimeManager.GetDate(86400, false));
		Assert.Equal(19700201, TimeManager.AddDate(86400, false, 30));
		Assert.InRange(TimeManager.Now, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
	}

	[Fact]
	public void CooltimeFormatDependsOnTheLargestUnit()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Cooltime on a float picks its form by the largest unit: H:M:S from an hour, M:S from a
		// minute, rounded whole seconds below that (45.7 to 46), and one decimal under a second.
		Assert.Equal("01:00:05", TimeManager.ToString(3605f, TimeManager.TimeFormat.Cooltime));
		Assert.Equal("02:05", TimeManager.ToString(125f, TimeManager.TimeFormat.Cooltime));
		Assert.Equal("46", TimeManager.ToString(45.7f, TimeManager.TimeFormat.Cooltime));
		Assert.Equal("0.4", TimeManager.ToString(0.4f, TimeManager.TimeFormat.Cooltime));
	}

	// --- title screen and test popups ---

	[Fact]
	public void TitleScreenChecksVersionPlaysOnceAndClosesTheMenu()
	{
		// These flags are static and may be left set by other tests, so they are reset first.
		GMTutorialManager.IsTutorialPlay = true;
		GMTutorialManager.TutoriaSaveID = 0;
		GMPlayScene.isCameraLoad = false;
		var title = Find<TestLogoOut>("TestLogoOut");
		Find<GMPlayScene>("GMPlayScene").camera_pos_ = 5;
		// Two frames let the version check answer; the camera returns to its start position 0, and
		// the served version.json opens the update popup.
		PlayerLoop.Frame(2);
		Assert.Equal(0, Find<GMPlayScene>("GMPlayScene").camera_pos_);
		Assert.Equal("A new version is out. Please update the game.", Find<UILabel>("TextOk").text);

		int workers = Player.WorkerList.Count, cards = Player.Inven.Items.Count(i => i == 12077);
		// Play runs twice with the tween turned off in between: the tween plays again, yet the
		// worker and card 12077 are expected only once.
		title.OK();
		title.Play();
		title._tween.enabled = false;
		title.Play();
		Assert.True(title._tween.enabled);
		Assert.Equal(workers + 1, Player.WorkerList.Count);
		Assert.Equal(cards + 1, Player.Inven.Items.Count(i => i == 12077));
		Assert.True(GMIntro.IsIntro);

		// Del is expected to hide the menu and title, make one map object per dwarf in all
		// parties, and start the camera.
		title.Del();
		Assert.False(Active("Menu"));
		Assert.False(Active("TestLogoOut"));
		Assert.Equal(Player.Parties.Sum(p => p.Count), GMMapMaker.Instance.dwarf_objects_.Count);
		Assert.True(GMPlayScene.isCameraLoad);

		int pushed = Material(21101);
		// At tutorial step 7, Del also fetches pushed items; the server answers /push_items with
		// push_items.json, which is expected to grant 5 of material 21101.
		GMTutorialManager.TutoriaSaveID = 7;
		title.Del();
		PlayerLoop.Frame();
		Assert.Equal(pushed + 5, Material(21101));
	}

	[Fact]
	public void VersionCheckOpensNoPopupForThisOSsVersionAndQuitsOnAForcedUpdate()
	{
		// The platform is Android unless UNITY_PLATFORM says otherwise, so only the "A" entry
		// counts; it must open no popup.
		server_.folder = Folder("version.json", "{\"Version\": [{\"OS\": \"I\", \"Version\": \"1.000\"}, {\"OS\": \"A\", \"Version\": \"1.008\"}]}");
		PlayerLoop.Frame(2);
		Assert.False(Active("TextOk"));

		server_.folder = Folder("version.json", "{\"Version\": [{\"OS\": \"A\", \"Version\": \"1.010\", \"Message\": \"Update now\", \"Force\": \"Y\"}]}");
		new GameObject("Title").AddComponent<TestLogoOut>();
		PlayerLoop.Frame(2);
		Assert.Equal("Update now", Find<UILabel>("TEXT_OK_CALLBACK").text);
		var log = new StringWriter();
		// Captures console output, where Debug.Log writes the Application.Quit line.
		Console.SetOut(log);
		Find<Popup.GMTextCallBackPopup>("TEXT_OK_CALLBACK").OK();
		Assert.Contains("Application.Quit", log.ToString());
	}

	[Fact]
	public void TestPopupGivesLevelsCoinsItemsRecipesAndGems()
	{
		GMTutorialManager.AddParty(10002, 1);
		var popup = Find<Test_Popup>("Test_Popup");
		popup.Clk_EXP();
		Assert.Equal(100, Player.Playdata.Level);
		Assert.All(Player.Parties.SelectMany(p => p), dwarf => Assert.Equal(30, dwarf.LEVEL));

		// Starting each currency at 1 makes the gains readable: 999999999 coins, 50000 dragons and
		// 500 keys.
		Player.COIN.Value = Player.DRAGON.Value = Player.KEY.Value = 1;
		int ore = Material(21101), stone = Material(21102), equips = Player.Inven.Items.Count(i => i == 31136);
		popup.Clk_Coin();
		Assert.Equal((1 + 999999999L, 50001L, 501L), (Player.COIN.Value, Player.DRAGON.Value, Player.KEY.Value));
		// Superset(expected, actual) means every known recipe id must be one of these three.
		Assert.Superset(new HashSet<int> { 40001, 40101, 40201 }, Player.recipe.IDs);
		Assert.Equal((ore + 105, stone + 100), (Material(21101), Material(21102)));
		Assert.Equal(equips + 1, Player.Inven.Items.Count(i => i == 31136));

		int low = Material(22201), normal = Material(22505);
		popup.Clk_lowGem();
		popup.Clk_norGem();
		Assert.Equal((low + 150, normal + 30), (Material(22201), Material(22505)));
	}

	[Fact]
	public void ItemPopupGivesTheTypedItemAndCloses()
	{
		var popup = Find<testitempopup>("testitempopup");
		int ore = Material(21101), cards = Player.Inven.Items.Count;
		// Typing 21101 grants 10 of that material and closes the popup; the card id 12077 adds one
		// item.
		popup.label.text = "21101";
		popup.OK();
		Assert.Equal(ore + 10, Material(21101));
		Assert.False(Active("testitempopup"));

		popup.label.text = "12077";
		popup.OK();
		Assert.Equal(cards + 1, Player.Inven.Items.Count);
	}

	[Fact]
	public void ItemPopupGivesNothingForAnUnknownId()
	{
		var popup = Find<testitempopup>("testitempopup");
		int materials = Player.Inven.Materials.Values.Sum(), items = Player.Inven.Items.Count;
		// An id missing from the item table grants nothing, yet OK still closes the popup.
		popup.label.text = "99999";
		popup.OK();
		Assert.Equal((materials, items), (Player.Inven.Materials.Values.Sum(), Player.Inven.Items.Count));
		Assert.False(Active("testitempopup"));
	}
}
