/*
 * Builds a choice panel from an operation mask: for every code in OperateCodes whose bits are set,
 * an OperateAreaCards group is added under the grid. Clicking a group, or the close button for
 * pass, sends Game_Event_Game_Operate with the code, card, wild count and replacement card, then
 * destroys the whole panel, so one choice closes it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 操作面板（Prefabs/UI/Game/OperatePanel）：列出可选的对/招/开放/藏/赶踏牌组，点选后发给服务器，关闭即过
/// 结构：根节点(BoxCollider) / Warp / Grid / BtnClose，牌组加在 Grid 下
/// </summary>
public class OperatePanelView : MonoBehaviour
{
    //一次通知里可能同时有几种操作，每种一组
    static readonly int[] OperateCodes = { GameLogic.WIK_DUI, GameLogic.WIK_SAN_ZHAO, GameLogic.WIK_SI_ZHAO, GameLogic.WIK_SI_CANG, GameLogic.WIK_WU_CANG };

    UIGrid m_Grid;
    GameObject m_BtnClose;

    void Awake()
    {
        FindWidgets();
    }

    void Start()
    {
        if (m_BtnClose != null)
        {
            UIEventListener.Get(m_BtnClose).onClick = Abandon;
        }
    }

    void FindWidgets()
    {
        // Runs from Awake and again from SetOperateCardGroup, so the widgets are found even if
        // that method is called before Awake; the guard makes later calls cheap.
        if (m_Grid != null)
        {
            return;
        }
        Transform grid = transform.FindChild("Warp/Grid");
        m_Grid = grid.GetComponent<UIGrid>();
        Transform close = grid.FindChild("BtnClose");
        if (close != null)
        {
            m_BtnClose = close.gameObject;
        }
    }

    /// <summary>
    /// 过
    /// </summary>
    void Abandon(GameObject go)
    {
        // Pass sends code 0 with byte zeros, the same element types as a real choice, for
        // listeners that unbox the list.
        MessageEvent.Instance.SendMessage("Game_Event_Game_Operate", new ArrayList() { 0, (byte)0, (byte)0, (byte)0 });
        NGUITools.Destroy(this.gameObject);
    }

    /// <summary>
    /// 添加可选的操作牌组
    /// </summary>
    /// <param name="actionMask">操作掩码，每个操作位一组</param>
    /// <param name="actionCard">操作牌值</param>
    /// <param name="huaCount">其中的花牌张数</param>
    /// <param name="laiZiCount">用的赖子数</param>
    /// <param name="lzReplace">赖子替换的牌</param>
    /// <param name="isGanTa">赶踏（四张变五张）</param>
    public void SetOperateCardGroup(int actionMask, byte actionCard, int huaCount, byte laiZiCount, byte lzReplace, bool isGanTa = false)
    {
        FindWidgets();
        GameLogic gameLogic = Global.CurrGameLogic;
        byte index = gameLogic.SwitchValue2Index(actionCard);
        foreach (int opCode in OperateCodes)
        {
            // Example: a mask with the DUI and SI_CANG bits set yields two groups built from the
            // same card and flower count.
            if ((actionMask & opCode) == 0)
            {
                continue;
            }
            GameObject group = Resources.Load<GameObject>("Prefabs/UI/Game/OperateAreaCards");
            group = NGUITools.AddChild(m_Grid.gameObject, group);
            group.name = (isGanTa ? "GanTa_" : "Operate_") + opCode + "_" + actionCard;
            group.GetComponent<OperateAreaCardsView>().Set(opCode, index, huaCount);
            // Each group's handler captures its own copy of the code.
            int code = opCode;
            UIEventListener.Get(group).onClick = delegate (GameObject go)
            {
                MessageEvent.Instance.SendMessage("Game_Event_Game_Operate", new ArrayList() { code, actionCard, laiZiCount, lzReplace });
                NGUITools.Destroy(this.gameObject);
            };
        }
        if (m_BtnClose != null)
        {
            m_BtnClose.transform.SetAsLastSibling();
        }
        m_Grid.repositionNow = true;
        m_Grid.Reposition();
    }
}
