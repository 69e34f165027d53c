/*
 * Keypad panel for entering a playback code: digit buttons build the code in a label, the confirm
 * button sends it to the web service, and a successful reply gives a file address that is
 * downloaded, saved under persistentDataPath and opened in the BackGame scene. The label text is
 * the only store of the typed code, so AddNumber, Clear and Backspace edit it and OnJoinBtnClick
 * reads it. httpfinish sets url and filename, and getData uses them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class CallBackPanelView : MonoBehaviour
{
    [SerializeField]
    private GameObject numberBtnGroup;
    [SerializeField]
    private GameObject displayPanel;
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject btn_Sure;

    private int codeLength = 0;
    private string url = string.Empty;
    private string filename;
    // Use this for initialization
    void Start ()
    {
        codeLength = 0;
        // Each child of numberBtnGroup is a keypad key, told apart later by its GameObject name.
        for (int i = 0; i < numberBtnGroup.transform.childCount; i++)
        {
            UIEventListener.Get(numberBtnGroup.transform.GetChild(i).gameObject).onClick = OnNumberClick;
        }

        displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = string.Empty;
        UIEventListener.Get(closeBtn).onClick = (GameObject go) => 
        {
            SoundManager.Instance.PlayButtonSound();
            UIManage.Instance.HidePanel(this.gameObject);
        };
        UIEventListener.Get(btn_Sure).onClick = OnJoinBtnClick;
    }

    // Update is called once per frame
    void Update ()
    {

    }

    private void OnNumberClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        try
        {
            // Digit keys are named by number, and int.Parse normalizes the name, so a key named 07
            // would add 7. Any name that is not a number throws and falls through to the catch.
            AddNumber(int.Parse(go.name).ToString());
        }
        catch (Exception)
        {
            // Keys named neither clear nor backspace are ignored.
            switch (go.name)
            {
                case "clear":
                    Clear();
                    break;
                case "backspace":
                    Backspace();
                    break;
            }
        }
    }

    private void AddNumber(string number)
    {
        displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text += number;
    }

    private void Clear()
    {
        displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = string.Empty;
    }

    private void Backspace()
    {
        string label = displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text;
        if (label.Length > 0)
        {
            string str = string.Empty;
            // Copies all characters but the last, e.g. 12345 becomes 1234. An empty label is left
            // as it is.
            for (int i = 0; i < label.Length - 1; i++)
            {
                str += label[i].ToString();
            }

            displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = str;
        }
    }

    private void OnJoinBtnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        string roomID = displayPanel.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text;
        if (roomID == string.Empty)
        {
            UIManage.Instance.ShowAlert(string.Empty, "回放码不能为空", true, "确定", null);
            return;
        }
        else if (roomID.Length < 6)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入正确的回放码", true, "确定", null);
            return;
        }
        Debug.LogWarning("回放吗：" + roomID);


        string serviceUrl = Define.Web_server + "/webservice/hpdzjl.aspx";
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("RecordID", roomID);
        form.Add("game", "huapai");

        //发送http请求
        HttpManage.Instance.Get(serviceUrl, form, httpfinish);
    }

    // 请求成功后返回结果
    private void httpfinish(bool success, string content)
    {
        if (!success)
        {
            UIManage.Instance.ShowAlert(string.Empty, "由于网络原因，获取回放数据失败，请稍候再试！", true, "确定", null);
            return;
        }
        JsonData jd = JsonMapper.ToObject(content);
        // Code 0 means success and arrays holds the download address. Any other code shows the
        // server's msg.
        if (((int)jd["code"]) == 0)
        {
            url = (string)jd["arrays"];
            if (url == string.Empty)
            {
                UIManage.Instance.ShowAlert(string.Empty, "本局无效或回放记录不存在", true, "确定", null);
                return;
            }
            Debug.LogWarning("url:" + url);
            //加载战绩gz
            filename = url;
            // The coroutine starts its 0.2 second wait at once, so filename is trimmed below
            // before getData reads it.
            StartCoroutine(getData());
            if (filename.Contains("/"))
            {
                // Keeps only the last path segment, e.g. a/b/c.gz gives c.gz, so the file is saved
                // directly in persistentDataPath.
                string[] parts = filename.Split('/');
                int last = parts.Length - 1;
                if (last >= 1)
                {
                    filename = parts[last];
                    Debug.LogWarning("filename:" + filename);
                }
            }
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, jd["msg"].ToString(), true, "确定", null);
        }
    }


    IEnumerator getData()
    {
        yield return new WaitForSeconds(0.2f);
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // Saves the download, then hands its path to PlayBackManager through a static field
            // before the BackGame scene loads.
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + filename, www.bytes);

            PlayBackManager.path = Application.persistentDataPath + "/" + filename;

            Application.LoadLevel("BackGame");
            //下载完成
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "回放记录不存在", true, "确定", null);
        }
    }

}
