/// <summary>
/// Five-byte packet that is only parsed: a 4-byte user ID, then a 1-byte lookon flag, read in that
/// order.
/// </summary>
public class CMD_GF_LookonControl : StructBase
{
	public uint dwUserID;		//目标用户
	public byte bAllowLookon;	//允许旁观

	public CMD_GF_LookonControl()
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
		dwUserID = ReadDWord();
		bAllowLookon = ReadByte();
	}
}
