/*
 * Owns the socket connection and the byte cipher on its packets. SendData frames and encrypts a
 * packet and queues it in SendHandler; Update flushes that queue only while the client is
 * connected and hands received packets from ReceiveHandler to ParseCmd on the main thread. Connect
 * always closes the old client and clears both queues first, so anything queued before a Connect
 * call is discarded and sends must follow it.
 */
using GameNetWork.Socket;
using UnityEngine;

/// <summary>
/// Socket管理：连接服务器，发送队列，接收分发，数据加密与解密
/// </summary>
public class SocketManage : MonoBehaviour
{
    private static SocketManage _instance;

    //加密映射表和解密映射表
    private static readonly byte[] m_SendByteMap = new byte[256];
    private static readonly byte[] m_RecvByteMap = new byte[256];

    private SocketClient m_SocketClient;

    public static SocketManage Instance
    {
        get { return _instance; }
    }

    static SocketManage()
    {
        for (int i = 0; i < 256; i++)
        {
            // 167 is odd, so multiplying by it modulo 256 hits every byte once and the table is a
            // permutation; for example 1 maps to 180, and the receive table stores the inverse,
            // m_RecvByteMap[180] = 1.
            m_SendByteMap[i] = (byte)(i * 167 + 13);
            m_RecvByteMap[m_SendByteMap[i]] = (byte)i;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Update()
    {
        byte[] cmd;
        //连接成功后发送缓冲区的数据
        while (m_SocketClient != null && m_SocketClient.Connected && (cmd = SendHandler.GetCmd()) != null)
        {
            m_SocketClient.SendData(cmd);
        }
        //主线程处理接收到的数据包
        while ((cmd = ReceiveHandler.GetCmd()) != null)
        {
            ReceiveHandler.ParseCmd(cmd);
        }
    }

    void OnDestroy()
    {
        CloseSoket();
    }

    /// <summary>
    /// 连接登录服务器
    /// </summary>
    public void ConnectLoginServer()
    {
        Connect(Global.Login_IP, Global.Login_Port);
    }

    /// <summary>
    /// 连接游戏服务器
    /// </summary>
    public void ConnectGameServer()
    {
        Connect(Global.GameRoomIP, Global.GameRoomPort);
    }

    /// <summary>
    /// 连接服务器，每次连接使用新的SocketClient
    /// </summary>
    public void Connect(string host, int port)
    {
        CloseSoket();
        // The handlers are static on SocketClient, so they are set again before each new client is
        // created.
        SocketClient.m_eSocketReceiveEventHandler = ReceiveHandler.Handle;
        SocketClient.m_eSocketEventHandler = EventDispatcher.EventNetError;
        SocketClient.m_eSocketSendEventHandler = EventDispatcher.EventSendCallback;
        SocketClient.m_eSocketLogEventHandler = Debug.Log;
        m_SocketClient = new SocketClient();
        Debug.Log("连接服务器 " + host + ":" + port);
        m_SocketClient.ConnectServer(host, port);
    }

    /// <summary>
    /// 关闭连接，清空收发缓冲区
    /// </summary>
    public void CloseSoket()
    {
        if (m_SocketClient != null)
        {
            m_SocketClient.DisConnet();
            m_SocketClient = null;
        }
        ReceiveHandler.Clear();
        SendHandler.Clear();
    }

    /// <summary>
    /// 发送命令和数据，连接成功前在发送缓冲区排队
    /// </summary>
    public void SendData(ushort wMainCmdID, ushort wSubCmdID, byte[] data, bool bGameCmd = false)
    {
        CmdHead head = new CmdHead();
        // The size field counts header plus payload; with a 10-byte payload it is CmdHead.Size +
        // 10.
        head.cmdInfo.wDataSize = (ushort)(CmdHead.Size + data.Length);
        head.cmdInfo.cbMessageVer = CMD.VER_SOCKET;
        head.cmdCommand.wMainCmdID = wMainCmdID;
        head.cmdCommand.wSubCmdID = wSubCmdID;

        byte[] packet = new byte[head.cmdInfo.wDataSize];
        Memory.CopyMemory(head.ToArray(), 0, packet, 0, CmdHead.Size);
        Memory.CopyMemory(data, 0, packet, CmdHead.Size, data.Length);
        SendHandler.SetCmd(EncryptBuffer(packet));
    }

    /// <summary>
    /// 发送没有数据的命令
    /// </summary>
    public void SendCmd(ushort wMainCmdID, ushort wSubCmdID, bool bGameCmd = false)
    {
        SendData(wMainCmdID, wSubCmdID, new byte[0], bGameCmd);
    }

    /// <summary>
    /// 加密：包头CmdInfo之后的数据逐字节映射，校验码为密文累加和取反
    /// </summary>
    private byte[] EncryptBuffer(byte[] packet)
    {
        byte checkCode = 0;
        // The CmdInfo part stays plain so the receiver can read the size, check code and version;
        // only the rest is mapped, and the byte sum wraps modulo 256.
        for (int i = CmdInfo.Size; i < packet.Length; i++)
        {
            packet[i] = m_SendByteMap[packet[i]];
            checkCode += packet[i];
        }
        // Written after the loop, so the check covers only the mapped bytes.
        packet[2] = (byte)~checkCode;
        return packet;
    }

    /// <summary>
    /// 解密：校验失败返回null
    /// </summary>
    public byte[] CrevasseBuffer(byte[] data, int size)
    {
        // A too short or over-long size, or a version byte other than CMD.VER_SOCKET, rejects the
        // packet before any decoding.
        if (size < CmdHead.Size || size > data.Length || data[3] != CMD.VER_SOCKET)
        {
            return null;
        }
        byte checkCode = 0;
        byte[] result = new byte[size];
        Memory.CopyMemory(data, 0, result, 0, CmdInfo.Size);
        for (int i = CmdInfo.Size; i < size; i++)
        {
            // Sums the received cipher bytes before mapping back, mirroring EncryptBuffer; for
            // example cipher bytes summing to 0x1F3 keep 0xF3, so data[2] must be 0x0C.
            checkCode += data[i];
            result[i] = m_RecvByteMap[data[i]];
        }
        if ((byte)~checkCode != data[2])
        {
            return null;
        }
        return result;
    }
}
