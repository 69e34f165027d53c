/*
 * Fills the user profile panel from DataManager.Instance.UserData and handles its buttons. Start
 * wires the buttons, fills every label through ResetUserInfo and subscribes to the
 * modify-individual result. A gender button shows the loading indicator, connects to the login
 * server and sends the change. OnModifyIndividualResult then writes the chosen gender into
 * UserData and refreshes the panel when the server reports success. The other buttons open panels
 * or scenes through UIManage.
 */
using UnityEngine;

public class InfomationManager : MonoBehaviour {

    public GameObject btn_HeadImge;

    public GameObject btn_BindPhone;

    public GameObject btn_InviteReward;

    public GameObject btn_ExchangeName;

    public GameObject btn_SexMen;

    public GameObject btn_SexWomen;

    public GameObject btn_Coin;

    public GameObject btn_Gold;

    public GameObject btn_Ticket;

    public GameObject VIPTag;

    public GameObject CharmTag;

    public UILabel VIPOverData;

    public UIWidget ExpBar;

    public UILabel lb_Name;

    public UILabel lb_Coin;

    public UILabel lb_Gold;

    public UILabel lb_Level;

    public UILabel lb_Raffle;

    public UILabel lb_WinRate;

    public UILabel lb_Win;

    public UILabel lb_Lost;

    public UILabel lb_Exit;

    public UILabel lb_Exp;

    public UILabel lb_ID;

    public UILabel lb_Tel;

    public UILabel lb_Laba;

    /// <summary>
    /// Experience divided by the level's threshold, as last computed by ResetUserInfo; it drives
    /// ExpBar's width.
    /// </summary>
    public float exprate;

    public string nickName;

    public int faceid;             

    /// <summary>
    /// Holds 0 or 1. A gender button sets it before the request is sent and the result handler
    /// reads it back; ResetUserInfo resets it from UserData.
    /// </summary>
    public int gender;

    private static InfomationManager _instance;

    public static InfomationManager Instance 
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
    // Use this for initialization
	void Start () {

        if (btn_HeadImge != null)
        {
            UIEventListener.Get(btn_HeadImge).onClick = ChangeHeadPicture;
        }

        if (btn_BindPhone != null)
        {
            UIEventListener.Get(btn_BindPhone).onClick = BindingPhone;
        }

        if (btn_InviteReward != null)
        {
            UIEventListener.Get(btn_InviteReward).onClick = InviteReward;
        }

        if (btn_SexMen != null)
        {
            UIEventListener.Get(btn_SexMen).onClick = SetSexMen;
        }

        if (btn_SexWomen != null)
        {
            UIEventListener.Get(btn_SexWomen).onClick = SetSexWoMen;
        }


        if (btn_Coin != null)
        {
            UIEventListener.Get(btn_Coin).onClick = CoinButtonCallBack;
        }

        if (btn_Gold != null)
        {
            UIEventListener.Get(btn_Gold).onClick = GoldButtonCallBack;
        }

        if (btn_Ticket!=null)
        {
            UIEventListener.Get(btn_Ticket).onClick = TicketButtonCallBack;
        }

        if (btn_ExchangeName != null)
        {
            UIEventListener.Get(btn_ExchangeName).onClick = ExchangeNameCallBack;
        }

        if (Global.ServerContral < Global.ClientContral)
        {
        }

        ResetUserInfo();

        // Subscribed after the first fill. OnDestroy removes the handler so the event does not
        // reach a destroyed panel.
        EventDispatcher.addEventModifyIndividualResult(OnModifyIndividualResult);

        // The socket is closed here; the gender buttons reconnect to the login server before
        // sending.
        SocketManage.Instance.CloseSoket();
    }

    void OnDestroy()
    { 
        EventDispatcher.removeEventModifyIndividualResult(OnModifyIndividualResult);
    }

    void OnModifyIndividualResult(CMD_GP_ModifyIndividualResult result)
    {
        UIManage.Instance.HideLoading();
        // A non-zero cbOperateSuccess means success, and only then is the pending gender copied
        // into UserData. On failure, the error text is converted with
        // Utility.GetPlatfromEncodingString and shown.
        if (result.cbOperateSuccess != 0)
        {
            DataManager.Instance.UserData.gender = (GameGender)gender;
            ResetUserInfo();
        }
        else
        {
            UIManage.Instance.ShowAlert("提示", Utility.GetPlatfromEncodingString(result.szErrorDescribe), true, "确定", null);
        }
    }

    void ExchangeNameCallBack(GameObject btn)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Userinfo/ChangeNiceNamePanel");
    }

    void ChangeHeadPicture(GameObject button)
    { 
        UIManage.Instance.ShowPanel("Prefabs/UI/Userinfo/ChangeHeadImage");
    }

    void BindingPhone(GameObject button)
    { 
		// If a phone number already exists, the user is asked to confirm first. EventBindPhoneOK
		// then closes the box and opens the same bind panel.
		if(DataManager.Instance.UserData.dtp_user_tel!=string.Empty)
		{
        UIManage.Instance.ShowMessageBox("提示","您已经绑定了手机，确定要重新绑定吗",EventBindPhoneOK,null);
		}
		
		else
		{
		UIManage.Instance.ShowPanel("Prefabs/UI/BindPhone/BindPhonePanel");   
		}
    }
	
	void EventBindPhoneOK(GameObject bt)
	{
		UIManage.Instance.HideMessageBox();
		UIManage.Instance.ShowPanel("Prefabs/UI/BindPhone/BindPhonePanel");
	}

    void InviteReward(GameObject button)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/InvateReward/InvateReward");
    }


    void SetSexMen(GameObject button)
    {
        // The order is loading indicator, connection, pending gender, then the request, so the
        // result handler can read gender.
        StartWait();

        SocketManage.Instance.ConnectLoginServer();

        gender = 0;

        SendUtilsPlatform.SendChangeSex(0);
    }

    void SetSexWoMen(GameObject button)
    {
        StartWait();

        SocketManage.Instance.ConnectLoginServer();

        gender = 1;

        SendUtilsPlatform.SendChangeSex(1);
    }

    void CoinButtonCallBack(GameObject button)
    {
      // Destroys the object named SceneUIRoot(Clone) before opening the scene; coin and gold both
      // open PayPanel.
      NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));  

      UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }

    void GoldButtonCallBack(GameObject button)
    {
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)")); 

        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
    }

    void TicketButtonCallBack(GameObject button)
    {
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));  

        UIManage.Instance.ShowScene("Prefabs/UI/Exchange/ExchangePanel");
    }

    /// <summary>
    /// Returns the threshold at index level + 1, capped at the last of the 40 entries. Level 2
    /// gives index 3 (230), and any level of 38 or more gives 31241200.
    /// </summary>
    uint GetExpByLevel(int level)
    {
        uint[] ExpCheckPoint = new uint[]
        { 
            0,
            100,
            150,
            230,
            350,
            530,
            800,
            1200,
            1800,
            2700,
            4050,
            6080,
            9120,
            13680,
            20520,
            30780,
            46170,
            69260,
            103890,
            155840,
            218180,
            305450,
            427630,
            598680,
            938150,
            1313410,
            1838780,
            2574300,
            3604020,
            5045630,
            6054760,
            7265710,
            8718850,
            10462620,
            12555140,
            15066170,
            18079400,
            21695280,
            26034340,
            31241200
        };

        return ExpCheckPoint [System.Math.Min(level + 1, ExpCheckPoint.Length - 1)];
    }

    public void SetTel()
    {
        this.lb_Tel.text = DataManager.Instance.UserData.dtp_user_tel;
    }

    /// <summary>
    /// Asks whether to set a password now; EventSetPwd hides the object it receives and opens
    /// SetPassword.
    /// </summary>
    public void SetPassword()
    {
        UIManage.Instance.ShowMessageBox("提示","您已绑定完手机，是否马上修改密码",EventSetPwd,null);
    }
	
	void EventSetPwd(GameObject bt)
	{
		UIManage.Instance.HidePanel(bt);
		UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/SetPassword");
	}
    
    public void ResetUserInfo()
    {
        #region 性别头像和昵称赋值
        // Any gender other than 0 is shown as 1, and the two sex buttons get checked and unchecked
        // sprites to match.
        gender = (DataManager.Instance.UserData.gender == 0) ? 0 : 1;

        faceid = DataManager.Instance.UserData.faceID;

        nickName = DataManager.Instance.UserData.dtp_user_accounts;

        btn_SexMen.GetComponent<UISprite>().spriteName = (gender == 0) ? "Userinfo_Checked" : "Userinfo_Uncheck";

        btn_SexWomen.GetComponent<UISprite>().spriteName = (gender == 1) ? "Userinfo_Checked" : "Userinfo_Uncheck";

        // Built-in faces up to 6 load a texture named from gender and face id; gender 0 and face 3
        // give Sprites/Texture/MT03. Larger face ids leave the current texture in place.
        if (DataManager.Instance.UserData.faceID <= 6)
        {
            string textureName=(DataManager.Instance.UserData.gender==0?"MT0":"WT0")+DataManager.Instance.UserData.faceID.ToString();

            btn_HeadImge.GetComponent<UITexture>().mainTexture = Resources.Load("Sprites/Texture/"+textureName) as Texture;
        }
        #endregion

        lb_Coin.text = DataManager.Instance.UserData.gameScore.ToString();

        lb_Gold.text = DataManager.Instance.UserData.gameGold.ToString();
		
		Debug.Log("DataManager.Instance.UserData.gameGold = "+DataManager.Instance.UserData.gameGold);

        lb_Raffle.text = DataManager.Instance.UserData.ticketCount.ToString();

        lb_ID.text = DataManager.Instance.UserData.username;

        lb_Name.text = DataManager.Instance.UserData.dtp_user_accounts;

        // The phone label is overwritten only when a number is present.
        if (DataManager.Instance.UserData.dtp_user_tel != string.Empty)
        {
            lb_Tel.text = DataManager.Instance.UserData.dtp_user_tel;
        }
        int lvl = DataManager.Instance.UserData.userClassLevel;

        lb_Level.text = lvl.ToString();
        #region 总局数胜率计算	

        uint wins = DataManager.Instance.UserData.winCount;

        uint loses = DataManager.Instance.UserData.lostCount;
        
        // Total games include flees and draws, but the rate is 0 when there are no wins and no
        // losses. Otherwise it is wins over total, truncated to a whole percent: 7 wins, 3 losses
        // and 2 flees give 7/12, shown as 58%.
        uint sum = wins + loses + DataManager.Instance.UserData.fleeCount + DataManager.Instance.UserData.drawcount;

        float rate = (wins == 0 && loses == 0) ? 0 : (float)wins / sum;

        rate = (int)(rate * 100);

        lb_WinRate.text = rate + "%";

        lb_Win.text = wins.ToString();

        lb_Lost.text = loses.ToString();

        lb_Exit.text = DataManager.Instance.UserData.fleeCount.ToString();

        // Charm tiers: below 0 is ml1, below 2000 ml2, below 10000 ml3, below 50000 ml4, otherwise
        // ml5. A value of 2500 shows ml3.
        if (DataManager.Instance.UserData.loveliness < 0)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml1";
        }
        else if (DataManager.Instance.UserData.loveliness < 2000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml2";
        }
        else if (DataManager.Instance.UserData.loveliness < 10000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml3";
        }
        else if (DataManager.Instance.UserData.loveliness < 50000)
        {
            CharmTag.GetComponent<UISprite>().spriteName = "ml4";
        }
        else
        { 
          CharmTag.GetComponent<UISprite>().spriteName = "ml5";
        }
		
        CharmTag.transform.FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.UserData.loveliness.ToString();

        // This only turns the VIP tag and expiry label on; a zero member value leaves them as they
        // were.
        if (DataManager.Instance.UserData.member != 0)
        {
            VIPTag.SetActive(true);

            VIPOverData.gameObject.SetActive(true);
        }
        #endregion

        #region 经验计算
        long experience = DataManager.Instance.UserData.experience;

        string expString= experience.ToString() + "/" + GetExpByLevel(lvl).ToString();

        lb_Exp.text = expString;

        // The bar is 200 wide at a ratio of 1. Level 2 (threshold 230) with 115 experience gives
        // 0.5 and a width of 100; ratios above 1 are not capped.
        exprate=((float)experience / (GetExpByLevel(lvl)));

        ExpBar.width = exprate <= 0 ? 0 : (int)(200f * this.exprate);
        #endregion
    }

    /// <summary>
    /// Shows the loading indicator; OnModifyIndividualResult hides it when the server answers.
    /// </summary>
    public void StartWait()
    {
        UIManage.Instance.ShowLoading(10); 
    }
}
