/*
 * Adds the two-laizi (0x31) fields of 双别杠 to the CmdHuapai messages by subclassing each one. Every
 * server message whose base layout ends with a CMD_HuCardItem runs base.Init first, then moves the
 * input buffer back by the plain item's size and reads the item again at the longer SBG size, so
 * the two cbLZReplace bytes are taken from right after it. Some messages then read two more bytes
 * into cbLReplace. The client messages append their three extra bytes after the base ToArray
 * output. Each Size is the base size plus exactly the bytes that message adds, so Size, Init and
 * ToArray must change together.
 */
using System.Collections.Generic;

/// <summary>
/// 双别杠（SBG，3人，带两张癞子 0x31）游戏协议。
/// 结构与 CmdHuapai 相同，另加癞子字段；每个新字段排在 CmdHuapai 同名结构体所有字段之后
/// （服务器上的实际位置未知），Size/Init/ToArray 均按此顺序。
/// </summary>
public class CmdHuapaiSBG
{
	//胡牌子项 + 癞子替换
	public class CMD_HuCardItem : CmdHuapai.CMD_HuCardItem
	{
		/// <summary>
		/// Both slots default to 0xFF (no card replaced), so an item that is never read still means
		/// "neither laizi used".
		/// </summary>
		public byte[] cbLZReplace = new byte[] { 0xFF, 0xFF };	//两张癞子所替换的牌下标，0xFF 未替换

		public static new int Size
		{
			// Two more bytes than the plain item; every outer Size below that embeds an item
			// counts these same two bytes.
			get { return CmdHuapai.CMD_HuCardItem.Size + 2; }
		}

		/// <summary>
		/// Allocates the 8-slot weave arrays and the 2-byte ya-kou; cbLZReplace is not set here and
		/// keeps its {0xFF, 0xFF} field default.
		/// </summary>
		public static new CMD_HuCardItem GetInstance()
		{
			return new CMD_HuCardItem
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
			// Reads on from wherever base.Init stopped, so this only lands on the laizi bytes if
			// the base reads exactly its Size bytes.
			cbLZReplace = ReadBytes(2);
		}

		public override string ToString()
		{
			return base.ToString() + "[cbLZReplace=" + Array2String(cbLZReplace) + "]";
		}
	}

	public class CMD_S_GameStartCang : CmdHuapai.CMD_S_GameStartCang
	{
		/// <summary>
		/// The SBG item hides the base field, so code using this class reads the laizi-aware item
		/// while base code keeps its own field.
		/// </summary>
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_GameStartCang.Size + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			//胡牌子项在末尾：按带癞子替换的长度重读
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace);
		}
	}

	//藏牌状态
	public class CMD_S_StatusCang : CmdHuapai.CMD_S_StatusCang
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）
		public byte[] cbLReplace;										//癞子替换的牌下标

		public static new int Size
		{
			// +2 for the cbLZReplace inside the item, +2 for cbLReplace after it.
			get { return CmdHuapai.CMD_S_StatusCang.Size + 2 + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
			// Must run after the item is reread: cbLReplace follows the longer item, so swapping
			// the two reads would shift both by two bytes.
			cbLReplace = ReadBytes(2);
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace) + ",cbLReplace=" + Array2String(cbLReplace);
		}
	}

	//游戏状态
	public class CMD_S_StatusPlay : CmdHuapai.CMD_S_StatusPlay
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）
		public byte[] cbLReplace;										//癞子替换的牌下标

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_StatusPlay.Size + 2 + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
			cbLReplace = ReadBytes(2);
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace) + ",cbLReplace=" + Array2String(cbLReplace);
		}
	}

	//发送扑克数据包
	public class CMD_S_SendCard : CmdHuapai.CMD_S_SendCard
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_SendCard.Size + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace);
		}
	}

	//操作提示
	public class CMD_S_OperateNotify : CmdHuapai.CMD_S_OperateNotify
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_OperateNotify.Size + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace);
		}
	}

	//藏牌结果
	public class CMD_S_CangResult : CmdHuapai.CMD_S_CangResult
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）
		public byte[] cbLReplace;										//癞子替换的牌下标

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_CangResult.Size + 2 + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
			cbLReplace = ReadBytes(2);
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace) + ",cbLReplace=" + Array2String(cbLReplace);
		}
	}

	//操作结果
	public class CMD_S_OperateResult : CmdHuapai.CMD_S_OperateResult
	{
		/// <summary>
		/// This message has no hu item, so there is no rewind; the two bytes are simply read after
		/// the base fields.
		/// </summary>
		public byte[] cbLReplace;										//癞子替换的牌下标

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_OperateResult.Size + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			cbLReplace = ReadBytes(2);
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLReplace=" + Array2String(cbLReplace);
		}
	}

	//游戏结束（lHuPoint 沿用 CmdHuapai 的 int）
	public class CMD_S_GameEnd : CmdHuapai.CMD_S_GameEnd
	{
		public new CMD_HuCardItem HuCardItem = new CMD_HuCardItem();	//打牌伴花和跑子（带癞子替换）

		public static new int Size
		{
			get { return CmdHuapai.CMD_S_GameEnd.Size + 2; }
		}

		public override void Init(byte[] data)
		{
			base.Init(data);
			mInputBuffer.Position -= CmdHuapai.CMD_HuCardItem.Size;
			HuCardItem.Init(ReadBytes(CMD_HuCardItem.Size));
		}

		public override string ToString()
		{
			return base.ToString() + ",cbLZReplace=" + Array2String(HuCardItem.cbLZReplace);
		}
	}

	//藏牌（带癞子）
	public class CMD_C_CangCard : CmdHuapai.CMD_C_CangCard
	{
		public byte bFourToFive;											//四藏转五藏
		public byte cbLaiZiCount;											//使用癞子数目
		public byte cbLZReplace;											//癞子替换的牌下标

		public static new int Size
		{
			// The 3 matches the three single bytes ToArray appends.
			get { return CmdHuapai.CMD_C_CangCard.Size + 3; }
		}

		public override byte[] ToArray()
		{
			// The collection initializer appends after the base bytes in this written order;
			// reordering it changes the wire layout the server parses.
			List<byte> data = new List<byte>(base.ToArray()) { bFourToFive, cbLaiZiCount, cbLZReplace };
			return data.ToArray();
		}

		public override string ToString()
		{
			return base.ToString() + string.Format(",bFourToFive={0},cbLaiZiCount={1},cbLZReplace={2}", bFourToFive, cbLaiZiCount, cbLZReplace);
		}
	}

	//操作命令（带癞子）
	public class CMD_C_OperateCard : CmdHuapai.CMD_C_OperateCard
	{
		/// <summary>
		/// Same three trailing bytes as the hiding command above, in the same order.
		/// </summary>
		public byte bFourToFive;											//四藏转五藏
		public byte cbLaiZiCount;											//使用癞子数目
		public byte cbLZReplace;											//癞子替换的牌下标

		public static new int Size
		{
			get { return CmdHuapai.CMD_C_OperateCard.Size + 3; }
		}

		public override byte[] ToArray()
		{
			List<byte> data = new List<byte>(base.ToArray()) { bFourToFive, cbLaiZiCount, cbLZReplace };
			return data.ToArray();
		}

		public override string ToString()
		{
			return base.ToString() + string.Format(",bFourToFive={0},cbLaiZiCount={1},cbLZReplace={2}", bFourToFive, cbLaiZiCount, cbLZReplace);
		}
	}
}
