using System.Collections.Generic;
using UnityEngine;
using GMData;

/// <summary>
/// 맵 위의 드워프들.
/// </summary>
public class GMMapMaker : SSingleton<GMMapMaker>
{
	public List<GameObject> dwarf_objects_ = new List<GameObject>();

	// 네 파티의 드워프마다 맵 오브젝트를 새로 만든다.
	public void DwarfRefresh()
	{
		dwarf_objects_.ForEach(Destroy);
		dwarf_objects_.Clear();

		foreach (List<Character> party in Player.Parties)
			foreach (Character dwarf in party)
				dwarf_objects_.Add(new GameObject("Dwarf " + dwarf.ID));
	}
}
