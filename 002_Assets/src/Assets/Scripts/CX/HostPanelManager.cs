using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 房主查询方式
/// </summary>
public enum SearchHostEnum
{
    allHost = 0,    //全部房主
}

/// <summary>
/// 群主面板的房主管理页：从网站查询房主列表，每个房主一项（Prefabs/UI/VIP/UserItem）
/// </summary>
public class HostPanelManager : MonoBehaviour
{
    public GameObject Grid;  //房主列表的父级对象

    /// <summary>
    /// 查询房主：GET /webservice/mingxiaHost.aspx?type=&amp;myid=&amp;token=，
    /// 返回 {code, msg, arrays:[{userid, accounts}]}
    /// </summary>
    public void StartSearch(int searchType)
    {
        string url = Define.Web_server + "/webservice/mingxiaHost.aspx";
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", searchType.ToString());
        dic.Add("myid", DataManager.Instance.UserData.userID.ToString());
        dic.Add("token", DataManager.Instance.UserData.token);
        HttpManage.Instance.Get(url, dic, HttpFinish);
    }

    private void HttpFinish(bool success, string content)
    {
        if (!success)
        {
            UIManage.Instance.ShowAlert(string.Empty, "由于网络原因，房主查找失败，请稍候再试！", true, "确定", null);
            return;
        }
        while (Grid.transform.childCount > 0)
        {
            NGUITools.Destroy(Grid.transform.GetChild(0));
        }
        JsonData json = JsonMapper.ToObject(content);
        if ((int)json["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, json["msg"].ToString(), true, "确定", null);
            return;
        }
        JsonData hosts = json["arrays"];
        GameObject itemPrefab = Resources.Load("Prefabs/UI/VIP/UserItem") as GameObject;
        for (int i = 0; i < hosts.Count; i++)
        {
            GameObject item = NGUITools.AddChild(Grid, itemPrefab);
            item.GetComponent<UserItem>().SetInfo((string)hosts[i]["accounts"], (string)hosts[i]["userid"]);
        }
        Grid.GetComponent<UIGrid>().Reposition();
    }
}
