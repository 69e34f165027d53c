/*
 * Six-slot keypad panel for typing a room code. Start wires up the digit, clear, backspace, close
 * and join buttons, and refills the slots from the last code saved in PlayerPrefs. codeLength
 * counts the filled slots and is also the index of the next empty one. Join reads the slot labels
 * back in order and requires exactly six characters. It then broadcasts Game_Event_Join_Game with
 * the code for GameGroupView and saves the code as the last room.
 */
using System;
using System.Text;
using UnityEngine;

public class JoinGameRoomView : MonoBehaviour
{
    [SerializeField]
    private GameObject numberBtnGroup;
    [SerializeField]
    private GameObject displayPanel;
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject joinBtn;

    /// <summary>
    /// Kept within 0–6 by AddNumber and Backspace.
    /// </summary>
    private int codeLength;

	// Use this for initialization
	void Start () 
    {
        codeLength = 0;
        for (int i = 0; i < numberBtnGroup.transform.childCount; i++)
        {
            UIEventListener.Get(numberBtnGroup.transform.GetChild(i).gameObject).onClick = OnNumberClick;
        }
        for (int i = 0; i < displayPanel.transform.childCount; i++)
        {
            displayPanel.transform.GetChild(i).FindChild("Label").gameObject.GetComponent<UILabel>().text = string.Empty;
        }

        UIEventListener.Get(closeBtn).onClick = go => {
            SoundManager.Instance.PlayButtonSound();
            UIManage.Instance.HidePanel(this.gameObject);
        };
        UIEventListener.Get(joinBtn).onClick = OnJoinBtnClick;

        //最近一次房间
        string lastRoomId = PlayerPrefs.GetString("roomid");
        // Only a saved code of exactly six characters is restored; this sets codeLength to 6, so
        // further digits are ignored until a backspace or clear.
        if (!string.IsNullOrEmpty(lastRoomId) && lastRoomId.Length == 6)
        {
            codeLength = 6;
            for (int i = 0; i < 6; i++)
            {
                displayPanel.transform.GetChild(i).FindChild("Label").gameObject.GetComponent<UILabel>().text = lastRoomId[i].ToString();
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private void OnNumberClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        try
        {
            // Digit buttons are named by their number; any other name makes int.Parse throw
            // FormatException, and the catch then acts on the name.
            AddNumber(int.Parse(go.name).ToString());
        }
        catch (Exception)
        {
            switch (go.name)
            {
                case "clear":
                    Clear();
                    break;
                case "backspace":
                    Backspace();
                    break;
                default:
                    break;
            }
        }
    }

    private void AddNumber(string number)
    {
        if (codeLength >= 6)
        {
            return;
        }
        displayPanel.transform.GetChild(codeLength).FindChild("Label").gameObject.GetComponent<UILabel>().text = number;
        codeLength++;
    }

    private void Clear()
    {
        for (int i = 0; i < displayPanel.transform.childCount; i++)
        {
            displayPanel.transform.GetChild(i).FindChild("Label").gameObject.GetComponent<UILabel>().text = string.Empty;
        }
        codeLength = 0;
    }

    private void Backspace()
    {
        if (codeLength <= 0)
        {
            return;
        }
        codeLength--;
        displayPanel.transform.GetChild(codeLength).FindChild("Label").gameObject.GetComponent<UILabel>().text = string.Empty;
    }

    private void OnJoinBtnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        #region
        string room_number = string.Empty;
        // Empty slots add nothing, so fewer than six typed digits fail the length check.
        for (int i = 0; i < displayPanel.transform.childCount; i++)
        {
            room_number += displayPanel.transform.GetChild(i).FindChild("Label").gameObject.GetComponent<UILabel>().text;
        }
        if (room_number.Length != 6)
        {
            UIManage.Instance.ShowAlert("提示", "请输入正确的房间号", true, "确定", null);
            return;
        }
        MessageEvent.Instance.SendMessage("Game_Event_Join_Game", room_number);

        //本地记录入最近一个房间
        PlayerPrefs.SetString("roomid", room_number);

        #region
        // These values are only logged; GameGroupView parses the code on its own.
        char[] code = room_number.ToCharArray();

        int game_id = int.Parse(code[0].ToString());

        int server_id = int.Parse(code[1].ToString());

        int table_id = int.Parse(code[2].ToString() + code[3].ToString());
        Debug.Log("game_id=" + game_id + " server_id=" + server_id + " table_id=" + table_id);
        #endregion
        #endregion
    }
}
