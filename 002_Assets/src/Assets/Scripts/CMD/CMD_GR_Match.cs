/// <summary>
/// Match-room packets, each parsed field by field in its byte order; only CMD_GR_MatchAck and
/// CMD_GR_Match_FEE also serialize. Each Size is the sum of its field widths. ReadLong fills a
/// 4-byte int and ReadLongLong fills an 8-byte long, so CMD_GR_MatchReq spans 2+60+1+8+4 = 75
/// bytes.
/// </summary>
public class CMD_GR_MatchReq : StructBase
{
	public ushort wUserCounts;
	public byte[] szMatchTime;
	public byte cbCanRegister;
	public long lMatchFare;
	public int lMatchLength;

	public CMD_GR_MatchReq()
	{
	}
	public static int Size
	{
		get
		{
			return 2 + 60 + 1 + 8 + 4;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		wUserCounts = ReadWord();
        // Match time arrives as a fixed 60-byte buffer and is kept raw here.
        szMatchTime = ReadBytes(60);
		cbCanRegister = ReadByte();
		lMatchFare = ReadLongLong();
		lMatchLength = ReadLong();
	}
}

/// <summary>
/// Six-byte acknowledgement whose Init and ToArray share one order: user ID, register flag, time
/// flag.
/// </summary>
public class CMD_GR_MatchAck : StructBase
{
	public uint dwUserID;
	public byte cbMatchRegister;
	public byte cbMatchTime;

	public CMD_GR_MatchAck()
	{
	}
	public static int Size
	{
		get
		{
			return 4 + 1 + 1;
		}
	}

    public override void Init(byte[] data) {
		base.Init(data);
		dwUserID = ReadDWord();
		cbMatchRegister = ReadByte();
		cbMatchTime = ReadByte();
	}

    public override byte[] ToArray() {
		WriteDWord(dwUserID);
		WriteByte(cbMatchRegister);
		WriteByte(cbMatchTime);
		return base.ToArray();
	}
}

/// <summary>
/// 101 bytes: a result byte, then a fixed 100-byte content buffer kept raw.
/// </summary>
public class CMD_GR_MatchResult : StructBase
{
	public byte cbMatchResult;
	public byte[] szContent;
	public CMD_GR_MatchResult()
	{
	}

	public static int Size
	{
		get
		{
			return 1 + 100;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		cbMatchResult = ReadByte();
		szContent = ReadBytes(100);
	}
}

public class CMD_GR_MatchRegister : StructBase
{
	public byte bNullity;

	public CMD_GR_MatchRegister()
	{
	}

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
		bNullity = ReadByte();
	}
}

public class CMD_GR_Match_FEE : StructBase
{
	public uint dwFEE;

	public CMD_GR_Match_FEE()
	{
	}

	public static int Size
	{
		get
		{
			return 4;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		dwFEE = ReadDWord();
	}

	public override byte[] ToArray()
	{
		WriteDWord(dwFEE);
		return base.ToArray();
	}
}

/// <summary>
/// Three 4-byte counters (12 bytes), read in the order waiting, total, match total.
/// </summary>
public class CMD_GR_Match_Num : StructBase
{
	public uint	dwWaitting;
	public uint	dwTotal;
	public uint	dwMatchTotal;

	public CMD_GR_Match_Num()
	{
	}

	public static int Size
	{
		get
		{
			return 4 + 4 + 4;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		dwWaitting = ReadDWord();
		dwTotal = ReadDWord();
		dwMatchTotal = ReadDWord();
	}
}

/// <summary>
/// 258 bytes: a 256-byte raw title followed by a 2-byte game count.
/// </summary>
public class CMD_GR_Match_Info : StructBase
{
	public byte[] szTitle;
	public ushort wGameCount;

	public CMD_GR_Match_Info()
	{
	}

	public static int Size
	{
		get
		{
			return 256 + 2;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		szTitle = ReadBytes(256);
		wGameCount = ReadWord();
	}
}

/// <summary>
/// Wait tip of 48 bytes: an 8-byte score, four 2-byte counters, then a 32-byte raw name buffer.
/// </summary>
public class CMD_GR_Match_Wait_Tip : StructBase
{
	public long lScore;
	public ushort wRank;
	public ushort wCurTableRank;
	public ushort wUserCount;
	public ushort wPlayingTable;
	public byte[] szMatchName;

	public CMD_GR_Match_Wait_Tip()
	{
	}

	public static int Size
	{
		get
		{
			return 8 + 2 + 2 + 2 + 2 + 32;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		lScore = ReadLongLong();
		wRank = ReadWord();
		wCurTableRank = ReadWord();
		wUserCount = ReadWord();
		wPlayingTable = ReadWord();
        szMatchName = ReadBytes(32);
	}
}

/// <summary>
/// 14-byte final result. The bytes arrive as rank, gold, experience, medal, which is not the order
/// the fields are declared in, so any layout change must follow Init rather than the field list.
/// </summary>
public class CMD_GR_MatchResult2 : StructBase
{
	public ushort wRank;
    public uint dwGold;
	public uint dwMedal;
	public uint dwExperience;

	public CMD_GR_MatchResult2()
	{
	}
	public static int Size
	{
		get
		{
			return 2 + 4 + 4 + 4;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		wRank = ReadWord();
		dwGold = ReadDWord();
		dwExperience = ReadDWord();
		dwMedal = ReadDWord();
	}
}
