/*
 * Holds the game-room command codes and the static handlers that turn received payloads into
 * packet objects and pass them on. Each handler belongs to one main command and switches on
 * cmdCommand.wSubCmdID. Recognized cases parse data into a CMD_ struct and publish it under a
 * string key through MessageEvent.Instance.SendMessage or through an EventDispatcher method, while
 * others only log. Subcommand numbers repeat across main commands (101 is both
 * SUB_GR_LOGON_ACCOUNTS and SUB_GR_USER_SIT_REQ), so a subcommand has meaning only with its main
 * command. Unmatched subcommands fall to default and are dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class CmdGame
{
	#region 登录命令
	//登录命令
	public const int MDM_GR_LOGON   =      201;									//登录信息

	//登录模式
	public const int SUB_GR_LOGON_ACCOUNTS  =   101;									//帐户登录
	public const int SUB_GR_LOGON_USERID    =   102;									//I D 登录

	//登录结果
	public const int SUB_GR_LOGON_SUCCESS  =   110;								//登录成功
	public const int SUB_GR_LOGON_ERROR    =   111;								//登录失败
	public const int SUB_GR_LOGON_FINISH   =   112;								//登录完成

	//心跳回复
	public const int SUB_GR_DETECT_SOCKET  =   200;								//心跳回复

	/// <summary>
	/// Login replies. Error and success payloads pass with their struct Size through
	/// CmdStruct.PolishingStruct before Init, finish and heartbeat carry no parsed payload, and the
	/// account and ID login codes only log or do nothing.
	/// </summary>
	public static void MDM_GR_LOGON_Handler(CmdCommand cmdCommand, byte[] data)
	{
		switch (cmdCommand.wSubCmdID)
		{
			case SUB_GR_LOGON_ACCOUNTS:
				Log.Debug("SUB_GR_LOGON_ACCOUNTS---帐户登录");
				break;

			case SUB_GR_LOGON_ERROR:
				{
					Log.Debug("SUB_GR_LOGON_ERROR---登录失败");
                    data = CmdStruct.PolishingStruct(data, CMD_GR_LogonError.Size);
					CMD_GR_LogonError logonError = new CMD_GR_LogonError();
					logonError.Init(data);
					// Listeners key on the exact string made of the main command name, an
					// underscore and the subcommand name; renaming it silently disconnects them.
					MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_ERROR", logonError);
				}
				break;

			case SUB_GR_LOGON_FINISH:
				{
					Log.Debug("SUB_GR_LOGON_FINISH---登录完成");
					MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_FINISH", null);
				}
				break;

			case SUB_GR_LOGON_SUCCESS:
				{
					Log.Debug ("SUB_GR_LOGON_SUCCESS---登录成功");
                    data = CmdStruct.PolishingStruct(data, CMD_GR_LogonSuccess.Size);
					CMD_GR_LogonSuccess logonSuccess = new CMD_GR_LogonSuccess();
					logonSuccess.Init(data);
					Log.Debug("logonSuccess.dwUserID:" + logonSuccess.dwUserID);
					// After a successful login, the CmdFrame.MDM_KN_COMMAND / SUB_KN_DETECT_SOCKET
					// heartbeat command goes to the server before listeners hear of the success.
					SocketManage.Instance.SendCmd(CmdFrame.MDM_KN_COMMAND, CmdFrame.SUB_KN_DETECT_SOCKET, true);
					// The event fires with null; the parsed user ID is logged but not forwarded.
					MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS", null);
				}
				break;

			case SUB_GR_LOGON_USERID:
				break;

			case SUB_GR_DETECT_SOCKET:
				Debug.Log("主动心跳回复");
				// The server's heartbeat reply is relayed as an event with no payload.
				MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_DETECT_SOCKET", null);
				break;

			default:
				break;
		}
	}
	#endregion

	#region 服务器配置
	//信息命令
	public const int MDM_GR_INFO    =    203;						//配置信息

	//信息子命令
	public const int SUB_GR_SERVER_INFO  =   130;					//房间配置
	public const int SUB_GR_ORDER_INFO   =   131;					//等级配置
	public const int SUB_GR_MEMBER_INFO  =   132;					//会员配置
	public const int SUB_GR_COLUMN_INFO  =   133;					//列表配置
	public const int SUB_GR_CONFIG_FINISH  =  134;					//配置完成

	/// <summary>
	/// Room configuration subcommands are only logged; nothing here parses their payloads.
	/// </summary>
	public static void MDM_GR_INFO_Handler(CmdCommand cmdCommand, byte[] data)
	{
		switch (cmdCommand.wSubCmdID)
		{
			case SUB_GR_SERVER_INFO:
				Log.Debug("SUB_GR_SERVER_INFO---房间配置");
				break;

			case SUB_GR_ORDER_INFO:
				Log.Debug("SUB_GR_ORDER_INFO---等级配置");
				break;

			case SUB_GR_MEMBER_INFO:
				Log.Debug("SUB_GR_MEMBER_INFO---会员配置");
				break;

			case SUB_GR_COLUMN_INFO:
				Log.Debug("SUB_GR_COLUMN_INFO---列表配置");
				break;

			case SUB_GR_CONFIG_FINISH:
				Log.Debug("SUB_GR_COLUMN_INFO---配置完成");
				break;

			default:
				break;
		}
	}
	#endregion

	#region 用户命令
	//用户命令
	public const int MDM_GR_USER    =    202;								//用户信息

	//用户动作
	public const int SUB_GR_USER_SIT_REQ       =   101;					//用户坐下
	public const int SUB_GR_USER_LOOKON_REQ    =   102;					//用户旁观
	public const int SUB_GR_USER_STANDUP_REQ   =   103;					//用户起立
	public const int SUB_GR_USER_LEFT_GAME_REQ =   104;					//用户离开

	//用户状态
	public const int SUB_GR_USER_COME       =    110;						//用户进入
	public const int SUB_GR_USER_STATUS     =    111;						//用户状态
	public const int SUB_GR_USER_SCORE      =    112;						//用户分数
	public const int SUB_GR_SIT_FAILED      =    113;						//坐下失败
	public const int SUB_GR_USER_RIGHT      =    114;						//用户权限
	public const int SUB_GR_MEMBER_ORDER       =   115;					//会员等级

	//聊天信息
	public const int SUB_GR_USER_CHAT       =    120;						//聊天信息
	public const int SUB_GR_USER_WISPER     =    121;						//私聊信息
	public const int SUB_GR_USER_RULE       =    122;						//会话更新

	//邀请信息
	public const int SUB_GR_USER_INVITE     =    130;						//用户邀请
	public const int SUB_GR_USER_INVITE_REQ    =   131;					//邀请信息

	//操作信息
	public const int SUB_GR_ACTIVE_OPTION      =   132;					//动作信息
	public const int SUB_GR_BANK_PRESENT_QUERY =   133;					//银行赠送查询信息
	public const int SUB_GR_CLIENT_CHECK       =   134;				    //客户端校验消息

	/// <summary>
	/// User-command replies. User arrival builds a GamePlayer from a fixed header plus typed
	/// extension fields, status and chat are parsed into structs, score and sit failure forward the
	/// raw bytes, and rights and member order are only logged.
	/// </summary>
	public static void MDM_GR_USER_Handler(CmdCommand cmdCommand, byte[] data)
	{
		switch (cmdCommand.wSubCmdID)
		{
			case SUB_GR_USER_COME:
			{
				Log.Debug("SUB_GR_USER_COME---用户进入");
                tagUserInfoHead userinfohead = new tagUserInfoHead();
                // The header is parsed from the full payload; the extension fields start after
                // tagUserInfoHead.Size bytes.
                userinfohead.Init(data);
                GamePlayer player = new GamePlayer();
                player.wFaceID = userinfohead.wFaceID;
                player.dwUserID = userinfohead.dwUserID;
                player.dwUserRight = userinfohead.dwUserRight;
                player.lLoveliness = userinfohead.lLoveliness;
                player.dwUserIP = userinfohead.dwUserIP;
                player.cbGender = userinfohead.cbGender;
                player.cbMemberOrder = userinfohead.cbMemberOrder;
                player.wTableID = userinfohead.wTableID;
                player.wChairID = userinfohead.wChairID;
                player.cbUserStatus = userinfohead.cbUserStatus;
                player.lScore = userinfohead.UserScoreInfo.lScore;
                player.lWinCount = userinfohead.UserScoreInfo.lWinCount;
                player.lLostCount = userinfohead.UserScoreInfo.lLostCount;
                player.lDrawCount = userinfohead.UserScoreInfo.lDrawCount;
                player.lFleeCount = userinfohead.UserScoreInfo.lFleeCount;
                player.dwPropResidualTime = userinfohead.dwPropResidualTime;
                player.cUserClassLevel = userinfohead.cUserClassLevel;

                // Math.Min keeps RemoveRange in bounds when the payload is shorter than the
                // header, which leaves an empty buffer and skips the loop.
                List<byte> buffer = new List<byte>(data);
                buffer.RemoveRange(0, Math.Min(tagUserInfoHead.Size, buffer.Count));

                // Each extension is a tagDataDescribe header (size and type) followed by wDataSize
                // bytes; the loop runs while a whole header remains.
                while (buffer.Count >= tagDataDescribe.Size) {
                    tagDataDescribe desc = new tagDataDescribe();
                    desc.Init(buffer.ToArray());
                    // A declared size larger than the bytes left stops parsing. For example, with
                    // D = tagDataDescribe.Size and D+5 bytes left, a wDataSize of 8 exceeds 5, so
                    // the loop breaks and the fields parsed so far are kept.
                    if (desc.wDataSize > buffer.Count - tagDataDescribe.Size) {
                        break;
                    }
                    byte[] fieldData = new byte[desc.wDataSize];
                    Memory.CopyMemory(buffer.ToArray(), tagDataDescribe.Size, fieldData, 0, desc.wDataSize);
                    switch (desc.wDataDescribe) {
                        // The account name is kept as raw bytes and the face info is decoded with
                        // the platform encoding; password, group and companion entries are
                        // consumed but ignored.
                        case (int)DTP_USER.DTP_USER_ACCOUNTS:
                        player.szName = fieldData;
                            break;
                    case (int)DTP_USER.DTP_USER_PASSWORD:
                        break;
                    case CmdPlatform.DTP_USER_GROUP_NAME:
                            break;
                    case CmdPlatform.DTP_USER_COMPANION:
                            break;
                    case (int)DTP_USER.DTP_USER_FACE_INFO:
                        player.szFaceUrl = Utility.GetPlatfromEncodingString(fieldData);
                        Debug.Log("游戏中微信头像url：" + player.szFaceUrl);
                        break;
                    default:
                        break;
                    }

                    // Removing header plus payload moves the next extension to offset 0; without
                    // this the loop would reparse the same field forever.
                    buffer.RemoveRange(0, tagDataDescribe.Size + desc.wDataSize);
                }
				// The player is broadcast even when no extension was parsed, with szName and
				// szFaceUrl not assigned here.
				MessageEvent.Instance.SendMessage("MDM_GR_USER_SUB_GR_USER_COME", player);
			}
			break;

			case SUB_GR_USER_STATUS:
			{
				Log.Debug("SUB_GR_USER_STATUS---用户状态");
                CMD_GR_UserStatus userStatus = new CMD_GR_UserStatus();
                userStatus.Init(data);
				MessageEvent.Instance.SendMessage ("MDM_GR_USER_SUB_GR_USER_STATUS", userStatus);
			}
			break;

			case SUB_GR_USER_SCORE:
				Log.Debug("SUB_GR_USER_SCORE---用户分数----------");
				// Listeners receive the unparsed payload.
				MessageEvent.Instance.SendMessage("MDM_GR_USER_SUB_GR_USER_SCORE", data);
				break;

			case SUB_GR_SIT_FAILED:
				Log.Debug("SUB_GR_SIT_FAILED-------坐下失败----------Length:"+data.Length);
				// Also forwarded unparsed, after its length is logged.
				MessageEvent.Instance.SendMessage("MDM_GR_USER_SUB_GR_SIT_FAILED", data);
				break;

			case SUB_GR_USER_RIGHT:
				Log.Debug("SUB_GR_USER_RIGHT-------用户权限----------");
				break;
			case SUB_GR_MEMBER_ORDER:
				Log.Debug("SUB_GR_MEMBER_ORDER-------会员等级----------");
				break;
			case SUB_GR_USER_CHAT:
				{
					CMD_GR_UserChat chat = new CMD_GR_UserChat();
					// Chat is parsed with no PolishingStruct step, then delivered through
					// EventDispatcher.EventUserChat instead of a string-keyed message.
					chat.Init(data);
					Debug.Log("聊天室,用户聊天：" + Utility.GetPlatfromEncodingString(chat.szChatMessage));
					EventDispatcher.EventUserChat(chat);
				}
				break;

			default:
				break;
		}
	}
	#endregion

	#region 管理命令
	//管理命令
	public const int MDM_GR_MANAGER        =   205;						//管理命令

	public const int SUB_GR_SEND_WARNING   =   151;						//发送警告
	public const int SUB_GR_SEND_MESSAGE   =   152;						//发送消息
	public const int SUB_GR_LOOK_USER_IP   =   153;						//查看地址
	public const int SUB_GR_KILL_USER      =   154;						//踢出用户
	public const int SUB_GR_LIMIT_ACCOUNS  =   155;						//禁用帐户
	public const int SUB_GR_SET_USER_RIGHT =   156;						//权限设置
	public const int SUB_GR_OPTION_SERVER  =   157;						//房间设置

	//设置标志
	public const int OSF_ROOM_CHAT         =   1;						//大厅聊天
	/// <summary>
	/// The OSF values, from OSF_ROOM_CHAT onward, are ordinal ids 1–6, not bit flags like the SMT
	/// values below.
	/// </summary>
	public const int OSF_GAME_CHAT         =   2;						//游戏聊天
	public const int OSF_ROOM_WISPER       =   3;						//大厅私聊
	public const int OSF_ENTER_GAME        =   4;						//进入游戏
	public const int OSF_ENTER_ROOM        =   5;						//进入房间
	public const int OSF_SHALL_CLOSE       =   6;						//即将关闭
	#endregion

	#region 系统消息
	//系统命令
	public const int MDM_GR_SYSTEM    =        206;					//系统命令

	//系统命令
	public const int SUB_GR_MESSAGE      =      160;					//系统消息
	/// <summary>
	/// SMT values are single-bit masks combined in wMessageType, so one message can carry several;
	/// each is tested with &amp; below.
	/// </summary>
	public const int SMT_INFO 			 =        (1 << 0);				//信息消息
	public const int SMT_EJECT			 =        (1 << 1);				//弹出消息
	public const int SMT_GLOBAL			 =        (1 << 2);				//全局消息
	public const int SMT_CLOSE_GAME_CLIENT = (1 << 3);				//关闭游戏
	public const int SMT_CLOSE_ROOM 	 =        (1 << 12);		//关闭房间
	/// <summary>
	/// Bit 14 (16384) still fits in the 16-bit wMessageType.
	/// </summary>
	public const int SMT_INTERMIT_LINE 			= (1 << 14);		//中断连接
	public const int SMT_MATCH_INFO      =        (1 << 4);				//信息消息

	/// <summary>
	/// System messages. The payload is parsed as CMD_GR_Message, then each flag bit triggers its
	/// own action in a fixed order: close the connection and load the loading scene, show the text,
	/// quit.
	/// </summary>
	public static void MDM_GR_SYSTEM_Handler(CmdCommand cmd, byte[] data)
	{
		Debug.Log("系统消息");
		switch (cmd.wSubCmdID)
		{
			case SUB_GR_MESSAGE:
				{
					data = CmdStruct.PolishingStruct(data, CMD_GR_Message.Size);
					CMD_GR_Message gMessage = new CMD_GR_Message();
					gMessage.Init(data);
					string szMsg = Utility.GetPlatfromEncodingString(gMessage.szContent);

                    // Either the connection-interrupt bit or the room-close bit leads to one
                    // shutdown: close the socket, set Global.loadSceneName to Main and load the
                    // Loading scene.
                    bool isclose = false;
                    if ((gMessage.wMessageType & SMT_INTERMIT_LINE) != 0) {
                        isclose = true;
                    }

                    if ((gMessage.wMessageType & SMT_CLOSE_ROOM) != 0) {
                        isclose = true;
                    }

                    // Nothing returns after this, so the display and quit checks below still run
                    // for the same message. For example, type 0x1001 (room close plus info) closes
                    // the socket and loads Loading, then still sets Global.MatchMsg and shows the
                    // text.
                    if (isclose) {
                        SocketManage.Instance.CloseSoket();
                        Global.loadSceneName = "Main";
                        Application.LoadLevel("Loading");
                    }

					// Either the info bit or the eject bit shows the text: it is stored in
					// Global.MatchMsg, dispatched as an event and shown as a system message.
					if ((gMessage.wMessageType & SMT_INFO) != 0 || (gMessage.wMessageType & SMT_EJECT) != 0)
					{
						Global.MatchMsg = Utility.GetPlatfromEncodingString(gMessage.szContent);
						Debug.Log("游戏消息 G" + gMessage.wMessageType + ":" + Utility.GetPlatfromEncodingString(gMessage.szContent));
						EventDispatcher.EventSystemMessage(gMessage);

                        UIManage.Instance.ShowSysMsg(szMsg);

						// Eject messages also open an alert with the same text, but only when
						// RoomManager.Instance.serverType is 4.
						if ((gMessage.wMessageType & SMT_EJECT) != 0 && RoomManager.Instance.serverType == 4)
						{
                            UIManage.Instance.ShowAlert(string.Empty, Utility.GetPlatfromEncodingString(gMessage.szContent), true, "确定", null);
						}
					}

					// Checked last, so any text shown above is issued before Application.Quit.
					if ((gMessage.wMessageType & SMT_CLOSE_GAME_CLIENT) != 0)
					{
						Application.Quit();
					}
				}
				break;
		}
	}
	#endregion

	#region 房间类
	public const int SUB_GR_ONLINE_COUNT_INFO = 170;					//在线信息
	//服务器信息
	public const int MDM_GR_SERVER_INFO    =    207;						//服务器信息
	/// <summary>
	/// Online-count info is matched but produces no action.
	/// </summary>
	public static void MDM_GR_SERVER_INFO_Handler(CmdCommand cmdCommand, byte[] data)
	{
		switch (cmdCommand.wSubCmdID)
		{
			case SUB_GR_ONLINE_COUNT_INFO:						//在线信息
				break;
		}
	}

	//低保信息
	public const int MDM_GP_LOWPRO      =   120;								//低保信息

	//低保参数
	public const int SUB_GP_LOWPRO_GET        =     1;							//请求低保
	public const int SUB_GP_LOWPRO_RETURN     =     2;							//低保回复
	#endregion

	#region 比赛

	//游戏房间命令码
	public const int MDM_GR_MATCH             =   208;							//比赛信息
	/// <summary>
	/// Subcommands 101–110 belong to MDM_GR_MATCH (208), while 400–408 below belong to
	/// MDM_GR_MATCH_T (209).
	/// </summary>
	public const int SUB_GR_MATCH_REQUEST     =   101;							//比赛请求
	public const int SUB_GR_MATCH_RESULT      =   102;							//比赛结果
	public const int SUB_GR_START_MATCH       =   103;							//游戏开始比赛.
	public const int SUB_GR_MATCH_REGISTER    =   110;							//报名请求.
	//比赛命令码
	public const int MDM_GR_MATCH_T             =     209;						//比赛信息
	public const int SUB_GR_MATCH_FEE           =     400;						//比赛费用
	public const int SUB_GR_MATCH_NUM           =     401;						//等待人数
	public const int SUB_GR_LEAVE_MATCH         =     402;						//退出比赛
	public const int SUB_GR_MATCH_INFO          =     403;						//比赛信息
	public const int SUB_GR_MATCH_WAIT_TIP      =     404;						//等待提示
	public const int SUB_GR_MATCH_RESULT2       =     405;						//比赛结果
	public const int SUB_GR_MATCH_STATUS        =     406;						//比赛状态
	public const int SUB_GR_MATCH_USER_COUNT    =     407;						//比赛人数
	public const int SUB_GR_MATCH_DESC          =     408;						//比赛描述
	public const int MAX_MATCH_DESC             =     4;							//最大描述

	//MaChine 状态.
	public const int       MS_NULL                     =        0;				//未知
	/// <summary>
	/// MS_ values from MS_NULL (0) through MS_TRUSTEE (4) are ordinal states, not flags.
	/// </summary>
	public const int       MS_SIGNUP                   =        1;				//报名
	public const int       MS_MATCHING                 =        2;				//比赛中
	public const int       MS_OUT                      =        3;				//已淘汰
	public const int       MS_TRUSTEE                  =        4;				//托管
	/// <summary>
	/// Runs two switches on the same subcommand. Their case sets (101, 102, 406 and 400–405, 407,
	/// 408) don't overlap, so at most one line is logged, and no payload is parsed.
	/// </summary>
	public static void MDM_GR_MATCH_Handler(CmdCommand cmd, byte[] data)
	{
		//游戏房间命令码
		switch (cmd.wSubCmdID)
		{

			case SUB_GR_MATCH_REQUEST:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 要求报名比赛");
				break;
			case SUB_GR_MATCH_RESULT:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 报名结果");
				break;
			case SUB_GR_MATCH_STATUS:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_STATUS- 比赛消息1 - 比赛状态");
				break;
		}
		//比赛命令码
		switch (cmd.wSubCmdID)
		{
			case SUB_GR_MATCH_FEE:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息1 - 报名费用");
				break;
			case SUB_GR_MATCH_NUM:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_NUM- 比赛消息1 - 等待人数");
				break;
			case SUB_GR_LEAVE_MATCH:
				Debug.Log("On_MATCH_T_SUB_GR_LEAVE_MATCH- 比赛消息1 - 退出比赛");
				break;
			case SUB_GR_MATCH_INFO:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_INFO- 比赛消息1 - 比赛信息");
				break;
			case SUB_GR_MATCH_WAIT_TIP:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_WAIT_TIP- 比赛消息1- 等待提示");
				break;
			case SUB_GR_MATCH_RESULT2:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_RESULT2- 比赛消息1 - 比赛结果");
				break;
			case SUB_GR_MATCH_USER_COUNT:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_USER_COUNT- 比赛消息1 - 参赛人数");
				break;
			case SUB_GR_MATCH_DESC:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_DESC- 比赛消息1 - 比赛描述");
				break;
		}
	}

	/// <summary>
	/// Handles main command 209 by logging each match subcommand; no payload is parsed.
	/// </summary>
	public static void MDM_GR_MATCH_T_Handler(CmdCommand cmd, byte[] data)//比赛消息2
	{
		switch (cmd.wSubCmdID)
		{
			case SUB_GR_MATCH_FEE:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_FEE - 比赛消息2 - 报名费用");
				break;
			case SUB_GR_MATCH_NUM:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_NUM- 比赛消息2 - 等待人数");
				break;
			case SUB_GR_LEAVE_MATCH:
				Debug.Log("On_MATCH_T_SUB_GR_LEAVE_MATCH- 比赛消息2 - 退出比赛");
				break;
			case SUB_GR_MATCH_INFO:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_INFO- 比赛消息2 - 比赛信息");
				break;
			case SUB_GR_MATCH_WAIT_TIP:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_WAIT_TIP- 比赛消息2 - 等待提示");
				break;
			case SUB_GR_MATCH_RESULT2:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_RESULT2- 比赛消息2 - 比赛结果");
				break;
			case SUB_GR_MATCH_STATUS:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_STATUS- 比赛消息2 - 比赛状态");
				break;
			case SUB_GR_MATCH_USER_COUNT:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_USER_COUNT- 比赛消息2 - 参赛人数");
				break;
			case SUB_GR_MATCH_DESC:
				Debug.Log("On_MATCH_T_SUB_GR_MATCH_DESC- 比赛消息2 - 比赛描述");
				break;
		}
	}

	#endregion

	#region 状态

	//状态命令
	public const int MDM_GR_STATUS    =  204;											//状态信息

	//桌子状态
	public const int SUB_GR_TABLE_INFO    =   140;									//桌子信息
	public const int SUB_GR_TABLE_STATUS  =   141;									//桌子状态
	public const int SUB_GR_TABLE_NOTE     = 142;										//桌子留言

	/// <summary>
	/// Table replies. The full table list passes with its Size through PolishingStruct and is
	/// broadcast, a single table change goes to EventDispatcher.EventTableStatus, and table notes
	/// are only logged.
	/// </summary>
	public static void MDM_GR_STATUS_Handler(CmdCommand cmdCommand, byte[] data)
	{
		switch (cmdCommand.wSubCmdID)
		{
			case SUB_GR_TABLE_INFO:
				{
					// CMD_GR_TableInfo.Size covers every L_TABLE_STATUS slot, so the whole fixed
					// array is parsed no matter how many tables wTableCount reports.
					data = CmdStruct.PolishingStruct(data, CMD_GR_TableInfo.Size);
					CMD_GR_TableInfo tableInfo = new CMD_GR_TableInfo();
					tableInfo.Init(data);
					MessageEvent.Instance.SendMessage("MDM_GR_STATUS_SUB_GR_TABLE_INFO", tableInfo);
					Log.Debug("SUB_GR_TABLE_INFO---桌子信息");
				}
				break;

			case SUB_GR_TABLE_STATUS:
				{
					Log.Debug("SUB_GR_TABLE_STATUS---桌子状态");
					CMD_GR_TableStatus tableStatus = new CMD_GR_TableStatus();
					// Table status is parsed straight from data with no PolishingStruct step.
					tableStatus.Init(data);
					EventDispatcher.EventTableStatus(tableStatus);

				}
				break;

			case SUB_GR_TABLE_NOTE:
				Log.Debug("SUB_GR_TABLE_NOTE");
				break;

			default:
				break;
		}
	}
	#endregion
}
