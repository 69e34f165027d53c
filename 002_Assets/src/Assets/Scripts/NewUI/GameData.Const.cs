public partial class GameData
{
    //操作码（取值见 GameLogic.WIK_*）
    public const int WIK_NULL = GameLogic.WIK_NULL;
    public const int WIK_PENG = GameLogic.WIK_DUI;          //对
    public const int WIK_GANG = GameLogic.WIK_SAN_ZHAO;     //招
    public const int WIK_LEFT = GameLogic.WIK_SI_ZHAO;      //开放
    public const int WIK_CENTER = GameLogic.WIK_SAN_ZHAO;   //与 WIK_LEFT 同判：对/招/开放都开操作面板
    /// <summary>
    /// WIK_RIGHT equals WIK_PENG and WIK_CENTER equals WIK_GANG, so these pairs cannot both be case
    /// labels in one switch and a mask test cannot tell them apart.
    /// </summary>
    public const int WIK_RIGHT = GameLogic.WIK_DUI;
    public const int WIK_SI_GUI = GameLogic.WIK_SI_CANG;    //四藏
    public const int WIK_WU_GUI = GameLogic.WIK_WU_CANG;    //五藏
    public const int WIK_HU = GameLogic.WIK_CHI_HU;         //胡

    //游戏状态（取值见 CmdHuapai.GS_HP_*）
    public const int GAMESTATUS_FREE = CmdHuapai.GS_HP_FREE;
    public const int GAMESTATUS_CANG = CmdHuapai.GS_HP_CANG;
    public const int GAMESTATUS_PLAY = CmdHuapai.GS_HP_PLAY;

    /// <summary>
    /// Same CMD constant as Macro.INVALID_CHAIR.
    /// </summary>
    public const int INVALID_CHAIR = CMD.INVALID_CHAIR;
}
