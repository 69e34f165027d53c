/// <summary>
/// 游戏服务器里的玩家
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// Copies of CmdGlobal's status codes, the same values as the USER_STATUS enum, so cbUserStatus
    /// can be compared against either.
    /// </summary>
    public const byte US_NULL = CmdGlobal.US_NULL;
    public const byte US_FREE = CmdGlobal.US_FREE;
    public const byte US_SIT = CmdGlobal.US_SIT;
    public const byte US_READY = CmdGlobal.US_READY;
    public const byte US_PLAYING = CmdGlobal.US_PLAY;
    public const byte US_OFFLINE = CmdGlobal.US_OFFLINE;

    public ushort wFaceID;
    public uint dwUserID;
    public uint dwUserRight;
    public int lLoveliness;
    /// <summary>
    /// Shown through Utility.Int2IP after a cast to int, so the low byte is the first octet.
    /// </summary>
    public uint dwUserIP;
    public byte cbGender;
    public byte cbMemberOrder;
    public byte cbUserStatus;
    public ushort wTableID;
    public ushort wChairID;
    public long lScore;
    public int lWinCount;
    public int lLostCount;
    public int lDrawCount;
    public int lFleeCount;
    public uint[] dwPropResidualTime;
    public int cUserClassLevel;
    /// <summary>
    /// Raw GBK bytes; UserInfoManager decodes them with Utility.GetPlatfromEncodingString, which
    /// stops at the first NUL.
    /// </summary>
    public byte[] szName;
    public string szFaceUrl;
}
