using static CmdBaofang;
using System;
using UnityEngine;

public class UserLocationView : MonoBehaviour, ICommand
{
	public GameObject User0GPSIcon;

	public GameObject User1GPSIcon;

	public GameObject User2GPSIcon;

	public UILabel User0To1Length;

	public UILabel User1To2Length;

	public UILabel User2To0Length;

	public GameObject GPSSystemTips;

	private uint MeUserID;

	private uint RightUserID;

	private uint LeftUserID;

	private string[] m_Events = new string[]
	{
		"Game_Event_Get_User_Position",
		"Game_User_Status"
	};

	public static ushort[,] chairMap = new ushort[,]
	{
		{
			0,
			2,
			1
		},
		{
			1,
			0,
			2
		},
		{
			2,
			1,
			0
		}
	};

	private void Awake()
	{
		MessageEvent.Instance.RegMultiCmd(this, this.m_Events);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		MessageEvent.Instance.RemoveMultiCmd(this, this.m_Events);
	}

	public void Execute(Message msg)
	{
		string name = msg.Name;
		if (name != null)
		{
			if (!(name == "Game_Event_Get_User_Position"))
			{
				if (name == "Game_User_Status")
				{
					CMD_GR_UserStatus status = (CMD_GR_UserStatus)msg.Body;
					this.OnUserStatus(status);
				}
			}
			else
			{
				this.GetUserDistance((byte[])msg.Body);
			}
		}
	}

	public void GetUserDistance(byte[] data)
	{
		CMD_S_Position cMD_S_Position = new CMD_S_Position();
		cMD_S_Position.Init(data);
		CPosition[] array = new CPosition[3];
		array = cMD_S_Position.cpPosition;
		int playerChair = UserLocationView.GetPlayerChair(0);
		int playerChair2 = UserLocationView.GetPlayerChair(1);
		int playerChair3 = UserLocationView.GetPlayerChair(2);
		this.GPSIconAnim(playerChair, 0, this.User0GPSIcon, array);
		this.GPSIconAnim(playerChair2, 1, this.User1GPSIcon, array);
		this.GPSIconAnim(playerChair3, 2, this.User2GPSIcon, array);
		float target = 0f;
		float target2 = 0f;
		float target3 = 0f;
		target = this.GetUserDistance(this.User0GPSIcon, this.User1GPSIcon, array[playerChair], array[playerChair2]);
		target2 = this.GetUserDistance(this.User1GPSIcon, this.User2GPSIcon, array[playerChair2], array[playerChair3]);
		target3 = this.GetUserDistance(this.User2GPSIcon, this.User0GPSIcon, array[playerChair3], array[playerChair]);
		this.IniteDistanceUI(this.User0To1Length, target);
		this.IniteDistanceUI(this.User1To2Length, target2);
		this.IniteDistanceUI(this.User2To0Length, target3);
	}

	private void GPSIconAnim(int chair, int PlayerNumber, GameObject Target, CPosition[] Position)
	{
		string text = string.Empty;
		if (Position[chair].fX <= 0f || Position[chair].fY <= 0f)
		{
			switch (PlayerNumber)
			{
			case 0:
				text = "ShowMeAnim";
				break;
			case 1:
				text = "ShowRightAnim";
				break;
			case 2:
				text = "ShowLeftAnim";
				break;
			}
			if (base.IsInvoking(text))
			{
				base.CancelInvoke(text);
			}
			base.InvokeRepeating(text, 0.1f, 0.6f);
		}
		else
		{
			Target.SetActive(true);
			Target.GetComponent<UISprite>().spriteName = "icon_gps_light";
			switch (PlayerNumber)
			{
			case 0:
			{
				GamePlayer tableChairPlayer = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.MeUserID = tableChairPlayer.dwUserID;
				text = "ShowMeAnim";
				break;
			}
			case 1:
			{
				GamePlayer tableChairPlayer2 = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.RightUserID = tableChairPlayer2.dwUserID;
				text = "ShowRightAnim";
				break;
			}
			case 2:
			{
				GamePlayer tableChairPlayer3 = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.LeftUserID = tableChairPlayer3.dwUserID;
				text = "ShowLeftAnim";
				break;
			}
			}
			if (base.IsInvoking(text))
			{
				base.CancelInvoke(text);
			}
		}
	}

	private void ShowMeAnim()
	{
		this.User0GPSIcon.SetActive(!this.User0GPSIcon.activeSelf);
	}

	private void ShowRightAnim()
	{
		this.User1GPSIcon.SetActive(!this.User1GPSIcon.activeSelf);
	}

	private void ShowLeftAnim()
	{
		this.User2GPSIcon.SetActive(!this.User2GPSIcon.activeSelf);
	}

	private float GetUserDistance(GameObject Target1, GameObject Target2, CPosition User1Position, CPosition User2Position)
	{
		if (Target1.GetComponent<UISprite>().spriteName.Equals("icon_gps_light") && Target2.GetComponent<UISprite>().spriteName.Equals("icon_gps_light"))
		{
			return LocationHelp.GetPlayerDistance(User1Position, User2Position);
		}
		return 0f;
	}

	private void IniteDistanceUI(UILabel Target, float Distance)
	{
		if (Distance * 1000f < 100f)
		{
			Target.text = ((Distance <= 0f) ? "?" : "小于100米");
		}
		else
		{
			Target.text = Distance + "公里";
		}
	}

	public static ushort GetPlayerChair(int player)
	{
		int meChairID = DataManager.Instance.GameData.meChairID;
		return UserLocationView.chairMap[meChairID, player];
	}

	public void OnUserStatus(CMD_GR_UserStatus status)
	{
		switch (status.cbUserStatus)
		{
		case 0:
		case 1:
			if (BaoFangManager.m_CurRound <= 1 && DataManager.Instance.GameData.GameStatus == 0)
			{
				if (status.dwUserID == this.RightUserID && this.User1GPSIcon.GetComponent<UISprite>().spriteName.Equals("icon_gps_light"))
				{
					this.UserFreeAnim(this.User1GPSIcon, 1);
				}
				if (status.dwUserID == this.LeftUserID && this.User2GPSIcon.GetComponent<UISprite>().spriteName.Equals("icon_gps_light"))
				{
					this.UserFreeAnim(this.User2GPSIcon, 2);
				}
			}
			break;
		}
	}

	private void UserFreeAnim(GameObject targer, int PlayerNumber)
	{
		string text = string.Empty;
		targer.GetComponent<UISprite>().spriteName = "icon_gps_gray";
		switch (PlayerNumber)
		{
		case 1:
			text = "ShowRightAnim";
			this.User1To2Length.text = "?";
			this.User0To1Length.text = "?";
			break;
		case 2:
			text = "ShowLeftAnim";
			this.User1To2Length.text = "?";
			this.User2To0Length.text = "?";
			break;
		}
		if (base.IsInvoking(text))
		{
			base.CancelInvoke(text);
		}
		base.InvokeRepeating(text, 0.8f, 0.6f);
	}
}
