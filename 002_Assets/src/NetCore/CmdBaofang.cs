// 游戏命令码
using System;

/// <summary>
/// Holds the private-room sub-command codes and their fixed-layout packet classes. Each nested
/// class either serializes its fields with the StructBase Write helpers in ToArray or parses them
/// with the Read helpers in Init. Both follow field declaration order, which must match the wire
/// layout byte for byte.
/// </summary>
public class CmdBaofang
{
    // SUB_GR_USER_HOST_SIT_REQ 暴龙房间用户请求游戏桌
    public const int SUB_GR_USER_HOST_SIT_REQ = 105;
    //  SUB_GR_USER_GET_PLAYER_ATTR_REQ 玩家取得游戏桌信息
    public const int SUB_GR_USER_GET_PLAYER_ATTR_REQ = 106;


    #region 起飞服务器
    /// <summary>
    /// Client-to-server sub-codes use 50–58. The server replies below use 200–210, and
    /// CmdFrame.MDM_GF_GAME_Handler matches those replies.
    /// </summary>
    public const int SUB_C_INVITE_START = 50;					// 邀请开始局
    public const int SUB_C_DISMISSION_GAME = 51;				// 游戏解散
    public const int SUB_C_GET_ROUND_INFORMATION = 52;		// 获取当前局数信息
    public const int SUB_C_GET_SHARE_SERVERID = 53;			// 获取房间ID
    public const int SUB_C_SEND_PLAYER_POSITION = 54;		// 发送玩家位置
    public const int SUB_C_GET_PLAYER_POSITION = 55;		// 获取玩家位置
    public const int SUB_C_APPLY_DISMISSION_GAME = 56;		// 申请解散
    public const int SUB_C_APPLY_DISMISSION_RESULT = 57;	// 应答解散
    public const int SUB_C_GAME_TYPE = 58;						// 游戏类型
    #endregion

    #region 起飞服务器
    public const int SUB_S_INVITE_START = 200;					// 邀请开始局
    public const int SUB_S_SHARE_SERVER_ID = 201;				// 返回分享房间号
    public const int SUB_S_PLAYER_POSITION = 202;				// 返回玩家位置信息
    public const int SUB_S_APPLY_DISMISSION = 203;				// 解散游戏请求
    public const int SUB_S_APPLY_DISMISSION_REPLY = 204;		// 解散游戏应答
    public const int SUB_S_APPLY_DISMISSION_RESULT = 205;	// 解散游戏应答
    public const int SUB_S_ALL_GAME_ROUNDS_END = 206;		// 全局结束
    public const int SUB_S_ROUND_DATA = 207;					// 小局血战的信息
    public const int SUB_S_GAME_TYPE = 208;						// 游戏类型
    public const int SUB_S_SEND_USER_IPS = 209;				// 玩家IP
    public const int SUB_S_SEND_USER_SCORE = 210;				// 玩家分数
    #endregion


    #region  大厅服务器
    /// <summary>
    /// Request and acknowledgement pair for the lobby's offline-player query. CMD_GP_OfflineUser
    /// and CMD_GP_OfflineUser_Ack carry their bodies.
    /// </summary>
    public const int SUB_GP_USER_OGGLINE_INFO_REQ = 151;		// 获取玩家为掉线信息
    public const int SUB_GP_USER_OGGLINE_INFO_ACK = 152;		// 返回掉线信息
    /// <summary>
    /// Wraps CmdPlatform.MDM_GP_USER in an enum so the main code can be used where an enum value is
    /// expected.
    /// </summary>
    public enum MDM_GP_USER { MDM_GP_USER = CmdPlatform.MDM_GP_USER }
    /// <summary>
    /// SUB_GP_OFFLINE_USER is the request code 151, not the ack code.
    /// </summary>
    public enum SUB_GP_USERINFO { SUB_GP_OFFLINE_USER = SUB_GP_USER_OGGLINE_INFO_REQ }
    #endregion

    // 暴龙房间用户请求游戏桌
    public class CMD_GR_TableHostSitReq : StructBase
    {
        public UInt16 wTableID;
        public UInt16 wChairID;
        public Byte cbPassLen;
        public Byte cbRoundNumber;
        public Byte cbPiao;
        /// <summary>
        /// Written as a 4-byte int ahead of the array, and it alone decides how many
        /// dwGameInfoArray entries are sent. The array must hold at least that many entries or the
        /// loop's indexing throws.
        /// </summary>
        public int cbArrayLen;
        public uint[] dwGameInfoArray;

        /// <summary>
        /// ToArray writes 11 fixed bytes (2+2+1+1+1+4) plus 4 per array entry. For example,
        /// cbArrayLen 2 gives 11+8 = 19 bytes.
        /// </summary>
        public static int Size { get { return 19; } }

        public override byte[] ToArray()
        {
            WriteWord(wTableID);
            WriteWord(wChairID);
            WriteByte(cbPassLen);
            WriteByte(cbRoundNumber);
            WriteByte(cbPiao);
            WriteINT(cbArrayLen);
            // When cbArrayLen is zero or negative, no array bytes follow, and dwGameInfoArray is
            // never touched and may be null.
            if (cbArrayLen > 0)
            {
                for (int i = 0; i < cbArrayLen; i++)
                {
                    WriteDWord(dwGameInfoArray[i]);
                }
            }
            // Returns the bytes buffered by the Write calls above, in the order they were made.
            return base.ToArray();
        }
    }

    #region 起飞服务器

    // 申请解散游戏
    public class CMD_C_ApplyDissmissionReply : StructBase
    {
        public bool bAgree;
        /// <summary>
        /// WriteBoolean emits bAgree as the single byte this Size reports.
        /// </summary>
        public static int Size { get { return 1; } }

        public override byte[] ToArray()
        {
            WriteBoolean(bAgree);
            return base.ToArray();
        }
    }

    //游戏类型
    public class CMD_C_GameType : StructBase
    {
        public UInt32 iStartType;
        public Byte cbRoundNumer;

        /// <summary>
        /// 4 bytes for iStartType plus 1 for cbRoundNumer gives 5.
        /// </summary>
        public static int Size { get { return 5; } }
        public override byte[] ToArray()
        {
            WriteDWord(iStartType);
            WriteByte(cbRoundNumer);

            return base.ToArray();
        }
    }

    #endregion

    #region 起飞服务器

    // 全局结束
    public class CMD_S_AllGameRoundsEnd : StructBase
    {
        /// <summary>
        /// Every per-player array here is read with a fixed count of 3, one entry per seat.
        /// </summary>
        public long[] lGameScore;
        public uint[] dwPoCount;
        public uint[] dwZiMOCount;
        public uint[] dwFangPaoCount;
        public uint[] dwHuTimes;
        public uint wScoreType;                                       // 金币类型--好友房分数类型
        public uint[] dwUserID; 									// 玩家ID
        /// <summary>
        /// A flat 96-byte block with 32 bytes per seat, so seat i's name starts at offset i*32.
        /// </summary>
        public byte[] szAccounts;   //[ MAX_CHAIR ][ LEN_ACCOUNTS ]		        // 玩家昵称

        /// <summary>
        /// 3*8 scores + 4 arrays of 3 dwords (48) + 4 for wScoreType + 3*4 user IDs + 3*32 name
        /// bytes = 24+48+4+12+96 = 184 bytes.
        /// </summary>
        public static int Size { get { return 3 * 8 + 3*4 * 4 + 4 + 3 * 4 + 3*32; } }

        public override void Init(byte[] data)
        {
            base.Init(data);

            // The reads must stay in this order. Swapping any two shifts every later field to the
            // wrong offset.
            lGameScore = ReadLongLongs(3);
            dwPoCount = ReadDwords(3);
            dwZiMOCount = ReadDwords(3);
            dwFangPaoCount = ReadDwords(3);
            dwHuTimes = ReadDwords(3);
            wScoreType = ReadDWord();
            dwUserID = ReadDwords(3);
            szAccounts = ReadBytes(3 * 32);
        }

        public override string ToString()
        {
            return string.Format(
                "CMD_S_AllGameRoundsEnd: lGameScore = {0}, dwPoCount = {1}, dwZiMOCount = {2}, dwFangPaoCount = {3}, dwHuTimes = {4}",
                Array2String(lGameScore), Array2String(dwPoCount), Array2String(dwZiMOCount),
                Array2String(dwFangPaoCount), Array2String(dwHuTimes));
        }
    }
    //局数血战的信息
    public class CMD_S_RoundData : StructBase
    {
        public byte cbTotalRound;           //总局数
        public byte cbCurrentRound;         //当前局数
        public uint dwPiao;              //游戏漂的类型
        public uint dwScoreType;         //游戏金币类型
        public uint dwGanTa;             //游戏碰的类型
        public uint dwZhuJinJianBan;        // 注金减半
        /// <summary>
        /// 2 single bytes plus 4 dwords: 1+1+4*4 = 18.
        /// </summary>
        public static int Size { get { return 18; } }
        public override void Init(byte[] data)
        {
            base.Init(data);

            cbTotalRound = ReadByte();
            cbCurrentRound = ReadByte();
            dwPiao = ReadDWord();
            dwScoreType = ReadDWord();
            dwGanTa = ReadDWord();
            dwZhuJinJianBan = ReadDWord();
        }
    }

    //开始局返回分享房间ID
    public class CMD_S_ShareServerID : StructBase
    {
        public uint dwShareServerID;
        public static int Size { get { return 4; } }
        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);
            dwShareServerID = ReadDWord();
        }
    }

    //解散游戏
    public class CMD_S_ApplyDissmissionGameReq : StructBase
    {
        //玩家椅子ID
        public ushort wChairID;
        //剩余时间
        public uint dwLeftTime;
        //是否同意
        public bool[] bAgreeDismission;
        /// <summary>
        /// A 2-byte chair ID, a 4-byte time, and 3 one-byte flags: 2+4+3 = 9.
        /// </summary>
        public static int Size { get { return 9;} }

        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);

            wChairID = ReadWord();
            dwLeftTime = ReadDWord();
            // One agree flag per seat, read as three consecutive bytes.
            bAgreeDismission = ReadBooleans(3);
        }
    }

    //解散游戏应答
    public class CMD_S_ApplyDissmissionGameReply : StructBase
    {
        //玩家椅子ID
        public ushort wChairID;
        //是否同意
        public bool bAgree;
        /// <summary>
        /// A 2-byte chair ID plus a 1-byte flag: 3.
        /// </summary>
        public static int Size { get { return 3; } }

        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);

            wChairID = ReadWord();
            bAgree = ReadBoolean();
        }
    }

    //解散游戏结果
    public class CMD_S_ApplyDissmissionGameResult : StructBase
    {
        //是否同意
        public bool bAgree;
        public static int Size { get { return 1; } }

        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);
            bAgree = ReadBoolean();
        }
    }

    //玩家IP
    public class CMD_S_PLAYER_IP : StructBase
    {
        public uint[] dwIP;				//玩家IP
        /// <summary>
        /// One 4-byte IP value per seat: 3*4 = 12.
        /// </summary>
        public static int Size { get { return 12; } }
        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);
            dwIP = ReadDwords(3);
        }
    }

    //玩家分数
    public class CMD_S_PlayerScore : StructBase
    {
        public long[] lTotalScore;	  //当前分数
        public long[] lScore;
        /// <summary>
        /// Two arrays of three 8-byte values: 2*3*8 = 48.
        /// </summary>
        public static int Size { get { return 48; } }
        //获取
        public override void Init(byte[] data)
        {
            base.Init(data);
            lTotalScore = ReadLongLongs(3);
            lScore = ReadLongLongs(3);
        }
    }

    #endregion

    #region 大厅服务器
    
    // 玩家掉线信息
    public class CMD_GP_OfflineUser : StructBase
    {
        public uint dwUserID;   // 玩家 ID
        public static int Size { get { return 4; } }
        public override byte[] ToArray()
        {
            WriteDWord(dwUserID);
            return base.ToArray();
        }
    }

    public class CMD_GP_OfflineUser_Ack : StructBase
    {
        public bool bOffline;   // 是否掉线
        public uint dwShareServerID;
        /// <summary>
        /// A 1-byte flag followed by a 4-byte room ID: 5.
        /// </summary>
        public static int Size { get { return 5; } }
        public override void Init(byte[] data)
        {
            base.Init(data);
            bOffline = ReadBoolean();
            dwShareServerID = ReadDWord();
        }
    }
    #endregion

    // 玩家坐标
    public class CPosition : StructBase
    {
        public float fX;
        public float fY;

        /// <summary>
        /// Two 4-byte floats. This layout works in both directions, and CMD_S_Position parses three
        /// of these back to back.
        /// </summary>
        public static int Size { get { return 8; } }

        public override byte[] ToArray()
        {
            WriteFloat(fX);
            WriteFloat(fY);
            return base.ToArray();
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            fX = ReadFloat();
            fY = ReadFloat();
        }
    }

    // SUB_C_SEND_PLAYER_POSITION 玩家移动请求
    public class CMD_C_Position : StructBase
    {
        /// <summary>
        /// Same 8-byte layout as CPosition, but it can only be serialized.
        /// </summary>
        public float fx;
        public float fy;

        public static int Size { get { return 8; } }

        public override byte[] ToArray()
        {
            WriteFloat(fx);
            WriteFloat(fy);
            return base.ToArray();
        }
    }

    // SUB_S_PLAYER_POSITION 玩家位置应答
    public class CMD_S_Position : StructBase
    {
        /// <summary>
        /// Three slots are allocated up front, and Init fills each one with a new CPosition.
        /// </summary>
        public CmdBaofang.CPosition[] cpPosition = new CmdBaofang.CPosition[3];

        /// <summary>
        /// 3 seats of 8 bytes each = 24.
        /// </summary>
        public static int Size { get { return 3 * CmdBaofang.CPosition.Size; } }

        public override void Init(byte[] data)
        {
            base.Init(data);
            for (int i = 0; i < cpPosition.Length; i++)
            {
                cpPosition[i] = new CmdBaofang.CPosition();
                // Each CPosition gets its own 8-byte slice, so its reads start at that slice's
                // first byte. Seat 1 covers bytes 8–15 of the payload.
                cpPosition[i].Init(ReadBytes(CmdBaofang.CPosition.Size));
            }
        }       
    }
}
