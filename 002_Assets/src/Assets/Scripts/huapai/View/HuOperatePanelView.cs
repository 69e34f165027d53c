/*
 * Shows the hu result panel and handles its two buttons. Set (during play) or BackGameSet (on
 * restore) fills the point and score labels and the gold card. It then adds one HuWareaItem row
 * per weave and a final ya-kou row, and repositions the grid. Both fill methods build two hua-card
 * count tables, one from the command's center cards and one from hand hua cards. They pass these
 * by reference into the row views, which use up entries as they draw, so the order rows are added
 * decides which row receives each hua card. OK sends a WIK_CHI_HU operate; close runs Abandon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HuOperatePanelView : MonoBehaviour
{
    [SerializeField]
    Card UI_MainHua;
    [SerializeField]
    UILabel UI_HuNum;
    [SerializeField]
    UILabel UI_HuScore;
    [SerializeField]
    UIGrid UI_Grid;
    [SerializeField]
    GameObject UI_BtnClose;
    [SerializeField]
    GameObject UI_BtnOK;
    [SerializeField]
    UILabel UI_NoGoldCard;//没金牌时显示

    /// <summary>
    /// Stored by Set or BackGameSet and read only in Abandon, where it decides whether the tip is
    /// shown before the pass operate is sent.
    /// </summary>
    bool m_IsSendCard=false;

    void Start()
    {
        UIEventListener.Get(UI_BtnClose).onClick = Abandon;
        // Sends the operate as an ArrayList holding the action code followed by three zero bytes,
        // then destroys the panel.
        UIEventListener.Get(UI_BtnOK).onClick = delegate (GameObject go)
        {
            MessageEvent.Instance.SendMessage("Game_Event_Game_Operate", new ArrayList() { GameLogic.WIK_CHI_HU, (byte)0, (byte)0, (byte)0 });
            NGUITools.Destroy(this.gameObject);
        };
        // The gold card is for display only, so touch input on it is turned off.
        UI_MainHua.EnableTouch(false);
    }

    void Update()
    {
    }

    /// <summary>
    /// With no pending action mask, sends operate code 0 and closes. Otherwise it rebuilds an
    /// operate notify from the card, mask and resume user kept in GameData and raises it again as a
    /// local event. It then clears those three fields so the same action is not raised twice.
    /// </summary>
    void Abandon(GameObject go)
    {
        GameData data = DataManager.Instance.GameData;
        if (data.ActionMask == 0)
        {
            if(m_IsSendCard)
            {
                MessageEvent.Instance.SendMessage("Game_Event_Tips", "请出牌");
            }
            MessageEvent.Instance.SendMessage("Game_Event_Game_Operate", new ArrayList() { 0, (byte)0, (byte)0, (byte)0 });
            NGUITools.Destroy(this.gameObject);
        }
        else
        {
            // The two branches differ only in the command type: the SBG types when Global.isSBG is
            // set, the CmdHuapai types otherwise.
            if (Global.isSBG)
            {
                CmdHuapaiSBG.CMD_S_OperateNotify notify = new CmdHuapaiSBG.CMD_S_OperateNotify()
                {
                    cbActionCard = data.ActionCard,
                    cbActionMask = data.ActionMask,
                    HuCardItem = CmdHuapaiSBG.CMD_HuCardItem.GetInstance(),
                    wResumeUser = data.ActionResumeUser
                };
                MessageEvent.Instance.SendMessage("Game_Event_Game_Operate_Notify", notify);
            }
            else
            {
                CmdHuapai.CMD_S_OperateNotify notify = new CmdHuapai.CMD_S_OperateNotify()
                {
                    cbActionCard = data.ActionCard,
                    cbActionMask = data.ActionMask,
                    HuCardItem = CmdHuapai.CMD_HuCardItem.GetInstance(),
                    wResumeUser = data.ActionResumeUser
                };
                MessageEvent.Instance.SendMessage("Game_Event_Game_Operate_Notify", notify);
            }
            data.ActionCard = 0;
            data.ActionMask = 0;
            // INVALID_CHAIR marks that no user is waiting to resume.
            data.ActionResumeUser = GameConst.INVALID_CHAIR;
            NGUITools.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Used during play: hand hua counts come from GameData, and the winning card is added to them
    /// when it is a hua card. The operate count is taken for the local player's chair.
    /// </summary>
    public void Set(byte hucard, CmdHuapai.CMD_HuCardItem cmd, byte[] cbLZReplace = null, bool isSendCard = false)
    {
        Dictionary<int, int> huaCardCount = DataManager.Instance.GameData.GetHuaCardCount(null);
        if (Global.CurrGameLogic.IsHuaCard(hucard))
        {
            byte cardIndex = Global.CurrGameLogic.SwitchValue2Index(hucard);           

            if (huaCardCount.ContainsKey(cardIndex))
            {
                // Counts are keyed by card index, so an index already at 1 becomes 2, and an index
                // not yet present starts at 1.
                huaCardCount[cardIndex]++;
            }
            else
            {
                huaCardCount.Add(cardIndex, 1);
            }
        }
        UI_HuNum.text = cmd.cbHuPoint.ToString();
        UI_HuScore.text = cmd.cbHuScore.ToString();
        // When the gold card is shown, its index is converted to a card value before it is
        // assigned.
        if (cmd.cbGoldCard == 0xFF)//没金牌时显示
        {
            UI_MainHua.gameObject.SetActive(false);
            UI_NoGoldCard.gameObject.SetActive(true);
        }
        else
        {
            UI_MainHua.Value = Global.CurrGameLogic.SwitchIndex2Value(cmd.cbGoldCard);
        }
        m_IsSendCard = isSendCard;
        //结果界面的花牌计数统计
        Dictionary<int, int> HuWareaItemHuaCardCount=new Dictionary<int, int>();
        // Merges the command's per-weave hua counts by center card and skips slots holding 0xFF.
        // For example, two weaves with the same center card and counts 1 and 2 give one key
        // holding 3.
        for (int i = 0; i < cmd.cbCenterCard.Length; ++i)
        {
            if(cmd.cbCenterCard[i]!=0xFF)
            {
                if (HuWareaItemHuaCardCount.ContainsKey(cmd.cbCenterCard[i]))
                {
                    HuWareaItemHuaCardCount[cmd.cbCenterCard[i]] += cmd.cbHuaCardCount[i];
                }
                else
                {
                    HuWareaItemHuaCardCount.Add(cmd.cbCenterCard[i], cmd.cbHuaCardCount[i]);
                }
            }
        }
        // The first operateCount weaves draw hua cards from the center-card table and the rest
        // from the hand table. Both loops index cbWeaveKind and cbCenterCard with the same i, so
        // both arrays must be at least as long as the weave loop runs.
        int operateCount = GameTableView.FindUserOperateCardCount(DataManager.Instance.GameData.meChairID);
        for (int i = 0; i < operateCount; i++)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            go = NGUITools.AddChild(UI_Grid.gameObject, go);
            go.transform.localScale = new Vector3(2, 2, 1);
           
            // cbLZReplace is shared by reference across rows, so an entry used up by one row is
            // not applied again in a later row.
            go.GetComponent<HuWareaItemView>().Set(cmd.cbWeaveKind[i], cmd.cbCenterCard[i], ref HuWareaItemHuaCardCount,ref cbLZReplace);
        }
        for (int i = operateCount; i < cmd.cbWeaveKind.Length; i++)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            go = NGUITools.AddChild(UI_Grid.gameObject, go);
            go.transform.localScale = new Vector3(2, 2, 1);
            go.GetComponent<HuWareaItemView>().Set(cmd.cbWeaveKind[i], cmd.cbCenterCard[i],ref huaCardCount,ref cbLZReplace);
        }

        // The ya-kou row is added last and receives only the hand hua counts the weave rows left
        // unused.
        GameObject yaKouItem = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        yaKouItem = NGUITools.AddChild(UI_Grid.gameObject, yaKouItem);
        yaKouItem.transform.localScale = new Vector3(2, 2, 1);
        yaKouItem.GetComponent<HuWareaItemView>().SetYaKou(cmd.cbYaKou, ref huaCardCount);

        // Repositioning runs once, after every child has been added, so the grid lays out all rows
        // together.
        UI_Grid.repositionNow = true;
        UI_Grid.Reposition();
    }

    /// <summary>
    /// Same layout as Set, but for a restored game. The operate count comes from Winner's chair and
    /// hand hua counts come from HandHuaCount instead of GameData; hucard is not read here.
    /// </summary>
    public void BackGameSet(int Winner,int [] HandHuaCount, byte hucard, CmdHuapai.CMD_HuCardItem cmd, byte[] cbLZReplace = null, bool isSendCard = false)
    {
        UI_HuNum.text = cmd.cbHuPoint.ToString();
        UI_HuScore.text = cmd.cbHuScore.ToString();
        if (cmd.cbGoldCard == 0xFF)//没金牌时显示
        {
            UI_MainHua.gameObject.SetActive(false);
            UI_NoGoldCard.gameObject.SetActive(true);
        }
        else
        {
            UI_MainHua.Value = Global.CurrGameLogic.SwitchIndex2Value(cmd.cbGoldCard);
        }
        m_IsSendCard = isSendCard;
        //结果界面的花牌计数统计
        Dictionary<int, int> HuWareaItemHuaCardCount = new Dictionary<int, int>();
        for (int i = 0; i < cmd.cbCenterCard.Length; ++i)
        {
            if (cmd.cbCenterCard[i] != 0xFF)
            {
                if (HuWareaItemHuaCardCount.ContainsKey(cmd.cbCenterCard[i]))
                {
                    HuWareaItemHuaCardCount[cmd.cbCenterCard[i]] += cmd.cbHuaCardCount[i];
                }
                else
                {
                    HuWareaItemHuaCardCount.Add(cmd.cbCenterCard[i], cmd.cbHuaCardCount[i]);
                }
            }
        }

        Dictionary<int, int> huaCardCount = new Dictionary<int, int>();//手牌中的花牌
        // Hand slot i maps to key i*2; for example, HandHuaCount[3] = 1 gives key 6 with count 1.
        // Zero slots are left out, so the row views treat them as absent.
        for (int i = 0; i < HandHuaCount.Length; i++)
        {
            if (HandHuaCount[i] != 0)
            {
                huaCardCount.Add(i * 2, HandHuaCount[i]);
            }
        }
        // Logs the merged center-card counts as warnings.
        foreach (var key in HuWareaItemHuaCardCount.Keys)
        {
            Debug.LogWarning("花牌数量：card = " + key + ",count:" + HuWareaItemHuaCardCount[key]);
        }
        int operateCount = GameTableView.FindUserOperateCardCount(Winner);
        for (int i = 0; i < operateCount; i++)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            go = NGUITools.AddChild(UI_Grid.gameObject, go);
            go.transform.localScale = new Vector3(2, 2, 1);

            go.GetComponent<HuWareaItemView>().Set(cmd.cbWeaveKind[i], cmd.cbCenterCard[i], ref HuWareaItemHuaCardCount, ref cbLZReplace);
        }
        for (int i = operateCount; i < cmd.cbWeaveKind.Length; i++)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
            go = NGUITools.AddChild(UI_Grid.gameObject, go);
            go.transform.localScale = new Vector3(2, 2, 1);
            go.GetComponent<HuWareaItemView>().Set(cmd.cbWeaveKind[i], cmd.cbCenterCard[i], ref huaCardCount, ref cbLZReplace);
        }

        GameObject yaKouItem = Resources.Load<GameObject>("Prefabs/UI/Game/HuWareaItem");
        yaKouItem = NGUITools.AddChild(UI_Grid.gameObject, yaKouItem);
        yaKouItem.transform.localScale = new Vector3(2, 2, 1);
        yaKouItem.GetComponent<HuWareaItemView>().SetYaKou(cmd.cbYaKou, ref huaCardCount);

        UI_Grid.repositionNow = true;
        UI_Grid.Reposition();
    }
}
