/*
 * Parses a 1028-byte system message: 2-byte type flags, a 2-byte length, then the whole 1024-byte
 * content buffer regardless of the length field.
 */
using UnityEngine;

//数据
//系统消息
public class CMD_GR_Message : StructBase
{
	public ushort			wMessageType;							//消息类型
	public ushort			wMessageLength;							//消息长度
	public byte[]			szContent;						//消息内容

	public CMD_GR_Message()
	{
	}

	public static int Size
	{
		get
		{
			return 2 + 2 + 1024;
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
