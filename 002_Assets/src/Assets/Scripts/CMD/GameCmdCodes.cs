/// <summary>
/// 游戏服务器命令码（Game.cs 使用；取值见 CmdFrame、CmdGame、CmdHuapai、CmdBaofang）
/// </summary>
public enum CMDID
{
	/// <summary>
	/// Main and sub command codes share this one enum, so a value alone does not say whether it is
	/// a main or a sub code; callers pair them by member name.
	/// </summary>
	MDM_GF_GAME = CmdFrame.MDM_GF_GAME,
	MDM_GF_FRAME = CmdFrame.MDM_GF_FRAME,
	MDM_GR_USER = CmdGame.MDM_GR_USER,

	MDM_GF_FRAME_SUB_GF_INFO = CmdFrame.SUB_GF_INFO,
	MDM_GF_FRAME_SUB_USER_READY = CmdFrame.SUB_GF_USER_READY,

	MDM_GR_USER_STANDUP = CmdGame.SUB_GR_USER_STANDUP_REQ,
	MDM_GR_USER_LEFT_GAME = CmdGame.SUB_GR_USER_LEFT_GAME_REQ,

	MDM_GF_GAME_SUB_C_OUT_CARD = CmdHuapai.SUB_C_OUT_CARD,
	MDM_GF_GAME_SUB_C_OUT_TIMEOUT = 6,												//出牌超时：树中无此常量，取 CmdHuapai 的 SUB_C 中未用的 6
	MDM_GF_GAME_SUB_C_OPERATE_CANG = CmdHuapai.SUB_C_CANG_CARD,
	MDM_GF_GAME_SUB_C_OPERATE_CARD = CmdHuapai.SUB_C_OPERATE_CARD,
	MDM_GF_GAME_SUB_C_GET_CANG_CARD_DATA = CmdHuapai.SUB_C_CANG_INFO,				//回复 SUB_S_CANG_INFO
	MDM_GF_GAME_SUB_C_GET_ROUND_INFO = CmdBaofang.SUB_C_GET_ROUND_INFORMATION,
	MDM_GF_GAME_SUB_C_POSITION = CmdBaofang.SUB_C_SEND_PLAYER_POSITION,
}

/// <summary>
/// 主命令码（GameTableView 使用）
/// </summary>
public enum MainCmd
{
	MDM_GF_GAME = CmdFrame.MDM_GF_GAME,
	MDM_GR_USER = CmdGame.MDM_GR_USER,
}

/// <summary>
/// 子命令码（GameTableView 使用）
/// </summary>
public enum SubCmd
{
	MDM_GF_GAME_SUB_C_CREATER_DISMISS_ROOM = CmdBaofang.SUB_C_DISMISSION_GAME,		//房主解散（直接解散，非申请投票）
	/// <summary>
	/// Same CmdGame value as CMDID.MDM_GR_USER_LEFT_GAME, reached here under a different name.
	/// </summary>
	MDM_GR_USER_LEFT_ROOM = CmdGame.SUB_GR_USER_LEFT_GAME_REQ,
}

/// <summary>
/// 房间服务器主命令码（GameGroupView 使用）
/// </summary>
public enum GameSocket
{
	/// <summary>
	/// MDM_GR_USER here, in CMDID and in MainCmd all resolve to the same CmdGame constant, so the
	/// three are interchangeable after a cast.
	/// </summary>
	MDM_GR_LOGON = CmdGame.MDM_GR_LOGON,
	MDM_GR_USER = CmdGame.MDM_GR_USER,
}

public enum emCMD_GR_LOGON
{
	SUB_GR_LOGON_USERID = CmdGame.SUB_GR_LOGON_USERID,
}

public enum emCMD_GR_USER
{
	/// <summary>
	/// Although the enum is named after the user group, its only value is taken from CmdBaofang
	/// rather than CmdGame.
	/// </summary>
	SUB_GR_USER_HOST_SIT_REQUEST = CmdBaofang.SUB_GR_USER_HOST_SIT_REQ,
}
