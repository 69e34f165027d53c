/*
 * Defines the frame-level command codes and the handlers that CmdDispatch calls for kernel, frame,
 * gift, prop and game main commands. Each handler switches on wSubCmdID and does one of three
 * things. It answers directly (the socket detect echo), or parses the payload into a StructBase
 * packet and raises an EventDispatcher event. Otherwise it forwards the raw bytes through
 * MessageEvent under a string key that listeners must use verbatim. CMD_GF_Info is a 67-byte
 * game-info packet read and written in the same field order.
 */
using UnityEngine;


public class CMD_GF_Info : StructBase
{
    public byte bAllowLookon;

    public string szComputerID; 						//机器序列
	public string szPass; 								//密码

    /// <summary>
    /// 1 byte for bAllowLookon plus two 33-byte string slots: 1+33+33 = 67.
    /// </summary>
    public static int Size { get { return 67; } }

    public override void Init(byte[] data)
    {
        base.Init(data);

        bAllowLookon = ReadByte();
        // Both strings sit in fixed 33-byte slots, so field offsets stay the same whatever text
        // they hold.
        szComputerID = ReadString(33);
        szPass = ReadString(33);
    }

    public override byte[] ToArray()
    {
        WriteByte(bAllowLookon);
        WriteString(szComputerID, 33);
        WriteString(szPass, 33);
        return base.ToArray();
    }
}

// 框架命令码
class CmdFrame
{
    public const int MDM_GF_GAME = 400;			//游戏命令主码
    public const int MDM_GF_FRAME = 401;			//框架命令主码
    public const int MDM_GF_PRESENT = 402;			//礼物命令主码
    public const int MDM_GF_BANK = 403;			//银行命令主码
    public const int MDM_GP_PROP = 130;			//游戏道具
		
    /// <summary>
    /// Sub-codes repeat across main commands: SUB_GP_PROP_LIST, SUB_GF_INFO and SUB_GF_FLOWER are
    /// all 1. A sub-code has meaning only together with its main code.
    /// </summary>
    public const int SUB_GP_PROP_LIST = 1;			//道具类表
    public const int SUB_GP_BUY_PROP = 2;			//购买道具
    public const int SUB_GP_USER_PROP_BOX = 3;		//携带道具
    public const int SUB_GF_INFO = 1;			//游戏信息
    public const int SUB_GF_USER_READY = 2;			//用户同意
    public const int SUB_GF_LOOKON_CONTROL = 3; //旁观控制
    public const int SUB_GF_KICK_TABLE_USER = 4; //踢出用户
    public const int SUB_GF_OPTION = 100;			//游戏配置
    public const int SUB_GF_SCENE = 101; //场景信息
    public const int SUB_GF_USER_CHAT = 200;			//用户聊天
    public const int SUB_GF_MESSAGE = 300; //系统消息
    public const int SUB_GF_MATCH_ARRANGE = 400; //比赛安排
    //银行命令码
    public const int SUB_GF_BANK_STORAGE = 450;  //存储 
    public const int SUB_GF_BANK_GET = 451;  //取款
    public const int SUB_GF_BANK_PRESENT_QUERY = 452;  //赠送金币 查询信息
    public const int SUB_GF_BANK_PRESENT = 453;   //赠送金币

		//礼物命令
    public const int SUB_GF_FLOWER_ATTRIBUTE = 501; //礼物属性
    public const int SUB_GF_FLOWER = 1; //赠送礼物
    public const int SUB_GF_EXCHANGE_CHARM = 502; //魅力兑换
		
		//道具命令
    public const int SUB_GF_PROPERTY = 550; //使用道具
    public const int SUB_GF_PROPERTY_RESULT = 551; //道具结果
    public const int SUB_GF_RESIDUAL_PROPERTY = 552; //剩余道具
    public const int SUB_GF_PROP_ATTRIBUTE = 553; //道具属性
    public const int SUB_GF_PROP_BUGLE = 2; //喇叭道具
    public const int BUGLE_MAX_CHAR = 120; //最大长度
    public const int SUB_GF_BUY_PROP = 3; //购买道具
    public const int SUB_GF_BUY_PROP_RESULT = 4; //购买结果
		
    //游戏状态
    public const int GS_FREE = 0; //空闲状态
    public const int GS_PLAYING = 100; //游戏状态

		//消息类型
    public const int SMT_INFO = 0x0001; //信息消息
    public const int SMT_EJECT = 0x0002; //弹出消息
    public const int SMT_GLOBAL = 0x0004; //全局消息
    public const int SMT_CLOSE_GAME = 0x1000; //关闭游戏
    public const int SMT_MATCH_INFO = 0x0010; //比赛信息

    /// <summary>
    /// Main code 0 marks kernel-level traffic, which CmdDispatch sends to MDM_KN_COMMAND_Handler.
    /// </summary>
    public const int MDM_KN_COMMAND = 0;			//内核命令

    public const int SUB_KN_DETECT_SOCKET = 1;			//检测命令

    public const int SUB_KN_SHUT_DOWN_SOCKET = 2;		//中断网络
    public const int SUB_KN_SEND_SERVER_TOKEN = 3;		//发送令牌

    /// <summary>
    /// 内核命令执行
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="data"></param>
    public static void MDM_KN_COMMAND_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case CmdFrame.SUB_KN_DETECT_SOCKET:	//检测命令
                EventDispatcher.EventNetKNDetectSocket();
                // After raising the local event, the handler sends the same main and sub code
                // straight back to the server.
                SocketManage.Instance.SendCmd(MDM_KN_COMMAND, SUB_KN_DETECT_SOCKET, true);
                break;
            case CmdFrame.SUB_KN_SHUT_DOWN_SOCKET:	//中断网络
                Log.Debug("*************中断网络************");
                break;
            case CmdFrame.SUB_KN_SEND_SERVER_TOKEN:	//发送令牌
                Log.Debug("*************发送令牌************");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 框架命令执行
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="data"></param>
    public static void MDM_GF_FRAME_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GF_OPTION:
                Log.Debug("SUB_GF_OPTION---游戏配置");
                // The option and scene payloads are forwarded unparsed, so listeners on these keys
                // decode the bytes themselves.
                MessageEvent.Instance.SendMessage("MDM_GF_FRAME_SUB_GF_OPTION", data);
                break;
            case SUB_GF_SCENE:	//场景消息
                Log.Debug("SUB_GF_SCENE---场景信息");
                MessageEvent.Instance.SendMessage("MDM_GF_FRAME_SUB_GF_SCENE", data);
                break;
            case SUB_GF_MESSAGE:	//系统消息
                Log.Debug("SUB_GF_MESSAGE---系统消息");
                On_SUB_GF_MESSAGE(data);
                break;
            case SUB_GF_LOOKON_CONTROL:	//旁观控制
                Log.Debug("SUB_GF_LOOKON_CONTROL---旁观控制");
                break;
            case SUB_GF_USER_CHAT:	//用户聊天
                // Unlike the other frame cases, chat is parsed here, and listeners receive the
                // CMD_GR_UserChat object instead of raw bytes.
                CMD_GR_UserChat userChatPacket = new CMD_GR_UserChat();
                userChatPacket.Init(data);
                Debug.Log("游戏中,用户聊天：" + Utility.GetPlatfromEncodingString(userChatPacket.szChatMessage));
                MessageEvent.Instance.SendMessage("Get_User_Chat_Message", userChatPacket);
                break;
            case SUB_GF_MATCH_ARRANGE:	//比赛安排
                Log.Debug("SUB_GF_MATCH_ARRANGE---比赛安排");
                break;
            case SUB_GF_USER_READY:	//用户同意
                Log.Debug("SUB_GF_USER_READY---用户同意");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 礼物命令执行
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="data"></param>
    public static void MDM_GF_PRESENT_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GF_FLOWER:
                // Gift and bugle notices are parsed into their packet classes and passed on
                // through EventDispatcher, not MessageEvent.
                CMD_GF_GiftNotify flower = new CMD_GF_GiftNotify();
                flower.Init(data);
                EventDispatcher.EventGiftNotify(flower);
                break;
            case SUB_GF_PROP_BUGLE:
                CMD_GF_BugleProperty bugle = new CMD_GF_BugleProperty();
                bugle.Init(data);
                EventDispatcher.EventBugleProperty(bugle);
                break;
            case SUB_GF_BUY_PROP_RESULT:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 道具命令执行
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="data"></param>
    public static void MDM_GP_PROP_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            case SUB_GP_PROP_LIST:	//道具列表
                CMD_PROP_LIST propList = new CMD_PROP_LIST();
                propList.Init(data);
                break;
            case SUB_GP_USER_PROP_BOX:	//携带道具
                CMD_USER_PROP_BOX userPropBox = new CMD_USER_PROP_BOX();
                // The carried-prop box is parsed and then handed to EventDispatcher.UserPropBox.
                userPropBox.Init(data);
                EventDispatcher.UserPropBox(userPropBox);
                break;
            case SUB_GP_BUY_PROP:	//购买道具
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 游戏命令执行
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="data"></param>
    public static void MDM_GF_GAME_Handler(CmdCommand cmd, byte[] data)
    {
        switch (cmd.wSubCmdID)
        {
            // Game sub-codes come from the CMD_ZAJINHUA enum cast to int. Each one is forwarded as
            // raw bytes under a key of the form "MDM_GF_GAME_" plus the code's name.
            case (int)CMD_ZAJINHUA.SUB_S_GAME_STARTCANG:
                Log.Debug("SUB_S_GAME_STARTCANG---藏牌开始");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_GAME_STARTCANG", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_GAME_STARTPLAY:
                Log.Debug("SUB_S_GAME_STARTPLAY---游戏开始");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_GAME_STARTPLAY", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_OUT_CARD:
                Log.Debug("SUB_S_OUT_CARD---用户出牌");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_OUT_CARD", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_SEND_CANGCARD:
                Log.Debug("SUB_S_SEND_CANGCARD---首轮藏牌发牌消息");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_SEND_CANGCARD", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_SEND_CARD:
                Log.Debug("SUB_S_SEND_CARD---发牌消息");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_SEND_CARD", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_OPERATE_NOTIFY:
                Log.Debug("SUB_S_OPERATE_NOTIFY---操作提示");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_OPERATE_NOTIFY", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_CANG_RESULT:
                Log.Debug("SUB_S_CANG_RESULT---藏牌结果");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_CANG_RESULT", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_OPERATE_RESULT:
                Log.Debug("SUB_S_OPERATE_RESULT---操作结果");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_OPERATE_RESULT", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_USER_CARD:
                Log.Debug("SUB_S_USER_CARD---用户手牌");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_USER_CARD", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_CANG_INFO:
                Log.Debug("SUB_S_CANG_INFO---藏牌信息");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_CANG_INFO", data);
                break;
            case (int)CMD_ZAJINHUA.SUB_S_GAME_END:
                Log.Debug("SUB_S_GAME_END---游戏结束");
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_GAME_END", data);
                break;

            // 包房局数
            case CmdBaofang.SUB_S_ALL_GAME_ROUNDS_END:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_ALL_GAME_ROUNDS_END", data);
                break;
            case CmdBaofang.SUB_S_ROUND_DATA:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_ROUND_DATA", data);
                break;
            case CmdBaofang.SUB_S_SHARE_SERVER_ID:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_SHARE_SERVER_ID", data);
                break;
            
            // 解散游戏
            case CmdBaofang.SUB_S_APPLY_DISMISSION:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_APPLY_DISMISSION", data);
                break;
            case CmdBaofang.SUB_S_APPLY_DISMISSION_REPLY:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_APPLY_DISMISSION_REPLY", data);
                break;
            case CmdBaofang.SUB_S_APPLY_DISMISSION_RESULT:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_APPLY_DISMISSION_RESULT", data);
                break;
            case CmdBaofang.SUB_S_SEND_USER_IPS:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_SEND_USER_IPS", data);
                break;
            case CmdBaofang.SUB_S_SEND_USER_SCORE:
                MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_SEND_USER_SCORE", data);
                break;
            case CmdBaofang.SUB_S_PLAYER_POSITION:
                // Position replies break the key pattern. Listeners must subscribe to
                // "Game_Event_Get_User_Position", not an MDM_GF_GAME_ key.
                MessageEvent.Instance.SendMessage("Game_Event_Get_User_Position", data);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// 游戏配置
    /// </summary>
    /// <param name="data"></param>
    static void On_CMD_GF_Option(byte[] data)
    {
        // Pads a short payload up to CMD_GF_Option.Size so Init always has at least that many
        // bytes to read.
        data = CmdStruct.PolishingStruct(data, CMD_GF_Option.Size);
        CMD_GF_Option option = new CMD_GF_Option();
        option.Init(data);
    }

    /// <summary>
    /// 场景信息
    /// </summary>
    /// <param name="data"></param>
    static void On_SUB_GF_SCENE(byte[] data)
    {
        // Hands the scene bytes to EventDispatcher unparsed.
        EventDispatcher.EventScene(data);
    }

    /// <summary>
    /// 系统消息
    /// </summary>
    /// <param name="data"></param>
    static void On_SUB_GF_MESSAGE(byte[] data)
    {
        UnityEngine.Debug.Log("系统消息");
        // Padding to CMD_GF_Message.Size lets a trimmed message still parse, with the missing tail
        // read as the padding bytes.
        data = CmdStruct.PolishingStruct(data, CMD_GF_Message.Size);
        CMD_GF_Message packet = new CMD_GF_Message();
        packet.Init(data);
        // The content bytes are turned into text through Utility.GetPlatfromEncodingString before
        // any test or display.
        string msgStr = Utility.GetPlatfromEncodingString(packet.szContent);
        // A type of exactly 0x0011 stores the text in Global.MatchMsg, except for the fixed
        // knockout-start greeting, which is not stored. Other bit combinations do not match.
        if (packet.wMessageType == (SMT_MATCH_INFO | SMT_INFO) && msgStr != "淘汰赛开始，祝您晋级成功!")
		{
			Global.MatchMsg = msgStr;
		}
        // Any type other than plain SMT_INFO (0x0001) pops up a system message, including 0x0011.
        // A plain info message is only logged.
        if (packet.wMessageType != SMT_INFO)
        {
            UIManage.Instance.ShowSysMsg(msgStr);
        }

        Debug.Log("房间消息 F" + packet.wMessageType + ":" + Utility.GetPlatfromEncodingString(packet.szContent));
    }
}
