/*
 * Routes each received packet by its main command ID. Kernel, frame, gift, prop and game codes go
 * to CmdFrame, the other MDM_GP_ codes go to CmdPlatform, and MDM_GR_ codes go to CmdGame. Only
 * wMainCmdID is examined here, and the payload bytes are handed on as received. The CmdFrame
 * handlers then pick an action by wSubCmdID.
 */
using UnityEngine;

class CmdDispatch
{
    /// <summary>
    /// 命令调度
    /// </summary>
    /// <param name="cmdCommand"></param>
    /// <param name="data"></param>
    public static void Dispatch(CmdCommand cmdCommand, byte[] data)
    {
        // Cases compare against CMD_MAIN enum members cast to int, so those members must equal the
        // codes the server sends.
        switch (cmdCommand.wMainCmdID)
        {
            case (int)CMD_MAIN.MDM_KN_COMMAND:
                CmdFrame.MDM_KN_COMMAND_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_LOGON: //登录
                CmdPlatform.OnMainLogon(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_LOWPRO:	//系统设置
                CmdPlatform.OnMainLowPro(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_INSURE:	//保险柜
                CmdPlatform.OnMainBank(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_SERVER_LIST:	//房间列表
                CmdPlatform.OnMainServerList(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_SYSTEM:	//系统命令
                CmdPlatform.OnMainSystem(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_USER:	//用户命令
                CmdPlatform.OnMainUser(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_CHECKVERSION:
                CmdPlatform.OnCheckUpdate(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_LOGON: //房间登录
                CmdGame.MDM_GR_LOGON_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_USER: //用户命令
                CmdGame.MDM_GR_USER_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_INFO: //配置信息
                CmdGame.MDM_GR_INFO_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_STATUS: //状态信息
                CmdGame.MDM_GR_STATUS_Handler(cmdCommand, data);
                break;
            // Room-management packets are accepted and dropped without any handler.
            case (int)CMD_MAIN.MDM_GR_MANAGE: //房间管理
                break;
            case (int)CMD_MAIN.MDM_GR_SYSTEM: //系统命令
                CmdGame.MDM_GR_SYSTEM_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_SERVER_INFO: //房间信息
                CmdGame.MDM_GR_SERVER_INFO_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_MATCH: //比赛信息
                CmdGame.MDM_GR_MATCH_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GR_MATCH_T://淘汰赛信息
                CmdGame.MDM_GR_MATCH_T_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GF_PRESENT:
                CmdFrame.MDM_GF_PRESENT_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GP_PROP:		//游戏道具
                CmdFrame.MDM_GP_PROP_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GF_FRAME: //框架命令
                CmdFrame.MDM_GF_FRAME_Handler(cmdCommand, data);
                break;
            case (int)CMD_MAIN.MDM_GF_GAME: //游戏命令
                CmdFrame.MDM_GF_GAME_Handler(cmdCommand, data);
                break;
            // Unknown main codes are ignored silently. A new main command needs its own case here,
            // or its packets never reach a handler.
            default:
                break;
        }
    }
}
