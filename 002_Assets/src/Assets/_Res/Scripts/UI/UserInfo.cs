/*
 * Shows one seat's player name, score, count and head image during playback, driven by messages
 * from MessageEvent. Every instance receives the messages for all seats and acts only on those
 * whose first list item equals its LocIndex. The info messages store the user ID, reset the count
 * to 0 and start a head download. The download finish message then loads the image into HeadImage,
 * but only for the stored ID. Registration happens in Awake and Start and is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class UserInfo : MonoBehaviour, ICommand
{
    [SerializeField]
    private GameObject HeadImage;
    [SerializeField]
    private GameObject m_szName;
    [SerializeField]
    private GameObject m_Master;
    [SerializeField]
    private GameObject m_BankUser;
    [SerializeField]
    private GameObject m_Score;

    [SerializeField]
    private GameObject m_CangCount;    //搓的个数

    /// <summary>
    /// Seat index this panel answers to, compared with the first item of each message body.
    /// </summary>
    public int LocIndex;
    string UserID;

    /// <summary>
    /// Must match the case labels in Execute: a name only here is registered but ignored, and a
    /// name only there is never delivered.
    /// </summary>
    private string[] m_Messages = 
    { 
        "Play_Back_User1_Info1", 
        "Play_Back_User2_Info2", 
        "Play_Back_User3_Info3", 
        "Play_Back_User1_Score", 
        "Play_Back_User2_Score",
        "Play_Back_User3_Score",
        "Play_Back_User_Tong_Count",
        "Common_Event_DownLoadFace_Finish"
    };

    public void Execute(Message message)
    {
        switch (message.Name)
        {
            case "Play_Back_User1_Info1":
                SetInfo1((ArrayList)message.Body);
                break;
            case "Play_Back_User2_Info2":
                SetInfo2((ArrayList)message.Body);
                break;
            case "Play_Back_User3_Info3":
                SetInfo3((ArrayList)message.Body);
                break;
            case "Play_Back_User1_Score":
                setScore1((ArrayList)message.Body);
                break;
            case "Play_Back_User2_Score":
                setScore2((ArrayList)message.Body);
                break;
            case "Play_Back_User3_Score":
                setScore3((ArrayList)message.Body);
                break;
            case "Play_Back_User_Tong_Count":
                SetTongCount((ArrayList)message.Body);
                break;
            case "Common_Event_DownLoadFace_Finish":
                // This body is a uint user ID, not a list, so it is filtered by UserID rather than
                // by seat.
                OnDownLoadFinish((uint)message.Body);
                break;
               
        }
    }
    void Awake()
    {
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }
    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    // Use this for initialization
    void Start()
    {
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SetInfo1(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            // Only the seat named in the first info message gets the master marker.
            m_Master.SetActive(true);
            m_szName.GetComponent<UILabel>().text = list[2].ToString();


            m_CangCount.transform.parent.gameObject.SetActive(true);
            m_CangCount.GetComponent<UILabel>().text = "0";

            UserID = (string)list[1];
            // Body items are the seat, the user ID string, the name and a value passed on to the
            // face download. The ID must parse as a uint or Convert throws.
            DownLoadManager.Instance.StartDownLoadFace(System.Convert.ToUInt32(UserID), list[3].ToString());
        }
    }
    private void SetInfo2(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            m_szName.GetComponent<UILabel>().text = list[2].ToString();
            UserID = (string)list[1];

            m_CangCount.transform.parent.gameObject.SetActive(true);
            m_CangCount.GetComponent<UILabel>().text = "0";

            DownLoadManager.Instance.StartDownLoadFace(System.Convert.ToUInt32(UserID), list[3].ToString());
        }
    }
    private void SetInfo3(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            m_szName.GetComponent<UILabel>().text = list[2].ToString();
            UserID = (string)list[1];

            m_CangCount.transform.parent.gameObject.SetActive(true);
            m_CangCount.GetComponent<UILabel>().text = "0";

            DownLoadManager.Instance.StartDownLoadFace(System.Convert.ToUInt32(UserID), list[3].ToString());
        }
    }

    private void setScore1(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            m_Score.GetComponent<UILabel>().text = list[1].ToString();
        }
    }

    private void setScore2(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            m_Score.GetComponent<UILabel>().text = list[1].ToString();
        }
    }

    private void setScore3(ArrayList list)
    {
        int locIndex = (int)list[0];
        if (locIndex == LocIndex)
        {
            m_Score.GetComponent<UILabel>().text = list[1].ToString();
        }
    }

    private void SetTongCount(ArrayList list)
    {
        int TongIndex = (int)list[0];
        // Body items are the seat and the count, both boxed ints, and any other boxed type fails
        // the cast.
        int CangCount = (int)list[1];
        if (TongIndex == LocIndex)
        {
            m_CangCount.GetComponent<UILabel>().text = CangCount.ToString();
        }
    }

    private void OnDownLoadFinish(uint userid)
    {
        // UserID stays null until an info message for this seat arrives, so earlier finish events
        // are ignored. The uint and the int are compared as long.
        if (UserID != null && userid == int.Parse(UserID))
        {
            StartCoroutine(DownLoadManager.Instance.WaitLoadByID(userid, HeadImage));
        }
    }
}
