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

    private tagDataDescribe tagDescribe = new tagDataDescribe();

	public CMD_GR_LogonByUserID()
	{
	}
    public static int Size
	{
		get
		{
            return 4 + 4 + 4 + 33 + 4 + 33;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		dwLabbyVersion = ReadDWord();
		dwProcessVersion = ReadDWord();
		dwUserID = ReadDWord();
        szPassWord = ReadString(33);
		dwDeviceType = ReadDWord();
        szComputerID = ReadString(33);
	}

	public override byte[] ToArray()
	{
		WriteDWord(dwLabbyVersion);
		WriteDWord(dwProcessVersion);
		WriteDWord(dwUserID);
        WriteString(szPassWord, 33);
		WriteDWord(dwDeviceType);
        WriteString(szComputerID, 33);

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
            return 4 + 128 + 2 + 2;
		}
	}

	public override void Init(byte[] data)
	{
		base.Init(data);
		lErrorCode = ReadLong();
        szErrorDescribe = ReadBytes(128);
        wKindID = ReadWord();
		wServerID = ReadWord();
	}
}
