/// <summary>
/// 用户状态（取值见 CmdGlobal）。同一组值有三个名字，各自的调用者用各自的名字
/// </summary>
public enum UserStatus
{
	/// <summary>
	/// UserStatus lists only three states; a status byte holding another state, such as sitting,
	/// still casts to it but matches no member.
	/// </summary>
	US_NULL = CmdGlobal.US_NULL,
	US_FREE = CmdGlobal.US_FREE,
	US_READY = CmdGlobal.US_READY,
}

public enum USER_STATUS
{
	US_NULL = CmdGlobal.US_NULL,
	US_FREE = CmdGlobal.US_FREE,
	US_SIT = CmdGlobal.US_SIT,
	US_READY = CmdGlobal.US_READY,
	US_PLAYING = CmdGlobal.US_PLAY,
	US_OFFLINE = CmdGlobal.US_OFFLINE,
}

public enum emCMD_UserStatus
{
	US_NULL = CmdGlobal.US_NULL,
	US_FREE = CmdGlobal.US_FREE,
	US_PLAYING = CmdGlobal.US_PLAY,
}

/// <summary>
/// 游戏状态（取值见 CmdFrame）
/// </summary>
public enum GAME_STATUS
{
	GAME_SCENE_FREE = CmdFrame.GS_FREE,
}

/// <summary>
/// 无效桌椅（取值见 CMD）
/// </summary>
public static class Macro
{
	/// <summary>
	/// Mirrors CMD's values, the same ones GameData.INVALID_CHAIR uses, so comparisons across these
	/// classes agree.
	/// </summary>
	public const int INVALID_CHAIR = CMD.INVALID_CHAIR;
	public const int INVALID_TABLE = CMD.INVALID_TABLE;
}
