using GMData;

/// <summary>
/// 튜토리얼 진행 상태.
/// </summary>
public static class GMTutorialManager
{
	public static bool IsTutorialPlay = true;
	public static int TutoriaSaveID = 0;

	// 새 드워프 (레벨 1, 티어 0)를 파티에 넣는다: 0 일꾼, 1 전사, 2 요리사, 3 도둑.
	public static void AddParty(int _dwarf_id, int _party)
	{
		Player.Parties[_party].Add(new Character { ID = _dwarf_id, LEVEL = 1, TIER = 0 });
	}
}

public static class GMIntro
{
	public static bool IsIntro = false;
}
