/*
 * Builds the game-server login request by user ID and parses the login success and error replies.
 * The request writes its fixed fields in order, then appends a typed extension: a tagDataDescribe
 * header marking one byte of channel data, followed by that byte. The replies are only parsed,
 * through Init.
 */
using UnityEngine;

public class CMD_GR_LogonByUserID : StructBase
{
	public uint	dwLabbyVersion;				//大厅版本
	public uint	dwProcessVersion;			//进程版本
	public uint	dwUserID;					//用户 I D
	public string	szPassWord;					//登录密码
	public uint	dwDeviceType;				//设备类型
	public string	szComputerID;				//机器序列
    public byte cbChannelID;                //渠道

    /// <summary>
    /// One header object reused for the channel extension; ToArray overwrites its size and type on
    /// every call.
    /// </summary>
    private tagDataDescribe tagDescribe = new tagDataDescribe();

	public CMD_GR_LogonByUserID()
	{
	}
    public static int Size
	{
		get
		{
            // Counts only the fixed fields, 16 + PASS_LEN + LEN_MACHINE_ID; the describe header
            // and channel byte that ToArray appends lie beyond it, and Init never reads them.
            return 4 + 4 + 4 + Define.PASS_LEN + 4 + Define.LEN_MACHINE_ID;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		dwLabbyVersion = ReadDWord();
		dwProcessVersion = ReadDWord();
		dwUserID = ReadDWord();
        szPassWord = ReadString(Define.PASS_LEN);
		dwDeviceType = ReadDWord();
        szComputerID = ReadString(Define.LEN_MACHINE_ID);
	}

	public override byte[] ToArray()
	{
		WriteDWord(dwLabbyVersion);
		WriteDWord(dwProcessVersion);
		WriteDWord(dwUserID);
        WriteString(szPassWord, Define.PASS_LEN);
		WriteDWord(dwDeviceType);
        WriteString(szComputerID, Define.LEN_MACHINE_ID);

        // wDataSize 1 matches the single cbChannelID byte written right after the header.
        this.tagDescribe.wDataSize = 1;
        this.tagDescribe.wDataDescribe = (int)DTP_USER.DTP_USER_CHANNEL_ID;
        WriteBytes(this.tagDescribe.ToArray(), tagDataDescribe.Size);

        WriteByte(cbChannelID);

        return base.ToArray();
	}
}


public class CMD_GR_LogonSuccess : StructBase
{
	public uint	dwUserID;					//用户标识
	public CMD_GR_LogonSuccess()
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

public class CMD_GR_LogonError : StructBase
{
    public int lErrorCode;
    public byte[] szErrorDescribe;
    public ushort wKindID;                   //游戏标识
    public ushort wServerID;                 //房间标识
	public CMD_GR_LogonError()
	{
	}

	public static int Size
	{
		get
		{
            return 4 + CTNT_Length.L_GR_LOGON_ERROR + 2 + 2;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		lErrorCode = ReadLong();
        szErrorDescribe = ReadBytes(CTNT_Length.L_GR_LOGON_ERROR);
        wKindID = ReadWord();
		wServerID = ReadWord();
	}
}
