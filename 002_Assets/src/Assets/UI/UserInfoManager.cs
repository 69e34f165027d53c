/*
 * Fills a tap-to-close info panel from a GamePlayer: the name bytes go through the NUL-trimmed GBK
 * decode, the IP through Int2IP, and the head image is loaded from the cached face file by a
 * coroutine that stops if no file exists.
 */
using UnityEngine;

/// <summary>
/// 游戏内玩家信息面板（Prefabs/UI/Game/UserInfoPanel）：头像、昵称、ID、IP，点一下关闭
/// </summary>
public class UserInfoManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_HeadImg;

    [SerializeField]
    private UILabel m_LbName;

    [SerializeField]
    private UILabel m_LbID;

    [SerializeField]
    private UILabel m_LbIP;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = delegate (GameObject go)
        {
            NGUITools.Destroy(gameObject);
        };
    }

    public void SetInfo(GamePlayer player)
    {
        m_LbName.text = Utility.GetPlatfromEncodingString(player.szName);
        m_LbID.text = "ID:" + player.dwUserID;
        m_LbIP.text = "IP:" + Utility.Int2IP((int)player.dwUserIP);
        StartCoroutine(DownLoadManager.Instance.WaitLoadByID(player.dwUserID, m_HeadImg));
    }
}
