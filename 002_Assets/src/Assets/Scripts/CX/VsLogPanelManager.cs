/*
 * Fills one match record row and handles its playback and share buttons. VsLog calls SetLogInfo
 * right after instantiating the row, which stores the playback URL, code and room ID in fields
 * that the click handlers read later. Playback downloads the file at the URL, saves it under
 * persistentDataPath by its last path segment, sets PlayBackManager.path and loads the BackGame
 * scene.
 */
using System;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
/// <summary>
///  战绩各项管理器
/// </summary>
public class VsLogPanelManager : MonoBehaviour {

    public UILabel lb_time;
    public UILabel lb_RoomID;
    public UILabel lb_Index;

    public GameObject[] Player1Info;
    public GameObject[] Player2Info;
    public GameObject[] Player3Info;

    public GameObject btn_PlayBack;

    public GameObject btn_Share;

    String[] CommondID;  //回放码
    String BackCode;//卡片回放码 
    /// <summary>
    /// Starts empty, so a row whose URL was never set shows the missing-record alert on playback.
    /// </summary>
    string BackUrl=string.Empty;
    string RoomID;
    string roomid=string.Empty;
    // Use this for initialization
    void Start()
    {

        // btn_PlayBack is hooked up without a guard, while btn_Share is optional.
        UIEventListener.Get(btn_PlayBack).onClick = PlayBackOnClick;
        if (btn_Share != null)
        {
            UIEventListener.Get(btn_Share).onClick = ShareOnClickEvent;
        }
    }

    //设置战绩信息
    public void SetLogInfo(ArrayList record, ArrayList user1Info, ArrayList user2Info, ArrayList user3Info, string Code, string url)
    {


        // record[0] is VsLog's zero-based index, shown one-based, so index 0 displays "1".
        int index = (int)record[0];
        lb_Index.text = (index + 1).ToString();
        lb_time.text = record[1].ToString();
        lb_RoomID.text = "房号: " + record[2].ToString();
        BackUrl = url;
        RoomID = record[2].ToString();


        BackCode = Code;
        roomid = record[2].ToString();

        // Each PlayerNInfo array needs at least three labels, in the order name, account ID and
        // score, matching the lists VsLog builds.
        Player1Info[0].GetComponent<UILabel>().text = "昵称:  " + user1Info[0].ToString();
        Player1Info[1].GetComponent<UILabel>().text = "账号:  " + user1Info[1].ToString();
        Player1Info[2].GetComponent<UILabel>().text = "分数:  " + user1Info[2].ToString();

        Player2Info[0].GetComponent<UILabel>().text = "昵称:  " + user2Info[0].ToString();
        Player2Info[1].GetComponent<UILabel>().text = "账号:  " + user2Info[1].ToString();
        Player2Info[2].GetComponent<UILabel>().text = "分数:  " + user2Info[2].ToString();

        Player3Info[0].GetComponent<UILabel>().text = "昵称:  " + user3Info[0].ToString();
        Player3Info[1].GetComponent<UILabel>().text = "账号:  " + user3Info[1].ToString();
        Player3Info[2].GetComponent<UILabel>().text = "分数:  " + user3Info[2].ToString();
    }


    //点击回放事件
    void PlayBackOnClick(GameObject go)
    {
        // An empty URL means there is no replay, so no download starts and no loading indicator is
        // shown.
        if (BackUrl == String.Empty)
        {
            UIManage.Instance.ShowAlert(string.Empty, "本局无效或回放记录不存在", true, "确定", null);
            return;
        }
        StartCoroutine(StartDownload(BackUrl));
        Debug.LogWarning("下载URL：" + BackUrl);
        UIManage.Instance.ShowLoading(4);
    }

    IEnumerator StartDownload(string url)
    {

        yield return new WaitForSeconds(0.1F);

        WWW www = new WWW(url);
        yield return www;

        // The file name is the text after the last '/', so "a/b/r1.dat" is saved as r1.dat. A URL
        // without '/' is downloaded, but nothing further happens.
        if (url.Contains("/"))
        {
            string[] parts = url.Split('/');
            int last = parts.Length - 1;
            if (last > 0)
            {
                string fileName;
                fileName = parts[last];

                Debug.LogWarning("fileName:" + fileName);

                if (www.error == null)
                {
                    // On success the bytes overwrite any file with the same name. The static
                    // PlayBackManager.path is set before the switch to the BackGame scene.
                    File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, www.bytes);
                    PlayBackManager.path = Application.persistentDataPath + "/" + fileName;
                    Application.LoadLevel("BackGame");
                }
                else
                {
                    UIManage.Instance.ShowAlert(string.Empty, "回放记录不存在", true, "确定", null);
                }
            }
        }
    }

    //分享微信好友
    void ShareOnClickEvent(GameObject btn)
    {
        // The share code is BackCode followed by the fifth and sixth characters of RoomID. For
        // example, code "R7" with room "123456" gives "R756". RoomID therefore needs at least six
        // characters.
        string code = BackCode + RoomID[4] + RoomID[5];
        Debug.LogWarning("Code:" + code);
        SoundManager.Instance.PlayButtonSound();
        string logUrl = "http://www.share-link.example/357";//微信链接
        string title = "来这玩花牌";
        string message = "你的好友分享了一个回放码" + code + "，赶紧进入游戏，点击战绩，输入回放码查看当局的对战吧！";
        // Sends the fixed link and title with the message that contains the code.
        Wechat.Share(logUrl, title, message, "112");
    }

}
