/*
 * Sit-down request and its failure reply. The request spans 9 + Define.PASS_LEN bytes: table,
 * chair, share server ID, password length, then a fixed PASS_LEN password buffer, in the same
 * order for Init and ToArray. The failure reply is a raw 256-byte description.
 */
using UnityEngine;

public class CMD_GR_UserSitReq : StructBase
{
	public ushort	wTableID;					//桌子号码
	public ushort	wChairID;					//椅子位置
	public uint		dwShareServerID;		//分享服务器号码
	public byte		cbPassLen;					//桌子密码长度
	public byte[]	szTablePass;	//桌子密码

	public CMD_GR_UserSitReq()
	{
	}

	public static int Size
	{
		get
		{
			return 2+2+4+1+Define.PASS_LEN;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		wTableID = ReadWord();
		wChairID = ReadWord();
		dwShareServerID = ReadDWord();
		cbPassLen = ReadByte();
		szTablePass = ReadBytes(Define.PASS_LEN);
	}

	public override byte[] ToArray()
	{
		WriteWord(wTableID);
		WriteWord(wChairID);
		WriteDWord(dwShareServerID);
		WriteByte(cbPassLen);
		WriteBytes(szTablePass, Define.PASS_LEN);
		return base.ToArray();
	}
}


public class CMD_GR_SitFailed : StructBase
{
	public byte[] szFailedDescribe;	//错误消息

	public CMD_GR_SitFailed()
	{
	}

	public static int Size
	{
		get
		{
			return 1*256;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		szFailedDescribe = ReadBytes(256);
	}
}
