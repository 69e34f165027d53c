/*
 * Checks the network layer below the scenes: how SocketManage frames and ciphers a packet, how
 * ReceiveHandler cuts a byte stream into packets, how struct strings become fixed-width GBK bytes,
 * which events SocketClient raises when the server closes or resets, and whether two HttpManage
 * requests in flight keep their own callbacks. The constructor resets Host before each test, since
 * xUnit builds a new instance per test. Packet builds real outgoing bytes through SendData and
 * SendHandler, and later tests feed those bytes back in as received data.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using GameNetWork.Socket;
using UnityEngine;
using Xunit;

/// The rules the network layer rests on: framing and cipher, packet reassembly, GBK strings, the socket's
/// events, the web requests.
public class NetTests
{
    public NetTests()
    {
        Host.Reset();
    }

    static byte[] Packet(ushort main, ushort sub, byte[] payload)
    {
        // SendHandler is cleared so GetCmd returns this packet and not one already queued; the
        // temporary object is destroyed at once.
        SendHandler.Clear();
        SocketManage manage = new GameObject("net").AddComponent<SocketManage>();
        manage.SendData(main, sub, payload);
        byte[] packet = SendHandler.GetCmd();
        UnityEngine.Object.DestroyImmediate(manage.gameObject);
        return packet;
    }

    [Fact]
    public void CipherRoundTripsAndRejectsTamperedPacket()
    {
        byte[] payload = { 1, 2, 3, 250, 0, 77 };
        byte[] packet = Packet(105, 154, payload);
        // The first two bytes hold the total length, an 8-byte header plus payload: 8 + 6 = 14
        // here; byte 3 holds the socket version.
        Assert.Equal(8 + payload.Length, BitConverter.ToUInt16(packet, 0));
        Assert.Equal(CMD.VER_SOCKET, packet[3]);
        // The payload must not appear in the clear after the header.
        Assert.NotEqual(payload, packet[8..]);

        SocketManage manage = new GameObject("net").AddComponent<SocketManage>();
        // Deciphering restores main and sub commands at offsets 4 and 6 and the original payload
        // after byte 8.
        byte[] clear = manage.CrevasseBuffer(packet, packet.Length);
        Assert.Equal(105, BitConverter.ToUInt16(clear, 4));
        Assert.Equal(154, BitConverter.ToUInt16(clear, 6));
        Assert.Equal(payload, clear[8..]);

        // Flipping one payload bit makes CrevasseBuffer return null, so a changed packet is
        // refused rather than passed on with wrong data.
        packet[10] ^= 0x40;
        Assert.Null(manage.CrevasseBuffer(packet, packet.Length));
        UnityEngine.Object.DestroyImmediate(manage.gameObject);
    }

    [Fact]
    public void ReceiveHandlerSplitsJoinedPacketsAndJoinsSplitOnes()
    {
        byte[] a = Packet(0, 1, new byte[0]);
        byte[] b = Packet(105, 155, new byte[] { 9, 8, 7 });
        // ReceiveHandler is static, so it is cleared before being fed.
        ReceiveHandler.Clear();

        List<byte> both = new List<byte>(a);
        both.AddRange(b);
        // Two packets in one read come out separately and in order, and a third GetCmd returns
        // null.
        ReceiveHandler.Handle(both.ToArray(), both.Count);
        Assert.Equal(a, ReceiveHandler.GetCmd());
        Assert.Equal(b, ReceiveHandler.GetCmd());
        Assert.Null(ReceiveHandler.GetCmd());

        // A packet cut after 5 bytes stays held until the rest arrives, then comes out whole.
        ReceiveHandler.Handle(b, 5);
        Assert.Null(ReceiveHandler.GetCmd());
        ReceiveHandler.Handle(b[5..], b.Length - 5);
        Assert.Equal(b, ReceiveHandler.GetCmd());
    }

    [Fact]
    public void StructStringsAreGbkInFixedWidths()
    {
        CMD_GF_Info info = new CMD_GF_Info { szComputerID = "花牌机器", szPass = new string('牌', 20) };
        byte[] data = info.ToArray();
        Assert.Equal(CMD_GF_Info.Size, data.Length);
        // ToArray is repeatable: two calls give the same bytes.
        Assert.Equal(data, info.ToArray());
        // szComputerID starts at offset 1, and its first character takes two GBK bytes there;
        // bytes 1 to 33 decode back to the name.
        Assert.Equal(new byte[] { 0xBB, 0xA8 }, data[1..3]);

        CMD_GF_Info back = new CMD_GF_Info();
        back.Init(data);
        Assert.Equal("花牌机器", back.szComputerID.TrimEnd('\0'));
        Assert.Equal("花牌机器", Utility.GetPlatfromEncodingString(data[1..34]));
        // The 20-character password is longer than its field, and at least its first 16
        // characters, two GBK bytes each, come back.
        Assert.StartsWith(new string('牌', 16), back.szPass);
    }

    /// A client connected to the listener, and the server's end of it.
    static SocketClient Connect(TcpListener listener, out Socket peer)
    {
        SocketClient client = new SocketClient();
        // The listener was bound to port 0, so the system chose the port, which is read back from
        // LocalEndpoint.
        client.ConnectServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        peer = listener.AcceptSocket();
        return client;
    }

    [Fact]
    public void SocketReportsTheServersCloseAndResetAndNothingAfterItsOwnClose()
    {
        new GameObject("net").AddComponent<MessageEvent>();
        List<SocketEvent> events = new List<SocketEvent>();
        List<string> exceptions = new List<string>();
        // Exceptions logged from any thread are collected under a lock so the test can require
        // that none happened.
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text); };
        Application.logMessageReceived += onLog;
        // These handlers are static, so the finally block clears them for other tests.
        SocketClient.m_eSocketEventHandler = e => { lock (events) events.Add(e); };
        SocketClient.m_eSocketReceiveEventHandler = (data, length) => { };
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            SocketClient closed = Connect(listener, out Socket peer);
            peer.Close();
            // A normal close from the server end is reported as ErrorConnectClose.
            Assert.True(Host.RunUntil(() => { lock (events) return events.Contains(SocketEvent.ErrorConnectClose); }, 5));

            SocketClient reset = Connect(listener, out peer);
            // Linger enabled with a zero timeout makes Close send a TCP reset, which the client
            // reports as ReceiveFailed.
            peer.LingerState = new LingerOption(true, 0);
            peer.Close();
            Assert.True(Host.RunUntil(() => { lock (events) return events.Contains(SocketEvent.ReceiveFailed); }, 5));

            SocketClient own = Connect(listener, out peer);
            lock (events) events.Clear();
            // After the client's own DisConnet, half a second of frames and the peer's later close
            // must raise no event and log no exception.
            own.DisConnet();
            Host.Run(0.5f, true);
            peer.Close();
            closed.DisConnet();
            reset.DisConnet();
            Assert.Empty(events);
            Assert.Empty(exceptions);
        }
        finally
        {
            listener.Stop();
            Application.logMessageReceived -= onLog;
            SocketClient.m_eSocketEventHandler = null;
            SocketClient.m_eSocketReceiveEventHandler = null;
        }
    }

    [Fact]
    public void TwoWebRequestsAtOnceEachAnswerTheirOwnCaller()
    {
        using (Boot boot = new Boot())
        {
            boot.Load("Login");
            Assert.True(Boot.Until(boot.LoginScreen));
            string second = null, third = null;
            // Both requests are sent before either answers; each callback must receive its own
            // user's reply, told apart by the nickname in the text.
            HttpManage.Instance.Get(Define.Web_server + "/webservice/Accounts.aspx", new Dictionary<string, string> { { "userid", "10002" } }, (ok, text) => second = text);
            HttpManage.Instance.Get(Define.Web_server + "/webservice/Accounts.aspx", new Dictionary<string, string> { { "userid", "10003" } }, (ok, text) => third = text);
            Assert.True(Boot.Until(() => second != null && third != null));
            Assert.Contains("测试二号", second);
            Assert.Contains("测试三号", third);
        }
    }
}
