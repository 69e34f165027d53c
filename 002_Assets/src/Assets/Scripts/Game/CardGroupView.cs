/*
 * Keeps one group of card GameObjects under this transform and lays them out in a vertical column.
 * It subscribes to game messages in Awake and unsubscribes in OnDestroy, and Execute routes each
 * message to a handler that adds, removes, selects or clears cards. Membership is tracked twice:
 * in cardsGameObject and in the transform's children. Arrange works from the children, while the
 * count and lookup methods work from the list. Dealt cards reach only the group named
 * "CardGroup_9", and only for the local player's chair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 牌组界面
/// </summary>
public class CardGroupView : MonoBehaviour ,ICommand{

    /// <summary>
    /// 游戏数据
    /// </summary>
    GameData m_GameData;

    /// <summary>
    /// 牌列表
    /// </summary>
    ArrayList cardsGameObject = new ArrayList();

    /// <summary>
    /// 选中的牌
    /// </summary>
    GameObject m_SelectedCard;

    /// <summary>
    /// The same array is passed to registration and removal, so every subscription made in Awake is
    /// dropped in OnDestroy.
    /// </summary>
    string[] m_Messages = new string[]
    {
        "Game_Event_Drop_Card_Release",
        "Game_Event_User_Out_Card",
        "Game_Event_User_Select_Card",
        "Game_Event_Game_Send_Card",
        "Game_Event_Game_Send_Cang_Card",
        "Game_Event_Arrange_All_Card_Group_",
        "Game_Event_Game_Ready"
    };

	// Use this for initialization
	void Awake () {
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
        m_GameData = DataManager.Instance.GameData;
    }

    void Start()
    {
    }

	// Update is called once per frame
	void Update () {
	}

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    public void Execute(Message message)
    {
        switch (message.Name)
        {
            case "Game_Event_Drop_Card_Release":
                Dictionary<string, Transform> dic = (Dictionary<string, Transform>)message.Body;
                OnDropCardRelease(dic);
                break;
            case "Game_Event_Arrange_All_Card_Group_":
                Arrange(false);
                break;
            case "Game_Event_User_Out_Card":
                break;
            case "Game_Event_User_Select_Card":
                OnUserSelectCard((GameObject)message.Body);
                break;
            case "Game_Event_Game_Send_Card":
                // The body type of a deal message depends on Global.isSBG; both forms supply the
                // card bytes and the seat they go to.
                if (Global.isSBG)
                {
                    CmdHuapaiSBG.CMD_S_SendCard card = (CmdHuapaiSBG.CMD_S_SendCard)message.Body;
                    OnSendCard(card.cbCardData, card.wCurrentUser);
                }
                else
                {
                    CmdHuapai.CMD_S_SendCard card = (CmdHuapai.CMD_S_SendCard)message.Body;
                    OnSendCard(card.cbCardData, card.wCurrentUser);
                }
                break;
            case "Game_Event_Game_Send_Cang_Card":
                OnSendCangCard((CmdHuapai.CMD_S_SendCangCard)message.Body);
                break;
            case "Game_Event_Game_Ready":
                OnGameReady();
                break;
            case "Game_Event_Game_Operate_Result":
                OnOperateResult((ArrayList)message.Body);
                break;
        }
    }

    public GameObject AddCard(byte value, bool arrange = false)
    {
        CardsLog("add befor");
        // The prefab is loaded on each call. Setting Value on the new child picks its atlas,
        // sprite and index before it is tracked.
        UnityEngine.Object cardPrefab = Resources.Load("Prefabs/UI/Game/Card");
        GameObject card = cardPrefab as GameObject;
        card = NGUITools.AddChild(gameObject, card);
        card.GetComponent<Card>().Value = value;
        cardsGameObject.Add(card);

        // The card starts at zero scale and grows to 2.5 over half a second, so it appears to pop
        // in.
        card.transform.localScale = Vector3.zero;
        Hashtable ht = iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "islocal", true, "time", 0.5f);
        iTween.ScaleTo(card, ht);

        if (arrange)
        {
            Arrange();
        }
        CardsLog("add after");
        return card;
    }

    public void AddCards(byte[] values)
    {
        CardsLog("add befor");
        foreach (byte value in values)
        {
            // Zero entries are skipped, and the group is arranged once after all cards are added
            // rather than after each card.
            if (value != 0)
            {
                AddCard(value);
            }
        }
        Arrange();
        CardsLog("add after");
    }

    public void AddCard(GameObject card, bool arrange = false)
    {
        CardsLog("add befor");
        card.transform.parent = transform;
        // Tells NGUI that the widget's parent changed so it re-evaluates its new parent. The
        // card's scale and position are left for Arrange.
        NGUITools.MarkParentAsChanged(card);
        cardsGameObject.Add(card);
        if (arrange)
        {
            Arrange();
        }
        CardsLog("add after");
    }

    private void AddCards(GameObject[] cards)
    {
        foreach (GameObject card in cards)
        {
            AddCard(card, false);
        }
        Arrange();
    }

    public int GetCardCount(byte index)
    {
        int count = 0;
        try
        {
            foreach (GameObject card in cardsGameObject)
            {
                // Destroyed entries compare equal to null in Unity and are skipped, so the count
                // covers only live cards with the given index.
                if (card != null && card.GetComponent<Card>().Index == index)
                {
                    count++;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
        return count;
    }

    public GameObject GetCard(byte index)
    {
        foreach (GameObject card in cardsGameObject)
        {
            if (card != null && card.GetComponent<Card>().Index == index)
            {
                return card;
            }
        }
        return null;
    }

    public List<GameObject> GetCards(byte index)
    {
        List<GameObject> cards = new List<GameObject>();
        foreach (GameObject card in cardsGameObject)
        {
            if (card != null && card.GetComponent<Card>().Index == index)
            {
                cards.Add(card);
            }
        }
        return cards;
    }

    public int GetCardCount()
    {
        return cardsGameObject.Count;
    }

    /// <summary>
    /// Only a card the list contains is removed, and del also destroys it. The arrange step runs
    /// whether or not the card was found.
    /// </summary>
    public void RemoveCard(GameObject card, bool del = false, bool arrange = false)
    {
        if (cardsGameObject.Contains(card))
        {
            try
            {
                CardsLog("remove before");
                cardsGameObject.Remove(card);
                
                if (del)
                {
                    NGUITools.Destroy(card);
                }
                CardsLog("remove after");
            }
            catch (Exception)
            {
            }
        }
        if (arrange)
        {
            Arrange();
        }
    }

    private void CardsLog(string log)
    {
    }

    private byte[] GetCardsValue()
    {
        try
        {
            // Reads values from the transform children, not from the list. Any exception during
            // the read, such as from a child without a Card component, yields null instead of a
            // partial array.
            int count = transform.childCount;
            byte[] cards = new byte[count];
            for (int i = 0; i < count; i++)
            {
                cards[i] = transform.GetChild(i).GetComponent<Card>().Value;
            }
            return cards;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public void RemoveCard(int value, bool arrange = false)
    {
        // Iterates a copy of the list so entries can be removed during the loop. Every card whose
        // Value matches is removed and destroyed, not just the first.
        foreach (GameObject item in cardsGameObject.ToArray())
        {
            if (item.GetComponent<Card>().Value == value)
            {
                cardsGameObject.Remove(item);
                NGUITools.Destroy(item);
            }
        }
        if (arrange)
        {
            Arrange();
        }
    }

    public void RemoveCards(int[] values)
    {
        foreach (int value in values)
        {
            RemoveCard(value);
        }
        Arrange();
    }

    public void Arrange(bool IsInit = false)
    {
        // Spacing follows the child count: 80 for up to 5 cards, 60 for 6 to 8 and 40 for more. It
        // is 140 whenever a card is selected, and IsInit forces 140.
        if(transform.childCount > 0)
        {
            float cardOffset;
            if (m_SelectedCard)
            {
                cardOffset = 140f;
            }
            else
            {
                cardOffset = 80f;
                if (transform.childCount > 5 && transform.childCount <= 8)
                {
                    cardOffset = 60f;
                }
                else if (transform.childCount > 8)
                {
                    cardOffset = 40f;
                }
            }
            if (IsInit)
            {
                cardOffset = 140f;
            }
            // Cards are sorted by Index and stacked upward from y = -200. With 7 children and no
            // selection the step is 60, giving y = -200, -140, ..., 160 and depths 17 down to 11,
            // so lower cards draw above the ones after them.
            float firstCardOffset = -200f;
            int depth = transform.childCount + 10;

            ArrayList list = new ArrayList();

            for(var i = 0; i < transform.childCount; i++)
            {
                list.Add(transform.GetChild(i).gameObject);
            }
            list.Sort(new CardComparer());
            foreach (GameObject obj in list)
            {
                Transform card = obj.transform;
                card.localPosition = new Vector3(0, firstCardOffset, 1);
                card.GetComponent<Card>().Position = card.localPosition;
                card.GetComponent<Card>().Depth = depth;
                firstCardOffset += cardOffset;
                depth--;
            }
        }
    }

    private void OnDropCardRelease(Dictionary<string,Transform> data)
    {
        // Layout runs first, then the list is updated. Card already reparented the card before
        // sending this message, so the transform children Arrange reads already reflect the move.
        if (data["source"] == transform || data["target"] == transform)
        {
            Arrange();
        }
        if (data["source"] == transform)
        {
            RemoveCard(data["card"].gameObject);
        }
        if (data["target"] == transform)
        {
            AddCard(data["card"].gameObject);
        }
    }

    /// <summary>
    /// data holds the card value at index 0 and the card GameObject at index 1, matching the list
    /// Card builds when a play is requested.
    /// </summary>
    private void OnUserOutCard(ArrayList data)
    {
        if (Game.Instance.CurrentActionUser == m_GameData.meChairID)
        {
            byte value = (byte)data[0];
            // Value 0x31 is ignored here, as it is in Card.
            if (value == 0x31)
            {
                return;
            }
            GameObject card = (GameObject)data[1];
            if (cardsGameObject.Contains(card))
            {
                if (Game.Instance.CurrentActionUser == m_GameData.meChairID)
                {
                    NGUITools.Destroy(card);
                    Game.SendOutCard(value);
                    Arrange();
                    MessageEvent.Instance.SendMessage("Game_Event_CardGroup_Remove_Card", data);
                }
            }
        }
    }

    private void OnUserSelectCard(GameObject card)
    {
        if (cardsGameObject.Contains(card))
        {
            // Clicking the selected card again clears the selection, while clicking another card
            // of this group selects it instead. Arrange then switches between the selected and the
            // normal spacing.
            if (m_SelectedCard != null && m_SelectedCard.Equals(card))
            {
                m_SelectedCard = null;
            }
            else
            {
                m_SelectedCard = card;
            }
            Arrange();
        }
    }

    private void OnSendCard(byte[] cbCardData, ushort wCurrentUser)
    {
        // Only the group named "CardGroup_9" takes dealt cards, and only when they are for the
        // local player's chair.
        if (wCurrentUser == m_GameData.meChairID && gameObject.name == "CardGroup_9")
        {
            AddCards(cbCardData);
        }
    }

    private void OnSendCangCard(CmdHuapai.CMD_S_SendCangCard cmd)
    {
        if (cmd.wCurrentUser == m_GameData.meChairID && gameObject.name == "CardGroup_9")
        {
            AddCards(cmd.cbCardData);
        }
    }

    private void OnGameReady()
    {
        // Clears by destroying every child and emptying the list, so both records of membership
        // start empty.
        GameObject[] cards = Utils.GetChildsGameObject(transform);
        foreach (GameObject card in cards)
        {
            NGUITools.Destroy(card);
        }
        cardsGameObject.Clear();
    }

    private void OnOperateResult(ArrayList data)
    {

    }
}


/// <summary>
/// Orders card GameObjects by ascending Card.Index. Equal indexes compare as 0, and ArrayList.Sort
/// does not keep their earlier order.
/// </summary>
class CardComparer : IComparer
{
    public int Compare(object x, object y)
    {
        if (((GameObject)x).GetComponent<Card>().Index > ((GameObject)y).GetComponent<Card>().Index)
        {
            return 1;
        }
        else if (((GameObject)x).GetComponent<Card>().Index < ((GameObject)y).GetComponent<Card>().Index)
        {
            return -1;
        }
        return 0;
    }
}
