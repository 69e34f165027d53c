/*
 * Shows a paged list of users fetched from a web service, ten per page. SearchUser sends the page
 * request, and HttpFinish rebuilds the grid from the JSON reply. HttpFinish also updates curPage
 * and AllPage, which the left and right buttons use to step between pages.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;



public class HostUserManager : MonoBehaviour
{
    public GameObject Grid;

    public GameObject btn_Left;

    public GameObject btn_Right;

    public GameObject Page;

    /// <summary>
    /// Page numbers start at 1; AllPage is recomputed from each successful reply.
    /// </summary>
    private int curPage = 1;

    private int AllPage=1;

	// Use this for initialization
	void Start () {
        if (btn_Left != null)
        { 
            UIEventListener.Get(btn_Left).onClick = LeftOnClickEvent;
        }

        if (btn_Right != null)
        {
            UIEventListener.Get(btn_Right).onClick = RightOnClickEvent;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Sets curPage before the reply arrives. The request carries the user id and token along with
    /// the page number.
    /// </summary>
    public void SearchUser(int Page)
    {
        curPage = Page;
        string url = Define.Web_server + "/webservice/mingxiaUserid.aspx";

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("page", Page.ToString());

        dic.Add("myid", DataManager.Instance.UserData.userID.ToString());

        dic.Add("token", DataManager.Instance.UserData.token);

        HttpManage.Instance.Get(url, dic, HttpFinish);

    }

    private void HttpFinish(bool success, string content)
    {
        if (!success)
        {
            UIManage.Instance.ShowAlert(string.Empty, "由于网络原因，成员查找失败，请稍候再试！www download fail,"+content, true, "确定", null);
            return;
        }

        // Old rows are removed only after a successful response, so a failed request leaves the
        // previous page shown. The loop keeps removing the first child until Grid has none.
        while (Grid.transform.childCount > 0)
        { 
            NGUITools.Destroy(Grid.transform.GetChild(0));
        }

        JsonData json = JsonMapper.ToObject(content);

        if (((int)(json["code"]) == 0))
        {
            int AllNum = (int)json["allcount"];

           if (AllNum == 0)
              {
                AllPage = 1;
                this.Page.GetComponent<UILabel>().text = string.Empty;
                return;
              }

            // Pages are the total divided by ten, rounded up: 25 users give 3 pages, and 30 give
            // 3.
            if (AllNum % 10 == 0)
            {
                AllPage = AllNum / 10;
            }

            else
            {
                AllPage = AllNum / 10 + 1;
            }
             
            // Rows to read: 10, except on the last page when the total is not a multiple of ten.
            // With 25 users, page 3 shows 5 rows and pages 1 and 2 show 10.
            int RealCurNum;

            if (AllNum % 10 == 0)
            {
                RealCurNum = (AllNum % 10 == 0) ? 10 : (AllNum % 10);
            }
            else
            {
               RealCurNum = (curPage == AllPage) ? (AllNum % 10 == 0 ? 10 : AllNum % 10) : 10;
            }
             
            this.Page.GetComponent<UILabel>().text = curPage.ToString() + " / " + AllPage.ToString();

            for (int i = 0; i < RealCurNum; ++i)
            { 
                // Each row reads userid and accounts from the arrays entry at i, so the reply must
                // hold at least RealCurNum entries.
                string ID = (string)json["arrays"][i]["userid"];

                string Name = (string)json["arrays"][i]["accounts"];

                GameObject itemPrefab = Resources.Load("Prefabs/UI/VIP/UserItem") as GameObject;

                itemPrefab = NGUITools.AddChild(Grid, itemPrefab);

                itemPrefab.GetComponent<UserItem>().SetInfo(Name, ID);

                Grid.GetComponent<UIGrid>().Reposition();

                Grid.GetComponent<UIGrid>().repositionNow = true;
            }
              
        }

        else
        {
            UIManage.Instance.ShowAlert(string.Empty, json["msg"].ToString(), true, "确定", null);
        }
        
    }

    void LeftOnClickEvent(GameObject btn)
    {
        // The left button does nothing on page 1; otherwise it requests the previous page.
        if (curPage <= 1)
        {
        }

        else
        {
            curPage--;

            this.SearchUser(curPage);
        }
    }

    void RightOnClickEvent(GameObject btn)
    {
        // The right button does nothing on the last page; otherwise it requests the next page.
        if (curPage >= AllPage)
        {
        }

        else
        {
            curPage++;

            this.SearchUser(curPage);
        }
    }
}
