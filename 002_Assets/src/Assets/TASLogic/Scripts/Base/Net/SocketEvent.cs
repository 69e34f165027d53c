/// <summary>
/// socket事件
/// </summary>
public enum SocketEvent
{
    /// <summary>
    /// Numbered from zero in this order; reordering renumbers later members.
    /// </summary>
    ConnectSuccess,
    ConnectFailed,
    ReceiveFailed,
    SendFailed,
    ErrorConnectTimeout,
    ErrorConnectClose,
}
