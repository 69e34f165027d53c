/*
 * Static helpers for GBK (code page 936) text held in byte buffers, IPv4 conversion with the first
 * octet in the low byte, URL escaping, a delayed callback for coroutines, and the game server
 * host.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 工具类：GBK编码转换、IP转换、URL编码、延时回调
/// </summary>
public class Utility
{
    /// <summary>
    /// GBK字节转字符串，到第一个'\0'为止
    /// </summary>
    public static string GetPlatfromEncodingString(byte[] data)
    {
        string str = Encoding.GetEncoding(936).GetString(data);
        int end = str.IndexOf('\0');
        return end < 0 ? str : str.Substring(0, end);
    }

    /// <summary>
    /// 字符串转GBK字节
    /// </summary>
    public static byte[] UTF8ToGBKBytes(string str)
    {
        return Encoding.GetEncoding(936).GetBytes(str);
    }

    /// <summary>
    /// 网络字节序的地址转IP字符串
    /// </summary>
    public static string Int2IP(int ip)
    {
        return (ip & 0xFF) + "." + ((ip >> 8) & 0xFF) + "." + ((ip >> 16) & 0xFF) + "." + ((ip >> 24) & 0xFF);
    }

    /// <summary>
    /// IP字符串转网络字节序的地址
    /// </summary>
    public static long IpToInt(string ip)
    {
        string[] parts = ip.Split('.');
        long result = 0;
        for (int i = parts.Length - 1; i >= 0; i--)
        {
            result = (result << 8) | long.Parse(parts[i]);
        }
        return result;
    }

    /// <summary>
    /// 等待一段时间后回调
    /// </summary>
    public static IEnumerator Wait(float seconds, Action callback)
    {
        // Only runs when started with StartCoroutine; WaitForSeconds counts scaled time, so
        // Time.timeScale changes the delay.
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// URL编码（UTF-8），用于GET参数
    /// </summary>
    public static string UrlEncode(string str)
    {
        return Uri.EscapeDataString(str ?? string.Empty);
    }

    /// <summary>
    /// 游戏服务器的主机：各站点的游戏服务器与当前登录服务器在同一主机上
    /// </summary>
    public static string GetGameServerHost(ushort wStationID)
    {
        Debug.Log("站点" + wStationID + "的游戏服务器主机：" + Global.Login_IP);
        // The station ID only appears in the log; every station gets Global.Login_IP.
        return Global.Login_IP;
    }
}
