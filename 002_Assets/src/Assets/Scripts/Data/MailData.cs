/*
 * Collects mail messages in arrival order. GetMails returns the stored list itself, so callers see
 * later additions.
 */
using UnityEngine;
using System.Collections.Generic;  //导入集合的命名空间才能使用List

class MailData
{

    private List<CMD_Mail_Message> mailList = new List<CMD_Mail_Message>();  //邮件的队列

    public MailData()
    {

    }


    public void SetMail(CMD_Mail_Message mail)
    {
        mailList.Add(mail);
    }

    public List<CMD_Mail_Message> GetMails()
    {
        return mailList;
    }

}
