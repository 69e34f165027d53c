/*
 * Fills one list row for a mail message and reacts to its show button. SetInfo decodes the message
 * text and splits it on '|' into title, description and content. A click sends a read operation
 * and asks SysMsgManager to display the title and content. The mail-operate result handler marks
 * matching mails in the shared mail data as read.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysMsgItemManager : MonoBehaviour 
{
    public CMD_Mail_Message Mail = new CMD_Mail_Message();
    public GameObject btnShow;
    public UILabel Title;
    public UILabel Describe;
    private string title;
    private string dectrib;
    private string content;
    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed row no longer receives results.
        EventDispatcher.addEventMailOperateResult(OnMailOperateResult);
    }
    void OnDestroy()
    {
        EventDispatcher.removeEventMailOperateResult(OnMailOperateResult);
    }
	// Use this for initialization
	void Start () 
    {
        if (btnShow != null)
        {
            UIEventListener.Get(btnShow).onClick = OnBtnShowClick;
        }
	}
    public void SetInfo(CMD_Mail_Message mail)
    {
        Mail = mail;
        string res = Utility.GetPlatfromEncodingString(mail.strMsg);
        // The text needs at least three '|'-separated parts; with fewer, the access at index 2
        // throws.
        string[] sl_information = res.Split('|');
        title = sl_information[0];
        dectrib = sl_information[1];
        content = sl_information[2];

        Title.text = sl_information[0];
        Describe.text = sl_information[1];
    }

    void OnBtnShowClick(GameObject go)
    {
        SendUtilsPlatform.SendMailOperate(Mail.idx, Mail.kind, MailStatus.Mail_Read);
        SysMsgManager.Instance.ShowContent(title, content);
    }
    void OnMailOperateResult(CMD_Mail_Operate_result result)
    {
        List<CMD_Mail_Message> mails = DataManager.Instance.MailData.GetMails();
        if (mails != null && mails.Count > 0)
        {
            foreach (var item in mails)
            {
                // Only a result for the same idx whose new status is read changes the local mail;
                // any other result is ignored.
                if (result.idx == item.idx && result.now_status == MailStatus.Mail_Read)
                {
                    item.status = MailStatus.Mail_Read;
                }
            }
        }
    }
}
