/*
 * Drives the main lobby screen: Start logs into or resets the GotyeManager session, binds each
 * assigned button to a handler that mostly opens a prefab panel under "UI Root", fills the player
 * labels, and requests user info and the game list. The player's head image comes from one of
 * three sources chosen in InitUI, and each one ends in DownLoadManager.WaitLoadByID showing it on
 * HeadImg. Awake registers two message names with MessageEvent and OnDestroy removes them. Execute
 * routes a diamond balance reply to the diamond label and a finished face download to the head
 * image.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainManager : MonoBehaviour, ICommand
{
    public GameObject btnSetting;
    public GameObject btnInvite;
    public GameObject btnHelp;
    public GameObject btnVslog;
    public GameObject btnGetDia;
    public GameObject btnAddDia;
    public GameObject btnSys;
    public GameObject btnInviteNumberGetDia;
    public GameObject HeadImg;
    public GameObject uiPlayerName;
    public GameObject uiPlayerID;
    public GameObject uiPlayerDiamond;
    public AudioClip bgMusic;
    public GameObject DiaObject;

    /// <summary>
    /// Local cache file for the player's head image, set in Start before InitUI reads it; for
    /// userID 1024 it ends in "/head1024.jpg" under Application.persistentDataPath. It is static,
    /// so the last MainManager to run Start decides its value.
    /// </summary>
    public static string HeadPath = string.Empty;

    // Use this for initialization
    void Start()
    {
        if (GotyeManager.Instance != null)
        {
            // Any status other than 1 triggers a login with the user ID as a string; with status 1
            // the session is kept, its room is left and its cache cleared.
            int status = GotyeManager.Instance.api.IsOnLine();
            if (status != 1)
            {
                GotyeManager.Instance.Login(DataManager.Instance.UserData.userID.ToString());
            }
            else
            {
                GotyeManager.Instance.LeaveRoom();
                GotyeManager.Instance.ClearCache();
            }
        }
        
        
        // Must be set before InitUI, which tests this path with File.Exists and whose head
        // download coroutine writes to it.
        HeadPath = Application.persistentDataPath
        + "/head" + DataManager.Instance.UserData.userID + ".jpg";

        if (HeadImg != null)
        {
            UIEventListener.Get(HeadImg).onClick = HeadImgonClick;
        }

        if (btnSetting != null)
        {
            UIEventListener.Get(btnSetting).onClick = OnBtnSettingClick;
        }

        if (btnHelp != null)
        {
            UIEventListener.Get(btnHelp).onClick = OnBtnHelpClick;
        }

        if (btnVslog != null)
        {
            UIEventListener.Get(btnVslog).onClick = OnVslogClick;
        }

        if (btnInvite != null)
        {
            UIEventListener.Get(btnInvite).onClick = OnInviteClick;
        }

        if (btnGetDia != null)
        {
            UIEventListener.Get(btnGetDia).onClick = OnGetDiaClick;
        }

        if (btnAddDia != null)
        {
            // The add-diamond button shares OnGetDiaClick with btnGetDia, so both open the same
            // GetMessage panel.
            UIEventListener.Get(btnAddDia).onClick = OnGetDiaClick;
        }

        if (btnSys != null)
        {
            UIEventListener.Get(btnSys).onClick = OnShowSysMes;
        }

        if (btnInviteNumberGetDia != null)
        {
            UIEventListener.Get(btnInviteNumberGetDia).onClick = OnInviteNumberGetDia;
        }

        InitUI();

        DataManager.Instance.GameData.UseStatusExit = true;
        SendUtilsPlatform.SendRequestUserInfo();
        SendUtilsPlatform.SendRequestGamelist();

        SoundManager.Instance.PlayMusic(bgMusic);

        SendUtilsPlatform.SendUserOffline(DataManager.Instance.UserData.userID);

        // With this control and channel combination the diamond display and the invite-number and
        // system-message buttons are hidden; these three SetActive calls expect DiaObject,
        // btnInviteNumberGetDia and btnSys to be assigned.
        if (Global.ServerContral < Global.ClientContral && Global.ChannelID == 1)
        {
            DiaObject.SetActive(false);
            btnInviteNumberGetDia.SetActive(false);
            btnSys.SetActive(false);
        }

        // One-shot flag: the system message panel opens once on entering this screen, and clearing
        // the flag keeps the next Start from opening it again.
        if (Global.isShowSystemM)
        {
            OnShowSysMes(this.gameObject);
            Global.isShowSystemM = false;
        }

    }

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    private static MainManager _instance;
    public static MainManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Only the first instance is kept; a later one still registers for messages, but Instance
        // keeps returning the first.
        if (_instance == null)
        {
            _instance = this;
        }

        // m_Messages is a field initializer, so it is already filled when Awake registers it, and
        // OnDestroy removes the same array.
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }

    string[] m_Messages = new string[]
    {
            "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN",
            "Common_Event_DownLoadFace_Finish",
    };

    #region ICommand
    public void Execute(Message message)
    {
        switch (message.Name)
        {
            case "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN":
                // Message.Body is cast without checks, so each name must carry its matching body:
                // a CMD_GP_UserScore here and a uint user ID for the face download.
                OnUserBankInfo((CMD_GP_UserScore)message.Body);
                break;

            case "Common_Event_DownLoadFace_Finish":
                EventDownLoadFinish((uint)message.Body);
                break;
        }

    }
    #endregion

    void InitUI()
    {
        uiPlayerName.GetComponent<UILabel>().text = DataManager.Instance.UserData.dtp_user_accounts;
        uiPlayerID.GetComponent<UILabel>().text = "ID:" + DataManager.Instance.UserData.userID.ToString();
        uiPlayerDiamond.GetComponent<UILabel>().text = DataManager.Instance.UserData.Diamond.ToString();

        // Three-way choice for the head image: when wechatLogin is set and the head URL is
        // non-empty, that image is downloaded and saved to HeadPath; otherwise a cached file at
        // HeadPath is loaded directly; otherwise a download from the account's FaceUrl starts and
        // EventDownLoadFinish loads it once it completes.
        if (Global.wechatLogin && Global.wechatHeadImgUrl != null
            && !Global.wechatHeadImgUrl.Equals(string.Empty))
        {
            //第一次登陆  上传头像
            Global.wechatLogin = false;
            // Clearing wechatLogin first means later visits to this screen take the cache or
            // FaceUrl path instead.
            UploadWeiXinHeadImg();
        }
        else if (File.Exists(HeadPath))
        {
            StartCoroutine(DownLoadManager.Instance.WaitLoadByID(DataManager.Instance.UserData.userID, HeadImg));
        }
        else
        {
            StartDownLoadFace();
        }
    }


    void HeadImgonClick(GameObject button)
    {
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendRequestUserInfo();
        SoundManager.Instance.PlayButtonSound();
        UIManage.Instance.ShowPrefabs("Prefabs/UI/Userinfo/UserPanel");
    }

    void OnBtnSettingClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject uiPrefab = Resources.Load("Prefabs/UI/Setting/SettingPanel") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
    }

    void OnBtnHelpClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject uiPrefab = Resources.Load("Prefabs/UI/help/TeachUserPlayPanel") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
    }

    void OnVslogClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject uiPrefab = Resources.Load("Prefabs/UI/VsLog/VsLogManager") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
    }

    void OnInviteClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        string url = "http://www.game-share.example/357";
        string title = "来这玩花牌";                   
        string desc = "今天玩了一款花牌游戏很有意思，你也来这玩玩!";
        string scene = "11";
        Wechat.Share(url, title, desc, scene);

    }

    void OnGetDiaClick(GameObject button)
    {
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendRequestUserInfo();
        SoundManager.Instance.PlayButtonSound();
        GameObject uiPrefab = Resources.Load("Prefabs/UI/Common/GetMessage") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
    }

    void OnShowSysMes(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // Works as a toggle: NGUITools.AddChild instantiates the prefab, which Unity names with a
        // "(Clone)" suffix, so finding that name means the panel is open and it gets destroyed;
        // otherwise a new one is added.
        GameObject go = GameObject.Find("SystemMesagePanel(Clone)");
        if (go != null)
            NGUITools.Destroy(go);
        else
        {
            GameObject uiPrefab = Resources.Load("Prefabs/UI/Common/SystemMesagePanel") as GameObject;
            NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
        }
    }
    
    void OnInviteNumberGetDia(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject uiPrefab = Resources.Load("Prefabs/UI/InviteFriend/InviteNumberGetDiaPanel") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), uiPrefab);
    }

    void StartDownLoadFace()
    {
        DownLoadManager.Instance.StartDownLoadFace(DataManager.Instance.UserData.userID,
                                                    DataManager.Instance.UserData.FaceUrl);
    }

    void EventDownLoadFinish(uint userid)
    {
        // Face downloads for other users raise the same message, so only the local player's ID
        // reloads the head image.
        if (userid == DataManager.Instance.UserData.userID)
        {

            StartCoroutine(DownLoadManager.Instance.WaitLoadByID(DataManager.Instance.UserData.userID, HeadImg));
        }
    }

    public void UploadWeiXinHeadImg()
    {
        StartCoroutine(GetHeadByUrl(Global.wechatHeadImgUrl));
    }

    IEnumerator GetHeadByUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        byte[] headBytes = www.bytes;
        if (www.error == null)
        {
            File.WriteAllBytes(HeadPath, headBytes);
        }
        www.Dispose();

        StartCoroutine(DownLoadManager.Instance.WaitLoadByID(DataManager.Instance.UserData.userID, HeadImg));

    }

    void OnUserBankInfo(CMD_GP_UserScore UserScore)
    {
        // The balance is stored in UserData as well as shown, so InitUI shows the same number on a
        // later visit.
        DataManager.Instance.UserData.Diamond = (int)UserScore.lDiamond;
        //显示钻石数目
        uiPlayerDiamond.GetComponent<UILabel>().text = DataManager.Instance.UserData.Diamond.ToString();
    }
}
