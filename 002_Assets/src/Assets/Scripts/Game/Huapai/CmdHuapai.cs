/// <summary>
/// Defines the game's wire protocol: state codes, server (SUB_S_*) and client (SUB_C_*) subcommand
/// codes, static handlers and nested StructBase message types. Each On_ handler passes a server
/// payload on untouched. Two of them post it to MessageEvent under a string key, and the rest call
/// EventGameDispatcher. Server messages are decoded in Init by sequential reads from the buffer set
/// by base.Init. Client commands are encoded in ToArray by Write calls followed by base.ToArray.
/// Each Size adds up the field widths in read order, and nested items are cut out with
/// ReadBytes(Item.Size) before their own Init runs, so reads, Size and sender layout must stay in
/// step.
/// </summary>
public class CmdHuapai
{
	/// <summary>
	/// Game-state codes share values with some subcommand codes (101 is both GS_HP_CANG and
	/// SUB_S_OUT_CARD), so compare them only against other state codes.
	/// </summary>
	public const int GS_HP_FREE = 0;
	public const int GS_HP_CANG = 101;
	public const int GS_HP_PLAY = 102;

	/// <summary>
	/// Server subcommand codes are not declared in numeric order (112 sits before 102), but all
	/// fourteen values are distinct, so each can select its own handler.
	/// </summary>
	public const int SUB_S_GAME_STARTCANG = 98;
	public const int SUB_S_GAME_STARTPLAY = 99;
	public const int SUB_S_OUT_CARD = 101;
	public const int SUB_S_SEND_CANGCARD = 112;
	public const int SUB_S_SEND_CARD = 102;
	public const int SUB_S_OPERATE_NOTIFY = 103;
	public const int SUB_S_OPERATE_RESULT = 104;
	public const int SUB_S_USER_CARD = 105;
	public const int SUB_S_CANG_RESULT = 124;
	public const int SUB_S_GAME_END = 106;
	public const int SUB_S_DECIDE_BANKER = 108;
	public const int SUB_S_GUANG_GAO = 109;
	public const int SUB_S_TUO_GUAN = 130;
	public const int SUB_S_CANG_INFO = 160;

	/// <summary>
	/// Client subcommand codes go with the CMD_C_* structs below; the six values are distinct from
	/// each other but overlap the game-state value 0 range only in kind, not in number.
	/// </summary>
	public const int SUB_C_OUT_CARD = 1;
	public const int SUB_C_CANG_CARD = 2;
	public const int SUB_C_OPERATE_CARD = 3;
	public const int SUB_C_TUO_GUAN = 4;
	public const int SUB_C_GET_USER_CARD = 5;
	public const int SUB_C_CANG_INFO = 10;

	public static void On_SUB_S_GAME_STARTPLAY(byte[] data)
	{
		// The key is "MDM_GF_GAME_" plus the constant's name, and a listener must register with
		// exactly this string or the payload is dropped silently by the lookup.
		MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_GAME_STARTPLAY", data);
	}

	public static void On_SUB_S_GAME_STARTCANG(byte[] data)
	{
		MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_S_GAME_STARTCANG", data);
	}

	public static void On_SUB_S_SEND_CANGCARD(byte[] data)
	{
		// From here on, handlers call a typed EventGameDispatcher method instead of a string key,
		// still passing the raw bytes so the listener does its own Init.
		EventGameDispatcher.EventGameSendCangCard(data);
	}

	public static void On_SUB_S_SEND_CARD(byte[] data)
	{
		EventGameDispatcher.EventGameSendCard(data);
	}

	public static void On_SUB_S_OUT_CARD(byte[] data)
	{
		// Only logs a fixed marker before forwarding; the payload is not decoded here.
		Log.Debug("**************************收到发牌消息********************");
		EventGameDispatcher.EventGameOutCard(data);
	}

	public static void On_SUB_S_OPERATE_NOTIFY(byte[] data)
	{
		EventGameDispatcher.EventGameOperateNotify(data);
	}

	public static void On_SUB_S_CANG_RESULT(byte[] data)
	{
		EventGameDispatcher.EventGameCangResult(data);
	}

	public static void On_SUB_S_OPERATE_RESULT(byte[] data)
	{
		EventGameDispatcher.EventGameOperateResult(data);
	}

	public static void On_SUB_S_GAME_END(byte[] data)
	{
		EventGameDispatcher.EventGameEnd(data);
	}

	public static void On_SUB_S_TUO_GUAN(byte[] data)
	{
		EventGameDispatcher.EventGameTuoGuan(data);
	}

	//组合子项
	public class CMD_WeaveItem : StructBase
	{
		/// <summary>
		/// One meld entry of six bytes, decoded in the field order below; CMD_S_StatusPlay reads 24
		/// of these back to back.
		/// </summary>
		public byte cbWeaveKind;								//组合类型
		public byte cbCenterCard;								//中心扑克
		public byte cbPublicCard;								//公开标志
		public ushort wProvideUser;								//供应用户
		public byte cbHuaCardCount;                             //伴花数目

		public static int Size
		{
			get
			{
				// 1 + 1 + 1 + 2 + 1 = 6, with wProvideUser counted as a 2-byte word;
				// CMD_S_StatusPlay multiplies this by 24, giving 144 bytes.
				return 1 + 1 + 1 + 2 + 1;
			}
		}

		public override void Init(byte[] data)
		{
			// Fields are read in declaration order from the buffer given to base.Init; swapping
			// two reads or changing a width shifts every later field.
			base.Init(data);
			this.cbWeaveKind = ReadByte();
			this.cbCenterCard = ReadByte();
			this.cbPublicCard = ReadByte();
			this.wProvideUser = ReadWord();
			this.cbHuaCardCount = ReadByte();
		}
		public override string ToString()
		{
			return string.Format("[CMD_WeaveItem:cbWeaveKind = {0},cbCenterCard = {1},cbPublicCard = {2},wProvideUser = {3},cbHuaCardCount = {4}]",cbWeaveKind,cbCenterCard,cbPublicCard,wProvideUser,cbHuaCardCount);
		}
	}
    
    //胡牌子项
    public class CMD_HuCardItem : StructBase
    {
        /// <summary>
        /// The four arrays are fixed-width on the wire (2, 8, 8, 8 bytes) whatever their contents,
        /// and the three bytes after them complete the item.
        /// </summary>
        public byte[] cbYaKou; //押口 几口打 
        public byte[] cbWeaveKind; //组合类型
        public byte[] cbCenterCard; //中心扑克
        public byte[] cbHuaCardCount; //伴花数目
        public byte cbHuPoint; //小胡 分数
        public byte cbHuScore;  //大胡分数
        public byte cbGoldCard; //赖子扑克

        /// <summary>
        /// 结构体大小
        /// </summary>
        public static int Size
        {
            get
            {
                // 2 + 8 * 3 + 1 * 3 = 29 bytes. Every message that embeds this item adds this
                // value to its own Size and slices exactly this many bytes for it.
                return 2 + 8 * 3 + 1 * 3;
            }
        }

        /// <summary>
        /// Builds an item with zeroed scalars and arrays sized as Init would read them (2 and three
        /// times 8), so callers can use it where no payload has been decoded.
        /// </summary>
        public static CmdHuapai.CMD_HuCardItem GetInstance()
        {
            return new CmdHuapai.CMD_HuCardItem
            {
                cbCenterCard = new byte[8],
                cbGoldCard = 0,
                cbHuaCardCount = new byte[8],
                cbHuPoint = 0,
                cbHuScore = 0,
                cbWeaveKind = new byte[8],
                cbYaKou = new byte[2]
            };
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbYaKou = ReadBytes(2);
            cbWeaveKind = ReadBytes(8);
            cbCenterCard = ReadBytes(8);
            cbHuaCardCount = ReadBytes(8);
            cbHuPoint = ReadByte();
            cbHuScore = ReadByte();
            cbGoldCard = ReadByte();
        }


        public override string ToString()
        {
            // Arrays go through Array2String and scalars through ToString, giving a single-line
            // dump for logs.
            return string.Format("[CMD_HuCardItem:" +
                                 "cbYaKou={0} | " +
                                 " cbWeaveKind={1} | " +
                                 " cbCenterCard={2} | " +
                                 " cbHuaCardCount={3} | " +
                                 " cbHuPoint={4} | " +
                                 " cbHuScore={5} | " +
                                 " cbGoldCard={6}]",
                                 Array2String(cbYaKou),
                                 Array2String(cbWeaveKind),
                                 Array2String(cbCenterCard),
                                 Array2String(cbHuaCardCount),
                                 cbHuPoint.ToString(),
								 cbHuScore.ToString(),
                                 cbGoldCard.ToString()
                                );
        }
    }

    public class CMD_CangCardItem : StructBase
    {
        /// <summary>
        /// The two counts come just before their card arrays; the arrays are read at fixed widths
        /// of 6 and 5 bytes whatever the counts hold.
        /// </summary>
        public byte cbSiCangCount;
        public byte[] cbSiCangCardData;
        public byte cbWuCangCount;
        public byte[] cbWuCangCardData;

        public static int Size
        {
            get
            {
                // 1 + 6 + 1 + 5 = 13, matching the four reads in Init.
                return 13;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            cbSiCangCount = ReadByte();
            cbSiCangCardData = ReadBytes(6);
            cbWuCangCount = ReadByte();
            cbWuCangCardData = ReadBytes(5);
        }
    }

	//开始状态
	public class CMD_S_DecideBanker : StructBase
	{
        /// <summary>
        /// Here the user is a single byte, unlike the 2-byte ushort user fields in the other
        /// messages, so the whole struct is just two bytes.
        /// </summary>
        public byte bUserID;                                  //定庄玩家
        public byte bCardData;                                //定庄的那张牌
        
        /// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size
        {
            get
            {
                return 1+1;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
			this.bUserID = ReadByte ();
			this.bCardData = ReadByte ();
        }
	}

	/// <summary>
	/// Payload for the start of the hide phase: a fixed header, 26 hand bytes and a trailing
	/// CMD_HuCardItem.
	/// </summary>
	public class CMD_S_GameStartCang : StructBase {
		public long  lCellScore;								//每项扣点
		public ushort  wFirstCurrentUser;						//当前用户
		public byte  cbFirstCurrentAction;                      //定庄的用户操作
		public ushort  wBankerUser;								//庄家用户
		public byte[] cbCardData;					//扑克列表
        /// <summary>
        /// Created with the object, so Init refills this same instance rather than allocating a new
        /// one, and ToString works even before Init.
        /// </summary>
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();              //打牌伴花和跑子
		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 8 + 2 + 1 + 2 + 26 = 39 header bytes plus the 29-byte item, 68 in all.
				return 8 + 2 + 1 + 2 + 26 + CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			// lCellScore is read as an 8-byte value (ReadLongLong), matching the leading 8 in
			// Size.
			this.lCellScore = ReadLongLong ();
			this.wFirstCurrentUser = ReadWord ();
			this.cbFirstCurrentAction = ReadByte ();
			this.wBankerUser = ReadWord ();
			this.cbCardData = ReadBytes (26);
			// ReadBytes takes the next 29 bytes, so the outer read position moves exactly past the
			// item; the nested Init then parses that slice from its own start.
			this.HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}

		public override string ToString ()
		{
			return string.Format ("CMD_S_GameStartCang: " + 
				"lCellScore={0}," +
				"wFirstCurrentUser={1}," +
				"cbFirstCurrentAction={2}," + 
				"wBankerUser={3}," + 
				"cbCardData={4}," +
				"HuCardItem={5}",
				lCellScore, 
				wFirstCurrentUser,
				cbFirstCurrentAction,
				wBankerUser, 
				Array2String (cbCardData),
                HuCardItem.ToString());
		}
	}

	//开始状态
	public class CMD_S_GameStartPlay : StructBase 
	{
		public long  lCellScore;								//每项扣点
		public ushort  wCurrentUser;							//当前用户
        public byte  cbCurrentAction;                      //当前定庄的用户操作
        public ushort  wBankerUser;                              //庄家用户
		public byte[] cbCardData;					//扑克列表

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// The same 39-byte header as CMD_S_GameStartCang without the trailing item, so the
				// two structs stay interchangeable only up to cbCardData.
				return 8 + 2 + 1 + 2 + 26;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.lCellScore = ReadLongLong ();
            this.wCurrentUser = ReadWord();
            this.cbCurrentAction = ReadByte();
			this.wBankerUser = ReadWord();
			this.cbCardData = ReadBytes (26);
        }
		
		public override string ToString ()
		{
			return string.Format ("CMD_S_GameStartPlay: " + 
			                      "lCellScore={0}," +
                                  "wCurrentUser={1}," +
                                  "cbCurrentAction={2}," + 
								  "wBankerUser={3}," + 
			                      "cbCardData={4}",
			                      lCellScore, 
								  wCurrentUser,
                                  cbCurrentAction,
								  wBankerUser, 
			                      Array2String (cbCardData)
			                      );
		}
	}

	//操作结果
	public class CMD_S_OperateResult : StructBase 
	{
		public ushort  wOperateUser;                                 //操作用户
		public ushort  wProvideUser;                              //供应用户
		public byte  cbOperateCode;                                  //操作代码
		public byte  cbOperateCard;                                //操作扑克
        public byte cbHuaCardCount;                               //伴花数目
        public ushort wCurrentUser;                              //当前操作用户
        public byte cbCurrentAction;                                 //当前定庄的用户操作

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 2 + 2 + 1 + 1 + 1 + 2 + 1 = 10 bytes: three words and four single bytes, in the
				// order Init reads them.
				return 2 + 2 + 1 + 1 + 1+2+1;
			}
		}

		public override void Init (byte[] data)
		{
			base.Init (data);
			this.wOperateUser = ReadWord ();
			this.wProvideUser = ReadWord ();
			this.cbOperateCode = ReadByte ();
			this.cbOperateCard = ReadByte ();
            this.cbHuaCardCount = ReadByte();
            this.wCurrentUser = ReadWord();
            // The current user and action come last, after the operation details, so a reader of
            // only the first seven bytes still gets the complete operation.
            this.cbCurrentAction = ReadByte();
		}
		
		public override string ToString () {
			return string.Format ("CMD_S_OperateResult:" +
                "wOperateUser={0}, " +
                "wProvideUser={1}, " +
                "cbOperateCode={2}, " + 
				"cbOperateCard={3}, " + 
                "cbHuaCardCount={4}, " +
                "wCurrentUser={5}, " +
                "cbCurrentAction={6}",
				wOperateUser, 
				wProvideUser,
				cbOperateCode, 
				cbOperateCard, 
                cbHuaCardCount, 
                wCurrentUser, 
                cbCurrentAction);
		}
	}

	//藏牌结果
	public class CMD_S_CangResult : StructBase
	{
		public ushort  wOperateUser;							//操作用户
		public byte  cbOperateCode;							//操作代码
		public byte  cbOperateCard;							//操作扑克
        public ushort wCurrentUser;                              //当用户
        public byte  cbCurrentAction;                              //当前操作
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 2 + 1 + 1 + 2 + 1 = 7 header bytes plus the 29-byte item, 36 in all.
				return 2 + 1 + 1+2+1+CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.wOperateUser = ReadWord ();
			this.cbOperateCode = ReadByte ();
			this.cbOperateCard = ReadByte ();
            this.wCurrentUser = ReadWord();
            this.cbCurrentAction = ReadByte();
            // The item is the last field, so its slice ends the buffer as Size counts it.
            this.HuCardItem.Init (ReadBytes (CMD_HuCardItem.Size));
		}
		
		public override string ToString () {
			return string.Format ("CMD_S_CangResult: " +
				"wOperateUser={0}, " +
				"cbOperateCode={1}, " +
				"cbOperateCard={2}, " + 
				"wCurrentUser={3}," +
                "cbCurrentAction={4}, " +
                "HuCardItem={5}",
				                      wOperateUser, 
				                      cbOperateCode, 
				                      cbOperateCard,
                                      wCurrentUser,
                                      cbCurrentAction,
                                      HuCardItem.ToString());
		}
	}

	/// <summary>
	/// Scene data for the free state: 8-byte cell score then a 2-byte banker, 10 bytes.
	/// </summary>
	public class CMD_S_StatusFree : StructBase {
		public long lCellScore;	//基础积分
		public ushort wBankerUser;	//庄家用户

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				return 8 + 2;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.lCellScore = ReadLongLong ();
			this.wBankerUser = ReadWord ();
		}
		
		public override string ToString ()
		{
            return string.Format("CmdGFScene CMD_S_StatusFree: " + 
					"lCellScore={0},wBankerUser={1}",
			                      lCellScore, wBankerUser);
		}
	}

	//藏牌状态
	public class CMD_S_StatusCang : StructBase
	{
		public long  lCellScore;									//基础积分
		public ushort  wBankerUser;                              //定庄玩家
		public ushort  wCurrentUser;								//当前玩家

		/// <summary>
		/// cbCardData below is always read as 36 bytes whatever cbCardCount holds.
		/// </summary>
		public byte cbCardCount;                                //扑克数目
        public byte[] cbCardData;                       //手上扑克

		public byte[] cbUserCardCount;					//扑克数目
		public byte cbLeftCardCount;								//剩余数目
		public byte bSiCangCount;									//藏4牌数量
		public byte[] bSiCangIndex;					//藏4牌下标
		
		public byte bWuCangCount;									//藏5牌数量
		public byte[] bWuCangIndex;					//藏5牌下标

        public ushort wFirstCurrentUser;                              //当前用户
        public byte cbFirstCurrentAction;                      //定庄的用户操作

        /// <summary>
        /// Stays null until Init runs, and Init allocates a fresh item each time; ToString before
        /// Init throws a NullReferenceException at HuCardItem.ToString().
        /// </summary>
        public CMD_HuCardItem HuCardItem=null;              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 8 + 2 + 2 + 1 + 36 + 3 + 1 + 1 + 8 + 1 + 8 + 2 + 1 = 74, plus 29 for the item,
				// gives 103 bytes.
				return 8 + 2 + 2 + 1 + 36 + 3 + 1 + 1 + 8 + 1 + 8 + 2 + 1 + CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.lCellScore = ReadLongLong ();  
			this.wBankerUser = ReadWord ();  
			this.wCurrentUser = ReadWord (); 
            this.cbCardCount = ReadByte();  
            this.cbCardData = ReadBytes(36);  
            // Three bytes, one per entry, read as a raw array with no per-entry decoding.
            this.cbUserCardCount = ReadBytes(3);
			this.cbLeftCardCount = ReadByte ();
			this.bSiCangCount = ReadByte ();  
            // Each count is followed by a fixed 8-byte index array; the count is not used to limit
            // the read.
            this.bSiCangIndex = ReadBytes(8);  
			this.bWuCangCount = ReadByte ();  
            this.bWuCangIndex = ReadBytes(8); 
			this.wFirstCurrentUser = ReadWord ();  
			this.cbFirstCurrentAction = ReadByte ();  
			this.HuCardItem = new CMD_HuCardItem();
			this.HuCardItem.Init (ReadBytes (CMD_HuCardItem.Size));
        }
		
		public override string ToString () {
            return string.Format("CmdGFScene CMD_S_StatusCang:" +
				"lCellScore={0}," +
				"wBankerUser={1}," +
				"wCurrentUser={2}," +
                "cbCardCount={3}," + 
                "cbCardData={4}," +
                "cbUserCardCount={5}," +
				"cbLeftCardCount={6}," + 
				"bSiCangCount={7}," + 
				"bSiCangIndex={8}," + 
				"bWuCangCount={9}," + 
				"bWuCangIndex={10}," +
				"wFirstCurrentUser={11}," +
				"cbFirstCurrentAction={12}," +
				"HuCardItem={13}",
				                      lCellScore, 
				                      wBankerUser, 
				                      wCurrentUser,
                                      cbCardCount,
                                      Array2String(cbCardData),
                                      Array2String(cbUserCardCount),
				                      cbLeftCardCount,
				                      bSiCangCount,
				                      Array2String(bSiCangIndex),
				                      bWuCangCount,
                                      Array2String(bWuCangIndex),
									  wFirstCurrentUser, 
									  cbFirstCurrentAction, 
				                      HuCardItem.ToString());
		}
	}

	//游戏状态
	public class CMD_S_StatusPlay : StructBase {
		public long  lCellScore;							  //基础积分
		public ushort  wBankerUser;								  //庄家用户
		public ushort  wCurrentUser;							  //当前玩家
		public byte  cbActionCard;								  //动作扑克
		public byte  cbActionMask;								  //动作掩码
		public ushort  wOutCardUser;							      //出牌用户
		public byte  cbOutCardData;                                   //出牌扑克
		public byte[] cbDiscardCount;							  //丢弃次数
		public byte[] cbDiscardCard;						  //丢弃记录

		public byte cbCardCount;                                //扑克数目
		public byte[] cbCardData;                       //手上扑克

		public byte[] cbUserCardCount;							  //扑克数目
		public byte cbLeftCardCount;							  //剩余数目
		public byte[] cbWeaveCount;							  //组合数目
		/// <summary>
		/// Allocates 24 slots up front, but they stay null until Init fills each one with a new
		/// decoded item.
		/// </summary>
		public CMD_WeaveItem[] WeaveItemArray = new CMD_WeaveItem[24];           //组合扑克

		public byte bSiCangCount;									//藏4牌数量
		public byte[] bSiCangIndex;					//藏4牌下标

		public byte bWuCangCount;									//藏5牌数量
		public byte[] bWuCangIndex;					//藏5牌下标

		public CMD_HuCardItem HuCardItem=null;              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 8 + 2 + 2 + 1 + 1 + 2 + 1 + 3 + 102 + 1 + 36 + 3 = 162, then + 1 + 3 = 166, + 6
				// * 24 = 310, + 1 + 8 + 1 + 8 = 328, + 29 = 357 bytes.
				return 8 + 2 + 2 + 1 + 1 + 2 + 1 + 3 + 102 + 1 + 36 + 3
                    + 1 + 3 + (CMD_WeaveItem.Size * 24)
					+ 1 + 8 + 1 + 8 + CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.lCellScore = ReadLongLong();
			this.wBankerUser = ReadWord ();
			this.wCurrentUser = ReadWord ();
			this.cbActionCard = ReadByte ();
			this.cbActionMask = ReadByte ();
			this.wOutCardUser = ReadWord ();
			this.cbOutCardData = ReadByte ();
            // Discard counts (3 bytes) come before the 102-byte discard record; both are fixed
            // widths that Size counts as 3 and 102.
            this.cbDiscardCount = ReadBytes(3);
            this.cbDiscardCard = ReadBytes(102);
			this.cbCardCount = ReadByte ();
            this.cbCardData = ReadBytes(36);
            this.cbUserCardCount = ReadBytes(3);
			this.cbLeftCardCount = ReadByte ();
            this.cbWeaveCount = ReadBytes(3);
			// All 24 items are read, 144 bytes in all, whatever cbWeaveCount holds, so the reads
			// after the loop land at the same offset every time.
			for (int i = 0; i < WeaveItemArray.Length; i++)
			{
				WeaveItemArray [i] = new CMD_WeaveItem ();
				WeaveItemArray [i].Init (ReadBytes(CMD_WeaveItem.Size));
			}
			this.bSiCangCount = ReadByte ();
            this.bSiCangIndex = ReadBytes(8);
			this.bWuCangCount = ReadByte ();
            this.bWuCangIndex = ReadBytes(8);
            // A new item is allocated on each Init, as in CMD_S_StatusCang, so ToString also needs
            // Init to have run first.
            this.HuCardItem = new CMD_HuCardItem();
			this.HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}
		
		public override string ToString () {
			return string.Format ("CmdGFScene CMD_S_StatusPlay: " + 
			                      "lCellScore={0}," +
			                      "wBankerUser={1}," +
			                      "wCurrentUser={2}," +
			                      "cbActionCard={3}," + 
			                      "cbActionMask={4}," + 
			                      "wOutCardUser={5}," + 
			                      "cbOutCardData={6}," + 
			                      "cbDiscardCount={7}," +
			                      "cbDiscardCard={8}," +
			                      "cbCardCount={9}," +
			                      "cbCardData={10}," +
			                      "cbUserCardCount={11}," +
			                      "cbLeftCardCount={12}," +
			                      "cbWeaveCount={13}," +
			                      "WeaveItemArray={14}," +
			                      "bSiCangCount={15}," +
			                      "bSiCangIndex={16}," +
			                      "bWuCangCount={17}," +
			                      "bWuCangIndex={18}," +
			                      "HuCardItem={19}",
			                      lCellScore, 
			                      wBankerUser, 
			                      wCurrentUser,
			                      cbActionCard, 
			                      cbActionMask, 
			                      wOutCardUser,
			                      cbOutCardData,
			                      Array2String (cbDiscardCount),
			                      Array2String (cbDiscardCard),
			                      cbCardCount,
			                      Array2String (cbCardData),
			                      Array2String (cbUserCardCount),
			                      cbLeftCardCount,
			                      Array2String (cbWeaveCount),
			                      Array2String (WeaveItemArray),
			                      bSiCangCount, Array2String (bSiCangIndex),
			                      bWuCangCount, 
			                      Array2String (bWuCangIndex),
			                      HuCardItem.ToString());
		}
	}

	//发送扑克数据包
	public class CMD_S_OutCard : StructBase {
		/// <summary>
		/// 2-byte user then 1-byte card, 3 bytes.
		/// </summary>
		public ushort  wOutCardUser;  //出牌用户
		public byte  cbOutCardData;  //出牌扑克

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				return 2 + 1;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.wOutCardUser = ReadWord ();
			this.cbOutCardData = ReadByte ();
		}
		
		public override string ToString () {
			return string.Format ("CMD_S_OutCard: " +
				"wOutCardUser={0}," +
				"cbOutCardData={1}",
				wOutCardUser,
				cbOutCardData);
		}
	}

    //藏、补牌
    public class CMD_S_SendCangCard : StructBase
    {
        public byte cbSendCount;                                    //发牌数目
        public byte[] cbCardData;                      //发牌列表 0,1代表3、4藏或5藏牌
        public ushort wCurrentUser;                                 //当前用户

        /// <summary>
        /// 结构体大小
        /// </summary>
        public static int Size
        {
            get
            {
                // 1 + 2 + 2 = 5: the count byte, a fixed 2-byte card array and the 2-byte current
                // user.
                return 1 + 2 + 2;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbSendCount = ReadByte();
            this.cbCardData = ReadBytes(2);
            this.wCurrentUser = ReadWord();
        }

        public override string ToString()
        {
            return string.Format("CMD_S_SendCangCard:" +
                "cbSendCount={0}, " +
                "cbCardData={1}, " +
                "wCurrentUsera={2}",
                                  cbSendCount,
                                  Array2String(cbCardData),
                                  wCurrentUser);
        }
    }

	//发送扑克数据包
	public class CMD_S_SendCard : StructBase
	{
		public byte cbSendCount;  //发牌数目
		public byte[] cbCardData;  //发牌列表
		public byte cbActionMask;  //动作掩码
		public ushort wCurrentUser;  //当前用户
        public bool bIsHD;                                  //是否是海底摸打
        /// <summary>
        /// Created with the object like in CMD_S_GameStartCang, so Init reuses this instance.
        /// </summary>
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 1 + 2 + 1 + 2 + 1 = 7 header bytes plus the 29-byte item, 36 in all.
				return 1 + 2 + 1 + 2 + 1 + CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.cbSendCount = ReadByte ();
            this.cbCardData = ReadBytes(2);
			this.cbActionMask = ReadByte ();
			this.wCurrentUser = ReadWord ();
			// The flag takes one byte on the wire, counted as the last 1 before the item in Size.
			this.bIsHD = ReadBoolean ();
            this.HuCardItem.Init (ReadBytes (CMD_HuCardItem.Size));
		}
		
		public override string ToString () {
			return string.Format ("CMD_S_SendCard:" +
				"cbSendCount={0}, " +
				"cbCardData={1}, " +
				"cbActionMask={2}, " + 
				"wCurrentUser={3}, " +
				"bIsHD={4}, " +
                "HuCardItem={5}",
									  cbSendCount,
									  Array2String (cbCardData),
									  cbActionMask, 
									  wCurrentUser,
									  bIsHD,
                                      HuCardItem.ToString());
		}
	}

	//操作提示
	public class CMD_S_OperateNotify : StructBase
    {
		public ushort wResumeUser;  //还原用户
		public byte cbActionMask;  //动作掩码
        public byte cbActionCard;  //动作掩码
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 2 + 1 + 1 = 4 header bytes plus the 29-byte item, 33 in all.
				return 2 + 1 + 1 + CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.wResumeUser = ReadWord ();
			this.cbActionMask = ReadByte ();
            this.cbActionCard = ReadByte();
            this.HuCardItem.Init (ReadBytes (CMD_HuCardItem.Size));
		}
		
		public override string ToString () {
			return string.Format ("CMD_S_OperateNotify:" +
				"wResumeUser={0}," +
                "cbActionMask={1}," +
                "cbActionCard={2}," +
                "HuCardItem={3}",
				wResumeUser,
                cbActionMask, cbActionCard,
                HuCardItem.ToString());
		}
    }

    //游戏结束
    public class CMD_S_GameEnd : StructBase
    {
		public byte cbChiHuCard;                            //吃胡扑克
		public ushort wProvideUser;						//点炮用户
		/// <summary>
		/// The length of this preallocated array drives the read loop in Init, so three 8-byte
		/// scores (24 bytes) are consumed, matching 8*3 in Size.
		/// </summary>
		public long[] lGameScore = new long[3];							//游戏积分
		public byte[] cbCardCount;							//手上扑克
		public byte[] cbCardData;						//扑克信息

		public byte bGoldCard;                                  //赖子扑克
		public long lTax;                                     // 本局开销(台桌费+税收)

		public ushort wChiHuUserCount;                        //胡牌玩家数   端 流局结算
		public bool bIsQuit;                                 //玩家是否掉线逃跑本局结束   端  掉線结算
		public ushort wWinner;                               //胜利玩家 端  掉线结算 

		public int lHuPoint;										 //胡牌分数
		public byte[] cbHuaHandCount;						//手上伴花数目
        public CMD_HuCardItem HuCardItem = new CMD_HuCardItem();              //打牌伴花和跑子

		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size {
			get {
				// 1 + 2 + 24 + 3 + 108 + 1 + 8 + 2 + 1 + 2 + 4 + 5 = 161, plus 29 for the item,
				// gives 190 bytes.
				return 1 + 2+8*3 + 1*3 + 1*108+1+8+2+1+2+4+1*5+CMD_HuCardItem.Size;
			}
		}
		
		public override void Init (byte[] data)
		{
			base.Init (data);
            this.cbChiHuCard = ReadByte();
			this.wProvideUser = ReadWord ();
            for (int i = 0; i < lGameScore.Length; i++)
            {
                lGameScore[i] = ReadLongLong();
            }
			this.cbCardCount = ReadBytes (3);
            // 108 card bytes are read as one block; cbCardCount just above is a separate 3-byte
            // array.
            this.cbCardData = ReadBytes(108);
			this.bGoldCard = ReadByte ();
			this.lTax = ReadLongLong ();
			this.wChiHuUserCount = ReadWord ();
			// The flag is read as one byte, the 1 between wChiHuUserCount and wWinner in Size.
			this.bIsQuit = ReadBoolean ();
			this.wWinner = ReadWord ();
			// lHuPoint is an int read with ReadLong and counted as 4 bytes in Size, unlike the
			// 8-byte ReadLongLong fields such as lTax.
			this.lHuPoint = ReadLong ();
            this.cbHuaHandCount = ReadBytes(5);
            this.HuCardItem.Init (ReadBytes (CMD_HuCardItem.Size));
        }
		
		public override string ToString () {
			return string.Format ("CMD_S_GameEnd:" +
				"cbChiHuCard={0}, " +
				"wProvideUser={1}, " +
				"lGameScore={2}, " +
				"cbCardCount={3}, " +
				"cbCardData={4}, " +
				"bGoldCard={5}, " +
				"lTax={6}, " +
				"wChiHuUserCount={7}, " +
				"bIsQuit={8}, " +
				"wWinner={9}, " +
				"lHuPoint={10}, " +
				"cbHuaHandCount={11}, " + 
                "HuCardItem={12}",
                                      cbChiHuCard,
                                      wProvideUser,
                                      Array2String(lGameScore),
                                      Array2String(cbCardCount),
				                      Array2String (cbCardData),
				                      bGoldCard, lTax,
				                      wChiHuUserCount, bIsQuit, wWinner,
				                      lHuPoint, 
				                      Array2String (cbHuaHandCount),
                                      HuCardItem.ToString());
		}
    }

    //藏息状态
    public class CMD_CANG_INFO : StructBase {
        public byte[] cbUserCangCount;							  //组合数目

        /// <summary>
        /// 结构体大小
        /// </summary>
        public static int Size
        {
            get
            {
                // Three single bytes, read together as one 3-byte array.
                return 1 + 1 + 1;
            }
        }

        public override void Init(byte[] data)
        {
            base.Init(data);
            this.cbUserCangCount = ReadBytes(3);
        }

        public override string ToString()
        {
            return string.Format("CMD_CANG_INFO:cbUserCangCount={0}", Array2String(cbUserCangCount));
        }
    }

    //藏牌
    public class CMD_C_CangCard : StructBase
    {
        public byte cbOperateCode;											 //操作代码
        public byte cbOperateCard;											 //操作牌

        /// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size
        {
            get
            {
                return 1 + 1;
            }
        }

        /// <summary>
        /// Client-to-server direction: fields are written in order and base.ToArray returns the
        /// collected bytes, two in all, matching Size.
        /// </summary>
        public override byte[] ToArray()
        {
            this.WriteByte(cbOperateCode);
            this.WriteByte(cbOperateCard);
            return base.ToArray();
        }

        public override string ToString()
        {
            return string.Format("CMD_C_CangCard : cbOperateCode={0},cbOperateCard={1}", cbOperateCode, cbOperateCard);
        }
    }

    //操作命令
    public class CMD_C_OperateCard : StructBase 
	{
		public byte cbOperateCode;											 //操作代码
		public byte cbOperateCard;											 //操作牌
        
		/// <summary>
		/// 结构体大小
		/// </summary>
		public static int Size
        {
            get
            {
                return 1+1;
            }
        }
		
		public override byte[] ToArray()
		{
			// Same two-byte layout as CMD_C_CangCard; the two differ only in which client
			// subcommand code they are sent under.
			this.WriteByte (cbOperateCode);
            this.WriteByte(cbOperateCard);
			return base.ToArray();
		}
		
		public override string ToString ()
		{
			return string.Format ("CMD_C_OperateCard : cbOperateCode={0},cbOperateCard={1}",cbOperateCode,cbOperateCard);
		}
	}

    //出牌命令
    public class CMD_C_OutCard : StructBase
    {
        public byte cbCardData;											 //出牌牌数据

        /// <summary>
        /// 结构体大小
        /// </summary>
        public static int Size
        {
            get
            {
                return 1;
            }
        }

        public override byte[] ToArray()
        {
            // A single byte: the card to play.
            this.WriteByte(cbCardData);
            return base.ToArray();
        }

        public override string ToString()
        {
            return string.Format("CMD_C_OutCard : cbCardData={0}", cbCardData);
        }
    }

    //玩家托管
	public class CMD_C_TUO_GUAN : StructBase 
	{
		public ushort wChairID;
		public byte bTuoGuan;
		public static int Size
		{
			get{ return 2 + 1; }
		}
		
		public override byte[] ToArray( )
		{
			// The chair is written as a 2-byte word and the flag as one byte, 3 bytes matching
			// Size; this type keeps the default ToString.
			this.WriteWord( wChairID );
			this.WriteByte( bTuoGuan );
			return base.ToArray();
		}
	}

	//玩家扑克
	public class CMD_S_UserCard : StructBase 
	{
		public byte cbCardCount;                                //扑克数目
		public byte[] cbCardData;                      //手上扑克

		/// <summary>
		/// 结构体大小
		/// </summary>
		public const int Size = 1+36;
		
		public override void Init (byte[] data)
		{
			base.Init (data);
			this.cbCardCount = ReadByte ();
			// The 36-byte array is read in full whatever cbCardCount holds, matching the hand
			// block in the state messages.
			this.cbCardData = ReadBytes(36);
		}

		public override string ToString () {
			return string.Format ("CMD_S_UserCard: cbCardCount={0}, cbCardData={1}", cbCardCount,Array2String (cbCardData));
		}
	}
}
