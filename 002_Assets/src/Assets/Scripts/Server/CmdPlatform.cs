/*
 * Decodes replies from the platform server and routes them to the client. Each static On… handler
 * gets one command header and its payload for one main command group. It switches on wSubCmdID and
 * fills a fixed-layout struct through its Init method. The result is then written into the
 * DataManager/UserData singletons or forwarded through EventDispatcher or string-keyed
 * MessageEvent messages. The list handlers clear and rebuild their collections on each packet, and
 * logon fields overwrite whatever UserData held before. Sub command numbers repeat across groups,
 * so a payload's meaning depends on which handler receives it.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0168 // 变量声明未使用
#pragma warning disable 0219
#pragma warning disable 0414
/// <summary>
/// Holds only constants and static handlers, and the public constructor makes an instance with no
/// state, so nothing is kept between calls except what is written into the shared singletons.
/// </summary>
class CmdPlatform
{
    public const int VER_PLAZA_LOW = 11;
    public const int VER_PLAZA_HIGH = 6;
    /// <summary>
    /// The frame version equals VER_PLAZA_HIGH shifted left 16 bits plus VER_PLAZA_LOW: 6 * 65536 +
    /// 11 = 393227, so changing either part means recomputing this value.
    /// </summary>
    public const int VER_PLAZA_FRAME = 393227;

    public const int ERC_GP_LOGON_SUCCESS = 0;
    public const int ERC_GP_ACCOUNTS_NOT_EXIST = 1;
    public const int ERC_GP_LONG_NULLITY = 2;
    public const int ERC_GP_PASSWORD_ERCOR = 3;
    /*大厅命令码*/
    public const int MDM_GP_BANK = 110;
    public const int SUB_GP_USER_SCORE_REQ = 140; //获取财富
    public const int SUB_GP_USER_SCORE_RETURN = 141; //财富返回
    public const int SUB_GP_USER_DIAMOND_REQ = 142; //钻石操作请求
    public const int SUM_GP_BANK_OPERATE_REQ = 450; //安全箱操作请求
    public const int SUM_GP_BANK_OPERATE_RESURT = 460;  //安全箱操作结果

    /// <summary>
    /// The MDM_GP_LOWPRO replies (SUB_GP_LOWPRO_RETURN and SUB_GP_LOWPRO_INFO_RETURN) are decoded
    /// by OnMainLowPro.
    /// </summary>
    public const int MDM_GP_LOWPRO = 120;   //低保
    public const int SUB_GP_LOWPRO_GET = 1;
    public const int SUB_GP_LOWPRO_RETURN = 2;  //领取低保返回
    public const int SUB_GP_LOWPRO_INFO_REQ = 3;    //低保信息请求
    public const int SUB_GP_LOWPRO_INFO_RETURN = 4; //低保信息返回

    public const int MDM_GP_LOGON = 101;

    public const int SUB_GP_LOGON_ACCOUNTS = 101;
    public const int SUB_GP_LOGON_USERID = 102;
    public const int SUB_GP_REGISTER_ACCOUNTS = 103;//注册帐号
    public const int SUB_GP_UPLOAD_CUSTOM_FACE = 104;// 上传自定义头像
    public const int SUB_GP_LOGON_FORUMID = 105;// 社区登录
    public const int SUB_GP_MODIFY_LOGON_PWD = 106;

    public const int SUB_GP_LOGON_SUCCESS = 110;//登录成功
    public const int SUB_GP_LOGON_ERROR = 111;//登录失败
    public const int SUB_GP_LOGON_FINISH = 112;//登录完成
    public const int SUB_GP_MODIFY_RESULT = 113;//修改结果
    public const int SUB_GP_MAIL_MESSAGE = 114;//邮箱信
    public const int SUB_GP_MAIL_OPERATE = 115;//邮箱操作

    //签到命令
    public const int SUB_GP_SIGN_STATUS = 120;
    public const int SUB_GP_SIGN_REQUEST = 121;
    public const int SUB_GP_SIGN_RETURN = 122;
    
    //新版每日签到
    public const int SUB_GP_NEWSIGN_STATUS = 125;
    public const int SUB_GP_NEWSIGN_REQUEST = 126;
    public const int SUB_GP_NEWSIGN_RETURN = 127;

    /*列表相关*/
    public const int MDM_GP_SERVER_LIST = 102;
    /// <summary>
    /// This value is 120, the same as SUB_GP_SIGN_STATUS, and SUB_GP_LIST_CONFIG below is 125, the
    /// same as SUB_GP_NEWSIGN_STATUS. These codes only have meaning inside OnMainServerList.
    /// </summary>
    public const int SUB_GP_LIST_TYPE = 120;
    public const int SUB_GP_LIST_KIND = 121;
    public const int SUB_GP_LIST_STATION = 122;
    public const int SUB_GP_LIST_SERVER = 123;
    public const int SUB_GP_LIST_FINISH = 124;
    public const int SUB_GP_LIST_CONFIG = 125;

    /*系统相关*/
    public const int MDM_GP_SYSTEM = 103;
    public const int SUB_GP_VERSION = 130;
    public const int SUB_SP_SYSTEM_MSG = 131;

    public const int MDM_GP_USER = 104;
    public const int SUB_GP_USER_UPLOAD_FACE = 140; //上传头像
    public const int SUB_GP_USER_DOWNLOAD_FACE = 141; //下载头像
    public const int SUB_GP_UPLOAD_FACE_RESULT = 142; //上传结果
    public const int SUB_GP_DELETE_FACE_RESULT = 143; //删除结果
    public const int SUB_GP_CUSTOM_FACE_DELETE = 144;		//删除头像
    public const int SUB_GP_MODIFY_INDIVIDUAL = 145; //修改个性签名
    public const int SUB_GP_MODIFY_INDIVIDUAL_RESULT = 146; //修改个性签名结果
    /// <summary>
    /// Update replies in this group go to OnCheckUpdate, which reacts only to
    /// SUB_GP_CHECK_UPDATE_ASK.
    /// </summary>
    public const int MDM_GP_UPDATE = 105;
    public const int SUB_GP_CHECK_UPDATE_REQ = 154;
    public const int SUB_GP_CHECK_UPDATE_ASK = 155;
    public const int SUB_GP_EXCHANGELOTTERY = 109;

    public const int DTP_NULL = 0;
    public const int SUB_GP_GLOBAL_MESSAGE_REQUEST = 131;
    public const int SUB_GP_GLOBAL_MESSAGE_RETURN = 132;

    /// <summary>
    /// DTP values tag the variable records that follow CMD_GP_LogonSuccess in the logon reply.
    /// OnMainLogon decodes only some of them, and every other tag is skipped by its declared
    /// length.
    /// </summary>
    public const int DTP_USER_ID = 1;
    public const int DTP_GAME_ID = 2;
    public const int DTP_USER_ACCOUNTS = 3;
    public const int DTP_USER_PASS = 4;
    public const int DTP_USER_GENDER = 5;
    public const int DTP_USER_FACE = 6;
    public const int DTP_USER_RIGHT = 7;
    public const int DTP_MASTER_RIGHT = 8;
    public const int DTP_UNDER_WRITE = 9;
    public const int DTP_LOVE_LINESS = 10;
    public const int DTP_INSURE_PASS = 11;
    public const int DTP_USER_REGACCOUNTS = 12;

    public const int DTP_USER_STATUS = 100;
    public const int DTP_USER_TABLE = 101;
    public const int DTP_USER_CHAIR = 102;
    public const int DTP_USER_PING = 103;
    public const int DTP_USER_INDEX = 104;
    public const int DTP_USER_ROUND = 105;
    public const int DTP_LOOK_ON_USER = 106;//  围观用户
    public const int DTP_MEMBER_ORDER = 107;
    public const int DTP_USER_RELATION = 108;
    public const int DTP_GAME_STATUS = 109;
    public const int DTP_MASTER_ORDER = 110;

    public const int DTP_USER_WIN = 200;
    public const int DTP_USER_LOST = 201;
    public const int DTP_USER_DRAW = 202;
    public const int DTP_USER_FLEE = 203;
    public const int DTP_WIN_RATE = 204;
    public const int DTP_LOST_RATE = 205;
    public const int DTP_DRAW_RATE = 206;
    public const int DTP_FLEE_RATE = 207;
    public const int DTP_USER_TAX = 208;
    public const int DTP_INSURE_SCORE = 209;
    public const int DTP_GAME_GOLD = 210;
    public const int DTP_USER_SCORE = 211;
    public const int DTP_USER_PLAY_COUNT = 212;
    public const int DTP_USER_EXPERIENCE = 213;
    public const int DTP_GAME_LEVEL = 214;
    public const int DTP_COMMUNITY_LEVEL = 215;

    public const int DTP_USER_GROUP_ID = 300;
    public const int DTP_USER_GROUP_NAME = 301;
    public const int DTP_USER_NOTE = 302;
    public const int DTP_USER_DESCRIBE = 303;
    public const int DTP_USER_COMPANION = 304;
    public const int DTP_USER_TEL = 305;
    public const int DTP_COMPUTER_ID = 1000;
    public const int DTP_STATION_PAGE = 1001;
    public const int DTP_OPTION_BUFFER = 1002;
    public const int DTP_SOURCE_IP = 1003;
    public const int DTP_CHANNEL_ID = 1004;
    public const int DTP_GAME_KIND = 1005;
    /// <summary>
    /// This tag sits apart from the other low user tags. OnMainLogon decodes its record as a
    /// platform-encoded string into UserData.FaceUrl.
    /// </summary>
    public const int DTP_USER_FACE_URL = 13;

    public const int MAX_MAIL_MSG = 30;
    public CmdPlatform()
    {
    }

    /// <summary>
    /// Handles the logon group. A success reply fills UserData from the fixed struct and the
    /// trailing descriptor records, but the logon-success message is only sent when
    /// SUB_GP_LOGON_FINISH arrives. Listeners on that message see whatever an earlier success reply
    /// stored. Errors are turned into a string message, and sign-in, mail and password results go
    /// to EventDispatcher.
    /// </summary>
    static public void OnMainLogon(CmdCommand cmdCommand,byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_LOGON_SUCCESS://登录成功
                {
                    // Data is reassigned to the PolishingStruct result before Init. All later
                    // reads in this case, including the trailing records, use this reassigned
                    // array.
                    data = CmdStruct.PolishingStruct(data, CMD_GP_LogonSuccess.Size);
                    CMD_GP_LogonSuccess cmd_gp_logonSuccess = new CMD_GP_LogonSuccess();
                    cmd_gp_logonSuccess.Init(data);
                    string token = string.Empty;
                    // The token is built by casting each of the first LEN_MD5 bytes straight to a
                    // char, with no text decoding. Each byte becomes the code point of the same
                    // value, and zero bytes are kept in the string as well.
                    for (int i = 0; i < Define.LEN_MD5; i++)
                    {
                        token += (char)cmd_gp_logonSuccess.szToken[i];
                    }
                    UserData userData = DataManager.Instance.UserData;
                    userData.token = token;
                    userData.faceID = cmd_gp_logonSuccess.wFaceID;
                    // Any nonzero cbGender maps to 1, and only 0 maps to 0. For example, a gender
                    // byte of 2 still becomes GameGender value 1.
                    userData.gender = (GameGender)(cmd_gp_logonSuccess.cbGender == 0 ? 0 : 1);
                    userData.member = cmd_gp_logonSuccess.cbMember;
                    userData.userID = cmd_gp_logonSuccess.dwUserID;
                    userData.gameID = cmd_gp_logonSuccess.dwGameID;
                    userData.experience = cmd_gp_logonSuccess.dwExperience;
                    userData.loveliness = cmd_gp_logonSuccess.lLoveliness;
                    userData.userClassLevel = cmd_gp_logonSuccess.cUserClassLevel;
                    userData.ticketCount = cmd_gp_logonSuccess.nTicketCount;
                    userData.gameGold = cmd_gp_logonSuccess.lGamePoint;
                    Debug.Log("cmd_gp_logonSuccess.lGamePoint = " + cmd_gp_logonSuccess.lGamePoint);
                    Debug.Log("userData.gameGold = " + userData.gameGold);
                    userData.tourist = cmd_gp_logonSuccess.cbAccountType;
                    Debug.Log("--游客表示--" + cmd_gp_logonSuccess.cbAccountType);
                    userData.realname = cmd_gp_logonSuccess.cbCertiStatus;
                    userData.gameScore = cmd_gp_logonSuccess.lGameScore;
                    userData.winCount = cmd_gp_logonSuccess.lWinCount;
                    userData.lostCount = cmd_gp_logonSuccess.lLostCount;
                    userData.drawcount = cmd_gp_logonSuccess.lDrawCount;
                    userData.fleeCount = cmd_gp_logonSuccess.lFleeCount;
                    Debug.Log("------------钻石数量：" + cmd_gp_logonSuccess.lDiamond);
                    // The bytes after the fixed struct are a sequence of records. Each record is a
                    // tagDataDescribe header followed by wDataSize bytes of content. The fixed
                    // part is removed first so the loop starts at the first header.
                    List<byte> list = new List<byte>(data);
                    list.RemoveRange(0, CMD_GP_LogonSuccess.Size);
                    while (list.Count >= tagDataDescribe.Size)
                    {
                        tagDataDescribe dataDescribe = new tagDataDescribe();
                        dataDescribe.Init(list.ToArray());
                        // A record whose declared size exceeds the bytes left after its header
                        // ends parsing. For example, with H header bytes and only H + 8 bytes
                        // remaining, a record declaring 12 bytes stops the loop. The records
                        // before it are already stored.
                        if (dataDescribe.wDataSize > list.Count - tagDataDescribe.Size)
                        {
                            break;
                        }
                        byte[] chData = new byte[dataDescribe.wDataSize];
                        // Only the content is copied, starting right after the header, so each
                        // case below sees exactly wDataSize bytes.
                        Memory.CopyMemory(list.ToArray(), tagDataDescribe.Size, chData, 0, dataDescribe.wDataSize);
                        switch (dataDescribe.wDataDescribe)
                        {
                            case CmdPlatform.DTP_USER_ACCOUNTS:
                                {
                                    userData.dtp_user_accounts = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }
                            case CmdPlatform.DTP_USER_PASS:
                                {
                                    userData.dtp_user_pass = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }
                            case CmdPlatform.DTP_INSURE_PASS:
                                {
                                    userData.dtp_insure_pass = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }

                            case CmdPlatform.DTP_UNDER_WRITE:
                                userData.dtp_under_write = Utility.GetPlatfromEncodingString(chData);
                                break;
                            case CmdPlatform.DTP_USER_GROUP_NAME:
                                {
                                    userData.dtp_user_group_name = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }
                            case CmdPlatform.DTP_USER_TEL:
                                {
                                    userData.dtp_user_tel = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }
                            case CmdPlatform.DTP_STATION_PAGE:
                                {
                                    userData.dtp_station_page = Utility.GetPlatfromEncodingString(chData);
                                    break;
                                }
                            case CmdPlatform.DTP_USER_REGACCOUNTS:
                                {
                                    // The registration account string is also copied into
                                    // username, so it replaces any username set earlier.
                                    userData.dtp_regist_acounts = Utility.GetPlatfromEncodingString(chData);
                                    userData.username = userData.dtp_regist_acounts;
                                    break;
                                }
                            case DTP_USER_RIGHT:
                                // BitConverter.ToInt32 reads four bytes at offset 0 in the
                                // platform's byte order. A record shorter than four bytes makes it
                                // throw.
                                DataManager.Instance.UserData.UserRight = System.BitConverter.ToInt32(chData,0);
                                break;
                            case DTP_INSURE_SCORE:
                                // BitConverter.ToInt64 reads eight bytes at offset 0 in the
                                // platform's byte order, so the record must hold at least eight.
                                DataManager.Instance.UserData.BankGold = System.BitConverter.ToInt64(chData,0);
                                break;
                            case DTP_USER_FACE_URL:
                                DataManager.Instance.UserData.FaceUrl = Utility.GetPlatfromEncodingString(chData);
                                break;
                            // Tags not listed here are ignored. They are still consumed by the
                            // removal below, so the records after them stay aligned.
                            default:
                                {
                                    break;
                                }
                        }
                        // Each record is consumed as header plus declared content. With wDataSize
                        // 0 only the header is removed, so the loop still advances.
                        list.RemoveRange(0, tagDataDescribe.Size + dataDescribe.wDataSize);
                    }
                    break;
                }
            case SUB_GP_LOGON_ERROR://登录失败
                {
                    // The payload length is logged before parsing, so it shows up even when the
                    // parse below throws.
                    Log.Debug("data.Length:" + data.Length);
                    // Any exception from parsing or decoding is logged and swallowed. In that case
                    // no error message is sent for this packet.
                    try
                    {
                        data = CmdStruct.PolishingStruct(data, CMD_GP_LogonError.Size);
                        CMD_GP_LogonError cmd_GP_LogonError = new CMD_GP_LogonError();
                        cmd_GP_LogonError.Init(data);
                        string szErrorDescribe = Utility.GetPlatfromEncodingString(cmd_GP_LogonError.szErrorDescribe);
                        Log.Debug("cmd_GP_LogonError.szErrorDescribe:" + szErrorDescribe);
                        MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_ERROR", szErrorDescribe);
                    }
                    catch (System.Exception ex)
                    {
                        Log.Debug(ex.Message);
                    }
                    break;
                }
            case SUB_GP_LOGON_ACCOUNTS:
                break;
            case SUB_GP_LOGON_FINISH:
                // The logon-success message is raised on this finish packet. The UserData filled
                // by SUB_GP_LOGON_SUCCESS is in place before it only if that reply arrived
                // earlier.
                MessageEvent.Instance.SendMessage("MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS", null);
                break;
            case SUB_GP_LOGON_USERID:
                break;
            case SUB_GP_NEWSIGN_STATUS: //签到个数返回
                {
                    data = CmdStruct.PolishingStruct(data, CMD_GP_NewSignStatus.Size);
                    CMD_GP_NewSignStatus cmd_gp_newSignStatus = new CMD_GP_NewSignStatus();
                    cmd_gp_newSignStatus.Init(data);

                    
                    break;
                }
            case SUB_GP_NEWSIGN_RETURN: //签到个数返回
                {
                    data = CmdStruct.PolishingStruct(data, CMD_GP_NewSignReturn.Size);
                    CMD_GP_NewSignReturn cmd_gp_newSignReturn = new CMD_GP_NewSignReturn();
                    cmd_gp_newSignReturn.Init(data);

                    //返回签到结果
                    EventDispatcher.EventLoginRewardsResult(cmd_gp_newSignReturn);

                    break;
                }
            case SUB_GP_MAIL_MESSAGE://返回所有信息
                {
                    //数据大小可能会变化
                    data = CmdStruct.PolishingStruct(data, CMD_Mail_MessageGroup.Size);

                    CMD_Mail_MessageGroup cmd_Mail_MessageGroup = new CMD_Mail_MessageGroup();
                    cmd_Mail_MessageGroup.Init(data);

                    List<byte> listMail = new List<byte>(cmd_Mail_MessageGroup.msg);
                    // Reads at most num messages and stops early when fewer than one message's
                    // bytes remain. For example, num = 5 with room for only 3 full messages stores
                    // 3. Each message goes to MailData.SetMail in arrival order.
                    for (int i = 1; i <= cmd_Mail_MessageGroup.num && listMail.Count >= CMD_Mail_Message.Size; i++)
                    {
                        CMD_Mail_Message cmd_Mail_Message = new CMD_Mail_Message();
                        cmd_Mail_Message.Init(listMail.ToArray());
                        DataManager.Instance.MailData.SetMail(cmd_Mail_Message);
                        // Messages are fixed-size and back to back, so removing Size bytes moves
                        // to the next one.
                        listMail.RemoveRange(0, CMD_Mail_Message.Size);
                    }
                }
                break;
            case SUB_GP_MAIL_OPERATE://返回邮件相应结果
                data = CmdStruct.PolishingStruct(data, CMD_Mail_Operate_result.Size);

                CMD_Mail_Operate_result cmd_Mail_Operate_result = new CMD_Mail_Operate_result();
                cmd_Mail_Operate_result.Init(data);

                // The mail operation result is handed on unchanged through EventDispatcher.
                EventDispatcher.EventMailOperateResult(cmd_Mail_Operate_result);

                break;
            case SUB_GP_MODIFY_RESULT:
                {
                    // Unlike the cases above, this payload goes to Init as received, without a
                    // PolishingStruct step.
                    CMD_GP_ModifyLogonPwdResult cmd_GP_ModifyLogonPwdResult = new CMD_GP_ModifyLogonPwdResult();
                    cmd_GP_ModifyLogonPwdResult.Init(data);

                    EventDispatcher.EventModifyPwdResult(cmd_GP_ModifyLogonPwdResult);
                }
                break;

            //滚动消息
            case CmdPlatform.SUB_GP_GLOBAL_MESSAGE_RETURN:
                {
                    CMD_Global_MessageGroup cmd_GM_Message = new CMD_Global_MessageGroup();
                    cmd_GM_Message.Init(data);
                    Debug.Log("--------------------提取滚动消息");
                }
                break;
        }
    }
    /// <summary>
    /// Handles the server list group. Each list reply replaces one DataManager collection by
    /// parsing back-to-back fixed-size records. The finish reply only raises a message, so
    /// listeners see whatever lists have arrived before it.
    /// </summary>
    static public void OnMainServerList(CmdCommand cmdCommand,byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_LIST_CONFIG://列表配置
                {
                    CMD_GP_ListConfig gp_listconfig= new CMD_GP_ListConfig ();
                    gp_listconfig.Init (data);
                    // The config object replaces any earlier one in DataManager.
                    DataManager.Instance.ListConfig = gp_listconfig;

                    break;
                }
            case SUB_GP_LIST_FINISH://列表完成
                {
                    Log.Debug("列表完成");
                    // This only signals completion, and the lists filled by the other cases are
                    // read by the listeners.
                    MessageEvent.Instance.SendMessage("MDM_GP_SERVER_LIST_SUB_GP_LIST_FINISH", null);
                    break;
                }
            case SUB_GP_LIST_KIND: //游戏类型
                {

                    // The payload is read as a whole number of tagGameKind records. If a partial
                    // record is left over, RemoveRange throws. Dictionary.Add also throws on a
                    // repeated wKindID, which stops parsing after the records already added.
                    List<byte> list = new List<byte>(data);
                    DataManager.Instance.listGameKind.Clear();
                    while (list.Count > 0)
                    {
                        tagGameKind item = new tagGameKind();
                        item.Init(list.ToArray());

                        DataManager.Instance.listGameKind.Add(item.wKindID, item);
                        list.RemoveRange(0, tagGameKind.Size);
                    }
                    break;
                }
            case SUB_GP_LIST_SERVER://游戏房间
                {
                    List<byte> list = new List<byte>(data);
                    // Servers are grouped by wKindID into lists, in arrival order. The dictionary
                    // is cleared first, so a new packet drops every earlier server.
                    Dictionary<int, List<tagGameServer>> dict = DataManager.Instance.listGameServer;
                    dict.Clear();
                    while (list.Count > 0)
                    {
                        tagGameServer item = new tagGameServer();
                        item.Init(list.ToArray());
                        // When several servers have cbRoomLev 2, the last one in the packet
                        // becomes FreeRoomServer. A packet with none leaves the previous value
                        // untouched.
                        if (item.cbRoomLev == 2)
                        {
                            RoomManager.Instance.FreeRoomServer = item;
                        }
                        // Keeps the smallest entry limit above 1, where Global.EnterLimitScore 0
                        // means unset. It is not reset per packet. For example, starting at 0 with
                        // limits 1, 500 and 200: 1 is ignored, 500 is set and 200 lowers it,
                        // ending at 200.
                        if (item.IEnterLimitScore > 1)
                        {
                            if (Global.EnterLimitScore == 0)
                            {
                                Global.EnterLimitScore = item.IEnterLimitScore;

                            }
                            if (Global.EnterLimitScore > item.IEnterLimitScore)
                            {
                                Global.EnterLimitScore = item.IEnterLimitScore;
                            }
                        }
                        if (dict.ContainsKey(item.wKindID))
                        {
                            dict[item.wKindID].Add(item);
                        }
                        else
                        {
                            dict.Add(item.wKindID, new List<tagGameServer>() { item });
                        }
                        // The unsigned address is cast to int only so Int2IP can format it for the
                        // log.
                        Log.Debug("======================gameServer.dwServerAddr======================:" + Utility.Int2IP((int)item.dwServerAddr));
                        Log.Debug("======================gameServer.wServerPort======================:" + item.wServerPort);
                        Log.Debug("======================gameServer.wKindID============:" + item.wKindID);
                        Log.Debug("======================gameServer.cbRoomLev============:" + item.cbRoomLev);
                        Log.Debug("======================gameServer.wServerType============:" + item.wServerType);
                        Log.Debug("======================gameServer.szServerName============:" + Utility.GetPlatfromEncodingString(item.szServerName));
                        Log.Debug("======================gameServer.wServerID============:" + item.wServerID);
                        // The record size is fixed, so a trailing fragment shorter than
                        // tagGameServer.Size makes RemoveRange throw.
                        list.RemoveRange(0, tagGameServer.Size);
                    }
                    break;
                }
            case SUB_GP_LIST_STATION://游戏站点
                {
                    List<byte> list = new List<byte>(data);
                    // Stations are keyed by wStationID. A repeated ID makes Dictionary.Add throw,
                    // as in the kind list.
                    DataManager.Instance.listGameStation.Clear();
                    while (list.Count > 0)
                    {

                        tagGameStation item = new tagGameStation();
                        item.Init(list.ToArray());

                        DataManager.Instance.listGameStation.Add(item.wStationID, item);
                        list.RemoveRange(0, tagGameStation.Size);
                    }
                    break;
                }
            case SUB_GP_LIST_TYPE: //游戏标识
                {
                    List<byte> list = new List<byte>(data);
                    // Types are keyed by wTypeID with the same whole-record and unique-key rules
                    // as the lists above. Each type's name, sort ID and ID are logged.
                    DataManager.Instance.listGameType.Clear();
                    while (list.Count > 0)
                    {

                        tagGameType item = new tagGameType();
                        item.Init(list.ToArray());

                        DataManager.Instance.listGameType.Add(item.wTypeID, item);
                        Log.Debug("================gameType.szTypeName============" + Utility.GetPlatfromEncodingString(item.szTypeName));
                        Log.Debug("================gameType.wSortID============" + item.wSortID);
                        Log.Debug("================gameType.wTypeID============" + item.wTypeID);
                        list.RemoveRange(0, tagGameType.Size);
                    }
                    break;
                }
            default:
                break;
        }
    }

    static public void OnMainSystem(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case SUB_GP_VERSION://版本检控
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Handles update replies. The parsed CMD_GP_Version is passed as the message argument to
    /// listeners of MDM_GP_LOGIN_SUB_GP_VERSION_CONTROL.
    /// </summary>
    static public void OnCheckUpdate(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            case CmdPlatform.SUB_GP_CHECK_UPDATE_ASK://更新请求
                CMD_GP_Version cmd_version = new CMD_GP_Version();
                cmd_version.Init(data);
                Debug.Log("发送更新消息了");
                MessageEvent.Instance.SendMessage("MDM_GP_LOGIN_SUB_GP_VERSION_CONTROL", cmd_version);

                break;

        }
    }
    /// <summary>
    /// Handles the user group. Signature and face results are parsed and forwarded through
    /// EventDispatcher. The SUB_GP_USER_OGGLINE_INFO_ACK payload is passed on as raw bytes.
    /// </summary>
    static public void OnMainUser(CmdCommand cmdCommand,byte[] data)
    {
        switch(cmdCommand.wSubCmdID) {
            case CmdPlatform.SUB_GP_MODIFY_INDIVIDUAL_RESULT: //更改个性签名结果
                Log.Debug("SUB_GP_MODIFY_INDIVIDUAL_RESULT");
                try
                {
                    CMD_GP_ModifyIndividualResult result;
                    // A one-byte reply fills only cbOperateSuccess and leaves the other fields at
                    // their defaults. Every other length, short or full, goes through Init.
                    if (data.Length < CMD_GP_ModifyIndividualResult.Size)
                    {
                        result = new CMD_GP_ModifyIndividualResult();
                        if (data.Length == 1)
                            result.cbOperateSuccess = data[0];
                        else
                        {
                            result = new CMD_GP_ModifyIndividualResult();
                            result.Init(data);
                        }
                    }
                    else
                    {
                        result = new CMD_GP_ModifyIndividualResult();
                        result.Init(data);
                    }

                    // The event is raised only when parsing did not throw. A failed parse is
                    // dropped silently by the empty catch.
                    EventDispatcher.EventModifyIndividualResult(result);
                }
                catch (System.Exception)
                {

                }
                break;
            case CmdPlatform.SUB_GP_USER_DOWNLOAD_FACE: //头像下载成功
                CMD_GP_DownloadFaceSuccess cmd_GP_DownloadFaceSuccess = new CMD_GP_DownloadFaceSuccess();
                cmd_GP_DownloadFaceSuccess.Init(data);
                EventDispatcher.EventDownloadFace(cmd_GP_DownloadFaceSuccess);
                break;
            case CmdPlatform.SUB_GP_UPLOAD_FACE_RESULT://上传结果
                CMD_GP_UploadFaceResult cmd_GP_UploadFaceResult = new CMD_GP_UploadFaceResult();
                cmd_GP_UploadFaceResult.Init(data);
                EventDispatcher.EventUploadFace(cmd_GP_UploadFaceResult);
                break;
            case CmdPlatform.SUB_GP_DELETE_FACE_RESULT://删除结果
                break;
            // This label comes from CmdBaofang, and C# rejects duplicate case labels, so its value
            // must differ from every other case in this switch. The listener gets the unparsed
            // bytes.
            case CmdBaofang.SUB_GP_USER_OGGLINE_INFO_ACK:
                MessageEvent.Instance.SendMessage("Game_Event_USER_OGGLINE_INFO_ACK", data);
                break;
        }
    }

    

    /// <summary>
    /// Handles the bank group. Safe-box results go through EventDispatcher, and wealth query
    /// results are sent as a CMD_GP_UserScore with the MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN
    /// message. Other sub codes are ignored.
    /// </summary>
    static public void OnMainBank(CmdCommand cmdCommand, byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            //安全箱操作结果
            case CmdPlatform.SUM_GP_BANK_OPERATE_RESURT:
                {
                    Debug.Log("安全箱操作结果");
                    CMD_GP_BankOpreateResult result = new CMD_GP_BankOpreateResult();
                    result.Init(data);
                    EventDispatcher.EventSafeBoxOperate(result);
                }
                break;
            case CmdPlatform.SUB_GP_USER_SCORE_RETURN:
                {
                    Debug.Log("查询财富");
                    CMD_GP_UserScore score = new CMD_GP_UserScore();
                    score.Init(data);
                    MessageEvent.Instance.SendMessage("MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN", score);
                }
                break;
        }
    }

    /// <summary>
    /// Handles the low-protection group. A claim result goes to EventGetLowPro, and the information
    /// reply goes to EventOnBankRuptcy. Each payload is parsed with Init as received.
    /// </summary>
    static public void OnMainLowPro(CmdCommand cmdCommand,byte[] data)
    {
        switch (cmdCommand.wSubCmdID)
        {
            //领取低保
            case CmdPlatform.SUB_GP_LOWPRO_RETURN:
                {
                    Debug.Log("领取低保");
                    CMD_GP_LowPro_Return result = new CMD_GP_LowPro_Return();
                    result.Init(data);

                    EventDispatcher.EventGetLowPro(result);
                }
                break;
            //低保信息
            case CmdPlatform.SUB_GP_LOWPRO_INFO_RETURN:
                {
                    Debug.Log("低保信息");
                    CMD_GP_LowPro_Info info = new CMD_GP_LowPro_Info();
                    info.Init(data);

                    EventDispatcher.EventOnBankRuptcy(info);
                }
                break;
        }
    }
}
