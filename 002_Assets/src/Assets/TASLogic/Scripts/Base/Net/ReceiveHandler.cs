/*
 * Collects raw socket bytes in one shared buffer and cuts it into whole packets, whose length
 * comes from a CmdInfo header at the front. Handle appends each received chunk and checks that
 * header once enough bytes are present. GetCmd later removes one complete packet at a time, and
 * ParseCmd turns such a packet into a command and payload for CmdDispatch. receiveBuffer and
 * cmdList each have their own lock, so callers on different threads can use them. SetCmd fills
 * cmdList, but GetCmd reads from receiveBuffer, not from cmdList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

class ReceiveHandler
{
    //接收Socket消息
    static List<byte> receiveBuffer = new List<byte>();
    //处理消息队列
    static List<byte[]> cmdList = new List<byte[]>();

    //缓冲区消息变量锁
    static readonly object _locker_receiveBuffer = new object();
    //处理消息变量锁
    static readonly object _locker_cmdList = new object();

    /// <summary>
    /// 缓冲区消息长度
    /// </summary>
    public static int receiveBufferSize
    {
        get
        {
            return receiveBuffer.Count;
        }
    }
    /// <summary>
    /// 处理缓冲区
    /// </summary>
    public static int CmdListSize
    {
        get
        {
            return cmdList.Count;
        }
    }

    /// <summary>
    /// 异步接收，接收到socket的包连接到一起
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dataLen"></param>
    public static void Handle(byte[] data, int dataLen)
    {
        lock (_locker_receiveBuffer)
        {
            // Only the first dataLen bytes of data are appended, so a larger read buffer adds no
            // stale bytes.
            byte[] subData = new byte[dataLen];
            Memory.CopyMemory(data, 0, subData, 0, dataLen);

            receiveBuffer.AddRange(subData);

            //包头未接收完整，等待后续字符
            if (receiveBuffer.Count < CmdInfo.Size)
            {
                return;
            }

            //包头检测
            CmdInfo head = new CmdInfo();
            byte[] bhead = new byte[CmdInfo.Size];

            Memory.CopyMemory(receiveBuffer.ToArray(), 0, bhead, 0, CmdInfo.Size);
            head.Init(bhead);

            // wDataSize is the whole packet length including the header, because GetCmd takes
            // exactly wDataSize bytes from the start. It must lie between CmdInfo.Size and
            // CMD.PACKET_MAX_SIZE; otherwise this throws and the bytes stay buffered until Clear.
            if (head.wDataSize < CmdInfo.Size)
            {
                throw new Exception("数据包头错误");
            }
            if (head.wDataSize > CMD.PACKET_MAX_SIZE)
            {
                throw new Exception("数据包太大");
            }
        }

    }
    /// <summary>
    /// 处理整个数据包Cmd
    /// </summary>
    /// <param name="data"></param>
    public static void ParseCmd(byte[] data)
    {
        // data is a whole packet as returned by GetCmd; its header's wDataSize is passed along
        // with it to SocketManage.Instance.CrevasseBuffer.
        CmdInfo head = new CmdInfo();
        head.Init(data);

        //解密
        byte[] crevasseData = SocketManage.Instance.CrevasseBuffer(data, head.wDataSize);

        // The returned buffer must hold at least wDataSize bytes, and wDataSize must cover a
        // CmdHead, or the payload copy below would go out of range.
        if (crevasseData == null || head.wDataSize < CmdHead.Size || head.wDataSize > crevasseData.Length)
        {
            throw new Exception("数据包头错误");
        }

        //解密后的命令
        CmdHead realHead = new CmdHead();
        realHead.Init(crevasseData);

        //取出数据
        byte[] realData = new byte[head.wDataSize - CmdHead.Size];
        Memory.CopyMemory(crevasseData, CmdHead.Size, realData, 0, head.wDataSize - CmdHead.Size);

        CmdDispatch.Dispatch(realHead.cmdCommand, realData);
 
    }
    /// <summary>
    /// 处理Cmd设置
    /// </summary>
    /// <param name="data">Cmd数据</param>
    public static void SetCmd(byte[] data)
    {
        lock (_locker_cmdList)
        {
            // List.Add stores the array reference itself, so the caller must not reuse the array
            // afterwards.
            cmdList.Add(data);
        }
    }

    /// <summary>
    /// 从消息缓冲队列获得一个命令
    /// </summary>
    /// <returns></returns>
    public static byte[] GetCmd()
    {
        // Returns null whenever no complete packet is buffered, so a caller can poll until it gets
        // null.
        lock (_locker_receiveBuffer)
        {
            byte[] cmd = null;

            //接受缓冲区为空
            if (receiveBuffer.Count <= 0)
            {
                return null;
            }
            //接受的缓冲区头小于整个包头长度，等待后续字符
            if (receiveBuffer.Count < CmdInfo.Size)
            {
                return null;
            }

            CmdInfo head = new CmdInfo();
            byte[] subHead = new byte[CmdInfo.Size];

            Memory.CopyMemory(receiveBuffer.ToArray(), 0, subHead, 0, CmdInfo.Size);
            head.Init(subHead);

            //包头检测
            if (head.wDataSize < CmdInfo.Size)
            {
                throw new Exception("数据包头错误");
            }
            if (head.wDataSize > CMD.PACKET_MAX_SIZE)
            {
                throw new Exception("数据包太大");
            }

            //接受缓冲区的总数小于包头的包长，等待后续字符
            if (receiveBuffer.Count < head.wDataSize)
            {
                return null;
            }

            cmd = new byte[head.wDataSize];
            Memory.CopyMemory(receiveBuffer.ToArray(), 0, cmd, 0, head.wDataSize);
            receiveBuffer.RemoveRange(0, head.wDataSize);

            return cmd;
        }
    }

    /// <summary>
    /// 清除全部消息
    /// </summary>
    public static void Clear()
    {
        // The two locks are taken one after the other and never held together.
        lock (_locker_cmdList)
        {
            cmdList.Clear();
        }
        lock (_locker_receiveBuffer)
        {
            receiveBuffer.Clear();   
        }
        
    }
}
