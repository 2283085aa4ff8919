/*
 * Runs the title screen's startup and close. Start connects Tapjoy with a per-platform key, sets
 * the camera position and launches a coroutine that downloads a JSON version list and may open an
 * update popup. OK only records the click in IsOK. Play then needs both IsOK and a disabled tween
 * to start the button animation, and during early tutorial it grants a one-time reward. Del hides
 * the menu and this object, refreshes dwarfs, starts the camera if needed and, once the tutorial
 * save ID reaches 7, connects server push items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Popup;
using UnityEngine;
using TapjoyUnity;
using GMLocal;

/// <summary>
/// タイトルログアウトクラス.
/// </summary>
public class TestLogoOut : MonoBehaviour {
	/// <summary>
	/// 앱 버젼.
	/// </summary>
	public const string APP_VERSION = "1.008";
	/// <summary>
	/// 버튼의 메뉴.
	/// </summary>
	public GameObject _chitMenuObject;
	/// <summary>
	/// 버튼으로 트위너.
	/// </summary>
	public UITweener _tween;
	/// <summary>
	/// 버튼 클릭 여부.
	/// </summary>
	public bool IsOK;
	/// <summary>
	/// 배경.
	/// </summary>
	public GameObject _backGround;

	/// <summary>
	/// 튜토리얼 시작 보상을 이미 지급했는지 여부.
	/// </summary>
	bool isCheckedTutorialFunc = false;

	/// <summary>
	/// 처리초기화.
	/// </summary>
	void Start () {
		TapjoyConnect ();
		GMSceneManager.SceneMgr.PlayScene.InitCameraPos();
		// The version check runs as a coroutine, so Start returns at once and the download spreads
		// across frames.
		this.StartCoroutine( this.VersionCheckedCoroutine() );
	}

	/// <summary>
	/// 버젼 확인 코루틴.
	/// </summary>
	/// <returns>코루틴.</returns>
	IEnumerator VersionCheckedCoroutine()
	{
		// ===================
		// 버젼확인처리.
		// ===================
		WWW www = new WWW("http://version.example/goldmine/version.php");

		yield return www;

		// A null or empty error counts as success; on any error the check ends with no popup.
		if( www.error == null || www.error.Length <= 0 ){
			JSONObject jsonObject = JSONObject.Parse( www.text );
			JSONArray jsonArray = jsonObject.GetArray( "Version" );
			string _OS = string.Empty;
			string _ver = string.Empty;

			// The Windows editor maps to "A" so editor runs match the Android entry; other
			// platforms leave _OS empty.
			switch( Application.platform ){
			case RuntimePlatform.Android:
				_OS = "A";
				break;
			case RuntimePlatform.IPhonePlayer:
				_OS = "I";
				break;
			case RuntimePlatform.WindowsEditor:
				_OS = "A";
				break;
			}

			if( string.IsNullOrEmpty( _OS ) ){
				for( int i = 0; i < jsonArray.Length; i++ ){
					if( jsonArray[i].Obj.GetString( "OS" ).ToUpper().Equals( _OS ) ){
						_ver = jsonArray[i].Obj.GetString( "Version" );

						// In this branch any string difference from APP_VERSION opens the generic
						// update popup, with no numeric comparison.
						if( APP_VERSION.Equals( _ver ) == false ){
							Popup.Manager.Open<string>( POPUP_TYPE.TextOk, Localize.Text("UI_POPUP_VER_UPDATE") );
						}

						break;
					}
				}
			} else {
				for( int i = 0; i < jsonArray.Length; i++ ){
					if( jsonArray[i].Obj.GetString( "OS" ).ToUpper().Equals( _OS ) ){
						_ver = jsonArray[i].Obj.GetString( "Version" );

						string msg = jsonArray[i].Obj.GetString( "Message" );
						// A missing or empty Message falls back to the localized update text.
						if( string.IsNullOrEmpty( msg ) ){
							msg = Localize.Text("UI_POPUP_VER_UPDATE");
						}

						if( APP_VERSION.Equals( _ver ) == false ){
							// Differing strings are not enough; the popup opens only when the
							// server version is numerically higher. Example: "1.008" against
							// "1.010" parses to 1.008 < 1.01, so it shows; against "1.000" it
							// stays silent.
							double d1 = double.Parse( APP_VERSION );
							double d2 = double.Parse( _ver );
							if( d1 < d2 ){
								// With Force "Y" the callback is QuitApp, so confirming closes the
								// app; callback and text go on the shared popup data before Open.
								if( jsonArray[i].Obj.GetString( "Force" ).Equals( "Y" ) ){
									Popup.GMTextCallBackPopup.data.callBack = QuitApp;
									Popup.GMTextCallBackPopup.data.Text = msg;
									Popup.Manager.Open( POPUP_TYPE.TEXT_OK_CALLBACK );
								} else{
									Popup.Manager.Open<string>( POPUP_TYPE.TextOk, msg );
								}
							}

							break;
						}
					}
				}
			}

		}

	}

	/// <summary>
	/// 어플리케이션 종료.
	/// </summary>
	void QuitApp()
	{
		Application.Quit();
	}

	/// <summary>
	/// Tapjoy 연결.
	/// </summary>
	void TapjoyConnect(){

		string platformKEY = string.Empty;

		if( Application.platform == RuntimePlatform.Android ){
			platformKEY = "YOUR_TAPJOY_ANDROID_SDK_KEY";	// google용.
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			platformKEY = "YOUR_TAPJOY_IOS_SDK_KEY";	// apple용.
		}
		Tapjoy.Connect( platformKEY );

	}

	/// <summary>
	/// OK 버튼 클릭.
	/// </summary>
	public void OK()
	{

		IsOK = true;

	}

	/// <summary>
	/// 버튼 연출 시작.
	/// </summary>
	public void Play(){

		// The !enabled check stops repeat calls from restarting the tween while it is already
		// enabled.
		if( IsOK && !_tween.enabled ){
			_tween.enabled = true;
			_tween.PlayForward();

			// isCheckedTutorialFunc limits the party and item grant to once per instance, and only
			// while the tutorial runs with save ID below 7.
			if( GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 7 && !isCheckedTutorialFunc ) {
				isCheckedTutorialFunc = true;

				GMTutorialManager.AddParty( 10001, 0 );
				GMData.Player.Inven.AddItem( 12077 );
				GMIntro.IsIntro =true;
			}
		}

	}

	/// <summary>
	/// 메뉴 닫기.
	/// </summary>
	public void Del()
	{
		_chitMenuObject.gameObject.SetActive( false );
		this.gameObject.SetActive( false );
		GMMapMaker.Instance.DwarfRefresh();

		// Starts the camera only if the play scene has not loaded it yet.
		if( GMPlayScene.isCameraLoad == false ){
			GMSceneManager.SceneMgr.PlayScene.StartCamera();
		}

		// Server push connects only from save ID 7, the same point where Play stops giving the
		// tutorial grant.
		if( GMTutorialManager.TutoriaSaveID >= 7 ){
			GMSceneManager.SceneMgr.UiScene.serverPushItem.OnServerConnect();
		}
	}
}
