/*
 * Loads Global.loadSceneName asynchronously while stretching a progress bar, and falls back if a
 * 10 second timeout fires first: the socket is closed, an alert is shown and Global.lastSceneName
 * is loaded 3 seconds later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 场景loading管理类
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public GameObject progressBar;
    AsyncOperation async;

    void Start()
    {
        // StartCoroutine runs LoadScene up to its first yield at once, so async is set before the
        // first Update reads it.
        StartCoroutine(LoadScene(Global.loadSceneName));
        StartCoroutine(Utility.Wait(10, WaitOutTimeCallBack));
        if (Global.loadSceneName != "Login")
        {
            if (GameObject.Find("LoadScene") != null)
            {
                NGUITools.Destroy(GameObject.Find("LoadScene"));
            }
            if (GameObject.Find("LoadScene") != null)
            {
                NGUITools.Destroy(GameObject.Find("LoadScene"));
            }
        }
    }

    void Update()
    {
        UIWidget wid = progressBar.GetComponent<UIWidget>();
        // Maps progress from 0 to 1 onto 0 to 323 pixels, e.g. a progress of 0.5 gives a width of
        // 161.
        wid.width = (int)(async.progress * 323);
    }

    IEnumerator LoadScene(string name)
    {
        async = Application.LoadLevelAsync(name);
        yield return async;
    }

    private void WaitOutTimeCallBack()
    {
        SocketManage.Instance.CloseSoket();
        UIManage.Instance.ShowAlert("错误", "连接超时,3秒之后自动跳转", true, "确定", null);
        StartCoroutine(Utility.Wait(3, WaitOutTimeCallBack_l));
    }

    private void WaitOutTimeCallBack_l()
    {
        Application.LoadLevel(Global.lastSceneName);
    }
}
