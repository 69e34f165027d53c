/*
 * Defines the byte layout of an eight-seat game's messages and table snapshots: numeric state and
 * sub-command codes, two static handlers that pass raw server payloads to EventGameDispatcher, and
 * one StructBase subclass per message. Each server-to-client class parses by calling base.Init
 * with the payload and then reading its fields in declaration order. Its static Size adds up the
 * same byte counts, so a field added to one must be added to the other. Several messages embed a
 * CmdHuapai.CMD_HuCardItem, which is cut out with ReadBytes of that type's Size and parsed by its
 * own Init. The three client-side classes fill their fields and serialize through ToArray.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class CmdHuapaiMulti
{
    /// <summary>
    /// Game state codes; 101 and 102 are also the values of SUB_S_OUT_CARD and SUB_S_SEND_CARD, so
    /// state codes and message ids are separate number spaces and must not be compared with each
    /// other.
    /// </summary>
    public const int GS_HP_FREE = 0x00;//空闲状态
    public const int GS_HP_CANG = 101;//藏牌状态
    public const int GS_HP_PLAY = 102;//游戏状态
    /// <summary>
    /// Seat count that sizes every per-player array and appears in most Size sums below; with 8
    /// seats, a block of one long per seat is 64 bytes and the meld table holds 64 items. It must
    /// equal the sender's seat count, or every later field is read at the wrong offset.
    /// </summary>
    public const int PlayerNumber = 8;
	//游戏消息
	public const int SUB_S_GAME_STARTCANG    	   	    =98;               //藏牌开始
	public const int SUB_S_GAME_STARTPLAY   	   	    =99;               //游戏开始
	public const int SUB_S_OUT_CARD               	    =101;              //用户出牌
	public const int SUB_S_SEND_CANGCARD                =112;				//藏牌发送
	public const int SUB_S_SEND_CARD                    =102;              //发牌消息
	public const int SUB_S_OPERATE_NOTIFY         	    =103;              //操作提示
	public const int SUB_S_OPERATE_RESULT           	=104;              //操作命令
	public const int SUB_S_CANG_RESULT           	 	=124;              //藏牌命令
	public const int SUB_S_GAME_END_SCORE               =105;              //游戏统计分数
	public const int SUB_S_GAME_END                     =106;              //游戏结束
	public const int SUB_S_DECIDE_BANKER                =108;               //确认庄家
	public const int SUB_S_TABLE_CARD                   =110;               //幺鸡
	public const int SUB_S_GUANG_GAO                    =109;               //广告

	//请求命令
	public const int SUB_C_OUT_CARD                      =1;               //出牌命令
	public const int SUB_C_CANG_CARD                   	 =2;               //藏牌命令
	public const int SUB_C_OPERATE_CARD                  =3;               //操作命令

    /// <summary>
    /// Passes the payload to the dispatcher unchanged; no length check or parsing happens here.
    /// </summary>
    public static void On_SUB_S_TABLE_CARD(byte[] data)
    {
        EventGameDispatcher.EventGameTableCard(data);
    }
    /// <summary>
    /// Same pass-through as the handler above, for the score summary message.
    /// </summary>
    public static void On_SUB_S_GAME_END_SCORE(byte[] data)
    {
        EventGameDispatcher.EventGameEndScore(data);
    }

    //游戏统计分数
    public class CMD_S_GameEndScore : StructBase
    {
        /// <summary>
        /// One signed 64-bit score per seat, allocated at PlayerNumber entries so Init can fill it
        /// in place.
        /// </summary>
        public long[] lGameScore = new long[CmdHuapaiMulti.PlayerNumber];	//每个玩家的分数

        public static int Size
        {
            get
            {
                // 8 bytes times 8 seats gives 64 bytes, which matches the eight ReadLongLong calls
                // in Init.
                return Marshal.SizeOf(typeof(Int64)) * CmdHuapaiMulti.PlayerNumber;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            // Loops over the array's length rather than PlayerNumber, so the number of values read
            // is set by the field's allocation.
            for (int i0 = 0; i0 < this.lGameScore.Length; ++i0) this.lGameScore[i0] = this.ReadLongLong();
        }
    }

    /// <summary>
    /// Result of a 藏牌 action: the acting seat, the operation code and card, the next seat and its
    /// action, two flags, and then the nested hu-card item.
    /// </summary>
    public class CMD_S_CangResult : StructBase
    {
        public ushort wOperateUser;
        public byte cbOperateCode;
        public byte cbOperateCard;
        public ushort wCurrentUser;
        public byte cbCurrentAction;
        public bool bFinishCang;							//是否藏牌完毕
        public bool bBankerHu;							//是否庄家可胡

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // The fixed part is 2+1+1+2+1+1+1 = 9 bytes, with each bool counted as one byte,
                // followed by the nested item.
                return 9 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.wOperateUser = this.ReadWord();
            this.cbOperateCode = this.ReadByte();
            this.cbOperateCard = this.ReadByte();
            this.wCurrentUser = this.ReadWord();
            this.cbCurrentAction = this.ReadByte();
            this.bFinishCang = this.ReadBoolean();
            this.bBankerHu = this.ReadBoolean();

            // The nested item gets a slice exactly CMD_HuCardItem.Size long, so its own Init
            // starts at the first byte of that slice; it is read last, after the nine fixed bytes.
            HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }
    }

    /// 发送藏牌类
    public class CMD_S_SendCangCard : StructBase
    {
        /// <summary>
        /// A count byte comes before the card bytes, but Init always reads exactly two card bytes,
        /// whatever the count holds.
        /// </summary>
        public byte cbSendCount;
        public byte[] cbCardData;	//发牌数据
        public ushort wCurrentUser;			//当前用户

        public static int Size
        {
            get
            {
                // 1 count byte + 2 card bytes + 2 bytes for the seat word = 5.
                return 1 + 2 + 2;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbSendCount = this.ReadByte();
            this.cbCardData = this.ReadBytes(2);	//发牌数据
            this.wCurrentUser = this.ReadWord();			//当前用户
        }

    }
    
	/// <summary>
	/// Table snapshot for the 藏牌 phase: cell score, banker and current seat, a 36-slot hand,
	/// per-seat card counts, the per-seat 四藏 and 五藏 index tables, the first prompt, and a nested
	/// hu-card item.
	/// </summary>
	public class CMD_S_StatusCang : StructBase
    {
        public long lCellScore;                     //基础积分
        public UInt16 wBankerUser;                   //庄家用户
        public UInt16 wCurrentUser;                  //当前用户
        public byte cbCardCount;					//扑克数目
        /// <summary>
        /// Always 36 bytes on the wire, whatever value cbCardCount holds.
        /// </summary>
        public byte[] cbCardData;			//藏牌列表

        public byte[] cbUserCardCount;   //用户牌数目
        public byte cbLeftCardCount;				//剩余牌数目

        public byte bSiCangCount;				//四藏牌数目
        public byte[] bSiCangIndex;			//四藏牌位置

        public byte bWuCangCount;				//五藏牌数目
        public byte[] bWuCangIndex;			//五藏牌位置

        public ushort wFirstCurrentUser;         //第一次操作
        public byte cbFirstCurrentAction;        //第一次提示动作


        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        
        public static int Size
        {
            get
            {
                // With 8 seats this is 8+2+2+1+36+8+1+1+8+1+8+2+1 = 79 fixed bytes plus the nested
                // item; each term lines up with one read in Init, in the same order.
                return 8 + 2 + 2 +1 + 36 + CmdHuapaiMulti.PlayerNumber +1 +1 + CmdHuapaiMulti.PlayerNumber + 1 + CmdHuapaiMulti.PlayerNumber + 2 + 1 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.lCellScore = this.ReadLongLong();
            this.wBankerUser = this.ReadWord();
            this.wCurrentUser = this.ReadWord();
            this.cbCardCount = this.ReadByte();
            this.cbCardData = this.ReadBytes(36);
            this.cbUserCardCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.cbLeftCardCount = this.ReadByte();
            this.bSiCangCount = this.ReadByte();
            // Each per-seat index table follows its own count byte, so the two count/table pairs
            // occupy 1+8 bytes each.
            this.bSiCangIndex = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.bWuCangCount = this.ReadByte();
            this.bWuCangIndex = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.wFirstCurrentUser = this.ReadWord();
            this.cbFirstCurrentAction = this.ReadByte();

            HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }

    }

    /// 用户组合扑克
    public class CMD_WeaveItem : StructBase
    {
        /// <summary>
        /// A single 6-byte meld record; CMD_S_StatusPlay reads 64 of these back to back.
        /// </summary>
        public byte cbWeaveKind;		//组合类型
        public byte cbCenterCard;		//中心扑克
        public byte cbPublicCard;		//公开扑克
        public UInt16 wProvideUser;		//供应用户
        public byte cbHuaCardCount;     //花牌数

        public static int Size
        {
            get
            {
                // Three single bytes, a 2-byte seat word and one more byte make 6, but Init reads
                // them as byte, byte, byte, word, byte rather than in the grouping this sum
                // suggests.
                return 3 + 2 + 1;
            }
        }


        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbWeaveKind = this.ReadByte();
            this.cbCenterCard = this.ReadByte();
            this.cbPublicCard = this.ReadByte();
            this.wProvideUser = this.ReadWord();
            this.cbHuaCardCount = this.ReadByte();
        }
    }
	
	// 游戏开始，玩家藏牌信息(用户私有)
	public class CMD_CangCardItem : StructBase
    {
        /// <summary>
        /// Private 藏牌 record of 13 bytes: a count and 6 data bytes for 四藏, then a count and 5 data
        /// bytes for 五藏.
        /// </summary>
        public byte cbSiCangCount;			//藏牌数对四张,5-12(明4,5,8,9,10,11,12张算藏牌)
        public byte[] cbSiCangCardData;	//小藏牌(四藏)不包括头和身子下
        public byte cbWuCangCount;			//藏牌数五张,23-30(明23,24,27,28,29,30张算藏牌)
        public byte[] cbWuCangCardData;	//大藏牌(五藏)

        public static int Size
        {
            get
            {
                // 1+6+1+5 = 13, in the same order Init reads them.
                return 1 + 6 + 1 + 5;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbSiCangCount = this.ReadByte();
            this.cbSiCangCardData = this.ReadBytes(6);
            this.cbWuCangCount = this.ReadByte();
            this.cbWuCangCardData = this.ReadBytes(5);

        }
    }

    //确定庄家
    public class CMD_S_DecideBanker : StructBase
    {
        /// <summary>
        /// The seat is carried in one byte here, while other messages use a 16-bit word for seats.
        /// </summary>
        public byte bUserID;                //开始用户
        public byte bCardData;              //投掷数值
        public static int Size
        {
            get
            {
                return 1 + 1;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            bUserID = this.ReadByte();
            bCardData = this.ReadByte();
        }
    }


    //游戏开始
    public class CMD_S_GameStartCang : StructBase
    {
        /// <summary>
        /// Start of the 藏牌 phase: cell score, first seat to act and its prompt, banker, five card
        /// bytes, and then the nested hu-card item.
        /// </summary>
        public long lCellScore;                        //单元积分
        public UInt16 wFirstCurrentUser;                //第一个操作用户
        public byte cbFirstCurrentAction;                       //第一个动作提示
        public UInt16 wBankerUser;                      //庄家用户
        public byte[] cbCardData;                        //扑克列表

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();
        
        public static int Size
        {
            get
            {
                // 8+2+1+2+5 = 18 fixed bytes, then the nested item; Init reads five card bytes in
                // every case.
                return 8 + 2 + 1 + 2 + 5 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.lCellScore = this.ReadLongLong();                        //单元积分
            this.wFirstCurrentUser = this.ReadWord();               //第一个操作用户
            this.cbFirstCurrentAction = this.ReadByte();                    //第一个动作提示
            this.wBankerUser = this.ReadWord();                     //庄家用户
            this.cbCardData = this.ReadBytes(5);                        //扑克列表

            this.HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }
    }

    //游戏开始
    public class CMD_S_GameStartPlay : StructBase
    {
        /// <summary>
        /// Same 18-byte layout as CMD_S_GameStartCang but without the trailing nested item.
        /// </summary>
        public long lCellScore;                        //单元积分
        public UInt16 wCurrentUser;                     //当前用户
        public byte cbCurrentAction;                    //当前动作
        public UInt16 wBankerUser;                      //庄家用户
        public byte[] cbCardData;        //扑克列表

        public static int Size
        {
            get
            {
                return 8 + 2 + 1 + 2 + 5;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.lCellScore = this.ReadLongLong();
            this.wCurrentUser = this.ReadWord();
            this.cbCurrentAction = this.ReadByte();
            this.wBankerUser = this.ReadWord();
            this.cbCardData = this.ReadBytes(5);
        }
    }

    
	//空闲状态
	public class CMD_S_StatusFree : StructBase
    {
        public long lCellScore;					//基础积分
        public UInt16 wBankerUser;				//庄家用户

        public static int Size
        {
            get
            {
                // 8-byte cell score plus a 2-byte banker word = 10.
                return 8 + 2;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.lCellScore = this.ReadLongLong();
            this.wBankerUser = this.ReadWord();
        }
    }

    //操作结果
    public class CMD_S_OperateResult : StructBase
    {
        /// <summary>
        /// Per-operation result, 10 bytes with no nested item; note that the provider word comes
        /// directly after the operating seat.
        /// </summary>
        public ushort wOperateUser;           //操作用户
        public ushort wProvideUser;			//供应用户
        public byte cbOperateCode;           //操作代码
        public byte cbOperateCard;           //操作扑克
        public byte cbHuaCardCount;             //花牌数

        public UInt16 wCurrentUser;          //当前用户
        public byte cbCurrentAction;         //接下来操作动作

        public static int Size
        {
            get
            {
                // 2+2+1+1+1+2+1 = 10, following the read order in Init.
                return 2 + 2 + 1 + 1 + 1 + 2 + 1 ;
            }
        }


        public override void Init(byte[] data)
        {
            base.Init(data);
            this.wOperateUser = this.ReadWord();
            this.wProvideUser = this.ReadWord();
            this.cbOperateCode = this.ReadByte();
            this.cbOperateCard = this.ReadByte();
            this.cbHuaCardCount = this.ReadByte();
            this.wCurrentUser = this.ReadWord();
            this.cbCurrentAction = this.ReadByte();
        }
    }
    
    //游戏状态
    public class CMD_S_StatusPlay : StructBase
    {
        /// <summary>
        /// Largest snapshot, for the play phase: the header fields, discards, this client's hand,
        /// per-seat counts, a flat meld table, the 藏牌 index tables, a nested hu-card item, per-seat
        /// hu flags and per-seat scores.
        /// </summary>
        public long lCellScore;				//基础积分
        public UInt16 wBankerUser;				//庄家用户

        //出牌信息
        public UInt16 wCurrentUser;				//当前用户
        public byte cbActionCard;				//动作扑克
        public byte cbActionMask;				//动作掩码
        public UInt16 wOutCardUser;				//出牌用户
        public byte cbOutCardData;				//出牌扑克

        //弃牌信息
        public byte[] cbDiscardCount;			//弃牌数目
        /// <summary>
        /// The discard record is a flat 272-byte block read in one piece; cbDiscardCount holds one
        /// count per seat.
        /// </summary>
        public byte[] cbDiscardCard;			//弃牌记录

        //扑克数据
        public byte cbCardCount;				//扑克数目
        public byte[] cbCardData;			//手中扑克

        public byte[] cbUserCardCount;			//用户扑克数目
        public byte cbLeftCardCount;				//剩余扑克数目

        //组合扑克
        public byte[] cbWeaveCount;				//组合数目
        /// <summary>
        /// Flat table of PlayerNumber*8 = 64 meld records; Init replaces every slot with a newly
        /// parsed item.
        /// </summary>
        public CmdHuapaiMulti.CMD_WeaveItem[] WeaveItemArray = new CmdHuapaiMulti.CMD_WeaveItem[CmdHuapaiMulti.PlayerNumber*8];	//组合扑克


        public byte bSiCangCount;				//四藏牌数目
        public byte[] bSiCangIndex;			//四藏牌位置

        public byte bWuCangCount;				//五藏牌数目
        public byte[] bWuCangIndex;			//五藏牌位置

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        /// <summary>
        /// One flag byte per seat.
        /// </summary>
        public byte[] bHu;						//有无胡牌标志

        public long[] lGameScore = new long[CmdHuapaiMulti.PlayerNumber];	//打掩总得分		

        public static int Size
        {
            get
            {
                // With 8 seats: 17 bytes of header fields, 8+272 for discards, 1+36 for the hand,
                // 8+1 for counts, 8 meld counts, 64*6 = 384 meld bytes, 1+8+1+8 for the 藏 indexes,
                // the nested item, 8 flags and 64 bytes of scores, giving 825 plus
                // CMD_HuCardItem.Size.
                return 8 + 2 + 2 + 1 + 1 + 2 + 1
                    + CmdHuapaiMulti.PlayerNumber + 272
                    + 1 + 36
                    + CmdHuapaiMulti.PlayerNumber + 1
                    + CmdHuapaiMulti.PlayerNumber
                    + CmdHuapaiMulti.CMD_WeaveItem.Size * CmdHuapaiMulti.PlayerNumber * 8
                    + 1 + CmdHuapaiMulti.PlayerNumber + 1 + CmdHuapaiMulti.PlayerNumber
                    + CmdHuapai.CMD_HuCardItem.Size
                    + CmdHuapaiMulti.PlayerNumber
                    + CmdHuapaiMulti.PlayerNumber*8;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.lCellScore = this.ReadLongLong();
            this.wBankerUser = this.ReadWord();
            this.wCurrentUser = this.ReadWord();
            this.cbActionCard = this.ReadByte();
            this.cbActionMask = this.ReadByte();
            this.wOutCardUser = this.ReadWord();
            this.cbOutCardData = this.ReadByte();
            this.cbDiscardCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.cbDiscardCard = this.ReadBytes(272);
            this.cbCardCount = this.ReadByte();
            this.cbCardData = this.ReadBytes(36);
            this.cbUserCardCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            
            this.cbLeftCardCount = this.ReadByte();
            this.cbWeaveCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);

            // Each meld gets its own 6-byte slice, so the 64 passes consume 384 bytes; any slot
            // this loop skipped would stay null.
            for (int i0 = 0; i0 < CmdHuapaiMulti.PlayerNumber * 8; ++i0)
            {
                this.WeaveItemArray[i0] = new CmdHuapaiMulti.CMD_WeaveItem();
                this.WeaveItemArray[i0].Init(this.ReadBytes(CmdHuapaiMulti.CMD_WeaveItem.Size));
            }
            

            this.bSiCangCount = this.ReadByte();
            this.bSiCangIndex = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.bWuCangCount = this.ReadByte();
            this.bWuCangIndex = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            

            // The nested item sits between the 藏 index tables and the hu flags, so moving this
            // call would shift bHu and lGameScore.
            HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));

            this.bHu = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);

            // Eight 64-bit reads close the message, matching the final PlayerNumber*8 term of
            // Size.
            for (int i0 = 0; i0 < CmdHuapaiMulti.PlayerNumber; ++i0) this.lGameScore[i0] = this.ReadLongLong();

        }
        
    }


	public class CMD_S_OutCard : StructBase
    {
        public UInt16 wOutCardUser;				//出牌用户
        public byte cbOutCardData;				//出牌扑克
        public static int Size
        {
            get
            {
                // 2-byte seat word + 1 card byte = 3.
                return 2 + 1;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.wOutCardUser = this.ReadWord();
            this.cbOutCardData = this.ReadByte();
        }
    }
    
	//发送扑克
	public class CMD_S_SendCard : StructBase
    {
        public byte cbSendCount;                    //发牌数目
        public byte[] cbCardData;                   //发牌数据
        public byte cbActionMask;                  //动作掩码
        public ushort wCurrentUser;               //当前用户
        /// <summary>
        /// Read with ReadBoolean and counted as a single byte in Size.
        /// </summary>
        public bool bIsHD;                        //是否海底

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // 1+2+1+2+1 = 7 fixed bytes plus the nested item; two card bytes are read whatever
                // cbSendCount holds.
                return 1 + 2 + 1 + 2 + 1 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbSendCount = this.ReadByte();
            this.cbCardData = this.ReadBytes(2);
            this.cbActionMask = this.ReadByte();
            this.wCurrentUser = this.ReadWord();
            this.bIsHD = this.ReadBoolean();

            this.HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }
    }
    
	//操作提示
	public class CMD_S_OperateNotify : StructBase
    {
        public ushort wResumeUser;				//还原用户
        public byte cbActionMask;				//动作掩码
        public byte cbActionCard;				//动作扑克

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();

        public static int Size
        {
            get
            {
                // 2-byte seat + mask byte + card byte = 4, then the nested item.
                return 2 + 1 + 1 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.wResumeUser = this.ReadWord();
            this.cbActionMask = this.ReadByte();
            this.cbActionCard = this.ReadByte();

            this.HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }
    }
    
	//游戏结束
	public class CMD_S_GameEnd : StructBase
    {
        public byte cbChiHuCard;					// 地胡不为0
        public UInt16 wProvideUser;					// 地胡为最后出牌者，自摸为自己
        public long[] lGameScore = new long[CmdHuapaiMulti.PlayerNumber];		// 每个玩家的输赢分数
        /// <summary>
        /// One count per seat, paired with the flat 288-byte cbCardData block that follows.
        /// </summary>
        public byte[] cbCardCount;		// 胡牌扑克数目,胡牌玩家的手牌(一般跟显示出的胡牌数目要一致)
        public byte[] cbCardData;		// 胡牌扑克，可能含有花牌
        
        public byte bGoldCard;						//财神
        public Int64 lTax;							// 财神抽水

        public UInt16 wChiHuUserCount;                // 记录胡牌用户数目（有的玩家放炮、赔杠同样会增加lHuScore，因此这里要记录）
        public bool bIsQuit;                          // 是否强退
        public UInt16 wWinner;//大赢家
        /// <summary>
        /// int is 4 bytes, so the 8 entries take 32 bytes and are read with ReadLong rather than
        /// ReadLongLong.
        /// </summary>
        public int[] lHuPoint = new int[CmdHuapaiMulti.PlayerNumber];					//各玩家的胡息数

        /// <summary>
        /// Size and Init both count exactly 5 bytes here rather than PlayerNumber, so changing the
        /// seat count does not change this field's width.
        /// </summary>
        public byte[] cbHuaHandCount;         //玩家花牌数(一般跟手牌数目要一致，but有的时候因为杠牌导致手牌为0，因此还是要单独记录)

        public CmdHuapai.CMD_HuCardItem HuCardItem = new CmdHuapai.CMD_HuCardItem();//胡牌类型

        public static int Size
        {
            get
            {
                // Marshal.SizeOf gives 8 for Int64 and 4 for int, so with 8 seats this is
                // 1+2+64+8+288+1+8+2+1+2+32+5 = 414 fixed bytes, then the nested item.
                return 1 + 2 + Marshal.SizeOf(typeof(Int64)) * CmdHuapaiMulti.PlayerNumber + CmdHuapaiMulti.PlayerNumber + 288 + 1 + 8 + 2 + 1 + 2 + Marshal.SizeOf(typeof(int)) * CmdHuapaiMulti.PlayerNumber + 5 + CmdHuapai.CMD_HuCardItem.Size;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbChiHuCard = this.ReadByte();
            this.wProvideUser = this.ReadWord();
            for (int i0 = 0; i0 < CmdHuapaiMulti.PlayerNumber; ++i0) this.lGameScore[i0] = this.ReadLongLong();
            this.cbCardCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
            this.cbCardData = this.ReadBytes(288);
            this.bGoldCard = this.ReadByte();
            this.lTax = this.ReadLongLong();
            this.wChiHuUserCount = this.ReadWord();
            this.bIsQuit = this.ReadBoolean();
            this.wWinner = this.ReadWord();
            for (int i0 = 0; i0 < CmdHuapaiMulti.PlayerNumber; ++i0) this.lHuPoint[i0] = this.ReadLong();
            this.cbHuaHandCount = this.ReadBytes(5);
            this.HuCardItem.Init(this.ReadBytes(CmdHuapai.CMD_HuCardItem.Size));
        }
    }

    /// 藏牌
    public class CMD_C_CangCard : StructBase
    {
        /// <summary>
        /// Client request for a 藏牌 action: two single bytes, written by ToArray and read back by
        /// Init in the same order.
        /// </summary>
        public byte cbOperateCode;//操作码
        public byte cbOperateCard;//相应的操作码不一样导致这个值有可能是牌数据或者胡息数 

        public static int Size
        {
            get
            {
                return 2;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbOperateCode = this.ReadByte();
            this.cbOperateCard = this.ReadByte();
        }

        /// <summary>
        /// Writes in the same order Init reads, so the bytes match the layout Init expects; the
        /// writes come before base.ToArray, whose return value is passed on as the serialized
        /// message.
        /// </summary>
        public override byte[] ToArray()
        {
            this.WriteByte(this.cbOperateCode);
            this.WriteByte(this.cbOperateCard);
            return base.ToArray();
        }
    }
    
	//操作命令
	public class CMD_C_OperateCard : StructBase
    {
        /// <summary>
        /// Client operation request, with the same two-byte layout and write order as
        /// CMD_C_CangCard.
        /// </summary>
        public byte cbOperateCode;					// 操作代码
        public byte cbOperateCard;					// 操作扑克
        public static int Size
        {
            get
            {
                return 2;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbOperateCode = this.ReadByte();
            this.cbOperateCard = this.ReadByte();
        }

        /// <summary>
        /// Same ordering rule as the other writers: fields are written first, then the bytes come
        /// from base.ToArray.
        /// </summary>
        public override byte[] ToArray()
        {
            this.WriteByte(this.cbOperateCode);
            this.WriteByte(this.cbOperateCard);
            return base.ToArray();
        }
    }
    
	public class CMD_C_OutCard : StructBase
    {
        /// <summary>
        /// One card byte is the whole request.
        /// </summary>
        public byte cbCardData;				//出牌扑克
        
        public static int Size
        {
            get
            {
                return 1;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbCardData = this.ReadByte();
        }

        public override byte[] ToArray()
        {
            // Write the single field before calling base.ToArray, since the returned bytes come
            // from that call.
            this.WriteByte(this.cbCardData);
            return base.ToArray();
        }
    }

    public class CMD_CANG_INFO : StructBase
    {
        /// <summary>
        /// One 藏牌 count byte per seat; the whole message is PlayerNumber bytes long.
        /// </summary>
        public byte[] cbUserCangCount;
        public static int Size
        {
            get
            {
                return CmdHuapaiMulti.PlayerNumber;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbUserCangCount = this.ReadBytes(CmdHuapaiMulti.PlayerNumber);
        }
    }

}
