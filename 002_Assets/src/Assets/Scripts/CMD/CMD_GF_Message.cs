/// <summary>
/// Parses a 1028-byte message (2+2+1024): type, then length, then the whole fixed 1024-byte content
/// buffer, whatever wMessageLength says.
/// </summary>
public class CMD_GF_Message : StructBase
{
	public ushort	wMessageType;
	public ushort	wMessageLength;
	public byte[]	szContent;

	public CMD_GF_Message()
	{
	}

	public static int Size
	{
		get
		{
			return 2+2+1024;
		}
	}
	
	public override void Init(byte[] data)
	{
		base.Init(data);
		wMessageType = ReadWord();
		wMessageLength = ReadWord();
        szContent = ReadBytes(1024);
	}
}
