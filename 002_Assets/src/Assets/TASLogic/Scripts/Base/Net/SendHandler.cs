/*
 * Keeps a lock-guarded first-in first-out list of byte arrays waiting to be sent. SetCmd appends,
 * GetCmd takes the oldest or returns null when the list is empty, and Clear drops everything.
 */
using System.Collections.Generic;

class SendHandler
{
    //发送信息
    static List<byte[]> sendBuffer = new List<byte[]>();

    //发送缓冲区变量锁
    static readonly object _locker_sendBuffer = new object();

    /// <summary>
    /// 设置一个要发送的cmd到发送缓冲区
    /// </summary>
    /// <param name="data"></param>
    public static void SetCmd(byte[] data)
    {
        lock (_locker_sendBuffer)
            sendBuffer.Add(data);
    }
    /// <summary>
    /// 获得要发送的Cmd队列
    /// </summary>
    /// <returns></returns>
    public static byte[] GetCmd()
    {
        byte[] cmd = null;
        lock (_locker_sendBuffer)
        {
            if (sendBuffer.Count > 0)
            {
                cmd = sendBuffer[0];
                // Remove deletes the first element equal to cmd, which is the item at index 0 that
                // was just read.
                sendBuffer.Remove(cmd);
            }
        }
        return cmd;

    }
    /// <summary>
    /// 清除发送缓冲区
    /// </summary>
    public static void Clear()
    {
        lock (_locker_sendBuffer)
            sendBuffer.Clear();
    }
}
