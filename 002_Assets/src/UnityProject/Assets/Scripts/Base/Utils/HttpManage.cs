/*
 * Runs HTTP GET and POST requests as coroutines on one MonoBehaviour and hands the result to a
 * callback as a success flag plus text. Get and Post only start their coroutine. Each coroutine
 * builds its request, yields until it completes and records the progress. It then passes on either
 * the error string or the response text, after DeleteDvert has cut the text at its last script
 * tag. The www field holds the most recently started request, which HttpDispose disposes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpManage : MonoBehaviour
{

    WWW www;

    static HttpManage _instance;

    public static HttpManage Instance
    {
        get
        {
            return _instance;
        }
    }

    float m_Progress;

    public float Progress
    {
        get
        {
            return m_Progress;
        }
    }

    void Awake()
    {
        // The first instance to wake becomes Instance, and later instances leave it unchanged.
        if (_instance == null)
            _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Log.Debug("Http Manager Start");
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>   
    /// 发起Get请求   
    /// </summary>   
    /// <param name="url">请求地址</param>   
    /// <param name="parameters">Get参数</param>   
    /// <param name="callback">回调函数，参数：请求是否成功，返回的数据</param>   
    public void Get(string url, Dictionary<string, string> parameters = null, System.Action<bool, string> callback = null)
    {
        StartCoroutine(GetEnumerator(url, parameters, callback));
    }

    IEnumerator GetEnumerator(string url, Dictionary<string, string> parameters, System.Action<bool, string> callback)
    {
        string strParams = string.Empty;
        bool first = true;

        // Builds ?k=v&k=v in dictionary enumeration order; for a=1 and b=2 the URL gets ?a=1&b=2.
        // Keys and values are appended as given.
        if (parameters != null && parameters.Count > 0)
        {
            strParams += "?";
            foreach (KeyValuePair<string, string> param in parameters)
            {
                if (first)
                    first = false;
                else
                    strParams += "&";

                strParams = strParams + param.Key + "=" + param.Value;
            }
        }
        else
            strParams = string.Empty;

        Log.Debug("http request:" + (url + strParams));

        WWW www = this.www = new WWW(url + strParams);

        // Yielding a WWW suspends the coroutine until the request completes.
        yield return www;

        m_Progress = www.progress;

        // If the request is not yet marked done, the coroutine waits for one more end of frame
        // before reading the result.
        if (!www.isDone)
            yield return new WaitForEndOfFrame();

        // An error takes precedence: the callback gets false and the error text, and the body is
        // not read.
        if (www.error != null)
        {
            bool sucess = false;
            string content = www.error.ToString();
            if (callback != null)
                callback(sucess, content);
        }
        else if (www.isDone)
        {
            bool sucess = true;
            string content = www.text;
            //去除www告警
            content = DeleteDvert(content);

            if (callback != null)
                callback(sucess, content);
        }
        // The callback has already received plain strings, so nothing refers to this request after
        // it is disposed.
        www.Dispose();
    }

    /// <summary>   
    /// 发起Post请求   
    /// </summary>   
    /// <param name="url">请求地址</param>   
    /// <param name="parameters">Post参数</param>   
    /// <param name="callback">回调函数，参数：请求是否成功，返回的数据</param>   
    public void Post(string url, Dictionary<string, string> parameters = null, System.Action<bool, string> callback = null)
    {
        StartCoroutine(PostEnumerator(url, parameters, callback));
    }

    IEnumerator PostEnumerator(string url, Dictionary<string, string> parameters, System.Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        // A null dictionary sends an empty form.
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> param in parameters)
            {
                form.AddField(param.Key, param.Value);
            }
        }

        WWW www = this.www = new WWW(url, form);

        yield return www;

        m_Progress = www.progress;

        if (www.error != null)
        {
            bool sucess = false;
            string content = www.error.ToString();
            if (callback != null)
                callback(sucess, content);
        }
        else if (www.isDone)
        {
            bool sucess = true;
            string content = www.text;
            //去除www告警
            content = DeleteDvert(content);

            if (callback != null)
                callback(sucess, content);
        }
        www.Dispose();
    }

    public void HttpDispose()
    {
        www.Dispose();
    }

    /// <summary>
    /// 去除www告警
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public string DeleteDvert(string content)
    {
        //由于Unity 4.6中WWW加载本地Html文件时存在溢出问题,
        //通过删除加载数据中带广告的script
        Debug.LogWarning("输入:" + content);
        int nScriptStart = -1;
        // The condition i + 6 < Length keeps all seven characters of the pattern inside the
        // string. Each match overwrites nScriptStart, so the cut lands at the last lowercase
        // <script. For abc<script>x<script>y the result is abc<script>x.
        for (int i = 0; i + 6 < content.Length; i++)
        {
            if (content[i] == '<' && content[i + 1] == 's' && content[i + 2] == 'c' && content[i + 3] == 'r'
                && content[i + 4] == 'i' && content[i + 5] == 'p' && content[i + 6] == 't')
            {
                nScriptStart = i;
            }
        }

        // Without a match, the content is returned unchanged.
        if (nScriptStart == -1)
        {
            Debug.LogWarning("输入:" + content);
            return content;
        }
        else
        {
            Debug.LogWarning("输出:" + content.Substring(0, nScriptStart));
            return content.Substring(0, nScriptStart);
        }
    }
}
