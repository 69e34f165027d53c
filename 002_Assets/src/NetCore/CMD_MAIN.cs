/// <summary>
/// 主命令码（取值见 CmdFrame、CmdPlatform、CmdGame）
/// </summary>
public enum CMD_MAIN
{
    /// <summary>
    /// Each member copies a constant from CmdFrame, CmdPlatform or CmdGame, so changing those
    /// constants changes these values, and two equal constants would make two members aliases of
    /// one value.
    /// </summary>
    MDM_KN_COMMAND = CmdFrame.MDM_KN_COMMAND,
    MDM_GP_LOGON = CmdPlatform.MDM_GP_LOGON,
    MDM_GP_LOWPRO = CmdPlatform.MDM_GP_LOWPRO,
    /// <summary>
    /// Named INSURE here but takes CmdPlatform's MDM_GP_BANK value.
    /// </summary>
    MDM_GP_INSURE = CmdPlatform.MDM_GP_BANK,
    MDM_GP_SERVER_LIST = CmdPlatform.MDM_GP_SERVER_LIST,
    MDM_GP_SYSTEM = CmdPlatform.MDM_GP_SYSTEM,
    MDM_GP_USER = CmdPlatform.MDM_GP_USER,
    MDM_GP_CHECKVERSION = CmdPlatform.MDM_GP_UPDATE,
    MDM_GR_LOGON = CmdGame.MDM_GR_LOGON,
    MDM_GR_USER = CmdGame.MDM_GR_USER,
    MDM_GR_INFO = CmdGame.MDM_GR_INFO,
    MDM_GR_STATUS = CmdGame.MDM_GR_STATUS,
    MDM_GR_MANAGE = CmdGame.MDM_GR_MANAGER,
    MDM_GR_SYSTEM = CmdGame.MDM_GR_SYSTEM,
    MDM_GR_SERVER_INFO = CmdGame.MDM_GR_SERVER_INFO,
    MDM_GR_MATCH = CmdGame.MDM_GR_MATCH,
    MDM_GR_MATCH_T = CmdGame.MDM_GR_MATCH_T,
    MDM_GF_PRESENT = CmdFrame.MDM_GF_PRESENT,
    /// <summary>
    /// Has a GP prefix but reads its value from CmdFrame.
    /// </summary>
    MDM_GP_PROP = CmdFrame.MDM_GP_PROP,
    MDM_GF_FRAME = CmdFrame.MDM_GF_FRAME,
    MDM_GF_GAME = CmdFrame.MDM_GF_GAME,
}
