using Define.Units;

public static partial class UnitInfo {
	// Stat 정보 초기화 여부
	private static bool _inited = false;
}
