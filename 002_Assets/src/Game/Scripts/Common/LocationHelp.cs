/*
 * Gets the device's GPS fix in a coroutine and measures distances between players. GetLocation
 * starts Unity's location service and waits up to about 20 seconds for it to leave Initializing.
 * Only if the service is then running does it store the fix in Global.UserLocationInfo and pass it
 * to the callback. The service is stopped afterwards either way, while a disabled service returns
 * at once without a callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 定位：取得玩家的GPS位置
/// </summary>
public class LocationHelp : MonoBehaviour
{
    private static LocationHelp _instance;

    public static Action<LocationInfo> GetUserLocation;

    public static LocationHelp Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public void GetLocation(Action<LocationInfo> callback)
    {
        StartCoroutine(StartLocation(callback));
    }

    IEnumerator StartLocation(Action<LocationInfo> callback)
    {
        if (!Input.location.isEnabledByUser)
        {
            Debug.Log("定位服务未开启");
            yield break;
        }
        Input.location.Start();
        int wait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && wait-- > 0)
        {
            yield return new WaitForSeconds(1);
        }
        if (Input.location.status == LocationServiceStatus.Running)
        {
            Global.UserLocationInfo = Input.location.lastData;
            callback(Input.location.lastData);
        }
        Input.location.Stop();
    }

    /// <summary>
    /// 两个玩家的距离（公里，保留两位小数）；fX为经度，fY为纬度
    /// </summary>
    public static float GetPlayerDistance(CmdBaofang.CPosition pos1, CmdBaofang.CPosition pos2)
    {
        const double EarthRadius = 6371.0;
        double lat1 = pos1.fY * Math.PI / 180.0;
        double lat2 = pos2.fY * Math.PI / 180.0;
        double dLat = lat2 - lat1;
        double dLon = (pos2.fX - pos1.fX) * Math.PI / 180.0;
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
            + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        // Haversine formula; Min(1.0, …) keeps rounding from pushing Asin's argument above 1.
        // Example: two points one degree of latitude apart on one meridian give 2 * 6371 *
        // asin(sin(0.5°)) ≈ 111.1949, returned as 111.19.
        double distance = 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        return (float)Math.Round(distance, 2);
    }
}
