/*
 * Shows the player's list of match records. Start requests all records for this user from
 * hpdzjl.aspx. HttpFinish copies each entry of the reply's arrays into parallel string arrays
 * indexed by record, and UpsetGrid turns index i of every array into one VsLogItem row under grid.
 * The arrays are sized from the reply's count, which the row loop also uses, so count and the
 * arrays must stay in step. SearchVsLogCount and its handler fill lb_VsLogCount with today's match
 * total.
 */
using System;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 战绩页面管理器
/// </summary>
public class VsLog : MonoBehaviour {

    public GameObject grid;

    public GameObject btn_Exit;
    public GameObject btn_PlayBack;
    public GameObject btn_CallPlay;

    //大厅接口数据提取
    string[] ServerID ;  //房间编号
    /// <summary>
    /// Parallel arrays: element i of each array belongs to record i. All are allocated in
    /// HttpFinish with length count.
    /// </summary>
    string[] RecordData;

    string[] Account1;
    string[] Score1;
    string[] UserID1;
    string[] recordUrls;
    string[] recordCodes;

    string[] Account2;
    string[] Score2;
    string[] UserID2;

    string[] Account3;
    string[] Score3;
    string[] UserID3;
    /// <summary>
    /// 今日对战总局数
    /// </summary>
    public UILabel lb_VsLogCount;
    int count;  //总局数
    // Use this for initialization
    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitOnClick;
        }
        //调用HTTP发送给目标服务器获取总的战绩

        string url = Define.Web_server+"/webservice/hpdzjl.aspx";
        // The game parameter is fixed to "huapai", and the reply goes to HttpFinish.
        Dictionary<string, string> reqParams = new Dictionary<string, string>();
        reqParams.Add("userid", DataManager.Instance.UserData.userID.ToString());
        reqParams.Add("game", "huapai");
        HttpManage.Instance.Get(url, reqParams, HttpFinish);

        if (btn_CallPlay != null)
        {
            UIEventListener.Get(btn_CallPlay).onClick = CallPlayOnClickevent;
        }
    }

    void HttpFinish(bool sucess, string content)
    {
        Debug.Log(content);
        UIManage.Instance.HideLoading();
        if (!sucess)
        {
            // The raw reply content is appended to the failure alert text.
            UIManage.Instance.ShowAlert(string.Empty, "战绩查找失败，请稍候再试！www download fail of succcess=false," + content, true, "确定", null);
            return;
        }
        JsonData jsonData = JsonMapper.ToObject(content);
        // A nonzero code shows the server msg and leaves count and the arrays as they were, so no
        // rows are built.
        if ((int)jsonData["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)jsonData["msg"], true, "确定", null);
            return;
        }

        // Any exception while reading fields, such as a missing key, a non-string value or arrays
        // shorter than count, is only logged. UpsetGrid is then skipped, so the allocated arrays
        // may stay partly filled and no rows appear.
        try
        {
            //获取战绩总局数
            count = (int)jsonData["count"];
            Debug.Log("count=" + count);
            ServerID = new string[count];
            //记录时间
            RecordData = new string[count];
            //记录回放码
            recordUrls = new string[count];
            recordCodes = new string[count];

            Account1 = new string[count];  //用户名
            Score1 = new string[count];    //积分
            UserID1 = new string[count];   //ID
   
            Account2 = new string[count];  //用户名
            Score2 = new string[count];    //积分
            UserID2 = new string[count];   //ID   
    
            Account3 = new string[count];  //用户名
            Score3 = new string[count];    //积分
            UserID3 = new string[count];   //ID
            //对成绩赋值
            for (int i = 0; i < count; i++)
            {
                ServerID[i] = (string)jsonData["arrays"][i]["TableID"];  //房间编号
                RecordData[i] = (string)jsonData["arrays"][i]["RecordDate"];
                recordCodes[i] = (string)jsonData["arrays"][i]["RecordID"];
                recordUrls[i] = (string)jsonData["arrays"][i]["RecordUrl"];
                // The name keys are offset from the player numbers: player 1 reads Accounts,
                // player 2 Accounts1, player 3 Accounts2. The score and ID keys use 1 to 3.
                Account1[i] = (string)jsonData["arrays"][i]["Accounts"];  //玩家1昵称
                Score1[i] = (string)jsonData["arrays"][i]["GameScore1"]; //玩家1分数
                UserID1[i] = (string)jsonData["arrays"][i]["UserID1"];    //玩家1ID
                Account2[i] = (string)jsonData["arrays"][i]["Accounts1"];  //玩家2昵称
                Score2[i] = (string)jsonData["arrays"][i]["GameScore2"]; //玩家2分数
                UserID2[i] = (string)jsonData["arrays"][i]["UserID2"];    //玩家2ID
                Account3[i] = (string)jsonData["arrays"][i]["Accounts2"];  //玩家3昵称
                Score3[i] = (string)jsonData["arrays"][i]["GameScore3"]; //玩家3分数
                UserID3[i] = (string)jsonData["arrays"][i]["UserID3"];    //玩家3ID
            }
            Debug.Log("提取信息成功");
            UpsetGrid();  //重新排布格子
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    //重新排布Grid
    private void UpsetGrid()
    {

        // Rows are appended without clearing grid first, so a second handled reply would add a
        // second set of rows.
        if (grid != null)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject item = Resources.Load("Prefabs/UI/VsLog/VsLogItem") as GameObject;

                item = NGUITools.AddChild(grid, item);
                //获取脚本
                VsLogPanelManager vpmInfo = item.GetComponent<VsLogPanelManager>();

                ArrayList record = new ArrayList();
                // record holds, in order, the index i, the date and the room ID, and each player
                // list holds name, ID and score. SetLogInfo reads them by these positions, so the
                // order must match.
                record.Add(i);
                record.Add(RecordData[i]);
                record.Add(ServerID[i]);
                //添加玩家1
                ArrayList playerArray1 = new ArrayList();
                playerArray1.Add(Account1[i]);
                playerArray1.Add(UserID1[i]);
                playerArray1.Add(Score1[i]);
                ArrayList playerArray2 = new ArrayList();
                playerArray2.Add(Account2[i]);
                playerArray2.Add(UserID2[i]);
                playerArray2.Add(Score2[i]);
                ArrayList playerArray3 = new ArrayList();
                playerArray3.Add(Account3[i]);
                playerArray3.Add(UserID3[i]);
                playerArray3.Add(Score3[i]);
                vpmInfo.SetLogInfo(record, playerArray1, playerArray2, playerArray3, recordCodes[i], recordUrls[i]);
                // Setting repositionNow and calling Reposition lays out the grid including the row
                // just added.
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }

    }

    void ExitOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        // Destroys the whole record page rather than hiding it.
        NGUITools.Destroy(gameObject);
    }

    //查询今日对战数量
    private void SearchVsLogCount()
    {
        // The date is sent as yyyy-MM-dd from the device's local clock.
        string dttime = DateTime.Now.ToString("yyyy-MM-dd");
        string url = Define.Web_server+"/webservice/TodayDZJLHP.aspx";
        Dictionary<string, string> reqParams = new Dictionary<string, string>();
        reqParams.Add("userid", DataManager.Instance.UserData.userID.ToString());
        reqParams.Add("dttime", dttime);
        reqParams.Add("FromToken", DataManager.Instance.UserData.token);
        HttpManage.Instance.Get(url, reqParams, HttpFinishVsLogCount);
    }

    private void HttpFinishVsLogCount(bool success, string content)
    {
        if (!success)
            return;
        JsonData jsonData = JsonMapper.ToObject(content);
        // Code -2 is accepted the same as 0. Here arrays is read as a single integer, so 5 gives
        // "今日对战：5 局". Other codes leave the label unchanged.
        if ((int)jsonData["code"] == 0 || (int)jsonData["code"] == -2)
        {
            lb_VsLogCount.text = "今日对战：" + (int)jsonData["arrays"] + " 局";
        }
    }

    //点击事件
    void CallPlayOnClickevent(GameObject btn)
    {
        // Adds a new CallBackPlay instance under "UI Root" on every click.
        GameObject panel = Resources.Load("Prefabs/UI/VsLog/CallBackPlay") as GameObject;
        panel = NGUITools.AddChild(GameObject.Find("UI Root"), panel);

    }

}
