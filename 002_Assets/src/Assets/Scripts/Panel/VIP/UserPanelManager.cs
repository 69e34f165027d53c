/*
 * Shows the user's diamond count: Start registers for the bank score-return message and fills the
 * label from DataManager, and Execute overwrites it with lDiamond from each incoming
 * CMD_GP_UserScore. The latest panel to wake becomes Instance; OnDestroy unregisters and clears
 * Instance only if it still points here, so a newer panel stays reachable.
 */
using UnityEngine;

/// <summary>
/// 个人信息面板（Prefabs/UI/Userinfo/UserPanel）：显示钻石数，收到财富信息时更新
/// </summary>
public class UserPanelManager : MonoBehaviour, ICommand
{
    public UILabel lb_Diamond;

    private static UserPanelManager _instance;

    private string[] m_Events = new string[] {
        "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN"};

    public static UserPanelManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        MessageEvent.Instance.RegMultiCmd(this, m_Events);
        UpdataDiamondCount();
    }

    void OnDestroy()
    {
        if (MessageEvent.Instance != null)
        {
            MessageEvent.Instance.RemoveMultiCmd(this, m_Events);
        }
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void Execute(Message msg)
    {
        if (msg.Name == "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN")
        {
            lb_Diamond.text = ((CMD_GP_UserScore)msg.Body).lDiamond.ToString();
        }
    }

    /// <summary>
    /// 显示当前钻石数
    /// </summary>
    public void UpdataDiamondCount()
    {
        lb_Diamond.text = DataManager.Instance.UserData.Diamond.ToString();
    }
}
