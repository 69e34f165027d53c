/*
 * Downloads with Unity's WWW inside coroutines on a singleton component: an installer package is
 * saved under persistentDataPath and then opened, and player avatars are saved as head plus user
 * ID plus .jpg and announced with Common_Event_DownLoadFace_Finish. WaitLoadByID later reads that
 * cached file back into a UITexture, so GetFacePath is the shared key between download and
 * display. The first component to wake becomes Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 下载管理：头像、安装包
/// </summary>
public class DownLoadManager : MonoBehaviour
{
    private static DownLoadManager _instance;

    //正在下载头像的玩家
    private readonly HashSet<uint> m_FaceLoading = new HashSet<uint>();

    public static DownLoadManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// 下载安装包，保存后打开安装
    /// </summary>
    public void StartDownLoadInstPag(string url)
    {
        StartCoroutine(DownLoadInstPag(url));
    }

    IEnumerator DownLoadInstPag(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            UIManage.Instance.ShowAlert("提示", "安装包下载失败", true, "确定", null);
            yield break;
        }
        // The saved file takes its name from the last path segment of the URL.
        string path = Application.persistentDataPath + "/" + Path.GetFileName(url);
        File.WriteAllBytes(path, www.bytes);
        Debug.Log("安装包已下载：" + path);
        Application.OpenURL("file://" + path);
    }

    /// <summary>
    /// 头像文件路径
    /// </summary>
    public static string GetFacePath(uint userID)
    {
        return Application.persistentDataPath + "/head" + userID + ".jpg";
    }

    /// <summary>
    /// 下载玩家头像到persistentDataPath/head(userID).jpg，完成后发送Common_Event_DownLoadFace_Finish
    /// </summary>
    public void StartDownLoadFace(uint userID, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("玩家" + userID + "没有头像地址");
            return;
        }
        // Add returns false for a user already downloading, so a second request during a download
        // starts nothing and is not queued.
        if (m_FaceLoading.Add(userID))
        {
            StartCoroutine(DownLoadFace(userID, url));
        }
    }

    IEnumerator DownLoadFace(uint userID, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // Removed before the error check, so a failed download can be retried by a later call.
        m_FaceLoading.Remove(userID);
        if (www.error != null)
        {
            Debug.Log("头像下载失败：" + url + " " + www.error);
            yield break;
        }
        File.WriteAllBytes(GetFacePath(userID), www.bytes);
        MessageEvent.Instance.SendMessage("Common_Event_DownLoadFace_Finish", userID);
    }

    /// <summary>
    /// 读取已下载的头像，显示到headImg的UITexture上
    /// </summary>
    public IEnumerator WaitLoadByID(uint userID, GameObject headImg)
    {
        string path = GetFacePath(userID);
        if (!File.Exists(path))
        {
            yield break;
        }
        WWW www = new WWW("file://" + path);
        yield return www;
        // headImg is checked after the load because the panel may have been destroyed meanwhile;
        // Unity's null comparison is true for destroyed objects.
        if (www.error != null || headImg == null)
        {
            yield break;
        }
        headImg.GetComponent<UITexture>().mainTexture = www.texture;
    }
}
