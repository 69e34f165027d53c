/// 游戏中用到的枚举

/// <summary>
/// 游戏类型：本服务器的游戏取其KindID（RoomItemManager由kindID转换），斗地主、血流是另外安装的程序
/// </summary>
public enum GameType
{
    NONE = 0,
    LordLand = 1,   //斗地主（另一个程序）
    XueLiu = 2,     //血流（另一个程序）
    SDR3A = 301,    //三精
    SDRSBG = 303,   //双别杠
    SDR5A = 333,    //五精
}

public enum GameServerType
{
    Gold,
    Match,
    MatchT,
    Tailor,
    Free,
    PrivateRoom,
}

public enum GameGender
{
    /// <summary>
    /// Values come from CmdGlobal's gender constants, so they follow those codes if they change.
    /// </summary>
    MALE = CmdGlobal.GENDER_BOY,
    FEMALE = CmdGlobal.GENDER_GIRL,
}

public enum CardPatternType
{
    Normal,
    Salix,
}

public enum MailKind
{
}

public enum MailStatus
{
    /// <summary>
    /// Explicit 0 and 1 fix the numbers these statuses compare against.
    /// </summary>
    Mail_Unread = 0,
    Mail_Read = 1,
}
