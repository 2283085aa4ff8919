/*
 * Builds the JSON body of an Xsolla token request. GetPrepared combines the user id and project id
 * given at construction with the public user, settings, currency and SKU fields set afterwards. It
 * leaves out every text that is null or empty. A positive currency quantity makes the purchase a
 * virtual-currency one and wins over a SKU; a SKU alone buys one virtual item; with neither, the
 * purchase is left out.
 */
using System.Text.Json.Nodes;

namespace Belbevio
{
	/// <summary>
	/// Xsolla 토큰 요청 JSON: 설정하지 않은 값은 빠진다.
	/// </summary>
	public class XC_JsonGenerator
	{
		public class User
		{
			public string name;
			public string email;
			public string country;
		}

		public class Settings
		{
			public string currency;
			public string mode;
		}

		public class VirtualCurrency
		{
			public int quantity;
		}

		public User user = new User();
		public Settings settings = new Settings();
		public VirtualCurrency vc_ = new VirtualCurrency();
		public string sku_;

		private string user_id_;
		private int project_id_;

		public XC_JsonGenerator(string _user_id, int _project_id)
		{
			user_id_ = _user_id;
			project_id_ = _project_id;
		}

		public string GetPrepared()
		{
			JsonObject json_user = new JsonObject();
			AddValue(json_user, "id", user_id_);
			AddValue(json_user, "name", user.name);
			AddValue(json_user, "email", user.email);
			AddValue(json_user, "country", user.country);

			// project_id is written even when it is 0.
			JsonObject json_settings = new JsonObject { ["project_id"] = project_id_ };
			if (!string.IsNullOrEmpty(settings.currency))
				json_settings["currency"] = settings.currency;
			if (!string.IsNullOrEmpty(settings.mode))
				json_settings["mode"] = settings.mode;

			JsonObject json = new JsonObject { ["user"] = json_user, ["settings"] = json_settings };

			// 구매: 가상 화폐 수량 또는 아이템 SKU
			if (vc_.quantity > 0)
				json["purchase"] = new JsonObject { ["virtual_currency"] = new JsonObject { ["quantity"] = vc_.quantity } };
			else if (!string.IsNullOrEmpty(sku_))
				json["purchase"] = new JsonObject { ["virtual_items"] = new JsonObject {
					["items"] = new JsonArray(new JsonObject { ["sku"] = sku_, ["amount"] = 1 }) } };

			return json.ToJsonString();
		}

		static void AddValue(JsonObject _json, string _key, string _value)
		{
			// E.g. name "Player One" becomes "name":{"value":"Player One"}, while a null email
			// adds no key at all.
			if (!string.IsNullOrEmpty(_value))
				_json[_key] = new JsonObject { ["value"] = _value };
		}
	}
}
