/*
 * Wraps TcpClient with an asynchronous connect, a read loop and a write path, and reports through
 * static delegates and MessageEvent messages. ConnectServer starts BeginConnect and blocks for up
 * to three seconds on a reset event that OnConnect signals in its finally block. On success,
 * OnConnect stores the network stream and calls ReceiveData; its OnReceive callback copies each
 * chunk out, raises the receive delegate and starts the next read. SendData writes through the
 * same stored stream, and OnSend raises the send delegate. Socket errors from these paths go
 * through OnSocketError, which logs the error codes and raises a SocketEvent.
 */
#region 命名空间引入

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

#endregion
namespace GameNetWork.Socket
{
    public class SocketClient : TcpClient
    {
        #region socket事件

        //socket连接事件
        public delegate void SocketConnectEventHandler();
        /// <summary>
        /// The handlers are static, so every SocketClient instance raises events to the same
        /// subscribers.
        /// </summary>
        public static SocketConnectEventHandler m_eSocketConnectEventHandler;

        //socket关闭事件
        public delegate void SocketCloseEventHandler();
        public static SocketCloseEventHandler m_eSocketCloseEventHandler;

        //socket发送信息事件
        public delegate void SocketSendEventHandler();
        public static SocketSendEventHandler m_eSocketSendEventHandler;

        //socket接收信息事件
        public delegate void SocketReceiveEventHandler(byte[] data, int length);
        public static SocketReceiveEventHandler m_eSocketReceiveEventHandler;

        //socket日志事件
        public delegate void SocketLogEventHandler(string log);
        public static SocketLogEventHandler m_eSocketLogEventHandler;

        //socket事件
        public delegate void SocketEventHandler(SocketEvent e);
        public static SocketEventHandler m_eSocketEventHandler;
        #endregion

        #region 变量

        //端口
        private int nPort;

        //网络输入输出流
        private NetworkStream m_nsNetworkStream;

        //服务器域名IP
        private string strIpDomain;

        /// <summary>
        /// OnConnect sets this in its finally block whatever the outcome, so ConnectServer's wait
        /// ends as soon as the connect attempt completes.
        /// </summary>
        private ManualResetEvent m_mreConnectDone = new ManualResetEvent(false);

        /// <summary>
        /// Written only by OnConnect; ConnectServer reads it after the wait to decide whether to
        /// report failure.
        /// </summary>
        private bool m_bIsConnectsuccessful;

        /// <summary>
        /// 发送或者接收数据的缓存区大小
        /// </summary>
        internal class StateObject
        {
            /// <summary>
            /// Carried to OnReceive as AsyncState, so the callback knows which client the read
            /// belongs to.
            /// </summary>
            public SocketClient client;
            //缓冲区
            public const int BUFFER_SIZE = 2048;
            /// <summary>
            /// Refilled by each BeginRead; OnReceive copies its bytes out before the next read
            /// reuses the same array.
            /// </summary>
            public byte[] arrbBuffer = new byte[BUFFER_SIZE];
            public int m_nTotalBytesRead = 0;
            public int m_nTotalBytesWrite = 0;
        }

        #endregion

        #region 构造函数
        public SocketClient()
        {

        }

        public SocketClient(AddressFamily addressFamily)
            : base(addressFamily)
        {

        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 连接到服务器
        /// </summary>
        /// <param name="strIpDomain">服务器域名或IP</param>
        /// <param name="nPort">端口</param>
        public void ConnectServer(string strIpDomain, int nPort)
        {
            Log.Debug("ConnectServer");

            this.strIpDomain = strIpDomain;

            this.nPort = nPort;

            // TcpClient timeouts are in milliseconds, so this gives blocking send calls 10 ms.
            this.SendTimeout = 10;

            this.SendBufferSize = 5120;
            // Matches StateObject.BUFFER_SIZE, the most that one read hands to OnReceive.
            this.ReceiveBufferSize = 2048;
            // Turns off Nagle's algorithm, so small writes go out at once instead of being
            // combined.
            this.NoDelay = true;
            // Reset before connecting, so a signal left over from an earlier attempt cannot end
            // the wait immediately.
            m_mreConnectDone.Reset();

            try
            {
                BeginConnect(this.strIpDomain, this.nPort, new AsyncCallback(OnConnect), this);
                // WaitOne returns true only if OnConnect finished within 3000 ms; a false success
                // flag then means the attempt failed, and a failure message is posted. If the wait
                // times out, nothing is reported here, and OnConnect may still run later.
                if (m_mreConnectDone.WaitOne(3000))
                {
                    //连接超时
                    if (!m_bIsConnectsuccessful)
                    {
                        EventSocketLog("**********连接超时**********");
                        MessageEvent.Instance.SendMessage("Socket_Event_OnConnect_Fail");
                    }
                }
            }
            catch (Exception e)
            {
                EventSocketLog("解析服务器地址出错");
                MessageEvent.Instance.SendMessage("Socket_Event_OnConnect_Fail");
                // After the failure is logged and posted, the exception is rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// 连接服务器返回的状态
        /// </summary>
        /// <param name="ar"></param>
        private void OnConnect(IAsyncResult ar)
        {
            Log.Debug("OnConnect");

            // AsyncState is the instance ConnectServer passed to BeginConnect.
            SocketClient mySocketClient = (SocketClient)ar.AsyncState;
            try
            {
                mySocketClient.EndConnect(ar);
                // On success the event is raised first. The stream is then stored before
                // ReceiveData, because OnReceive and SendData read m_nsNetworkStream rather than a
                // stream of their own. The success message is posted last.
                if (mySocketClient.Connected)
                {
                    m_bIsConnectsuccessful = true;
                    EventSocketEvent(SocketEvent.ConnectSuccess);
                    //获得网络流对象准备读取和发送数据

                    mySocketClient.m_nsNetworkStream = mySocketClient.GetStream();
                    //开始接受数据
                    mySocketClient.ReceiveData(mySocketClient);

                    MessageEvent.Instance.SendMessage("Socket_Event_OnConnect_Success");
                }
                else
                {
                    m_bIsConnectsuccessful = false;
                    EventSocketEvent(SocketEvent.ConnectFailed);
                    MessageEvent.Instance.SendMessage("Socket_Event_OnConnect_Fail");
                }
            }
            catch (SocketException e)
            {
                m_bIsConnectsuccessful = false;
                // Only SocketException is caught here; other exceptions from EndConnect propagate,
                // but finally still releases ConnectServer's wait.
                OnSocketError("连接服务器出现异常", e, mySocketClient, SocketEvent.ConnectFailed);
            }
            finally
            {
                m_mreConnectDone.Set();
            }
        }


        /// <summary>
        /// 断开连接
        /// </summary>
        public void DisConnet()
        {
            // The stream is closed and cleared before the client itself, so SendData and OnReceive
            // no longer find a stored stream.
            if (m_nsNetworkStream != null)
            {
                m_nsNetworkStream.Close();
                m_nsNetworkStream.Dispose();
                m_nsNetworkStream = null;
            }
            Close();
            Dispose(true);

        }

        /// <summary>
        /// 接受数据
        /// </summary>
        public void ReceiveData(SocketClient client)
        {
            // Each call creates a new StateObject that carries the client and buffer into
            // OnReceive. OnReceive then starts every later read itself, so one call per connection
            // keeps reading.
            StateObject state = new StateObject();
            state.client = client;

            NetworkStream netStream = client.GetStream();
            if (netStream.CanRead)
            {
                try
                {
                    IAsyncResult ia = netStream.BeginRead(state.arrbBuffer, 0, StateObject.BUFFER_SIZE,
                    new AsyncCallback(OnReceive), state);
                }
                catch (SocketException e)
                {
                    OnSocketError("接收数据出现异常", e, client, SocketEvent.ReceiveFailed);
                }
            }
        }

        //接受回应
        private void OnReceive(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            // Reads from the stored stream, which OnConnect set before the first read was started.
            NetworkStream netStream = m_nsNetworkStream;
            // If the client is gone, the pending read is ended and the method returns without
            // starting another, which ends the loop. Disposal on this side is ignored, socket
            // errors wrapped in IOException are reported, and any other exception is rethrown.
            if (state.client == null || !state.client.Connected)
            {
                try
                {
                    if (netStream != null) netStream.EndRead(ar);
                }
                catch (ObjectDisposedException)
                {
                    //本端已断开连接
                }
                catch (System.IO.IOException e) when (e.InnerException is SocketException)
                {
                    OnSocketError("接收数据出现异常", (SocketException)e.InnerException, state.client, SocketEvent.ReceiveFailed);
                }
                catch (System.Exception e)
                {

                    throw;
                }

                return;
            }

            try
            {
                int nBytesRead = netStream.EndRead(ar);
                // A positive count is data. Zero means the peer closed the stream, which raises
                // ErrorConnectClose and stops reading.
                if (nBytesRead > 0)
                {
                    Debug.Log("接收到数据：size=" + nBytesRead);
                    // The bytes are copied out because the next BeginRead overwrites arrbBuffer; a
                    // 300-byte read gives a 300-byte array.
                    byte[] b = new byte[nBytesRead];
                    Array.Copy(state.arrbBuffer, 0, b, 0, nBytesRead);
                    //处理数据上抛
                    EventSocketReceive(b, nBytesRead);

                    //然后继续接受数据
                    netStream.BeginRead(state.arrbBuffer, 0, StateObject.BUFFER_SIZE,
                    new AsyncCallback(OnReceive), state);

                }
                else
                {
                    //服务器关闭了连接
                    EventSocketEvent(SocketEvent.ErrorConnectClose);
                }
            }
            catch (SocketException e)
            {
                OnSocketError("接收数据出现异常", e, state.client, SocketEvent.ReceiveFailed);
            }
            catch (System.IO.IOException e) when (e.InnerException is SocketException)
            {
                OnSocketError("接收数据出现异常", (SocketException)e.InnerException, state.client, SocketEvent.ReceiveFailed);
            }
            catch (ObjectDisposedException)
            {
                //本端已断开连接
            }

        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        public void SendData(byte[] data)
        {
            Debug.Log("send data length:" + data.Length);
            try
            {
                // Needs the stream stored by OnConnect. data goes straight to BeginWrite, so the
                // caller must leave the array unchanged until OnSend runs.
                m_nsNetworkStream.BeginWrite(data, 0, data.Length, OnSend, null);
            }
            catch (SocketException e)
            {
                OnSocketError("发送数据出现异常", e, this, SocketEvent.SendFailed);
            }
        }

        //发送回复
        private void OnSend(IAsyncResult ar)
        {
            // EndWrite completes the write and rethrows any error from it; the send delegate fires
            // only if it returns.
            try
            {
                //	Get the connection stream to write data
                m_nsNetworkStream.EndWrite(ar);
                //发送成功，激活send事件
                EventSocketSend();
            }
            catch (SocketException e)
            {
                OnSocketError("发送数据出现异常", e, this, SocketEvent.SendFailed);
            }
            catch (System.IO.IOException e) when (e.InnerException is SocketException)
            {
                OnSocketError("发送数据出现异常", (SocketException)e.InnerException, this, SocketEvent.SendFailed);
            }
        }

        private void OnSocketError(string msg, SocketException exception, SocketClient client, SocketEvent socketEvent)
        {
            // The message and all three error codes are logged before the event is raised, so log
            // subscribers see the cause first.
            EventSocketLog("[" + msg + "]" + exception.Message
                + " SocketErrorCode=" + exception.SocketErrorCode
                + " NativeErrorCode=" + exception.NativeErrorCode
                + " ErrorCode=" + exception.ErrorCode);
            //抛出socket异常事件
            EventSocketEvent(socketEvent);
        }
        /// <summary>
        /// socket事件
        /// </summary>
        /// <param name="e"></param>
        private void EventSocketEvent(SocketEvent e)
        {
            // Each Event helper checks for null, because a static delegate stays null until
            // someone subscribes.
            if (m_eSocketEventHandler != null)
                m_eSocketEventHandler(e);
        }
        private void EventSocketConnect()
        {
            if (m_eSocketConnectEventHandler != null)
                m_eSocketConnectEventHandler();
        }
        private void EventSocketClose()
        {
            if (m_eSocketCloseEventHandler != null)
                m_eSocketCloseEventHandler();
        }

        private void EventSocketSend()
        {
            if (m_eSocketSendEventHandler != null)
                m_eSocketSendEventHandler();
        }
        private void EventSocketReceive(byte[] data, int length)
        {
            if (m_eSocketReceiveEventHandler != null)
                m_eSocketReceiveEventHandler(data, length);
        }

        /// <summary>
        /// 日志事件
        /// </summary>
        /// <param name="log"></param>
        private void EventSocketLog(string log)
        {
            if (m_eSocketLogEventHandler != null)
                m_eSocketLogEventHandler(log);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Treats the string as a host name if it contains www, .com or .cn and resolves it through
        /// DNS; anything else is parsed as an IP literal. On any exception an alert is shown and
        /// Define.LOGIN_SERVER_IP is parsed instead.
        /// </summary>
        private IPAddress ParseServerIP(string strIpDomin)
        {
            IPAddress ip = null;
            try
            {
                if (strIpDomin.IndexOf("www") != -1 || strIpDomin.IndexOf(".com") != -1 || strIpDomin.IndexOf(".cn") != -1)
                {
                    //域名
                    IPAddress[] address = Dns.GetHostAddresses(strIpDomin);
                    // Only the first resolved address is used; an empty result throws on this
                    // index and falls through to the catch.
                    ip = address[0];
                }
                else
                {
                    //IP
                    ip = IPAddress.Parse(strIpDomin);
                }
                //默认IP
                if (ip == null)
                {
                    ip = IPAddress.Parse(Define.LOGIN_SERVER_IP);
                }
            }
            catch (System.Exception e)
            {
                UIManage.Instance.ShowAlert("提示", "您的网络无法解析服务器地址，请检查网络设置", true, "确定");
                //网络出错的时候默认用测试IP
                ip = IPAddress.Parse(Define.LOGIN_SERVER_IP);
            }
            return ip;
        }

        #endregion
    }
}
