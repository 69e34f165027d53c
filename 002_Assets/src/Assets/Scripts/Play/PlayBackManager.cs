/*
 * Replays a recorded game from a text file whose path must be stored in the static path before
 * Start. Start reads the file into lines, and SearchCode1 scans every "code#content" line. It
 * sends the three numbers of each code-1 line as "Play_Back_Round_Info" and records the line where
 * each round first appears. PlayRound picks the start line for a round. isStart begins or stops a
 * repeating Dispatch, which sends one line per tick: code 1 as "Play_Back_String_Event" with
 * string parts, any other code as "Play_Back_Event" with integer parts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class PlayBackManager : MonoBehaviour 
{

    static PlayBackManager _instnce;
    public static PlayBackManager Instance
    {
        get
        {
            return _instnce;
        }
    }
    private void Awake()
    {
        // Each new instance replaces the previous one as Instance.
        _instnce = this;
    }

    public int ServerID;
    public string[] m_AllLines;//文件内容
    public float m_PlaySpeed;
    /// <summary>
    /// Not advanced anywhere shown, so SearchCode1 only checks the first line before scanning.
    /// </summary>
    int m_Index = 0;
    public static string path;

    /// <summary>
    /// Index of the next line Dispatch sends; it starts at 0, so without PlayRound playback begins
    /// at the top of the file.
    /// </summary>
    int HangShu = 0;  //回放指定某一个局
    public int HaveRealRound = 0; //获取实际有多少个局
    public bool isStartPlay = false;//是否处于回放状态
	void Start () 
    {
        Debug.Log("m_path = " + path);
        // Throws if path is unset or the file does not exist.
        StreamReader sr = File.OpenText(path);
        string content =sr.ReadToEnd();
        sr.Close();
        m_AllLines = content.Split('\n');
        Debug.Log("文件行数：" + m_AllLines.Length +",ff:"+content );
        SearchCode1();
	}

    public int curRound = 1;
    public int allRound = 4;

    public Dictionary<int, int> RoundInfo = new Dictionary<int, int>();

    void SearchCode1()
    {
        if (m_Index >= m_AllLines.Length)
        {
            return;
        }
        // If the first line is empty or lacks '#', no rounds are scanned and HaveRealRound stays
        // 0.
        if (!CheckData(m_AllLines[m_Index]))
        {
            return;
        }
        
        for (int i = 0; i < m_AllLines.Length; i++)
         {
             string[] items = m_AllLines[i].Split('#');
             // Lines without '#' give a single item and are skipped.
             if (items.Length < 2)
                 continue;
             int code = int.Parse(items[0]);
             string content = items[1];
             switch (code)
             {
                 case 1:
                     string[] gameinfo = content.Split('|');
                     List<int> roundinfo = new List<int>();
                     roundinfo.Add(int.Parse(gameinfo[0]));
                     roundinfo.Add(int.Parse(gameinfo[1]));
                     roundinfo.Add(int.Parse(gameinfo[2]));
                     MessageEvent.Instance.SendMessage("Play_Back_Round_Info", roundinfo );
                     // Only the first line seen for each round number is kept.
                     if (!RoundInfo.ContainsKey(int.Parse(gameinfo[1])))
                     {
                         int round = int.Parse(gameinfo[1]);
                         RoundInfo.Add(round, i);
                     }
                     break;
             }
         }

        HaveRealRound = RoundInfo.Count;
    }

    public void PlayRound(int Round)
    {
        // Only Round values from 1 to RoundInfo.Count move HangShu, and each such key must be
        // present in RoundInfo; other values leave it unchanged.
        for (int i = 1; i <= RoundInfo.Count; i++)
        {
            if (Round == i)
            {
                HangShu = RoundInfo[i];
            }
        }
    }

    public void isStart(bool play, float speed)
    {
        if(play)
        {
            // The first Dispatch runs after one second, then every speed seconds; each call with
            // true adds another repeat, and false cancels all of them.
            InvokeRepeating("Dispatch", 1.0f, speed);
        }
        else
        {
            CancelInvoke("Dispatch");
        }
    }

    void Dispatch()
    {
        // Past the end, or at an empty or '#'-less line, a tick sends nothing and HangShu does not
        // advance, so later ticks stop at the same line.
        if ( HangShu >= m_AllLines.Length)
            return;

        if (!CheckData(m_AllLines[HangShu]))
            return;

        // HangShu advances here, so each tick sends exactly one line.
        string[] items = m_AllLines[HangShu++].Split('#');
        if (items.Length < 1)
            return;
        int code =  int.Parse(items[0]);
        string content = items[1];
        //根据指令码的不同 将内容分发到不同的模块
        switch (code)
        {
            case 1:
                 
                  // Content with '|' is split into parts, otherwise kept as one part: "1#3|2|4"
                  // gives ["3","2","4"].
                  SendStringList(1, content.Contains("|") ? content.Split('|') : new string[]{ content });
            break;
            default:
                SendIntList(code, content.Contains("|") ? content.Split('|') : new string[] {content });

                break;
    
        }
   }

    void SendStringList(int code, string[] data)
    {
        // Each part is split again on ',', giving one string array per part; the payload is an
        // ArrayList holding the code and this list.
        List<string[]> Content = new List<string[]>();
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].Contains(","))
            {
                string[] item = data[i].Split(',');
                Content.Add(item);
            }
            else
            {
                string[] item = new string[] { data[i] };
                Content.Add(item);
            }
        }

        ArrayList res = new ArrayList();
        res.Add(code);
        res.Add(Content);
        MessageEvent.Instance.SendMessage("Play_Back_String_Event", res); 
    }

    void SendIntList(int code, string[] data) //拆分成int 
    {
        // Same shape as SendStringList, parsed to integers: "5#1,2|3" gives code 5 with
        // [[1,2],[3]]; a non-numeric part throws and the line is not sent.
        List<int[]> Content = new List<int[]>();
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].Contains(","))
            {
                string[] item = data[i].Split(',');
                int[] item_int = new int[item.Length];
                for(int j = 0; j < item.Length; j++)
                {
                    item_int[j] = int.Parse(item[j]);
                }
                Content.Add(item_int);
            }
            else
            {
                int[] item = new int[] { Convert.ToInt32(data[i]) };
                Content.Add(item);
            }
        }

        ArrayList res = new ArrayList();
        res.Add(code);
        res.Add(Content);
        Debug.LogWarning("开始发送消息:" + code);
        MessageEvent.Instance.SendMessage("Play_Back_Event", res);
    }

    void AnalyzeData(int code, List<string[]> Content)
    {
        // Writes a list back out as "code:a,b|c" to the log, the same form the line was parsed
        // from; the int overload below does the same.
        string res = code + ":";

        for (int i = 0; i < Content.Count; i++ )
        {
            for (int j = 0; j < Content[i].Length; j++ )
            {
                if (j != Content[i].Length - 1)
                {
                    res = res + Content[i][j].ToString() + ",";
                }
                else
                {
                    res += Content[i][j].ToString();
                }
            }
            if (i != Content.Count - 1)
            {
                res += "|";
            }
        }

        Debug.Log(res);
    }

        void AnalyzeData(int code, List<int[]> Content)
    {
        string res = code + ":";

        for (int i = 0; i < Content.Count; i++ )
        {
            for (int j = 0; j < Content[i].Length; j++ )
            {
                if (j != Content[i].Length - 1)
                {
                    res = res + Content[i][j].ToString() + ",";
                }
                else
                {
                    res += Content[i][j].ToString();
                }
            }
            if (i != Content.Count - 1)
            {
                res += "|";
            }
        }

        Debug.Log(res);
    }
    bool CheckData(string content)
    {
        // A usable line is non-empty and contains '#'.
        if (string.IsNullOrEmpty(content))
            return false;

        if (!content.Contains("#"))
            return false;

        return true;
    }

}
