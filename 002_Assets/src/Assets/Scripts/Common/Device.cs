/*
 * Caches the device identifier and model from Unity's SystemInfo in static fields. Run reads and
 * logs both together, and each getter calls Run only while its own field is null, so calling Run
 * at startup is optional.
 */
using UnityEngine;

/// <summary>
/// 设备信息
/// </summary>
public class Device
{
    private static string m_UniqueIdentifier;
    private static string m_DeviceModel;

    /// <summary>
    /// 启动时读取设备信息
    /// </summary>
    public static void Run()
    {
        m_UniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        m_DeviceModel = SystemInfo.deviceModel;
        Debug.Log("设备：" + m_DeviceModel + " " + m_UniqueIdentifier);
    }

    public static string GetDeviceUniqueIdentifier()
    {
        if (m_UniqueIdentifier == null)
        {
            Run();
        }
        return m_UniqueIdentifier;
    }

    public static string GetDeviceModel()
    {
        if (m_DeviceModel == null)
        {
            Run();
        }
        return m_DeviceModel;
    }
}
