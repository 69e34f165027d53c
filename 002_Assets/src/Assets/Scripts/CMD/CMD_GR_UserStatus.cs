/*
 * Parses a 9-byte user status update: 4-byte user ID, 2-byte table, 2-byte chair and 1-byte
 * status. ToString prints all four for logs, and MDM_GR_USER_Handler broadcasts the parsed object
 * on SUB_GR_USER_STATUS.
 */
using UnityEngine;

public class CMD_GR_UserStatus : StructBase
{
	public uint	dwUserID;						//用户 I D
	public ushort	wTableID;						//桌子号码
	public ushort	wChairID;						//椅子位置
	public byte cbUserStatus;					//用户状态

	public CMD_GR_UserStatus()
	{
	}

	public static int Size
	{
		get
		{
			return 4 + 2 + 2 + 1;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		dwUserID = ReadDWord();
		wTableID = ReadWord();
		wChairID = ReadWord();
		cbUserStatus = ReadByte();
	}

	public override string ToString()
	{
		return string.Format("dwUserID={0},wTableID={1},wChairID={2},cbUserStatus={3}", dwUserID, wTableID, wChairID, cbUserStatus);
	}
}
