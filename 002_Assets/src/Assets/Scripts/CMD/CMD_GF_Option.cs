/// <summary>
/// Parses a 4-byte int status followed by a flag; Size 5 assumes ReadBoolean consumes one byte, and
/// ToString formats both values for logging.
/// </summary>
public class CMD_GF_Option : StructBase
{
	public int bGameStatus;		//游戏状态 退出服务器用
	public bool bAllowLookon;		//允许旁观

	public CMD_GF_Option()
	{
	}

	public static int Size
	{
		get
		{
			return 5;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		bGameStatus = ReadINT();
		bAllowLookon = ReadBoolean();
	}

	public override string ToString()
	{
		return string.Format ("CMD_GF_Option: bGameStatus={0},bAllowLookon={1}", bGameStatus, bAllowLookon);
	}
}
