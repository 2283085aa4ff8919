/*
 * Connects the game to a web payment API. Init stores the merchant credentials and then starts
 * three coroutines. Two of them fetch virtual currency packages and virtual items into the shared
 * vc_packages_ dictionary, keyed by SKU. The third requests an access token, and its outcome is
 * reported through OnFinishedInit. SetUserInfomation has to run first, because GenerateBasicJson
 * copies the stored user fields into every token request. Each Open method looks up a SKU,
 * requests a token carrying either a quantity or the SKU, records a Transaction under that token
 * and passes the token to the scene's XsollaWebViewer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Belbevio
{
	/// <summary>
	/// One purchasable entry from either catalogue. ParseVirtualItems fills id, name, price and
	/// enabled, while ParseVirtualCurrency fills id, amount, price and enabled, so the other fields
	/// keep their defaults.
	/// </summary>
	public class XsollaVirtualPackage
	{
		public int			id_;
		public string		name_;
		public int 			amount_;
		public float 		price_;
		public string 		image_url_;
		public string		sku_;
		public float 		bonus_;
		public bool 		enabled_;
	}
	
	public class XsollaConnector : MonoBehaviour
	{
		public delegate void XsollaInitResult(eXsollaInitResult _result);
		public enum eXsollaInitResult
		{
			SUCCESS,
			FAILED,
			/// <summary>
			/// Reported when either catalogue fetch fails, the item request as well as the currency
			/// request.
			/// </summary>
			FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES
		}
		
		// 결제 중인 스토어 상품 아이템 팩
		public class Transaction
		{
			public string 	sku_;
			public bool 	complete_to_pay_ = false;
			
			public Transaction(string _sku)	{ sku_ = _sku; }
		}
	
		/**********************************
		 *		1. 컨넥터 싱글톤
		 **********************************/
		private static volatile XsollaConnector instance;
		
		private bool is_sandbox_mode_;
		private string merchant_id_;
		private string api_key_;
		private int project_id_;
		private string scret_key_;
		
		private bool is_finished_init_virtual_currency_;
		
		public string default_currency_;
		
		/// <summary>
		/// Can fire more than once per Init: once for each failed catalogue fetch and once when the
		/// token request finishes.
		/// </summary>
		public XsollaInitResult OnFinishedInit;

		/// <summary>
		/// Keyed by access token; Dictionary.Add throws if the same token is recorded twice.
		/// </summary>
		public Dictionary<string, Transaction> transactions_ = new Dictionary<string, Transaction>();

		/// <summary>
		/// Holds currency packages and items together under their SKU. A SKU that appears twice
		/// makes Add throw, which ends that parse part way.
		/// </summary>
		public Dictionary<string, XsollaVirtualPackage> vc_packages_ = new Dictionary<string, XsollaVirtualPackage>();
		
		/// <summary>
		/// Invoked by XsollaWebViewer with the access token and "done" without a null check, so a
		/// handler must be assigned before a payment page reports completion.
		/// </summary>
		public System.Action<string, string, string, string> OnResult;
		
		// 시스템 변수
		private string user_id_;
		private string name_;
		private string email_;
		private string country_;
		private string currency_;

		/// <summary>
		/// Reads the Android API level from android.os.Build.VERSION.SDK_INT through JNI, so it
		/// only works on an Android player.
		/// </summary>
		public static int getSDKInt()
		{
			using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
			{
				return version.GetStatic<int>("SDK_INT");
			}
		}

		/// <summary>
		/// Reuses a connector already in the scene if one exists; otherwise it creates one on a new
		/// GameObject that survives scene loads. Unlike SSingleton, it takes no lock.
		/// </summary>
		public static XsollaConnector Instance
		{
			get
			{
				if(instance == null) {
					instance = FindObjectOfType<XsollaConnector>();
					
					if(instance == null) {
						instance = new GameObject("XsollaConnector").AddComponent<XsollaConnector>();
						DontDestroyOnLoad(instance);
					}
				}
				
				return instance;
			}
		}

		public bool isSandBoxMode() { return is_sandbox_mode_; }
		
		/// <summary>
		/// Credentials must be stored before the coroutines start, because each one builds its URL
		/// and auth header before its first yield.
		/// </summary>
		public void Init(string _merchant_id, string _api_key, int _project_id, string _secret_key, bool _sandbox_mode = false, XsollaInitResult _on_init_finish = null)
		{
			merchant_id_ = _merchant_id;
			api_key_ = _api_key;
			project_id_ = _project_id;
			scret_key_ = _secret_key;
			is_sandbox_mode_ = _sandbox_mode;

			is_sandbox_mode_ = false;
		
			if(_on_init_finish != null)
				OnFinishedInit = _on_init_finish;
			
			// Clearing first lets Init run again without the parsers hitting duplicate keys from
			// the previous load.
			vc_packages_.Clear();
			// The three requests run concurrently with no fixed completion order, so SUCCESS can
			// arrive before the catalogues are filled.
			StartCoroutine(GetCurrencyPackages());
			StartCoroutine(GetItemPackages());
		
			// The token itself is discarded here; only whether it is null decides between FAILED
			// and SUCCESS.
			StartCoroutine(GetAccessToken(GenerateBasicJson().GetPrepared(), 
			(string _token) =>
			{
				if (_token == null)
				{
					if (OnFinishedInit !=  null)
						OnFinishedInit(eXsollaInitResult.FAILED);
				}
				else
				{
					if (OnFinishedInit != null)
						OnFinishedInit(eXsollaInitResult.SUCCESS);
				}
			}));
		}

		public IEnumerator GetItemPackages()
		{
			string url = "https://api.xsolla.com/merchant/projects/" + project_id_ + "/virtual_items/items";

			WWW www = new WWW(url, null, GetAuthorizedHeader());
			yield return www;
			
			// A null or empty error string counts as success.
			if(www.error == null || www.error == string.Empty)
			{
				ParseVirtualItems(www.text);
			}
			else
			{
				if (OnFinishedInit != null)
					OnFinishedInit(eXsollaInitResult.FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES);
			}
		}
		
		public IEnumerator GetCurrencyPackages()
		{
			string url = "https://api.xsolla.com/merchant/projects/" + project_id_ + "/virtual_currency";
			
			WWW www = new WWW(url, null, GetAuthorizedHeader());
			yield return www;

			if(www.error == null || www.error == string.Empty)
			{
				ParseVirtualCurrency(www.text);
			}
			else
			{
				if (OnFinishedInit != null)
					OnFinishedInit(eXsollaInitResult.FAILED_ACCESS_VIRTUAL_CURRENCY_PACKAGES);
			}
		}

		/// <summary>
		/// Expects a top-level JSON array and reads each item's price from its CNY entry. int.Parse
		/// and float.Parse throw on missing or malformed values, which stops the loop with the
		/// earlier items already added.
		/// </summary>
		public void ParseVirtualItems(string _json_string)
		{
			SimpleJSON.JSONNode json_node = SimpleJSON.JSON.Parse(_json_string);
			
			int count = json_node.Count;

			for(int i = 0; i < count; ++i)
			{
				XsollaVirtualPackage p = new XsollaVirtualPackage();
				p.id_ 		= int.Parse(json_node[i]["id"].Value);
				p.name_ 	= json_node[i]["localized_name"].Value;
				p.price_ 	= float.Parse(json_node[i]["prices"]["CNY"].Value);
				p.enabled_ 	= System.Convert.ToBoolean(json_node[i]["enabled"].Value);
					
				// The JSONNode key converts implicitly to its string value, the SKU.
				vc_packages_.Add(json_node[i]["sku"], p);
			}
		}
		
		/// <summary>
		/// Expects default_currency and a packets object that maps currency codes to arrays, and
		/// reads only the default currency's array. For example, default_currency "USD" reads
		/// packets.USD[0] through packets.USD[n-1].
		/// </summary>
		public void ParseVirtualCurrency(string _json_string)
		{
			SimpleJSON.JSONNode json_node = SimpleJSON.JSON.Parse(_json_string);
			
			default_currency_ = json_node["default_currency"].Value;
			
			int count = json_node["packets"][default_currency_].Count;
			for(int i = 0; i < count; ++i)
			{
				XsollaVirtualPackage p = new XsollaVirtualPackage();
				p.id_ 		= int.Parse(json_node["packets"][default_currency_][i]["id"].Value);
				p.amount_ 	= int.Parse(json_node["packets"][default_currency_][i]["amount"].Value);
				p.price_ 	= float.Parse(json_node["packets"][default_currency_][i]["price"].Value);
				p.enabled_ 	= System.Convert.ToBoolean(json_node["packets"][default_currency_][i]["enabled"].Value);
				
				vc_packages_.Add(json_node["packets"][default_currency_][i]["sku"], p);
			}
		}

		/// <summary>
		/// Does nothing for an unknown SKU. Only amount_ goes into the request, so the token
		/// describes a currency quantity, not the package SKU.
		/// </summary>
		public void OpenPaymentVirtualCurrencyPackage(string _sku)
		{
			if(!vc_packages_.ContainsKey(_sku))
				return;
			
			XsollaVirtualPackage vc_package = vc_packages_[_sku];
			if (vc_package == null)
				return;
			
			XC_JsonGenerator json = GenerateBasicJson();
			{
				// 시스템 정보 설정
				json.vc_.quantity = vc_package.amount_;
			}
			
			// 1. request token to xsolla
			StartCoroutine(GetAccessToken(json.GetPrepared(),
			(string access_token) => 
			{
				// Recording the SKU under the token lets the token later passed to OnResult be
				// traced back to what was bought.
				transactions_.Add(access_token, new Transaction(_sku));
				
				// JPS 활성화
				var webview = GameObject.Find("XsollaWebViewer").GetComponent<XsollaWebViewer>();
				// Needs a scene object named XsollaWebViewer. Show ignores the call while another
				// page is open, even though the transaction has already been recorded.
				webview.Show(access_token);
			}));
		}

		/// <summary>
		/// 아이템 팩 결제 창 열기
		/// </summary>
		/// <param name="_sku">Xsolla Store에 등록된 Item의 SKU 값</param>
		public void OpenPaymentVirtualItemPackage(string _sku)
		{
			if(!vc_packages_.ContainsKey(_sku))
				return;
			
			XsollaVirtualPackage vc_package = vc_packages_[_sku];
			if (vc_package == null)
				return;

			XC_JsonGenerator json = GenerateBasicJson();
			{
				// Item purchases send the SKU instead of a quantity.
				json.sku_ = _sku;
			}

			// 1. request token to xsolla
			StartCoroutine(GetAccessToken(json.GetPrepared(),
				(string access_token) => {
					transactions_.Add(access_token, new Transaction(_sku));

					// JPS 활성화
					var webview = GameObject.Find("XsollaWebViewer").GetComponent<XsollaWebViewer>();
					webview.Show(access_token);
				}));
		}

		/// <summary>
		/// Sending a body makes WWW issue a POST. The token field goes to the callback on success,
		/// and null goes to it on any request error.
		/// </summary>
		public IEnumerator GetAccessToken(string _json_data, System.Action<string> _token_callback)
		{
			string url = "https://api.xsolla.com/merchant/merchants/" + merchant_id_ + "/token";
			
			WWW www = new WWW(url,  Encoding.UTF8.GetBytes(_json_data), GetAuthorizedHeader());
			yield return www;

			if (www.error == null || www.error == string.Empty)
			{
				// JSON 노드 파싱
				var node = SimpleJSON.JSON.Parse(www.text);

				_token_callback(node["token"].Value);
			}
			else
			{
				_token_callback(null);
			}
		}

		/// <summary>
		/// Empty optional values are later left out of the request by GenerateBasicJson.
		/// </summary>
		public void SetUserInfomation(string _user_id, string _name, string _email = "", string _country = "", string _currency = "")
		{
			user_id_ = _user_id;
			name_ = _name;
			email_ = _email;				// 이메일은 2014 F2P 국내 사업 방식에서는 사용하지 않음
			country_ = _country;		// 비워두면 결제창에서 기본 입력
			currency_ = _currency;		// 비워두면 결제창에서 기본 입력
		}

		/// <summary>
		/// Builds the shared request body. Email, country and currency are set only when non-empty,
		/// and sandbox mode adds settings.mode.
		/// </summary>
		protected XC_JsonGenerator GenerateBasicJson()
		{
			XC_JsonGenerator json = new XC_JsonGenerator(user_id_, project_id_);
			
			// 시스템 정보 설정
			json.user.name = name_;

			if(email_ != string.Empty && email_ != null)
				json.user.email = email_;

			if(country_ != string.Empty && country_ != null)
				json.user.country = country_;

			if(currency_ != string.Empty && currency_ != null)
				json.settings.currency = currency_;
			
			if(is_sandbox_mode_ == true)
				json.settings.mode = "sandbox";

			return json;
		}
		
		
		/// <summary>
		/// Basic auth is the Base64 form of "merchant_id:api_key"; for example, id 12 and key abc
		/// encode the text "12:abc".
		/// </summary>
		protected Dictionary<string, string> GetAuthorizedHeader()
		{
			Dictionary<string,string> header = new Dictionary<string, string>
			{
				{"Accept", "application/json"},
				{"Content-Type", "application/json"},
				{"Authorization", "Basic " + Base64Encoding(merchant_id_ + ":" + api_key_)},
			};
			
			return header;
		}
		
		/// <summary>
		/// Falls back to UTF-8 when no encoding is given.
		/// </summary>
		public static string Base64Encoding(string EncodingText, Encoding oEncoding = null)
		{
			if(oEncoding == null)
				oEncoding = Encoding.UTF8;
			
			byte[] arrData  = oEncoding.GetBytes(EncodingText);
			return System.Convert.ToBase64String(arrData);
		}
	}
}
