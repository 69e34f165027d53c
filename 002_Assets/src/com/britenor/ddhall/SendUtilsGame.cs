/// <summary>
/// 游戏服务器请求（与 SendUtilsPlatform 对应）
/// </summary>
internal static class SendUtilsGame
{
	/// <summary>
	/// 请求分享房间号，回复 SUB_S_SHARE_SERVER_ID
	/// </summary>
	public static void SendGetShareServerID()
	{
		SocketManage.Instance.SendCmd(CmdFrame.MDM_GF_GAME, CmdBaofang.SUB_C_GET_SHARE_SERVERID, true);
	}
}
