/// <summary>
/// Four-byte packet holding one target user ID, which Init reads and ToArray writes back.
/// </summary>
public class CMD_GF_KickTableUser : StructBase
{
	public uint dwUserID;		// 目标用户

	public CMD_GF_KickTableUser()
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
		dwUserID = ReadDWord();
	}

	public override byte[] ToArray()
	{
		WriteDWord(dwUserID);
		return base.ToArray();
	}
}
