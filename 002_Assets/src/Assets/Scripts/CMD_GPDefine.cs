#region 金币模式购买道具

/// <summary>
/// 购买道具--服务器反馈
/// </summary>
public class CMD_GP_NewSignReturn : StructBase
{
    /// <summary>
    /// 是否成功
    /// </summary>
    public bool bSuccess;
    /// <summary>
    /// 道具
    /// </summary>
    public int prop;
    /// <summary>
    /// 类型
    /// </summary>
    public int kind;
    /// <summary>
    /// 返回错误码
    /// </summary>
    public int lErrorCode;
    /// <summary>
    /// Incoming only: it overrides Init but not ToArray, so this class decodes server bytes and
    /// never serialises itself.
    /// </summary>
    public CMD_GP_NewSignReturn()
    {
    }

    public static int Size
    {
        // 13 bytes: sizeof(bool) is 1, plus three 4-byte ints. No padding is counted because Init
        // reads the fields one after another.
        get { return sizeof(bool) + sizeof(int) * 3; }
    }

    /// <summary>
    /// The read order is the wire layout. prop and kind are both 4-byte ints, so swapping their
    /// reads would exchange their values without any error. ReadBoolean treats any nonzero byte as
    /// true.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        bSuccess = ReadBoolean();
        prop = ReadINT();
        kind = ReadINT();
        lErrorCode = ReadINT();
    }
}

/// <summary>
/// 道具信息
/// </summary>
public class CMD_GP_PROP : StructBase
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public ushort wPropID;
    /// <summary>
    /// 道具类型
    /// </summary>
    public byte cbKind;
    /// <summary>
    /// 金币
    /// </summary>
    public int gold;
    /// <summary>
    /// 元宝
    /// </summary>
    public int nIngot;
    /// <summary>
    /// 魅力
    /// </summary>
    public int nCharm;
    /// <summary>
    /// Serves as an element of CMD_PROP_LIST, which cuts each 15-byte entry out of the list buffer
    /// and passes it to Init.
    /// </summary>
    public CMD_GP_PROP()
    {
    }

    public static int Size
    {
        // 2 + 1 + 3 * 4 = 15 bytes. The byte sits unaligned between the ushort and the ints
        // because values are streamed one by one.
        get { return sizeof(ushort) + sizeof(byte) + sizeof(int) * 3; }
    }

    /// <summary>
    /// If data is shorter than 15 bytes, the missing int bytes read as zero because
    /// MemoryStream.Read fills only what remains. A missing cbKind byte instead throws, through
    /// ReadByte.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        wPropID = ReadWord();
        cbKind = ReadByte();
        gold = ReadINT();
        nIngot = ReadINT();
        nCharm = ReadINT();
    }
}

/// <summary>
/// 道具列表
/// </summary>
public class CMD_PROP_LIST : StructBase
{
    /// <summary>
    /// 道具数量
    /// </summary>
    public byte cnCnt;
    /// <summary>
    /// 道具
    /// </summary>
    public CMD_GP_PROP[] prop = new CMD_GP_PROP[8];
    public CMD_PROP_LIST()
    {
    }

    public static int Size
    {
        // 1 + 8 * 15 = 121 bytes: a count byte followed by eight fixed entries.
        get { return sizeof(byte) + CMD_GP_PROP.Size * 8; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        cnCnt = ReadByte();
        // All eight slots are decoded whatever cnCnt says. With cnCnt = 3, prop[3] through prop[7]
        // still get objects built from their slices, so looping over prop.Length does not follow
        // cnCnt.
        for (int i = 0; i < prop.Length; i++)
        {
            // A new object per slot replaces any entry left from an earlier Init, and each slice
            // gives that element its own input stream.
            prop[i] = new CMD_GP_PROP();
            prop[i].Init(ReadBytes(CMD_GP_PROP.Size));
        }
    }
}

/// <summary>
/// 道具
/// </summary>
public class tagPropBoxCell : StructBase
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public ushort wPropID;
    /// <summary>
    /// 道具数量
    /// </summary>
    public byte cbNum;
    public tagPropBoxCell()
    {
    }

    public static int Size
    {
        // 2 + 1 = 3 bytes, the same layout that Init reads and ToArray writes, so a cell
        // round-trips.
        get { return sizeof(ushort) + sizeof(byte); }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wPropID = ReadWord();
        cbNum = ReadByte();
    }

    /// <summary>
    /// base.ToArray returns the bytes and empties the output buffer. A second call therefore yields
    /// the same 3 bytes, not 6.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteWord(wPropID);
        WriteByte(cbNum);
        return base.ToArray();
    }
}

/// <summary>
/// 购买道具
/// </summary>
public class CMD_GF_BuyProperty : StructBase
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public ushort wPropertyID;
    /// <summary>
    /// 道具数量
    /// </summary>
    public byte cbPropNum;
    /// <summary>
    /// 用户 I D
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 密码
    /// </summary>
    public byte[] szPassword;
    public CMD_GF_BuyProperty()
    {
    }

    public static int Size
    {
        // 2 + 1 + 4 + 33 = 40 bytes; the password takes the full L_PASS width.
        get { return sizeof(ushort) + sizeof(byte) + sizeof(uint) + CTNT_Length.L_PASS; }
    }

    /// <summary>
    /// szPassword must be non-null, because WriteBytes reads its Length. A shorter array is padded
    /// up to 33 bytes and a longer one is cut to its first 33.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteWord(wPropertyID);
        WriteByte(cbPropNum);
        WriteDWord(dwUserID);
        WriteBytes(szPassword, CTNT_Length.L_PASS);
        return base.ToArray();
    }
}

/// <summary>
/// 购买道具
/// </summary>
public class CMD_PROP_BUY : StructBase
{
    /// <summary>
    /// 用户 I D
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 道具ID
    /// </summary>
    public ushort wPropID;
    /// <summary>
    /// 道具数量
    /// </summary>
    public byte cbNum;
    public CMD_PROP_BUY()
    {
    }

    public static int Size
    {
        // 4 + 3 = 7 bytes. It reuses tagPropBoxCell.Size because the ID and count after the user
        // ID have the same widths as a box cell (ushort, then byte).
        get { return sizeof(uint) + tagPropBoxCell.Size; }
    }

    /// <summary>
    /// Outgoing only, with no Init. The user ID comes first, then the ID and count in cell order.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteWord(wPropID);
        WriteByte(cbNum);
        return base.ToArray();
    }
}

/// <summary>
/// 玩家道具
/// </summary>
public class CMD_USER_PROP_BOX : StructBase
{
    /// <summary>
    /// 道具数量
    /// </summary>
    public byte cnCnt;
    /// <summary>
    /// 道具
    /// </summary>
    public tagPropBoxCell[] prop = new tagPropBoxCell[8];
    public CMD_USER_PROP_BOX()
    {
    }

    public static int Size
    {
        // 1 + 8 * 3 = 25 bytes: a count byte, then eight 3-byte cells.
        get { return sizeof(byte) + 8 * tagPropBoxCell.Size; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        cnCnt = ReadByte();
        // As in CMD_PROP_LIST, all eight cells are decoded regardless of cnCnt.
        for (int i = 0; i < prop.Length; i++)
        {
            prop[i] = new tagPropBoxCell();
            prop[i].Init(ReadBytes(tagPropBoxCell.Size));
        }
    }
}

/// <summary>
/// 赠送道具
/// </summary>
public class CMD_GF_Gift : StructBase
{
    /// <summary>
    /// 赠送场所
    /// </summary>
    public byte cbSendLocation;
    /// <summary>
    /// 赠送者ID
    /// </summary>
    public uint dwSendUserID;
    /// <summary>
    /// 接受者ID
    /// </summary>
    public uint dwRcvUserID;
    /// <summary>
    /// 礼物ID
    /// </summary>
    public ushort wGiftID;
    /// <summary>
    /// 礼物数量
    /// </summary>
    public ushort wFlowerCount;
    public CMD_GF_Gift()
    {
    }

    public static int Size
    {
        // 1 + 2 * 4 + 2 * 2 = 13 bytes.
        get { return sizeof(byte) + sizeof(uint) * 2 + sizeof(ushort) * 2; }
    }

    /// <summary>
    /// The wire order is location, sender, receiver, gift ID, count. CMD_GF_GiftNotify reads the
    /// same sequence after its leading success byte.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteByte(cbSendLocation);
        WriteDWord(dwSendUserID);
        WriteDWord(dwRcvUserID);
        WriteWord(wGiftID);
        WriteWord(wFlowerCount);
        return base.ToArray();
    }
}

/// <summary>
/// 赠送道具结果
/// </summary>
public class CMD_GF_GiftNotify : StructBase
{
    /// <summary>
    /// 是否成功
    /// </summary>
    public byte bSuccess;
    /// <summary>
    /// 赠送场所
    /// </summary>
    public byte cbSendLocation;
    /// <summary>
    /// 赠送者ID
    /// </summary>
    public uint dwSendUserID;
    /// <summary>
    /// 接受者ID
    /// </summary>
    public uint dwRcvUserID;
    /// <summary>
    /// 礼物ID
    /// </summary>
    public ushort wGiftID;
    /// <summary>
    /// 礼物数量
    /// </summary>
    public ushort wFlowerCount;
    public CMD_GF_GiftNotify()
    {
    }

    public static int Size
    {
        // 14 bytes: the 13-byte gift layout plus one success byte in front.
        get { return sizeof(byte) + sizeof(byte) + sizeof(uint) * 2 + sizeof(ushort) * 2; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // bSuccess is kept as a raw byte rather than a bool, so the exact value sent is preserved.
        bSuccess = ReadByte();
        cbSendLocation = ReadByte();
        dwSendUserID = ReadDWord();
        dwRcvUserID = ReadDWord();
        wGiftID = ReadWord();
        wFlowerCount = ReadWord();
    }
}

#endregion

#region 登录服务器

/// <summary>
/// 修改密码
/// </summary>
public class CMD_GP_ModifyLogonPwd : StructBase
{
    /// <summary>
    /// 大厅版本
    /// </summary>
    public uint dwLabbyVersion;
    /// <summary>
    /// 帐号
    /// </summary>
    public byte[] szAccounts;
    /// <summary>
    /// 登录密码
    /// </summary>
    public byte[] szPassWord;

    /// <summary>
    /// 新密码
    /// </summary>
    public byte[] szNewPassWord;
    /// <summary>
    /// 游戏版本: 依次为“游戏版本、下载器版本(用来表示文件下载的版本，文件更新)、资源文件版本(用来表示若干个有关联性的文件，是一个整体)、核心版本(dll整改，大幅改善等)、算法更除”
    /// 游戏版本: dwGameVersion[0]:游戏版本
    /// 下载器版本：dwGameVersion[1]：下载器版本
    /// 资源文件版本：dwGameVersion[2]：资源文件版本
    /// 核心版本：dwGameVersion[3]：核心版本
    /// 算法更新：dwGameVersion[4]：算法更新
    /// 备用语音字段：dwGameVersion[5]
    /// 备用语音字段：dwGameVersion[6]
    /// 备用语音字段：dwGameVersion[7]
    /// 备用语音字段：dwGameVersion[8]
    /// </summary>
    public uint[] dwGameVersion = new uint[9];
    /// <summary>
    /// 来源标记
    /// </summary>
    public byte[] szUserEntryPoint;
    public CMD_GP_ModifyLogonPwd()
    {
    }

    public static int Size
    {
        // 4 + 32 + 2 * 33 + 9 * 4 + 16 = 154 bytes.
        get { return sizeof(uint) + CTNT_Length.L_NAME + CTNT_Length.L_PASS * 2 + sizeof(uint) * 9 + CTNT_Length.L_USER_ENTRY_POINT; }
    }

    /// <summary>
    /// Mirrors ToArray field for field, so bytes produced by ToArray decode back into the same
    /// values. The dword loop takes its count from the array length, which is fixed at 9 when the
    /// field is created.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        dwLabbyVersion = ReadDWord();
        szAccounts = ReadBytes(CTNT_Length.L_NAME);
        szPassWord = ReadBytes(CTNT_Length.L_PASS);
        szNewPassWord = ReadBytes(CTNT_Length.L_PASS);
        for (int i = 0; i < dwGameVersion.Length; i++)
        {
            dwGameVersion[i] = ReadDWord();
        }

        szUserEntryPoint = ReadBytes(CTNT_Length.L_USER_ENTRY_POINT);
    }

    /// <summary>
    /// szAccounts, both password arrays and szUserEntryPoint must be non-null. Each is padded or
    /// cut to its fixed width, so the output is always 154 bytes.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwLabbyVersion);

        WriteBytes(szAccounts, CTNT_Length.L_NAME);
        WriteBytes(szPassWord, CTNT_Length.L_PASS);
        WriteBytes(szNewPassWord, CTNT_Length.L_PASS);
        for (int i = 0; i < dwGameVersion.Length; i++)
        {
            WriteDWord(dwGameVersion[i]);
        }

        WriteBytes(szUserEntryPoint, CTNT_Length.L_USER_ENTRY_POINT);
        return base.ToArray();
    }
}

/// <summary>
/// 修改个人信息
/// </summary>
public class CMD_GP_ModifyIndividual : StructBase
{
    /// <summary>
    /// 用户 I D
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 密码
    /// </summary>
    public byte[] szPassword;
    /// <summary>
    /// 密码
    /// </summary>
    public byte[] szInsurePass;
    /// <summary>
    /// 电子邮件
    /// </summary>
    public byte[] szEmail;
    /// <summary>
    /// 头像标识
    /// </summary>
    public int nFaceID;
    /// <summary>
    /// 性别标识
    /// </summary>
    /// <remarks>0 或 1</remarks>
    public byte cbGender;
    /// <summary>
    /// 保护密码
    /// </summary>
    public byte[] szProInsurePass;
    /// <summary>
    /// 保护密码锁
    /// </summary>
    /// <remarks>1表示锁定，0表示无效状态</remarks>
    public byte cbProLocker;
    /// <summary>
    /// 昵称
    /// </summary>
    public byte[] szNickName;
    public CMD_GP_ModifyIndividual()
    {
    }

    public static int Size
    {
        get
        {
            // 4 + 33 + 33 + 64 + 4 + 1 + 33 + 1 + 32 = 205 bytes. The literal 64 must stay equal
            // to the width passed for szEmail in ToArray.
            return sizeof(uint) + CTNT_Length.L_PASS + CTNT_Length.L_PASS + 64
                + sizeof(int) + sizeof(byte) + CTNT_Length.L_PASS
                + sizeof(byte) + CTNT_Length.L_NAME;
        }
    }

    /// <summary>
    /// Outgoing only. Every byte-array field must be non-null. nFaceID is written as a 4-byte int,
    /// and cbGender and cbProLocker as single bytes.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteBytes(szPassword, CTNT_Length.L_PASS);
        WriteBytes(szInsurePass, CTNT_Length.L_PASS);
        WriteBytes(szEmail, 64);
        WriteINT(nFaceID);
        WriteByte(cbGender);
        WriteBytes(szProInsurePass, CTNT_Length.L_PASS);
        WriteByte(cbProLocker);
        WriteBytes(szNickName, CTNT_Length.L_NAME);
        return base.ToArray();
    }
}

/// <summary>
/// 公共消息
/// </summary>
public class CMD_Global_Message : StructBase
{
    public byte msgSize;
    public byte[] strMsg;

    public CMD_Global_Message()
    {
    }

    public static int Size
    {

        // 1 + 256 = 257 bytes.
        get { return sizeof(byte) * 256 + sizeof(byte); }
    }

    /// <summary>
    /// msgSize is written as set, not computed from strMsg, so the caller sets both. strMsg is
    /// padded or cut to 256 bytes.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteByte(msgSize);
        WriteBytes(strMsg, 256);
        return base.ToArray();
    }
}

/// <summary>
/// 一次性消息队列
/// </summary>
public class CMD_Global_MessageGroup : StructBase
{
    public byte num;
    public byte[] strMsg;

    public CMD_Global_MessageGroup()
    {
    }

    public static int Size
    {

        // 1 + 30 = 31 bytes, matching the count byte and the 30-byte block read in Init.
        get { return sizeof(byte) * 30 + sizeof(byte); }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        num = ReadByte();
        strMsg = ReadBytes(30);
    }
}

/// <summary>
/// 修改信息失败
/// </summary>
public class CMD_GP_ModifyIndividualResult : StructBase
{
    /// <summary>
    /// 操作是否成功
    /// </summary>
    public byte cbOperateSuccess;
    /// <summary>
    /// 描述消息
    /// </summary>
    public byte[] szErrorDescribe;
    public CMD_GP_ModifyIndividualResult()
    {
    }

    public static int Size
    {

        // 1 + (2 * 128 + 4) = 261 bytes. The description block is 260 bytes, the same expression
        // Init passes to ReadBytes.
        get { return sizeof(byte) + 2 * CTNT_Length.L_GP_LOGON_ERROR + 4; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        cbOperateSuccess = ReadByte();
        // The description stays as raw bytes; no text decoding happens here.
        szErrorDescribe = ReadBytes(2 * CTNT_Length.L_GP_LOGON_ERROR + 4);
    }
}


/// <summary>
/// 修改密码
/// </summary>
public class CMD_GP_ModifyLogonPwdResult : StructBase
{
    /// <summary>
    /// 操作是否成功
    /// </summary>
    public byte cbOperateSuccess;
    public CMD_GP_ModifyLogonPwdResult()
    {
    }

    public static int Size
    {

        get { return sizeof(byte); }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        cbOperateSuccess = ReadByte();
    }
}

/// <summary>
/// 用户操作
/// </summary>
public class CMD_GP_UserID : StructBase
{
    /// <summary>
    /// 用户 I D
    /// </summary>
    public uint dwUserID;
    public CMD_GP_UserID()
    {
    }

    public static int Size
    {

        // 4 bytes holding only the user ID.
        get { return sizeof(uint); }
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        return base.ToArray();
    }
}

#endregion

#region 邮箱

/// <summary>
/// 邮箱消息
/// </summary>
public class CMD_Mail_Message : StructBase
{

    public int idx;
    public MailKind kind;
    public MailStatus status;


    public byte[] strMsg;

    public CMD_Mail_Message()
    {
    }

    public static int Size
    {

        get { return sizeof(int) * 3 + 256; }
    }

    /// <summary>
    /// kind and status are read as 4-byte ints and cast to the enums with no range check. An
    /// unlisted number still becomes an enum value, just one with no named member. The body that
    /// follows is taken as 160 raw bytes.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        idx = ReadINT();
        kind = (MailKind)ReadINT();
        status = (MailStatus)ReadINT();
        strMsg = ReadBytes(160);
    }
}


/// <summary>
/// 邮箱消息操作
/// </summary>
public class CMD_Mail_Operate : StructBase
{
    public int idx;
    public uint dwUserID;
    public MailKind kind;
    public MailStatus operate_status;
    public CMD_Mail_Operate()
    {
    }

    public static int Size
    {
        get
        {

            // 3 * 4 + 4 = 16 bytes.
            return sizeof(int) * 3 + sizeof(uint);
        }
    }

    /// <summary>
    /// Init and ToArray use the same order (index, user ID, kind, status), so the message
    /// round-trips, with the enums sent as their int values.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        idx = ReadINT();
        dwUserID = ReadDWord();
        kind = (MailKind)ReadINT();
        operate_status = (MailStatus)ReadINT();
    }

    public override byte[] ToArray()
    {
        WriteINT(idx);
        WriteDWord(dwUserID);
        WriteINT((int)kind);
        WriteINT((int)operate_status);
        return base.ToArray();
    }
}

/// <summary>
/// 邮箱消息操作
/// </summary>
public class CMD_Mail_Operate_result : StructBase
{

    public int idx;
    public MailStatus now_status;
    public CMD_Mail_Operate_result()
    {
    }

    public static int Size
    {
        get
        {

            // 8 bytes: the index and the resulting status.
            return sizeof(int) * 2;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        idx = ReadINT();
        now_status = (MailStatus)ReadINT();
    }
}

/// <summary>
/// 一次性消息队列
/// </summary>
public class CMD_Mail_MessageGroup : StructBase
{
    public int num;
    public byte[] msg;


    public CMD_Mail_MessageGroup()
    {
    }

    public static int Size
    {

        get { return sizeof(int) + 8040; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        // The count is a 4-byte int. A block of 5160 raw bytes follows and is left undecoded here.
        num = ReadINT();
        msg = ReadBytes(5160);
    }
}

#endregion

#region 个人头像上传/下载

/// <summary>
/// 用户信息头
/// </summary>
public class tagUserScore : StructBase
{
    /// <summary>
    /// 用户积分
    /// </summary>
    public long lScore;
    /// <summary>
    /// 游戏金币
    /// </summary>
    public long lGameGold;
    /// <summary>
    /// 银行金币
    /// </summary>
    public long lInsureScore;

    /// <summary>
    /// 胜局数目
    /// </summary>
    public int lWinCount;

    /// <summary>
    /// 输局数目
    /// </summary>
    public int lLostCount;

    /// <summary>
    /// 和局数目
    /// </summary>
    public int lDrawCount;

    /// <summary>
    /// 逃局数目
    /// </summary>
    public int lFleeCount;

    /// <summary>
    /// 用户经验
    /// </summary>
    public int lExperience;

    public int lUserMedal;
    public int lGrade;
    public tagUserScore()
    {
    }

    public static int Size
    {
        get
        {
            // 3 * 8 + 7 * 4 = 52 bytes.
            return sizeof(long) * 3 + sizeof(int) * 7;
        }
    }

    /// <summary>
    /// ReadLongLong takes 8 bytes and ReadLong takes 4, so the three totals come first and the
    /// seven counters after. ToArray writes the same sequence, so the struct round-trips and can be
    /// embedded in tagUserInfoHead.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        lScore = ReadLongLong();
        lGameGold = ReadLongLong();
        lInsureScore = ReadLongLong();
        lWinCount = ReadLong();
        lLostCount = ReadLong();
        lDrawCount = ReadLong();
        lFleeCount = ReadLong();
        lExperience = ReadLong();
        lUserMedal = ReadLong();
        lGrade = ReadLong();
    }

    public override byte[] ToArray()
    {
        WriteLongLong(lScore);
        WriteLongLong(lGameGold);
        WriteLongLong(lInsureScore);
        WriteLong(lWinCount);
        WriteLong(lLostCount);
        WriteLong(lDrawCount);
        WriteLong(lFleeCount);
        WriteLong(lExperience);
        WriteLong(lUserMedal);
        WriteLong(lGrade);
        return base.ToArray();
    }
}

/// <summary>
/// 用户信息
/// </summary>
public class tagUserInfoHead : StructBase
{
    #region 基本属性

    /// <summary>
    /// 号牌索引
    /// </summary>
    public ushort wFaceID;
    /// <summary>
    /// 用户 I D
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 游戏 I D
    /// </summary>
    public uint dwGameID;
    /// <summary>
    /// 社团标识
    /// </summary>
    public uint dwGroupID;
    /// <summary>
    /// 用户权限;
    /// 普通用户为0，超级用户最大;
    /// 系统将赋予形如1，2，3的权限值，
    /// 此值越大表明用户的权限越大
    /// </summary>
    public uint dwUserRight;
    /// <summary>
    /// 用户魅力
    /// </summary>
    public int lLoveliness;
    /// <summary>
    /// 管理权限
    /// </summary>
    public uint dwMasterRight;
    /// <summary>
    /// 用户性别
    /// </summary>
    public byte cbGender;
    /// <summary>
    /// 会员等级
    /// </summary>
    public byte cbMemberOrder;
    /// <summary>
    /// 管理等级
    /// </summary>
    public byte cbMasterOrder;
    /// <summary>
    /// 桌子号码
    /// </summary>
    public ushort wTableID;
    /// <summary>
    /// 椅子号码
    /// </summary>
    public ushort wChairID;
    /// <summary>
    /// 用户状态
    /// </summary>
    public byte cbUserStatus;

    #endregion

    /// <summary>
    /// 用户积分信息
    /// </summary>
    public tagUserScore UserScoreInfo = new tagUserScore();

    /// <summary>
    /// 自定义头像
    /// </summary>
    public uint dwCustomFaceVer;
    /// <summary>
    /// 登录IP
    /// </summary>
    public uint dwUserIP;
    /// <summary>
    /// 所有头像道具剩余时间
    /// </summary>
    public uint[] dwPropResidualTime = new uint[15];
    /// <summary>
    /// 用户保护密码锁
    /// </summary>    
    public byte cbProLocker;// 用户保护密码锁 True／False true使用  false已获得
    public int nPlayTimeCount;// 玩家的在线时长
    public int cUserClassLevel;/// < 等级级数
    public byte cGetDaliyAwardFlag;/// < 是否已经领取了每日奖励
    public uint dwUserOuterIP;/// <  记录大厅登录时的外网IP地址
    public byte cGoldFlag;/// <  是否是金币储值账号
    public int iDaliyLoseCount;/// <  每日输局数目
    public int iDaliyWinCount;/// <  每日胜局数目

    public tagUserInfoHead()
    {
    }

    public static int Size
    {

        // Adds up to 177 bytes: 2 + 5*4 + 4 + 3 + 2*2 + 1 + 52 + 2*4 + 15*4 + 1 + 2*4 + 1 + 4 + 1
        // + 2*4. The terms are grouped by type, so the five uints include dwMasterRight even
        // though lLoveliness is read before it; only the total has to match Init.
        get { return sizeof(ushort) + sizeof(uint) * 5 + sizeof(int) + sizeof(byte) * 3 + sizeof(ushort) * 2 + sizeof(byte) + tagUserScore.Size + sizeof(uint) * 2 + 15 * sizeof(uint) + sizeof(byte) + sizeof(int) * 2 + sizeof(byte) + sizeof(uint) + sizeof(byte) + sizeof(int) * 2; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        wFaceID = ReadWord();
        dwUserID = ReadDWord();
        dwGameID = ReadDWord();
        dwGroupID = ReadDWord();
        dwUserRight = ReadDWord();
        lLoveliness = ReadINT();
        dwMasterRight = ReadDWord();
        cbGender = ReadByte();
        cbMemberOrder = ReadByte();
        cbMasterOrder = ReadByte();
        wTableID = ReadWord();
        wChairID = ReadWord();
        cbUserStatus = ReadByte();
        // The outer stream advances exactly tagUserScore.Size (52) bytes here. The fields after it
        // line up only if the sender's score block has that same size.
        UserScoreInfo.Init(ReadBytes(tagUserScore.Size));
        dwCustomFaceVer = ReadDWord();
        dwUserIP = ReadDWord();
        // Fifteen dwords, because dwPropResidualTime is allocated with length 15; this matches the
        // 15 * sizeof(uint) term in Size.
        for (int i = 0; i < dwPropResidualTime.Length; i++)
        {
            dwPropResidualTime[i] = ReadDWord();
        }
        cbProLocker = ReadByte();
        nPlayTimeCount = ReadINT();
        cUserClassLevel = ReadINT();
        cGetDaliyAwardFlag = ReadByte();
        dwUserOuterIP = ReadDWord();
        cGoldFlag = ReadByte();
        iDaliyLoseCount = ReadINT();
        iDaliyWinCount = ReadINT();
    }
}
/// <summary>
/// 自定义头像上传
/// </summary>
public class CMD_GP_UploadCustomFace : StructBase
{
    /// <summary>
    /// 用户ID
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 当前包大小
    /// </summary>
    public ushort wCurrentSize;
    /// <summary>
    /// 最后一个包标志
    /// </summary>
    public bool bLastPacket;
    /// <summary>
    /// 第一个包标志
    /// </summary>
    public bool bFirstPacket;
    /// <summary>
    /// 头像数据
    /// </summary>
    public byte[] bFaceData;
    public CMD_GP_UploadCustomFace()
    {
    }
    public static int Size
    {
        // An 8-byte header (4 + 2 + 1 + 1) plus a data block of Define.MAX_SIZE_CHUNK bytes.
        get { return sizeof(uint) + sizeof(ushort) + sizeof(bool) * 2 + Define.MAX_SIZE_CHUNK; }
    }

    /// <summary>
    /// wCurrentSize is written as set, not computed from bFaceData. bFaceData must be non-null and
    /// is always padded or cut to MAX_SIZE_CHUNK, so every chunk message has the same length.
    /// </summary>
    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        WriteWord(wCurrentSize);
        WriteBoolean(bLastPacket);
        WriteBoolean(bFirstPacket);
        WriteBytes(bFaceData, Define.MAX_SIZE_CHUNK);
        return base.ToArray();
    }
}
/// <summary>
/// 下载头像
/// </summary>
public class CMD_GP_DownloadFaceSuccess : StructBase
{
    /// <summary>
    /// 文件总大小
    /// </summary>
    public uint dwToltalSize;
    /// <summary>
    /// 当前文件大小
    /// </summary>
    public uint dwCurrentSize;
    /// <summary>
    /// 用户ID
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 图片数据
    /// </summary>
    public byte[] bFaceData;
    /// <summary>
    /// 构造函数
    /// </summary>
    public CMD_GP_DownloadFaceSuccess()
    {
    }
    public static int Size
    {
        // 3 * 4 + 1024 = 1036 bytes.
        get { return sizeof(uint) * 3 + 1024; }
    }

    /// <summary>
    /// bFaceData is always read as 1024 bytes, whatever dwCurrentSize holds; the size fields are
    /// not used to bound the read.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        dwToltalSize = ReadDWord();
        dwCurrentSize = ReadDWord();
        dwUserID = ReadDWord();
        bFaceData = ReadBytes(1024);
    }
}
/// <summary>
/// Outgoing request of 4 bytes, carrying only the user ID.
/// </summary>
public class CMD_GP_DownloadFace : StructBase
{
    /// <summary>
    /// ID
    /// </summary>
    public uint dwUserID;

    public CMD_GP_DownloadFace()
    {
    }

    public static int Size
    {
        get { return sizeof(uint); }
    }

    public override byte[] ToArray()
    {
        WriteDWord(dwUserID);
        return base.ToArray();
    }
}
/// <summary>
/// 头像上传成功
/// </summary>
public class CMD_GP_UploadFaceResult : StructBase
{
    /// <summary>
    /// 描述消息
    /// </summary>
    public byte[] szDescribeMsg;
    /// <summary>
    /// 头像版本号
    /// </summary>
    public uint dwFaceVer;
    /// <summary>
    /// 操作是否成功
    /// </summary>
    public bool bOperateSuccess;
    public CMD_GP_UploadFaceResult()
    {
    }
    public static int Size
    {
        // 4 + 1 + 128 = 133 bytes. The sum does not depend on order, but on the wire the 128-byte
        // message comes first.
        get { return sizeof(uint) + sizeof(bool) + 128; }
    }

    /// <summary>
    /// The description is read before the version and the flag; this order, not the order of terms
    /// in Size, defines the layout.
    /// </summary>
    public override void Init(byte[] data)
    {
        base.Init(data);
        szDescribeMsg = ReadBytes(128);
        dwFaceVer = ReadDWord();
        bOperateSuccess = ReadBoolean();
    }
}
/// <summary>
/// 删除头像
/// </summary>
public class CMD_GP_DeleteFaceResult : StructBase
{
    /// <summary>
    /// 描述消息
    /// </summary>
    public byte[] szDescribeMsg;
    /// <summary>
    /// 头像版本号
    /// </summary>
    public uint dwFaceVer;

    /// <summary>
    /// 操作是否成功
    /// </summary>
    public bool bOperateSuccess;
    /// <summary>
    /// 构造函数
    /// </summary>
    public CMD_GP_DeleteFaceResult()
    {
    }

    public static int Size
    {
        // Same 133-byte layout as CMD_GP_UploadFaceResult.
        get { return sizeof(uint) + sizeof(bool) + 128; }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        szDescribeMsg = ReadBytes(128);
        dwFaceVer = ReadDWord();
        bOperateSuccess = ReadBoolean();
    }
}
/// <summary>
/// Declares no Size, Init or ToArray of its own, so this class itself never writes its two fields
/// to a byte stream or reads them from one.
/// </summary>
public class CMD_GP_CustomFaceDelete : StructBase
{
    /// <summary>
    /// 用户ID
    /// </summary>
    public uint dwUserID;
    /// <summary>
    /// 头像版本号
    /// </summary>
    public uint dwFaceVer;

    public CMD_GP_CustomFaceDelete()
    {
    }
}
#endregion
