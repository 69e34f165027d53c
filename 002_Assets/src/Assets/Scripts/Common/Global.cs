/*
 * Holds process-wide static state that the client's scripts read and write directly: connection
 * and login flags, server endpoints, version strings, the active game logic and the main UI group.
 * Values last for the life of the app, across scene loads, until some script overwrites them.
 * Other scripts here write several fields: AndroidBridge sets TarRoomid, wechatHeadImgUrl and
 * isShowSystemM, and AppManager sets ServerContral and isWriteLog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Global
{
	public enum EnumMainUIGroupState
	{
		GameGroup,
		RoomGroup,
		TailorGroup,
		MatchGroup,
		MatchListGroup
	}

	public static int closeScoket = 0;

	public const int TimeOut = 15;

	public static bool isLogined = false;

	public static bool isConnect = false;

	public static bool isShowSystemM = false;

	public static bool isTailor = false;

	public static bool isAutoConnect = false;

	public static int serverType = 2;

	public static string loadSceneName;

	public static string lastSceneName;

	public static long EnterLimitScore = 0L;

	public static int[] currentGameKindIDs = null;

	public static int MatchFee = 0;

	public static string WeChatAccount = null;

	public static CardPatternType playerCardPatternType = CardPatternType.Normal;

	public static int Coinration = 5000;

	public static string VersionContral = "30";

	public static int ChannelID = 2;

	public static int gameid = 2;

	public static int ClientContral = 324;

	public static int ServerContral = 0;

	public static string Version = "324";

	public static string strVersion = "3.2.4";

	public static string shortVersion = "3.2";

	public static string MatchMsg = "其他玩家游戏还在进行，请稍等";

	public static int HttpOutTime = 12;

	public static GameType currentGameType = GameType.NONE;

	public static bool changeTableEanble = false;

	public static bool isExitRoom = false;

	public static bool isLogin = false;

	public static bool isExchangeAccount = false;

	public static ushort GameKind = 1;

	/// <summary>
	/// AppManager.VersionControl overwrites this with the server's bNewVersion flag.
	/// </summary>
	public static bool isWriteLog = true;

	public static string wechatHeadImgUrl = null;

	public static bool wechatLogin = false;

	public static LocationInfo UserLocationInfo;

	/// <summary>
	/// Backing field for MainUIGroupState; it starts as GameGroup, the enum's default value 0.
	/// </summary>
	private static Global.EnumMainUIGroupState _main_ui_group_state;

	/// <summary>
	/// The login endpoint and GameRoomIP/GameRoomPort all start from the same Define host and port.
	/// </summary>
	public static string Login_IP = Define.LOGIN_SERVER_HOST;

	public static int Login_Port = Define.LOGIN_SERVER_PORT;

	public static Dictionary<uint, int> UserCharm = new Dictionary<uint, int>();

	public static bool isChangeTable = false;

	public static bool isGotoFreeRoom = false;

	public static string GameRoomIP = Define.LOGIN_SERVER_HOST;

	public static int GameRoomPort = Define.LOGIN_SERVER_PORT;

	/// <summary>
	/// A GameLogicSDR is created when the static fields first initialize, so the field holds an
	/// instance before any script assigns it.
	/// </summary>
	public static GameLogic CurrGameLogic = new GameLogicSDR();

	/// <summary>
	/// Three seats per table, matching the 3×3 chairMap used by UserLocationView.
	/// </summary>
	public static int TableChairCount = 3;

	public static int ConnectServer = 0;

	/// <summary>
	/// Parsed from the callback string in AndroidBridge.AndroidCallback.
	/// </summary>
	public static uint TarRoomid;

	public static bool IsReconnect = false;

	public static bool isReLogin = false;

	public static bool isSBG = false;

	public static Dictionary<int, string> TryIP = new Dictionary<int, string>();

	public static Global.EnumMainUIGroupState MainUIGroupState
	{
		get
		{
			return Global._main_ui_group_state;
		}
		set
		{
			Global._main_ui_group_state = value;
		}
	}
}
