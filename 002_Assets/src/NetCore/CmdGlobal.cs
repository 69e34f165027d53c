// 客户端状态
class CmdGlobal
{
    /// <summary>
    /// The US_ states are plain sequential values and cannot be combined. The GAME_GENRE_ values
    /// are powers of two and can be.
    /// </summary>
    public const int US_NULL = 0x00; //没有状态
    public const int US_FREE = 0x01; //站立状态
    public const int US_SIT = 0x02; //坐下状态
    public const int US_READY = 0x03;		//同意状态
    public const int US_LOOKON = 0x04;		//旁观状态
    public const int US_PLAY = 0x05;		//游戏状态
    public const int US_OFFLINE = 0x06;		//断线状态
        //游戏类型
    public const int GAME_GENRE_INVALID = 0x0000; //标识用
    public const int	GAME_GENRE_SCORE = 0x0001; //点值类型
    public const int	GAME_GENRE_GOLD	= 0x0002; //金币类型
    public const int	GAME_GENRE_MATCH = 0x0004; //比赛类型
    public const int	GAME_GENRE_EDUCATE	= 0x0008; //训练类型
    public const int	GAME_GENRE_MATCH_T = 0x0010; //淘汰赛类型

    // 性别类型
    public const int GENDER_NULL = 0; //性别错误
    public const int GENDER_BOY = 0; //性别男
    public const int GENDER_GIRL = 1; //性别女
}
