/// <summary>
/// Room chat packet with the same layout as CMD_GF_UserChat: 14 header bytes (length, COLORREF
/// color, sender ID, target ID), then text of fixed Define.MAX_CHAR_CHATMESSAGE width. Init and
/// ToArray must keep this one order, and MDM_GR_USER_Handler parses it for SUB_GR_USER_CHAT.
/// </summary>
public class CMD_GR_UserChat : StructBase
{
	public ushort	wChatLength;					//信息长度
	public uint		crFontColor;					//信息颜色
	public uint		dwSendUserID;					//发送用户
	public uint		dwTargetUserID;				//目标用户
	public byte[] szChatMessage;			//聊天信息

	public CMD_GR_UserChat()
	{
	}

	public static int Size
	{
		get
		{
            return 2 + 4 + 4 + 4 + Define.MAX_CHAR_CHATMESSAGE;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		wChatLength = ReadWord();
		crFontColor = ReadCOLORREF();
		dwSendUserID = ReadDWord();
		dwTargetUserID = ReadDWord();
        szChatMessage = ReadBytes(Define.MAX_CHAR_CHATMESSAGE);
	}

	public override byte[] ToArray()
	{
		WriteWord(wChatLength);
		WriteCOLORREF(crFontColor);
		WriteDWord(dwSendUserID);
		WriteDWord(dwTargetUserID);
        WriteBytes(szChatMessage, Define.MAX_CHAR_CHATMESSAGE);
		return base.ToArray();
	}
}
