/// <summary>
/// Parses the room's table list. Each tagTableStatus holds a lock byte, a play byte and a raw note
/// of L_TABLE_NOTE bytes. CMD_GR_TableInfo packs a 2-byte count followed by a fixed array of
/// L_TABLE_STATUS such entries, and CMD_GR_TableStatus carries a single table's update in 4 bytes.
/// </summary>
public class tagTableStatus : StructBase
{
	public byte			bTableLock;									    //锁定标志 非零锁定
	public byte			bPlayStatus;									//游戏标志 非零游戏中
	public byte[]		szTableNote;			//桌子留言
	public tagTableStatus()
	{
	}

	public static int Size
	{
		get
		{
			return 1 + 1 + CTNT_Length.L_TABLE_NOTE;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		bTableLock = ReadByte();
		bPlayStatus = ReadByte();
        szTableNote = ReadBytes(CTNT_Length.L_TABLE_NOTE);
	}

	public override byte[] ToArray()
	{
		WriteByte(bTableLock);
		WriteByte(bPlayStatus);
        WriteBytes(szTableNote, CTNT_Length.L_TABLE_NOTE);
		return base.ToArray();
	}
}

public class CMD_GR_TableInfo : StructBase
{
	public ushort wTableCount;						//游戏桌数目
	/// <summary>
	/// Always L_TABLE_STATUS slots, independent of wTableCount; Init fills every slot, including
	/// those past the count.
	/// </summary>
	public tagTableStatus[] TableStatus = new tagTableStatus[CTNT_Length.L_TABLE_STATUS];				//桌子状态
	public CMD_GR_TableInfo()
	{
	}

	public static int Size
	{
		get
		{
			// With notes of N bytes, each entry takes 2+N, so the total is 2 + (2+N) ×
			// L_TABLE_STATUS.
			return 2 + tagTableStatus.Size * CTNT_Length.L_TABLE_STATUS;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		wTableCount = ReadWord();
		for (int i = 0; i < TableStatus.Length; i++)
		{
			TableStatus[i] = new tagTableStatus();
			TableStatus[i].Init(ReadBytes(tagTableStatus.Size));
		}
	}

	public override byte[] ToArray()
	{
		WriteWord(wTableCount);
		for (int i = 0; i < TableStatus.Length; i++)
		{
			// Every slot must be non-null here, so ToArray works only after Init or after each
			// slot is filled by hand.
			WriteBytes(TableStatus[i].ToArray(), tagTableStatus.Size);
		}
		return base.ToArray();
	}
}

public class CMD_GR_TableStatus : StructBase
{
    public ushort wTableID;						//桌子号码   
    public byte bTableLock;						//锁定标识
    public byte bPlayStatus;						//游戏标识

	public CMD_GR_TableStatus()
	{
	}

	public static int Size
	{
        get
        {
            return 2 + 1 + 1;
        }
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
        wTableID = ReadWord();
		bTableLock = ReadByte();
		bPlayStatus = ReadByte();
	}
}
