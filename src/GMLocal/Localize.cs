using System.Collections.Generic;
using System.Linq;

namespace GMLocal
{
	/// <summary>
	/// 문자열 테이블 (Resources/Localize.csv).
	/// </summary>
	public static class Localize
	{
		static readonly Dictionary<string, string> texts_ = GMDBData.Table("Localize").ToDictionary(r => r[0], r => r[1]);

		// 없는 id는 id 그대로.
		public static string Text(string id)
		{
			string text;
			return texts_.TryGetValue(id, out text) ? text : id;
		}
	}
}
