/*
 * Settlement panel that appears when a game ends: after a three-second delay it fills one row per
 * named player and offers ready, change-table and exit buttons. Awake subscribes to the game-end
 * message, Start wires the buttons and hides the panel, and Execute reactivates the panel before
 * starting the delayed fill. Each button click broadcasts its own event, then Init resets and
 * hides the panel.
 */
using UnityEngine;
using System.Collections;

public class GameSettlementView : MonoBehaviour,ICommand
{
	[SerializeField]
	private GameObject m_BG;
	[SerializeField]
	private GameObject m_Grid;
	[SerializeField]
	private GameObject m_BtnReady;
	[SerializeField]
	private GameObject m_BtnChangeTable;
	[SerializeField]
	private GameObject m_BtnExit;

	private string[] m_Messages = new string[]
	{
		"Game_Event_Game_End",
	};

	private void Awake()
	{
		MessageEvent.Instance.RegMultiCmd(this, m_Messages);
	}

	private void Start()
	{
		Init();
		if (m_BtnReady != null)
		{
			UIEventListener.Get(m_BtnReady).onClick = OnBtnClick;
		}
		if (m_BtnChangeTable != null)
		{
			UIEventListener.Get(m_BtnChangeTable).onClick = OnBtnClick;
		}
		if (m_BtnExit != null)
		{
			UIEventListener.Get(m_BtnExit).onClick = OnBtnClick;
		}

		gameObject.SetActive(false);
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
	}

	public void Execute(Message message)
	{
        switch (message.Name)
        {
            case "Game_Event_Game_End":
               
                // The object is activated first because Unity cannot start a coroutine on an
                // inactive GameObject.
                gameObject.SetActive(true);
                GameEndVO playInfo = (GameEndVO)message.Body;
                StartCoroutine(Show(3f, playInfo));
                break;
        }
	   
	}

	private void Init()
	{
		// FindGameObjectsWithTag searches the whole scene but returns only active objects, so the
		// clearing is done while the panel is still shown, before it is hidden below.
		GameObject[] labels = GameObject.FindGameObjectsWithTag("SettlementPanelLabel");
		if (labels.Length > 0)
		{
			foreach (GameObject label in labels)
			{
				label.GetComponent<UILabel>().text = string.Empty;
			}
		}
		GameObject[] sprites = GameObject.FindGameObjectsWithTag("SettlementPanelSprite");
		if (sprites.Length > 0)
		{
			foreach (GameObject item in sprites)
			{
				item.GetComponent<UISprite>().spriteName = null;
			}
		}

		m_BG.SetActive(false);
		m_Grid.SetActive(false);
		gameObject.SetActive(false);
	}

	private IEnumerator Show(float waitSec, GameEndVO vo)
	{
		yield return new WaitForSeconds(waitSec);
		m_BG.SetActive(true);
		m_Grid.SetActive(true);

        // row counts filled rows separately from i, so an entry with a null nickname leaves no
        // gap; for example, players [null, A, B] put A in row 0 and B in row 1.
        int row = 0;//不能删除：数组前面有空
		for (int i=0; i < vo.m_Players.Length; i++)
		{
            string playerName = vo.m_Players[i].Nickname;
            if (playerName==null)
            {
                continue;
            }

            Transform tfRow = m_Grid.transform.GetChild(row);
            tfRow.FindChild("Name").GetComponent<UILabel>().text = playerName;
            row++;

		}
	}

	private void OnBtnClick(GameObject go)
	{
		switch (go.name)
		{
			case "BtnReady":
				//发送准备请求
				MessageEvent.Instance.SendMessage("Game_Event_Ready_Click", null);
				break;
			case "BtnExit":
				MessageEvent.Instance.SendMessage("Game_Event_Exit_Click", null);
				break;
            case "BtnChangeTable":
                MessageEvent.Instance.SendMessage("Game_Event_ChangeTable_Click", null);
                break;
		}
		// Init runs after every click, including button names that match no case, and clears and
		// hides the panel.
		Init();
	}
}
