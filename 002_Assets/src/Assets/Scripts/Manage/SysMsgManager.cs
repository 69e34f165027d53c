/*
 * Drives the system message panel, which switches between a list view and a content view. Start
 * clears the labels and adds one SysMsgItem prefab row under the grid for each unread mail. It
 * then lays the grid out. Clicked rows call ShowContent through Instance. The close button goes
 * back from content to the list, or hides the whole panel when the list is already showing.
 */
using UnityEngine;
using System.Collections.Generic;
public class SysMsgManager : MonoBehaviour
{
    public GameObject grid;
    public GameObject ListPanel;
    public GameObject Contentpanel;
    public GameObject btnClose;
    public GameObject lb_Title;
    public GameObject lb_Content;

    private static SysMsgManager _instance;
    public static SysMsgManager Instance
    { get { return _instance; } }
    /// <summary>
    /// The first instance to wake is kept as Instance; item rows reach the panel through it.
    /// </summary>
    void Awake() { if (_instance == null) _instance = this; }
	// Use this for initialization
	void Start () 
    {
        lb_Title.GetComponent<UILabel>().text = string.Empty;
        lb_Content.GetComponent<UILabel>().text = string.Empty;
        List<CMD_Mail_Message> mails = DataManager.Instance.MailData.GetMails();
        if (mails != null && mails.Count > 0)
        {
            foreach (var mail in mails)
            {
                // Mails that are not unread get no row.
                if (mail.status == MailStatus.Mail_Unread)
                {
                    GameObject sysmsgitem = Resources.Load("Prefabs/UI/SysMsg/SysMsgItem") as GameObject;
                    sysmsgitem = NGUITools.AddChild(grid, sysmsgitem);
                     SysMsgItemManager item =   sysmsgitem.GetComponent<SysMsgItemManager>();
                     // SetInfo splits the mail text into title, description and content; a
                     // malformed message throws here and stops the remaining rows.
                     item.SetInfo(mail);
                }
             }

            // Rows are only added when at least one mail exists; Reposition lays them out at once,
            // and repositionNow also flags a layout pass.
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
        }


        if (btnClose != null)
        {
           UIEventListener.Get(btnClose).onClick = OnBtnCloseClick; 
        }
	}

    void OnBtnCloseClick(GameObject button)
    {
        // Close acts as a back button while the content view is open.
        if (Contentpanel.activeSelf)
        {
            ShowList();
        }
        else
        {
            UIManage.Instance.HidePanel(this.gameObject);
        }
    }
    public void ShowContent(string title, string content)
    {
        ListPanel.SetActive(false);
        Contentpanel.SetActive(true);
        lb_Title.GetComponent<UILabel>().text = title;
        lb_Content.GetComponent<UILabel>().text = content;
    }
    public void ShowList()
    {
        ListPanel.SetActive(true);
        Contentpanel.SetActive(false);
        lb_Title.GetComponent<UILabel>().text = string.Empty;
        lb_Content.GetComponent<UILabel>().text = string.Empty;
    }
}
