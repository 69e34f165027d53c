/*
 * Shows the GPS status of three seated players and the distances between them. A
 * "Game_Event_Get_User_Position" message brings a position packet. Viewer-relative slots (me,
 * right, left) are mapped to table chairs through chairMap, and each icon is lit if its
 * coordinates are positive or blinks if not. The three pairwise distances then go into labels. A
 * "Game_User_Status" message for a null or free player, during round one while the game is free,
 * grays that player's lit icon, blinks it and resets the affected labels. Awake subscribes to both
 * events with MessageEvent, and OnDestroy unsubscribes.
 */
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

	/// <summary>
	/// The row is the local player's chair and the column is the on-screen slot (0 me, 1 right, 2
	/// left). With meChairID 1, me is chair 1, right is chair 0 and left is chair 2.
	/// </summary>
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
		// The packet's position array is indexed by table chair, so it is read only through the
		// mapped chairs below.
		CMD_S_Position packet = new CMD_S_Position();
		packet.Init(data);
		CPosition[] positions = packet.cpPosition;
		int meChair = UserLocationView.GetPlayerChair(0);
		int rightChair = UserLocationView.GetPlayerChair(1);
		int leftChair = UserLocationView.GetPlayerChair(2);
		this.GPSIconAnim(meChair, 0, this.User0GPSIcon, positions);
		this.GPSIconAnim(rightChair, 1, this.User1GPSIcon, positions);
		this.GPSIconAnim(leftChair, 2, this.User2GPSIcon, positions);
		// Distances are computed after the three GPSIconAnim calls because GetUserDistance reads
		// the sprite names those calls set; it returns 0 unless both icons are lit.
		float distance0To1 = this.GetUserDistance(this.User0GPSIcon, this.User1GPSIcon, positions[meChair], positions[rightChair]);
		float distance1To2 = this.GetUserDistance(this.User1GPSIcon, this.User2GPSIcon, positions[rightChair], positions[leftChair]);
		float distance2To0 = this.GetUserDistance(this.User2GPSIcon, this.User0GPSIcon, positions[leftChair], positions[meChair]);
		this.IniteDistanceUI(this.User0To1Length, distance0To1);
		this.IniteDistanceUI(this.User1To2Length, distance1To2);
		this.IniteDistanceUI(this.User2To0Length, distance2To0);
	}

	/// <summary>
	/// A coordinate of zero or below on either axis counts as no location, and the slot's Show*Anim
	/// restarts, toggling the icon every 0.6 s. Otherwise the icon is shown lit, the player's user
	/// ID is stored for OnUserStatus, and any blink is stopped.
	/// </summary>
	private void GPSIconAnim(int chair, int PlayerNumber, GameObject Target, CPosition[] Position)
	{
		string animMethod = string.Empty;
		if (Position[chair].fX <= 0f || Position[chair].fY <= 0f)
		{
			switch (PlayerNumber)
			{
			case 0:
				animMethod = "ShowMeAnim";
				break;
			case 1:
				animMethod = "ShowRightAnim";
				break;
			case 2:
				animMethod = "ShowLeftAnim";
				break;
			}
			// Cancelling before InvokeRepeating keeps at most one repeating invoke per method.
			if (base.IsInvoking(animMethod))
			{
				base.CancelInvoke(animMethod);
			}
			base.InvokeRepeating(animMethod, 0.1f, 0.6f);
		}
		else
		{
			Target.SetActive(true);
			Target.GetComponent<UISprite>().spriteName = "icon_gps_light";
			switch (PlayerNumber)
			{
			case 0:
			{
				GamePlayer player = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.MeUserID = player.dwUserID;
				animMethod = "ShowMeAnim";
				break;
			}
			case 1:
			{
				GamePlayer player = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.RightUserID = player.dwUserID;
				animMethod = "ShowRightAnim";
				break;
			}
			case 2:
			{
				GamePlayer player = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, chair);
				this.LeftUserID = player.dwUserID;
				animMethod = "ShowLeftAnim";
				break;
			}
			}
			if (base.IsInvoking(animMethod))
			{
				base.CancelInvoke(animMethod);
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

	/// <summary>
	/// The label reads distance in kilometres. Anything under 0.1 km shows "小于100米", but zero or
	/// negative shows "?". For example, 0.05 gives the under-100 m text and 2.5 gives "2.5公里".
	/// </summary>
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

	/// <summary>
	/// Indexes chairMap with the local chair as row; a meChairID outside 0–2 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static ushort GetPlayerChair(int player)
	{
		int meChairID = DataManager.Instance.GameData.meChairID;
		return UserLocationView.chairMap[meChairID, player];
	}

	/// <summary>
	/// Only the right and left slots are checked, matched by the user IDs stored in GPSIconAnim,
	/// and only while their icon is lit.
	/// </summary>
	public void OnUserStatus(CMD_GR_UserStatus status)
	{
		switch (status.cbUserStatus)
		{
		case CmdGlobal.US_NULL:
		case CmdGlobal.US_FREE:
			if (BaoFangManager.m_CurRound <= 1 && DataManager.Instance.GameData.GameStatus == GameData.GAMESTATUS_FREE)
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

	/// <summary>
	/// Grays the icon and resets both labels touching that slot to "?". It then restarts the slot's
	/// blink after 0.8 s, repeating every 0.6 s.
	/// </summary>
	private void UserFreeAnim(GameObject icon, int PlayerNumber)
	{
		string animMethod = string.Empty;
		icon.GetComponent<UISprite>().spriteName = "icon_gps_gray";
		switch (PlayerNumber)
		{
		case 1:
			animMethod = "ShowRightAnim";
			this.User1To2Length.text = "?";
			this.User0To1Length.text = "?";
			break;
		case 2:
			animMethod = "ShowLeftAnim";
			this.User1To2Length.text = "?";
			this.User2To0Length.text = "?";
			break;
		}
		if (base.IsInvoking(animMethod))
		{
			base.CancelInvoke(animMethod);
		}
		base.InvokeRepeating(animMethod, 0.8f, 0.6f);
	}
}
