/// <summary>
/// 游戏服务器用户扩展数据类型（取值见 CmdPlatform）
/// </summary>
public enum DTP_USER
{
    /// <summary>
    /// Values come from CmdPlatform, whose constants sometimes carry other names, for example PASS
    /// here named PASSWORD.
    /// </summary>
    DTP_USER_ACCOUNTS = CmdPlatform.DTP_USER_ACCOUNTS,
    DTP_USER_PASSWORD = CmdPlatform.DTP_USER_PASS,
    DTP_USER_FACE_INFO = CmdPlatform.DTP_USER_FACE_URL,
    DTP_USER_CHANNEL_ID = CmdPlatform.DTP_CHANNEL_ID,
}
