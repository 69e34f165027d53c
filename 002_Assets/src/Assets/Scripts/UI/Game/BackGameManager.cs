/*
 * Drives the replay screen of a three-player card game: messages registered in Awake deliver
 * replay rows, and GetListContent sends each row by its leading code to handlers that rebuild
 * hands, out-card slots, operate areas, notice panels and the end-of-round panel. Per-player state
 * lives in parallel lists and dictionaries indexed by screen location 0–2. GetPlayerNumber turns
 * server chairs into those locations once a code 1 row has fixed m_meChairID. Most hand changes
 * follow one pattern: edit the stored value list, copy it to an array, empty the grid objects and
 * call AddCards to regroup and redraw. The buttons pick a round, ask PlayBackManager to play it
 * and set its speed and pause, and ClearData resets the round state before each start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

//游戏界面管理类
public class BackGameManager : MonoBehaviour, ICommand
{
	#region   游戏控件
	//出牌区域
	[SerializeField]
	private GameObject OutCardArea;
	//玩家手中的牌
	[SerializeField]
	private GameObject[] User0HandCards;
	/// <summary>
	/// Hand grid roots for locations 1 and 2; ClearHandCard and ClearData empty every child under
	/// each element.
	/// </summary>
	[SerializeField]
	private GameObject[] User1HandCards;
	[SerializeField]
	private GameObject[] User2HandCards;
	//玩家操作区域
	[SerializeField]
	private GameObject User0OperateArea;
	[SerializeField]
	private GameObject User1OPerateArea;
	[SerializeField]
	private GameObject User2OperateArea;
	//玩家出牌动画开始位置
	[SerializeField]
	private GameObject[] UserAnimLoc;
	//玩家出牌动画
	[SerializeField]
	private GameObject[] UserOutCardAnim;
	//玩家出牌动画的终点
	[SerializeField]
	private GameObject[] UserOutCardAnimTargetLoc;
	//出牌区域摆放牌的位置
	[SerializeField]
	private GameObject[] OutCardLoc;

	//游戏结束界面
	[SerializeField]
	private GameObject GameEndPanel;
	/// <summary>
	/// Three labels filled by GetGameEndContent from the first three payload rows, paired with
	/// UserName[0], [1] and [2].
	/// </summary>
	[SerializeField]
	private GameObject[] GameEndScore;
	//房间信息
	[SerializeField]
	private GameObject[] ServerInfo;

	//跑马灯
	//左边按钮面板
	[SerializeField]
	private GameObject btn_OperatePanel;
	//上一局
	[SerializeField]
	private GameObject btn_Before;
	//开始
	[SerializeField]
	private GameObject btn_Start;
	//下一局
	[SerializeField]
	private GameObject btn_After;
	//退出
	[SerializeField]
	private GameObject btn_Exit;
	//跑马灯进度条
	[SerializeField]
	private GameObject SliderProgressBar;
	//进度条末端播放跑马灯的图片
	[SerializeField]
	private GameObject ThumbObject;
	//慢 按钮
	[SerializeField]
	private GameObject btn_Left;
	//快 按钮
	[SerializeField]
	private GameObject btn_Right;
	//暂停按钮
	[SerializeField]
	private GameObject btn_Pause;
	//左右慢快面板
	[SerializeField]
	private GameObject btnLeftRightPanel;
	//进度条
	[SerializeField]
	private GameObject SliderProgress;

	//显示解散房间的面板
	[SerializeField]
	private GameObject DisGamePanel;

	//表演区域背景图
	[SerializeField]
	private GameObject GameTableView;

	//游戏玩家发牌动画的位置
	[SerializeField]
	private GameObject[] SendCardAnimLoc;

	//操作通知出现的位置
	[SerializeField]
	private GameObject[] OperateNotifyAnimLoc;

	//剩余牌的数目
	[SerializeField]
	private GameObject LeftCardCount;

	//没有进牌的图标，用在结算界面
	[SerializeField]
	private GameObject NoGoldCard;

	#endregion
	#region 变量

	//内部登录的用户的Chair
	private int m_meChairID;

	//回放玩家A
	private List<byte> User0CardValue = new List<byte>();
	//回放玩家B
	private List<byte> User1CardValue = new List<byte>();
	//回放玩家C
	private List<byte> User2CardValue = new List<byte>();

	//玩家A的所有操作牌
	private List<byte> User0OperateCard = new List<byte>();
	//玩家B的所有操作牌
	private List<byte> User1OperateCard = new List<byte>();
	//玩家C的所有操作牌
	private List<byte> User2OperateCard = new List<byte>();

	//用来存放找闲玩家的牌数据
	private List<byte> User0ZhaoList = new List<byte>();
	private List<byte> User1ZhaoList = new List<byte>();
	private List<byte> User2ZhaoList = new List<byte>();

	//四藏的数据
	private Dictionary<int, List<byte>> SiCangData = new Dictionary<int, List<byte>>();
	//五藏的数据
	private Dictionary<int, List<byte>> WuCangData = new Dictionary<int, List<byte>>();

	//回放每行数据
	//普通回放
	private string[] NormalRoundData;
	#region 基本参数的定义
	//当前局数和总局数
	private int Cur_Round = 1;
	/// <summary>
	/// The default 4 holds only until WriteRoundAndServerID replaces it; AaterOnClickEvent also
	/// caps Cur_Round by this value.
	/// </summary>
	private int All_Round = 4;
	//用来标识播放还是暂停的状态
	private bool isPause = true;


	//每个玩家的用户名
	private string[] UserName = new string[3];

	#endregion

	//最大速度
	private const int MaxSpeedIndex = 4;
	//最小速度
	private const int MinSpeedIndex = 0;
	//回放速度
	private static readonly float[] DeltaTimes = new float[] { 8f, 4f, 2f, 1f, 0.7f };
	//显示回放速度文字
	private static readonly string[] DeltaTimesShow = new string[] { "x0.25", "x0.5", "x1", "x2", "x3" };
	/// <summary>
	/// Index into both DeltaTimes and DeltaTimesShow, kept between MinSpeedIndex and MaxSpeedIndex
	/// by the speed buttons; 2 gives an interval of 2f shown as x1, and StartOnClickEvent resets it
	/// to 2 for each round.
	/// </summary>
	private int SpeedIndex = 2;
	//进度条当前的下标
	private int CurrentIndex = 0;
	/// <summary>
	/// Counts non-header rows handled in this round. It is a float so that ProgressIndex /
	/// NormalRoundData.Length in GetListContent gives a fractional slider value. It is reset to 0
	/// when a round ends before the last, at the totals and on dissolve.
	/// </summary>
	private float ProgressIndex = 0;
	//玩家编号的映射
	private static readonly int[,] PlayerNumberMap = new int[,] { { 0, 2, 1 }, { 1, 0, 2 }, { 2, 1, 0 } };

	/// <summary>
	/// Set in Awake and returned by Instance; a later instance's Awake overwrites it.
	/// </summary>
	private static BackGameManager _instance;
	#endregion
	#region 实现ICommand接口
	/// <summary>
	/// The same array is passed to RegMultiCmd in Awake and to RemoveMultiCmd in OnDestroy, so
	/// registration and removal stay matched.
	/// </summary>
	private string[] m_Messages =
	{
		MSG.Play_Back_Event,
		MSG.Play_Back_String_Event,
		MSG.Play_Back_Round_Info
	};

	/// <summary>
	/// Called by MessageEvent for each registered name. Both playback events carry an ArrayList
	/// whose element 0 is the row code and element 1 the payload, so they share GetListContent.
	/// </summary>
	public void Execute(Message message)
	{
		switch (message.Name)
		{
			case MSG.Play_Back_Event:
				GetListContent((ArrayList)message.Body);
				break;
			case MSG.Play_Back_String_Event:
				GetListContent((ArrayList)message.Body);
				break;
			case MSG.Play_Back_Round_Info:
				// The round-info body is a List<int> read at indexes 0 and 2 as server id and
				// total rounds; the round shown stays the current Cur_Round.
				List<int> param = (List<int>)message.Body;
				WriteRoundAndServerID(param[0], Cur_Round, param[2]);
				break;
			default:
				break;
		}
	}
	#endregion

	#region   继承MonoBehavier的函数
	public static BackGameManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Sets the static instance and subscribes to m_Messages; OnDestroy removes the subscription
	/// with the same array.
	/// </summary>
	void Awake()
	{
		_instance = this;
		MessageEvent.Instance.RegMultiCmd(this, m_Messages);
	}

	void OnDestroy()
	{
		MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
	}

	// Use this for initialization
	void Start()
	{
		// Start installs GameLogicSDR as Global.CurrGameLogic, which every value-to-index
		// conversion below calls, so it has to run before any card is laid out.
		btn_OperatePanel.SetActive(true);
		//加入游戏逻辑的类
		Global.CurrGameLogic = new GameLogicSDR();
		GameObject mangaer = GameObject.Find("Manager");
		//播放上一局按钮注册事件
		if (btn_Before != null)
		{
			// Each handler is assigned with =, replacing any onClick already on that button's
			// UIEventListener; a null button simply gets no handler.
			UIEventListener.Get(btn_Before).onClick = BeforeOnClickEvent;
		}
		//开始播放按钮注册事件
		if (btn_Start != null)
		{
			UIEventListener.Get(btn_Start).onClick = StartOnClickEvent;
		}
		//播放下一局按钮注册事件
		if (btn_After != null)
		{
			UIEventListener.Get(btn_After).onClick = AaterOnClickEvent;
		}
		//减速按钮注册事件
		if (btn_Left != null)
		{
			UIEventListener.Get(btn_Left).onClick = LeftOnClickEvent;
		}
		//加速按钮注册事件
		if (btn_Right != null)
		{
			UIEventListener.Get(btn_Right).onClick = RightOnClickEvent;
		}
		//暂停播放按钮注册事件
		if (btn_Pause != null)
		{
			UIEventListener.Get(btn_Pause).onClick = PauseOnClickEvent;
		}
		//退出回放按钮事件
		if (btn_Exit != null)
		{
			// Loading Main destroys this scene's objects, which runs OnDestroy and removes the
			// message registrations.
			UIEventListener.Get(btn_Exit).onClick = delegate (GameObject go)
			{
				//退出回援当前局
				Application.LoadLevel("Main");
			};
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
	#endregion

	#region UI内部登录函数

	//慢
	void LeftOnClickEvent(GameObject btn)
	{
		// Slowing moves SpeedIndex toward 0, where DeltaTimes is largest: from 2 to 1 the interval
		// goes from 2f to 4f and the label from x1 to x0.5. PlayBackManager first gets
		// isStart(false, old interval), then isStart with the current isPause and the new
		// interval.
		if (SpeedIndex - 1 < MinSpeedIndex)
		{
			return;
		}
		PlayBackManager.Instance.isStart(false, DeltaTimes[SpeedIndex]);
		SpeedIndex--;
		PlayBackManager.Instance.isStart(isPause, DeltaTimes[SpeedIndex]);
		SliderProgressBar.transform.FindChild("Label").GetComponent<UILabel>().text = DeltaTimesShow[SpeedIndex];
	}

	//快
	void RightOnClickEvent(GameObject btn)
	{
		// Mirror of LeftOnClickEvent: at index 4 the interval is 0.7f, shown as x3, and a further
		// click returns before any call.
		if (SpeedIndex + 1 > MaxSpeedIndex)
		{
			return;
		}
		PlayBackManager.Instance.isStart(false, DeltaTimes[SpeedIndex]);
		SpeedIndex++;
		PlayBackManager.Instance.isStart(isPause, DeltaTimes[SpeedIndex]);
		SliderProgressBar.transform.FindChild("Label").GetComponent<UILabel>().text = DeltaTimesShow[SpeedIndex];
	}

	//暂停播放
	void PauseOnClickEvent(GameObject btn)
	{
		// isPause starts true and StartOnClickEvent starts playback with isStart(true, …), so true
		// is the running state. Each click flips it, swaps the button label between its two texts
		// and passes the new value with the current interval.
		isPause = !isPause;
		if (isPause == false)
		{
			btn.transform.FindChild("Label").GetComponent<UILabel>().text = "继续";
		}
		else
		{
			btn.transform.FindChild("Label").GetComponent<UILabel>().text = "暂停";
		}
		PlayBackManager.Instance.isStart(isPause, DeltaTimes[SpeedIndex]);
	}

	//上一局
	void BeforeOnClickEvent(GameObject btn)
	{
		// Only moves the selection and the round label; nothing replays until the start button is
		// clicked. Rounds below 1 are refused.
		if (Cur_Round <= 1)
		{
			return;
		}
		Cur_Round--;
		ServerInfo[1].GetComponent<UILabel>().text = Cur_Round.ToString() + " / " + All_Round.ToString();
	}

	//开始播放
	void StartOnClickEvent(GameObject btn)
	{
		btn_OperatePanel.SetActive(false);
		// ClearData runs before PlayRound, so the new round starts from empty hands, lists and
		// slots. Speed is reset to index 2 (x1) for every round.
		ClearData();
		GameEndPanel.SetActive(false);
		SpeedIndex = 2;
		SliderProgressBar.transform.FindChild("Label").GetComponent<UILabel>().text = DeltaTimesShow[SpeedIndex];
		PlayBackManager.Instance.isStart(true, DeltaTimes[SpeedIndex]);
		// NormalRoundData is filled after PlayRound is called. GetListContent divides by its
		// length for each non-header row, so it must exist before such rows are handled.
		PlayBackManager.Instance.PlayRound(Cur_Round);
		btnLeftRightPanel.SetActive(true);
		//得到回放第几局的数据
		GetCurrentRoundData(Cur_Round);
	}

	//下一局
	void AaterOnClickEvent(GameObject btn)
	{
		// Next round is allowed only while Cur_Round is below both HaveRealRound and All_Round.
		// Like the previous-round button, it only changes the selection and the label.
		if (Cur_Round >= PlayBackManager.Instance.HaveRealRound)
		{
			return;
		}
		if (Cur_Round >= All_Round)
		{
			return;
		}
		Cur_Round++;
		ServerInfo[1].GetComponent<UILabel>().text = Cur_Round.ToString() + " / " + All_Round.ToString();
	}

	/// <summary>
	/// list[1] is a List&lt;string[]&gt; for code 1 and a List&lt;int[]&gt; for every other code.
	/// Each field of a payload is an array, and usually only its element 0 is read.
	/// </summary>
	void GetListContent(ArrayList list)
	{
		//普通数据的容器
		List<int[]> data = new List<int[]>();
		//字符串数据的容器
		List<string[]> strData = new List<string[]>();
		//所有数据的长度
		int code = (int)list[0];
		if (code == 1)
		{
			strData = (List<string[]>)list[1];
			SliderProgressBar.SetActive(true);
		}
		else
		{
			// Every non-header row advances the slider one step; with 40 lines in NormalRoundData,
			// the tenth such row sets it to 10 / 40 = 0.25.
			ProgressIndex++;
			data = (List<int[]>)list[1];
			SliderProgress.GetComponent<UISlider>().value = ProgressIndex / NormalRoundData.Length;
		}
		switch (code)
		{
			case 1://房间所有玩家的上的信息
				// Code 1 is the header row: seventeen string arrays read by fixed position, each
				// value taken from element 0.
				string[] ServerID = strData[0];
				string[] CurRound = strData[1];
				string[] AllRound = strData[2];
				string[] ScoreType = strData[3];
				string[] PiaoType = strData[4];
				string[] CardCount = strData[5];
				string[] UserID_User0 = strData[6];
				string[] Name0 = strData[7];
				string[] ChairId_User0 = strData[8];
				string[] UserID_User1 = strData[9];
				string[] Name1 = strData[10];
				string[] ChairId_User1 = strData[11];
				string[] UserID_User2 = strData[12];
				string[] Name2 = strData[13];
				string[] ChairId_User2 = strData[14];
                string[] GameKindID = strData[15];
                string[] GanTaHu = strData[16];
				//初始化服务器的数据
				GetServerInfo(int.Parse(ServerID[0]), int.Parse(CurRound[0]), int.Parse(AllRound[0]), int.Parse(PiaoType[0]), int.Parse(ScoreType[0]), int.Parse(CardCount[0]), int.Parse(GameKindID[0]), int.Parse(GanTaHu[0]));
				btnLeftRightPanel.SetActive(true);
				//保存每个玩家的用户名
				UserName[0] = Name0[0];
				UserName[1] = Name1[0];
				UserName[2] = Name2[0];
				//找出用户自己所在的椅子号
				if (UserID_User0[0] == DataManager.Instance.UserData.userID.ToString())
				{
					m_meChairID = 0;
				}
				else if (UserID_User1[0] == DataManager.Instance.UserData.userID.ToString())
				{
					m_meChairID = 1;
				}
				else if (UserID_User2[0] == DataManager.Instance.UserData.userID.ToString())//如果其中一个玩家玩家id跟当前登录的玩家id一样，那么他在第几个玩家就是回放区域的玩家A
				{
					m_meChairID = 2;
				}
				else
				{
					m_meChairID = 0;
				}
				DataManager.Instance.GameData.meChairID = m_meChairID;
				//发送当前玩家的游戏Id
				int userLoc0 = GetPlayerNumber(0);
				ArrayList user0 = new ArrayList();
				user0.Add(userLoc0);
				user0.Add(UserID_User0[0]);
				user0.Add(Name0[0]);
				user0.Add(ChairId_User0[0]);
				int userLoc1 = GetPlayerNumber(1);
				ArrayList user1 = new ArrayList();
				user1.Add(userLoc1);
				user1.Add(UserID_User1[0]);
				user1.Add(Name1[0]);
				user1.Add(ChairId_User1[0]);
				int userLoc2 = GetPlayerNumber(2);
				ArrayList user2 = new ArrayList();
				user2.Add(userLoc2);
				user2.Add(UserID_User2[0]);
				user2.Add(Name2[0]);
				user2.Add(ChairId_User2[0]);
				MessageEvent.Instance.SendMessage(MSG.Play_Back_User1_Info1, user0);
				MessageEvent.Instance.SendMessage(MSG.Play_Back_User2_Info2, user1);
				MessageEvent.Instance.SendMessage(MSG.Play_Back_User3_Info3, user2);
				break;
			case 2://游戏开始时的手牌信息
				GetContent(data);
				break;
			case 3://某位玩家暗藏的牌
				GetContent(data);
				break;
			case 4://收到暗藏牌的信息
				GetCangCardContent(data);
				break;
			case 5://发牌
				GetSendCard(data);
				break;
			case 6://出牌
				GetOutCard(data);
				break;
			case 7://海底牌发牌
				// Code 7 reuses GetSendCard with noCangSend true, which reads the longer row
				// layout with action mask, hua counts and weave data.
				GetSendCard(data, true);
				break;
			case 8://操作动作
				GetOperateContent(data);
				break;
			case 9://消息透传
				// Codes 9 and 21–23 are accepted and ignored.
				break;
			case 10://游戏结束
				GetGameEndContent(data);
				break;
			case 21://找码
				break;
			case 22://摇码
				break;
			case 23://添码
				break;
			case 11://总结算
				getTotleContent(data);
				break;
			case 12://解散的房间
				GetDisGame(data);
				break;
			case 13://操作时吊起的界面
				GetOperateNotifyContent(data);
				break;
			case 14://统计玩家通的次数
				GetTongCardCount(data);
				break;
			default:
				break;
		}
	}


	//获得并初始化服务器的数据
	void GetServerInfo(int ServerID, int CurRound, int AllRound, int PiaoType, int ScoreType, int CardCount, int GameKindID, int GanTahu)
	{
		// Label 0 shows the room number, 1 shows current / total rounds, and 2 shows the scoring
		// text: ScoreType 1 picks the first text and any other value the second. Label 3 carries a
		// rule text only for kind 333.
		ServerInfo[0].GetComponent<UILabel>().text = "房号:" + ServerID.ToString();
		ServerInfo[1].GetComponent<UILabel>().text = CurRound + " / " + AllRound;
		ServerInfo[2].GetComponent<UILabel>().text = ScoreType == 1 ? "坡计分" : "胡计分";
        //每一局的局数
        this.GameTableView.SetActive(true);
        // The remaining-count label starts from a fixed text here; GetContent and each send row
        // overwrite it later. GameKindID 301 and 333 choose the table sprite and the rule label;
        // any other id leaves both as they were.
        LeftCardCount.GetComponent<UILabel>().text = "剩余 110 张";
        if (GameKindID == 301) {
            ServerInfo[3].GetComponent<UILabel>().text = string.Empty;
            this.GameTableView.GetComponent<UISprite>().spriteName = "table_logo_3a";
        }
        if (GameKindID  == 333) {
            ServerInfo[3].GetComponent<UILabel>().text = GanTahu == 1 ? "赶踏胡" : "赶踏不胡";
            this.GameTableView.GetComponent<UISprite>().spriteName = "table_logo_5a";
        }
	}

	//保存局数和服务器ID
	void WriteRoundAndServerID(int ServerID, int CurRound, int AllRound)
	{
		// Unlike GetServerInfo, label 0 gets the bare id with no prefix.
		Cur_Round = CurRound;
		All_Round = AllRound;
		ServerInfo[0].GetComponent<UILabel>().text = ServerID.ToString();
		ServerInfo[1].GetComponent<UILabel>().text = CurRound.ToString() + " / " + AllRound.ToString();
	}

	/// <summary>
	/// 获取到游戏开局时玩家的手牌
	/// </summary>
	/// <param name="Content"></param>
	void GetContent(List<int[]> Content)
	{
		// Row layout for codes 2 and 3: chair, win chair, provider chair, card values, action,
		// action card. Only chair, cards, action and action card are read.
		int[] ChairID = Content[0];
		int[] WinChair = Content[1];
		int[] ProviderChair = Content[2];
		int[] CardData = Content[3];
		int[] Action = Content[4];
		int[] ActionCard = Content[5];
		int player = GetPlayerNumber(ChairID[0]);
		Debug.LogWarning("玩家的椅子号是：" + ChairID[0] + ",玩家编号：" + player);
		// AddCards replaces the whole stored hand with CardData rather than adding to it.
		AddCards(CardData, player);
		LeftCardCount.GetComponent<UILabel>().text = "剩余 34 张";
		//给莊家初始化的时候有可能他是有暗藏或者开金的操作
		if (ChairID[0] == Action[0])
		{
			// When Action[0] equals the dealt chair, ZhuDongOperateNotify runs 2 seconds later
			// with Action[0] as the user and ActionCard[0] as the operate code; only codes 16 and
			// 32 produce a notice there.
			StartCoroutine(StartWait2Seconds(Action[0], ActionCard[0]));
		}
	}

	/// <summary>
	/// 为庄家初始化的时候有暗藏牌或者开金，那么他应该没有出牌
	/// 那么他的操作节点仍然有可能会按照ZhaoList里面的数据进来，解决找将的BUG
	/// </summary>
	/// <param name="OperateUser"></param>
	/// <param name="OperateCode"></param>
	/// <returns></returns>
	IEnumerator StartWait2Seconds(int OperateUser, int OperateCode)
	{
		// The wait runs as a coroutine on this MonoBehaviour, so destroying or disabling the
		// object drops the pending notice.
		yield return new WaitForSeconds(2);
		ZhuDongOperateNotify(OperateUser, OperateCode);
	}


	/// <summary>
	/// 添加牌
	/// </summary>
	/// <param name="data"></param>
	void AddCards(int[] data, int playerLoc)
	{
		// Lays out a hand in four passes. Cards are bucketed by SwitchValue2Index, each bucket of
		// 3 or more gets its own group, and the three buckets of each SameHuaCard row are joined
		// when all three are present. The remaining buckets are then packed into groups that close
		// once more than 4 cards have gathered. Groups are numbered from 0 without gaps and drawn
		// into CardGroup_1, CardGroup_2, and so on.
		List<byte> cardValues = new List<byte>();
		List<byte> cardIndexes = new List<byte>();

		//为了解决收到stop消息在添加牌是出现的重复问题
		for (int i = 0; i < data.Length; i++)
		{
			cardValues.Add((byte)data[i]);
			cardIndexes.Add(Global.CurrGameLogic.SwitchValue2Index((byte)data[i]));
		}
		if (playerLoc == 0)
		{
			// The stored hand for this location is cleared and refilled from data, so callers pass
			// the complete hand. They pass an int array copy, so clearing the list they edited
			// loses nothing.
			User0CardValue.Clear();
		}
		if (playerLoc == 1)
		{
			User1CardValue.Clear();
		}
		if (playerLoc == 2)
		{
			User2CardValue.Clear();
		}
		//添加牌的时候将牌数据装入数据列表
		for (int i = 0; i < data.Length; i++)
		{
			if (playerLoc == 0)
			{
				User0CardValue.Add((byte)data[i]);
			}
			else if (playerLoc == 1)
			{
				User1CardValue.Add((byte)data[i]);
			}
			else if (playerLoc == 2)
			{
				User2CardValue.Add((byte)data[i]);
			}
		}
		//将玩家的牌进行分组，便于显示
		Dictionary<byte, System.Collections.ArrayList> cardsByIndex = new Dictionary<byte, System.Collections.ArrayList>();
		//将牌数据进行映射，同一种牌的数据放到一个List里面
		for (int j = 0; j < data.Length; j++)
		{
			if (cardsByIndex.ContainsKey(Global.CurrGameLogic.SwitchValue2Index((byte)data[j])))
			{
				cardsByIndex[Global.CurrGameLogic.SwitchValue2Index((byte)data[j])].Add((byte)data[j]);
			}
			else
			{
				cardsByIndex.Add(Global.CurrGameLogic.SwitchValue2Index((byte)data[j]), new System.Collections.ArrayList { (byte)data[j] });
			}
		}
		//将同一种牌有三张及以上的统一分到一个字典里面
		Dictionary<byte, System.Collections.ArrayList> cardGroups = new Dictionary<byte, System.Collections.ArrayList>();
		// groupIndex is the next free group number. keys is a snapshot, so buckets can be removed
		// while iterating.
		byte groupIndex = 0;
		List<byte> keys = new List<byte>(cardsByIndex.Keys);
		foreach (byte key in keys)
		{
			// Three or more cards sharing one index form a group on their own here, and their
			// bucket is removed from the later passes.
			if (cardsByIndex[key].Count >= 3)
			{
				cardGroups.Add(groupIndex, cardsByIndex[key]);
				groupIndex++;
				cardsByIndex.Remove(key);
			}
		}
		//将碰，花作为一组
		byte[,] SameHuaCard = {
			{0x0C,0x0D,0x0E},
			{0x12,0x13,0x14},
			{0x0A,0x0B,0x00},
			{0x02,0x10,0x11},
			{0x07,0x08,0x15},
			{0x06,0x09,0x0F}
		};
		//将列表分成两个List，其中碰花放在list1中
		for (int index = 0; index < 6; index++)
		{

			// Each SameHuaCard row names three indexes, and a row is used only when all three
			// buckets remain. Each present bucket holds at least one card, so the sum is then
			// always 3 or more. The group reuses the first bucket's ArrayList and appends the
			// other two.
			if (cardsByIndex.ContainsKey(SameHuaCard[index, 0]) && cardsByIndex.ContainsKey(SameHuaCard[index, 1]) && cardsByIndex.ContainsKey(SameHuaCard[index, 2]))
			{
				int sameCardCount = cardsByIndex[SameHuaCard[index, 0]].Count + cardsByIndex[SameHuaCard[index, 1]].Count + cardsByIndex[SameHuaCard[index, 2]].Count;
				if (sameCardCount >= 3)
				{
					cardGroups.Add(groupIndex, cardsByIndex[SameHuaCard[index, 0]]);
					cardGroups[groupIndex].AddRange(cardsByIndex[SameHuaCard[index, 1]]);
					cardGroups[groupIndex].AddRange(cardsByIndex[SameHuaCard[index, 2]]);
					groupIndex++;
					cardsByIndex.Remove(SameHuaCard[index, 0]);
					cardsByIndex.Remove(SameHuaCard[index, 1]);
					cardsByIndex.Remove(SameHuaCard[index, 2]);
				}
			}
		}

		keys = new List<byte>(cardsByIndex.Keys);
		// Leftover buckets are added whole to the open group, so a group can exceed 4. Bucket
		// sizes 2, 2, 1 put 5 cards in one group before groupIndex moves on, and sizes 2, 2, 2 put
		// 6.
		int count = 0;
		foreach (byte key in keys)
		{
			if (cardGroups.ContainsKey(groupIndex))
			{
				cardGroups[groupIndex].AddRange(cardsByIndex[key]);
			}
			else
			{
				cardGroups.Add(groupIndex, cardsByIndex[key]);
			}
			count += cardsByIndex[key].Count;
			if (count > 4)
			{
				groupIndex++;
				count = 0;
			}
		}

		//操作玩家显示的位置下标
		keys = new List<byte>(cardGroups.Keys);
		for (byte index = 0; index < keys.Count; index++)
		{

			// Group i goes into CardGroup_(i+1) under the scene object CardGroups{playerLoc}. The
			// scene needs that many CardGroup children; otherwise FindChild returns null and the
			// access throws.
			GameObject cardGroup = GameObject.Find("CardGroups" + playerLoc).transform.FindChild("CardGroup_" + (index + 1)).gameObject;

			GameObject GroupTarget = cardGroup.transform.FindChild("UIGrid").gameObject;

			addCardPrefab(GroupTarget, cardGroups[index], playerLoc);

		}
	}

	// 创建牌
	void addCardPrefab(GameObject Target, ArrayList list, int playLoc)
	{
		// Resets the grid's local position for the location, y 120 for 0 and 100 for 1 and 2,
		// before adding cards. Each card is a fresh Card prefab with its collider off, and the
		// grid is repositioned after every add.
		if (Target == null)
		{
			return;
		}
		//初始时将摆放位置向左偏移，解决摆牌的显示问题
		if (playLoc == 0)
		{
			Target.transform.localPosition = new Vector3(0, 120, 0);
		}
		else if (playLoc == 1 || playLoc == 2)
		{
			Target.transform.localPosition = new Vector3(0, 100, 0);
		}

		for (int index = 0; index < list.Count; index++)
		{
			byte value = (byte)list[index];
			GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
			card = NGUITools.AddChild(Target, card);
			card.GetComponent<Card>().Value = value;
			card.GetComponent<BoxCollider>().enabled = false;
			Target.GetComponent<UIGrid>().Reposition();
			Target.GetComponent<UIGrid>().repositionNow = true;
		}
	}

	//为了避免摆牌混乱，摆牌之前等待0.1秒
	IEnumerator AddCard(GameObject Target, byte data)
	{

		yield return new WaitForSeconds(0.1f);
		GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
		card = NGUITools.AddChild(Target, card);
		card.GetComponent<Card>().Value = data;
		Target.GetComponent<UIGrid>().Reposition();
		Target.GetComponent<UIGrid>().repositionNow = true;

	}

	//出牌
	void GetOutCard(List<int[]> Content)
	{
		// Out-card row: chair in row 0, card value in row 1.
		int[] ChairID = Content[0];
		int[] CardData = Content[1];
		//转换编号
		Debug.LogWarning("玩家出牌的椅子号：" + ChairID[0] + "玩家出牌的牌值：" + CardData[0] + ",玩家编号：" + GetPlayerNumber(ChairID[0]));
		int player = GetPlayerNumber(ChairID[0]);
		OutCard((byte)CardData[0], player);

	}

	void OutCard(byte cardData, int Player)
	{
		//播放出牌音效
		PlayCardSound(Global.CurrGameLogic.SwitchValue2Index(cardData));
		switch (Player)
		{
			// Each location has its own UIGrid under OutCardArea, moved to a fixed local position.
			// The card itself reaches OutCardLoc only after the 2 second flight in PlayOutCardAnim
			// and a further 0.1 second wait, while DeleteOutCard updates the hand at once.
			case 0:
				//播放出牌动画
				PlayOutCardAnim(cardData, 0);
				GameObject outcardArea0 = OutCardArea.transform.FindChild("UIGrid0").gameObject;
				outcardArea0.transform.localPosition = new Vector3(-327, 142, 0);
				DeleteOutCard(0, cardData);
				break;
			case 1:
				PlayOutCardAnim(cardData, 1);
				GameObject outcardArea1 = OutCardArea.transform.FindChild("UIGrid1").gameObject;
				outcardArea1.transform.localPosition = new Vector3(52, 575, 0);
				DeleteOutCard(1, cardData);
				break;
			case 2:
				PlayOutCardAnim(cardData, 2);
				GameObject outcardArea2 = OutCardArea.transform.FindChild("UIGrid2").gameObject;
				outcardArea2.transform.localPosition = new Vector3(-725, 575, 0);
				DeleteOutCard(2, cardData);
				break;
			default:
				break;
		}
	}


	//添加出牌，添加到出牌区域
	IEnumerator AddOutCardPrefabs(GameObject Parent, int data)
	{
		yield return new WaitForSeconds(0.1f);
		GameObject OutCard = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
		OutCard = NGUITools.AddChild(Parent, OutCard);
		OutCard.GetComponent<Card>().Value = (byte)data;
		OutCard.GetComponent<BoxCollider>().enabled = false;
		Parent.GetComponent<UIGrid>().repositionNow = true;
		Parent.GetComponent<UIGrid>().Reposition();
	}

	//出牌成功，删除出到出牌区域的牌,重新刷新手牌的位置
	void DeleteOutCard(int PlayerLoc, byte CardData)
	{
		// RemoveCardFromHand returns the live stored list, and it is copied to an array because
		// AddCards clears that list before refilling it. A null result means the card was not in
		// this hand, and nothing is redrawn.
		List<byte> outCardHand = RemoveCardFromHand(PlayerLoc, CardData);
		if (outCardHand != null)
		{
			int[] OutCardData = new int[outCardHand.Count];
			for (int i = 0; i < OutCardData.Length; i++)
			{
				OutCardData[i] = outCardHand[i];
			}
			ClearHandCard(PlayerLoc);
			AddCards(OutCardData, PlayerLoc);
		}
		else
		{
			Debug.LogError("删除牌失败：" + CardData + ",出错玩家：" + PlayerLoc);
		}

	}
	/// <summary>
	/// 处理暗藏牌的数据信息
	/// </summary>
	/// <param name="Content"></param>
	void GetCangCardContent(List<int[]> Content)
	{
		// Row layout for code 4: action, action card, chair, provider chair, action mask, then hu
		// data. Row 12 is optional and defaults to five zeros.
		int[] Action = Content[0];
		int[] ActionCard = Content[1];
		int[] ChairID = Content[2];
		int[] ProvideUser = Content[3];
		int[] cbActionMask = Content[4];
		int[] cardHuaCount = Content[5];
		int[] LaiZiCount = Content[6];
		int[] LZReplace = Content[7];
		int[] YaKouItem = Content[8];
		int[] WeaveKind = Content[9];
		int[] CenterCard = Content[10];
		int[] HuaCardCount = Content[11];
		int[] HandHuaCount = Content.Count > 12 ? Content[12] : new int[5];
		//在暗藏操作是胡牌
		if ((cbActionMask[0] & 128) != 0)
		{
			// When bit 128 of the mask is set, the hu panel is shown before the action itself is
			// handled.
			GetHuCardContent(ChairID[0], HandHuaCount, cardHuaCount[0], LaiZiCount[0], LZReplace[0], YaKouItem, WeaveKind, CenterCard, HuaCardCount, true);
		}
		CangCardResutt(Action[0], ActionCard[0], ChairID[0], ProvideUser[0], cbActionMask[0]);
	}

	//处理暗藏牌的动作
	void CangCardResutt(int OpCode, int OperateCard, int Chair, int CurrentUser, int CurrentOperateCode)
	{
		// Code 16 is recorded in SiCangData for the location. Code 32 is recorded in WuCangData
		// only when IsGanTa is false, that is when the hand holds 3 or more copies. Neither path
		// touches the hand or the operate area. A 16 or 32 in CurrentOperateCode triggers a notice
		// for the CurrentUser chair one second later.
		int Player = GetPlayerNumber(Chair);
		PlayOperateSound(OpCode, false);
		if (OpCode == 16)//玩家暗四藏
		{
			PlayOperatedAnim(Player, OpCode);
			if (SiCangData.ContainsKey(Player))
			{
				SiCangData[Player].Add((byte)OperateCard);
			}
			else
			{
				SiCangData.Add(Player, new List<byte> { (byte)OperateCard });
			}
		}
		else if (OpCode == 32 && !IsGanTa((byte)OperateCard, Player))//玩家五藏，五藏牌为赶踏状态时不处理
		{
			PlayOperatedAnim(Player, OpCode);
			if (WuCangData.ContainsKey(Player))
			{
				WuCangData[Player].Add((byte)OperateCard);
			}
			else
			{
				WuCangData.Add(Player, new List<byte> { (byte)OperateCard });
			}
		}
		//判断是否需要提示用户操作
		if (CurrentOperateCode == 16 || CurrentOperateCode == 32)
		{
			StartCoroutine(Wait1Second(CurrentUser, CurrentOperateCode));
		}

	}

	//弹出操作提示是等待1秒
	IEnumerator Wait1Second(int CurrentUser, int CurrentOperateCode)
	{
		yield return new WaitForSeconds(1);
		ZhuDongOperateNotify(CurrentUser, CurrentOperateCode);
	}

	//处理操作的数据
	void GetOperateContent(List<int[]> Content)
	{
		// Code 8 row: action, operating chair, providing chair, card, hua count.
		int[] Action = Content[0];
		int[] OpChair = Content[1];
		int[] ProChair = Content[2];
		int[] OpCard = Content[3];
		int[] HuaCardCount = Content[4];
		OperateCardAction(Action[0], OpChair[0], ProChair[0], OpCard[0], HuaCardCount[0]);
	}

	//吃碰胡操作
	void OperateCardAction(int OpCode, int OPUser, int ProUser, int OpCard, int HuaCardCount)
	{
		Debug.LogWarning("操作码：" + OpCode + ",操作牌：" + OpCard + ",操作玩家：" + OPUser);
		//该参数用来判断是否是赶踏操作
		bool isGanTaOperate = false;
		// Codes 1, 2 and 4 record the card in the location's operate list, and code 2 also in its
		// Zhao list. They set how many matching hand cards to remove: 2, 3 and 4. Code 16 only
		// records SiCangData and returns. Code 32 returns unless IsGanTa is true, that is unless
		// the hand holds at most 2 copies.
		int player = GetPlayerNumber(OPUser);
		int ProPlayer = GetPlayerNumber(ProUser);
		//不是暗杠操作时用来判断吃碰牌数目，用在删除手牌
		int OperateCardNumber = 0;
		// Code 0 exits before any animation, sound or list change.
		if (OpCode == 0)
		{
			return;
		}
		else if (OpCode == 1)//玩家进行对牌操作
		{
			PlayOperatedAnim(player, OpCode);
			PlayOperateSound(OpCode, false);
			OperateCardNumber = 2;
			if (player == 0)
			{
				User0OperateCard.Add((byte)OpCard);
			}
			else if (player == 1)
			{
				User1OperateCard.Add((byte)OpCard);
			}
			else if (player == 2)
			{
				User2OperateCard.Add((byte)OpCard);
			}
		}
		else if (OpCode == 2)//玩家进行找将操作
		{
			PlayOperatedAnim(player, OpCode);
			PlayOperateSound(OpCode, false);
			OperateCardNumber = 3;
			if (player == 0)
			{
				User0ZhaoList.Add((byte)OpCard);
				User0OperateCard.Add((byte)OpCard);
			}
			else if (player == 1)
			{
				User1ZhaoList.Add((byte)OpCard);
				User1OperateCard.Add((byte)OpCard);
			}
			else if (player == 2)
			{
				User2ZhaoList.Add((byte)OpCard);
				User2OperateCard.Add((byte)OpCard);
			}
		}
		else if (OpCode == 4)//玩家进行开放操作
		{
			PlayOperatedAnim(player, OpCode);
			PlayOperateSound(OpCode, false);
			OperateCardNumber = 4;
			if (player == 0)
			{
				User0OperateCard.Add((byte)OpCard);
			}
			else if (player == 1)
			{
				User1OperateCard.Add((byte)OpCard);
			}
			else if (player == 2)
			{
				User2OperateCard.Add((byte)OpCard);
			}
		}
		else if (OpCode == 16)//玩家进行四藏的操作
		{
			PlayOperatedAnim(player, OpCode);
			PlayOperateSound(OpCode, false);
			if (SiCangData.ContainsKey(player))
			{
				SiCangData[player].Add((byte)OpCard);
			}
			else
			{
				SiCangData.Add(player, new List<byte> { (byte)OpCard });
			}
			return;
		}
		else if (OpCode == 32)//玩家进行五藏的操作
		{
			if (!IsGanTa((byte)OpCard, player))
			{
				return;
			}
			isGanTaOperate = true;
			PlayOperateSound(OpCode, true);
			PlayOperatedAnim(player, OpCode, true);
			//删除手牌数据
			DeleteOperateCard((byte)OpCard, player);
			if (WuCangData.ContainsKey(player))
			{
				WuCangData[player].Add((byte)OpCard);
			}
			else
			{
				WuCangData.Add(player, new List<byte> { (byte)OpCard });
			}
			if (player == 0)
			{
				// Entry i of User0OperateCard is treated as child i of User0OperateArea. For each
				// entry equal to OpCard, that child is destroyed and a new code-32 group is added.
				for (int i = 0; i < User0OperateCard.Count; i++)
				{
					if (User0OperateCard[i] == OpCard)
					{
						GameObject destroyObject = User0OperateArea.transform.GetChild(i).gameObject;
						if (destroyObject == null)
						{
							return;
						}
						NGUITools.Destroy(destroyObject);
						AddOperateCardPrefabs(OpCard, player, HuaCardCount, OpCode);
					}
				}
			}
			else if (player == 1)
			{
				for (int i = 0; i < User1OperateCard.Count; i++)
				{
					if (User1OperateCard[i] == OpCard)
					{
						GameObject destroyObject = User1OPerateArea.transform.GetChild(i).gameObject;
						if (destroyObject == null)
						{
							return;
						}
						NGUITools.Destroy(destroyObject);
						AddOperateCardPrefabs(OpCard, player, HuaCardCount, OpCode);
					}
				}
			}
			else if (player == 2)
			{
				for (int i = 0; i < User2OperateCard.Count; i++)
				{
					if (User2OperateCard[i] == OpCard)
					{
						GameObject destroyObject = User2OperateArea.transform.GetChild(i).gameObject;
						if (destroyObject == null)
						{
							return;
						}
						NGUITools.Destroy(destroyObject);
						AddOperateCardPrefabs(OpCard, player, HuaCardCount, OpCode);
					}
				}
			}
		}

		// Normal path: after 1.5 seconds the newest card in the provider's out-card slot is
		// removed. OperateCardNumber matching cards then leave the stored hand, the hand is
		// redrawn and the operate group is added.
		if (!isGanTaOperate)
		{
			//删除与之相关的出牌面板上的牌
			StartCoroutine(DeleteOperateCard(ProPlayer));
			//删除玩家手牌数据
			List<byte> dataList = new List<byte>();
			// dataList keeps only the last call's result, so null means the final removal found no
			// match. For example, code 1 with only one matching card makes the second call return
			// null, and the method stops before redrawing or adding the group.
			for (int i = 0; i < OperateCardNumber; i++)
			{
				dataList = DeleteOperateCard((byte)OpCard, player);
			}
			if (dataList == null)
			{
				Debug.LogError("删除操作牌出错");
				return;
			}
			int[] DataLastList = new int[dataList.Count];
			for (int i = 0; i < DataLastList.Length; i++)
			{
				DataLastList[i] = dataList[i];
			}
			ClearHandCard(player);
			//重新添加运行玩家删除吃碰杠牌后的手动，解决排序显示不一致的问题
			AddCards(DataLastList, player);
			//摆放玩家的操作牌
			AddOperateCardPrefabs(OpCard, player, HuaCardCount, OpCode);
		}
	}


	/// <summary>
	/// 玩家碰吃杠了后添加到操作面板里去
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="OpUserLoc"></param>
	void AddOperateCardPrefabs(int CardData, int OpUserLoc, int HuaCardCount, int OperateCode)
	{
		// Picks the operate area for the location; an out-of-range location adds nothing. The add
		// itself is delayed 0.1 seconds in addOperate.
		GameObject OperateArea = null;
		switch (OpUserLoc)
		{
			case 0:
				OperateArea = User0OperateArea;
				break;
			case 1:
				OperateArea = User1OPerateArea;
				break;
			case 2:
				OperateArea = User2OperateArea;
				break;
			default:
				break;
		}
		if (OperateArea == null)
		{
			return;
		}
		//解决由于操作后操作面板路有几张牌导致摆牌时显示面板混乱的问题
		StartCoroutine(addOperate(OperateArea, CardData, OperateCode, HuaCardCount));

	}

	//摆出操作牌
	IEnumerator addOperate(GameObject Parent, int CardData, int OperateCode, int HuaCardCount)
	{
		// After 0.1 seconds an OperateAreaCards prefab is added and the grid repositioned. The
		// view is then reset with the operate code, the card's index from SwitchValue2Index and
		// the hua count.
		yield return new WaitForSeconds(0.1f);
		byte index = Global.CurrGameLogic.SwitchValue2Index((byte)CardData);
		GameObject OperatePrefab = Resources.Load("Prefabs/UI/Game/OperateAreaCards") as GameObject;
		OperatePrefab = NGUITools.AddChild(Parent, OperatePrefab);
		Parent.GetComponent<UIGrid>().Reposition();
		Parent.GetComponent<UIGrid>().repositionNow = true;
		OperatePrefab.GetComponent<OperateAreaCardsView>().Reset(OperateCode, index, HuaCardCount);
	}

	//接受发牌数据

	/// <summary>
	/// 
	/// </summary>
	/// <param name="Content"></param>
	/// <param name="noCangSend">是否是杠起的牌</param>
	void GetSendCard(List<int[]> Content, bool noCangSend = false)
	{
		//用来标识是否是异常的海底操作，用于处理客服端无法知道杠起的牌是海底牌
		bool isNoCangOp = false;
		// A normal send row is chair, flag, cards and remaining count. The code 7 row adds the
		// action mask, the value passed to SendCard as notice user, an operate flag, remaining
		// count, hu data and optional hand hua counts in row 14. For normal rows the defaults keep
		// the mask and the notice user at 0.
		int[] ChairID = Content[0];
		int[] ISGetSend = Content[1];
		int[] CardData = Content[2];
		int[] SiCard = new int[1];
		int[] cbActionMask = new int[1];
		int[] ISOperate = new int[1];
		int[] cardHuaCount = new int[1];
		int[] LaiZiCount = new int[1];
		int[] LZReplace = new int[1];
		int[] YaKouItem = new int[2];
		int[] WeaveKind = new int[8];
		int[] CenterCard = new int[8];
		int[] HuaCardCount = new int[8];
		int[] leftCardCount = new int[1];
		if (noCangSend)
		{
			cbActionMask = Content[3];
			SiCard = Content[4];
			ISOperate = Content[5];
			leftCardCount = Content[6];
			// isNoCangOp is true only for code 7 rows, and it is what makes SendCard schedule a
			// notice.
			isNoCangOp = true;
			cardHuaCount = Content[7];
			LaiZiCount = Content[8];
			LZReplace = Content[9];
			YaKouItem = Content[10];
			WeaveKind = Content[11];
			CenterCard = Content[12];
			HuaCardCount = Content[13];
			//暗杠起的牌是胡牌
			int[] HandHuaCount = Content.Count > 14 ? Content[14] : new int[5];
			if ((cbActionMask[0] & 128) != 0)
			{
				GetHuCardContent(ChairID[0], HandHuaCount, cardHuaCount[0], LaiZiCount[0], LZReplace[0], YaKouItem, WeaveKind, CenterCard, HuaCardCount, true);
			}
		}
		else
		{
			leftCardCount = Content[3];
		}
		// The label shows the row's remaining count; 57 gives "剩余 57 张".
		LeftCardCount.GetComponent<UILabel>().text = "剩余 " + leftCardCount[0].ToString() + " 张";
		//将int转换为byte
		byte[] CardList = new byte[CardData.Length];
		// Values are narrowed to byte, so a value above 255 keeps only its low 8 bits.
		for (byte i = 0; i < CardData.Length; i++)
		{
			CardList[i] = (byte)CardData[i];
		}
		int player = GetPlayerNumber(ChairID[0]);
		SendCard(CardList, player, cbActionMask[0], SiCard[0], isNoCangOp);
	}

	//处理发牌执行添加牌的操作
	void SendCard(byte[] CardData, int PlayerLoc, int OperateCode, int OperateUser, bool isGetOperateTip = false)
	{
		//存放将添加的牌和手牌一起的List
		List<byte> HandCards = new List<byte>();
		// Zero entries are skipped entirely. Every other card gets a send animation and is
		// appended to the stored hand, which AddaCardToHand returns as the live list.
		for (byte i = 0; i < CardData.Length; i++)
		{
			//将服务器在海底牌让玩家可操作时传过来列表中的0去掉，解决闪烁手牌的问题
			if (CardData[i] != 0)
			{
				SendCardAnim(CardData[i], PlayerLoc);
				HandCards = AddaCardToHand(PlayerLoc, CardData[i]);
			}
		}

		// HandCards is null only for an out-of-range location. Otherwise the live hand is copied
		// to an array before ClearHandCard and AddCards, since AddCards clears that list.
		if (HandCards != null)
		{
			int[] Cards = new int[HandCards.Count];
			for (int i = 0; i < Cards.Length; i++)
			{
				Cards[i] = HandCards[i];
			}
			//如果有可操作通知需要提示玩家可以操作，这时等待0.1秒后发送通知，因为在可操作通知后播放发牌动画在发牌动画的最后一行数据前会播放牌动画备覆盖掉
			if (isGetOperateTip)
			{
				// OperateCode here is the whole action mask, and ZhuDongOperateNotify reacts only
				// to exactly 16 or 32.
				StartCoroutine(WaitTenthSecondSendCard(OperateUser, OperateCode));
			}
			ClearHandCard(PlayerLoc);
			//实现删除之前的手牌及清牌操作
			AddCards(Cards, PlayerLoc);
		}
		else
		{
			Debug.LogError("添加牌失败：" + CardData[0]);
		}
	}

	//等待0.1秒将发牌动画播完在播放牌动态
	IEnumerator WaitTenthSecondSendCard(int OperateUser, int OperateCode)
	{
		yield return new WaitForSeconds(0.1f);
		ZhuDongOperateNotify(OperateUser, OperateCode);
	}


	/// <summary>
	/// 发牌动画的结束时跟新手牌
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="PlayerLoc"></param>
	/// <returns></returns>
	IEnumerator SendCardUpDatHandCard(byte CardData, int PlayerLoc)
	{
		yield return new WaitForSeconds(1.5f);
		//存放将添加的牌和手牌一起的List
		List<byte> HandCards = new List<byte>();
		HandCards = AddaCardToHand(PlayerLoc, CardData);
		if (HandCards != null)
		{
			int[] Cards = new int[HandCards.Count];
			for (int i = 0; i < Cards.Length; i++)
			{
				Cards[i] = HandCards[i];
			}
			ClearHandCard(PlayerLoc);
			AddCards(Cards, PlayerLoc);
		}
		else
		{
			Debug.LogError("添加牌失败：" + CardData);
		}
	}

	/// <summary>
	/// 接收游戏结束时的数据
	/// </summary>
	/// <param name="Content"></param>
	void GetGameEndContent(List<int[]> Content)
	{
		// Game-end row: three scores by location, provide card, score, the card for the jin area
		// in row 5, action in row 6, hu count in row 7.
		int[] winScore0 = Content[0];
		int[] winScore1 = Content[1];
		int[] winScore2 = Content[2];
		int[] ProvideCard = Content[3];
		int[] Score = Content[4];
		int[] Action = Content[6];
		int[] JinCard = Content[5];
		int[] PoSocre = Content[7];
		//将数据显示在结算面板上
		GameEndPanel.SetActive(true);
		// A positive score is wrapped in the NGUI colour tags [BF5B5BFF] … [-]; zero and negative
		// scores are shown plain.
		GameEndScore[0].GetComponent<UILabel>().text = winScore0[0] > 0 ? "[BF5B5BFF]" + UserName[0] + "   " + winScore0[0].ToString() + "[-]" : UserName[0] + "   " + winScore0[0].ToString();
		GameEndScore[1].GetComponent<UILabel>().text = winScore1[0] > 0 ? "[BF5B5BFF]" + UserName[1] + "   " + winScore1[0].ToString() + "[-]" : UserName[1] + "   " + winScore1[0].ToString();
		GameEndScore[2].GetComponent<UILabel>().text = winScore2[0] > 0 ? "[BF5B5BFF]" + UserName[2] + "   " + winScore2[0].ToString() + "[-]" : UserName[2] + "   " + winScore2[0].ToString();
		GameObject JinCardArea = GameObject.Find("JinCard");
		GameObject HuCardArea = GameObject.Find("HuCard");
		// These loops keep removing child 0 until childCount is 0, so they rely on
		// NGUITools.Destroy taking the child off its parent at once.
		while (JinCardArea.transform.childCount != 0)
		{
			NGUITools.Destroy(JinCardArea.transform.GetChild(0));
		}
		while (HuCardArea.transform.childCount != 0)
		{
			NGUITools.Destroy(HuCardArea.transform.GetChild(0));
		}
		GameObject GameEndTitle = GameObject.Find("GameEndTitle");
		// Action 65535 takes the else branch and shows the 黄牌 title with no cards. Any other
		// action shows the jin card, or NoGoldCard when JinCard is 0xff, together with the provide
		// card.
		if (Action[0] != 65535)
		{
			if (JinCard[0] == 0xff)
			{
				NoGoldCard.SetActive(true);
			}
			else
			{
				GameObject GameEndPanelJinCard = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
				GameEndPanelJinCard = NGUITools.AddChild(JinCardArea, GameEndPanelJinCard);
				GameEndPanelJinCard.GetComponent<Card>().Value = (byte)JinCard[0];
				GameEndPanelJinCard.transform.localPosition = new Vector3(0, -114, 0);
				NoGoldCard.SetActive(false);
			}
			GameObject GameEndPanelHuCard = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
			GameEndPanelHuCard = NGUITools.AddChild(HuCardArea, GameEndPanelHuCard);
			GameEndPanelHuCard.GetComponent<Card>().Value = (byte)ProvideCard[0];
			GameEndPanelHuCard.transform.localPosition = new Vector3(0, -114, 0);
			// The second figure is 0 for a hu count of 0, else 1 + (hu - 17) / 5 with integer
			// division: 17 gives 1, 22 gives 2, 26 gives 2 and 27 gives 3.
			GameEndTitle.GetComponent<UILabel>().text = "胡数: " + PoSocre[0] + " 坡数: " + (PoSocre[0] == 0 ? 0 : 1 + (PoSocre[0] - 17) / 5).ToString();
		}
		else
		{
			GameEndTitle.GetComponent<UILabel>().text = " 黄牌";
		}
		//不是最后一局：停在本局结算，由玩家选上一局、开始或下一局
		if (Cur_Round < PlayBackManager.Instance.HaveRealRound)
		{
			// Every stop in this class calls isStart(false, 1), and the button panel comes back
			// after 1.9 seconds. In the last round this branch is skipped; getTotleContent and
			// GetDisGame run the same stop steps and also reset the slider.
			PlayBackManager.Instance.isStart(false, 1);
			StartCoroutine(setOperatePanel());
			btnLeftRightPanel.SetActive(false);
			ProgressIndex = 0;
		}
	}
	IEnumerator setOperatePanel()
	{
		yield return new WaitForSeconds(1.9f);
		btn_OperatePanel.SetActive(true);
	}
	//总结算
	void getTotleContent(List<int[]> Content)
	{
		// Total row: three scores, sent in turn with the screen location of chair 0, 1 and 2 as
		// the User1, User2 and User3 score messages.
		int[] winScore = Content[0];
		int[] loseScore = Content[1];
		int[] zanScore = Content[2];
		int userLoc0 = GetPlayerNumber(0);
		int userLoc1 = GetPlayerNumber(1);
		int userLoc2 = GetPlayerNumber(2);
		ArrayList User0Content = new ArrayList();
		User0Content.Add(userLoc0);
		User0Content.Add(winScore[0]);
		ArrayList User1Content = new ArrayList();
		User1Content.Add(userLoc1);
		User1Content.Add(loseScore[0]);
		ArrayList User2Content = new ArrayList();
		User2Content.Add(userLoc2);
		User2Content.Add(zanScore[0]);
		MessageEvent.Instance.SendMessage(MSG.Play_Back_User1_Score, User0Content);
		MessageEvent.Instance.SendMessage(MSG.Play_Back_User2_Score, User1Content);
		MessageEvent.Instance.SendMessage(MSG.Play_Back_User3_Score, User2Content);
		PlayBackManager.Instance.isStart(false, 1);
		StartCoroutine(setOperatePanel());
		btnLeftRightPanel.SetActive(false);
		SliderProgressBar.SetActive(false);
		ProgressIndex = 0;
		SliderProgress.GetComponent<UISlider>().value = 0;
		SliderProgressBar.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
	}

	//显示解散房间的面板
	void GetDisGame(List<int[]> Content)
	{
		//打开面板
		DisGamePanel.SetActive(true);
		// Dissolve row: row 0 holds the requesting chair, which is converted to a location before
		// the name lookup. Playback then stops as at the totals.
		int[] DisChair = Content[0];
		int player = GetPlayerNumber(DisChair[0]);
		DisGamePanel.transform.FindChild("Label").GetComponent<UILabel>().text = "玩家[" + UserName[player] + "]申请解散了房间";
		PlayBackManager.Instance.isStart(false, 1);
		StartCoroutine(setOperatePanel());
		btnLeftRightPanel.SetActive(false);
		SliderProgressBar.SetActive(false);
		ProgressIndex = 0;
		SliderProgress.GetComponent<UISlider>().value = 0;
		SliderProgressBar.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
	}

	/// <summary>
	/// 获取到当前玩家A所在的椅子号
	/// </summary>
	/// <param name="ChairID"></param>
	/// <returns></returns>
	int GetPlayerNumber(int Chair)
	{
		// The row for m_meChairID maps a server chair to a screen location, and the logged-in
		// user's chair always maps to 0. With m_meChairID 1 the row is {1, 0, 2}, so chair 0 goes
		// to 1, chair 1 to 0 and chair 2 to 2. Chairs outside 0–2 throw IndexOutOfRangeException.
		return PlayerNumberMap[m_meChairID, Chair];
	}
	/// <summary>
	/// 玩家摆牌添加手牌
	/// </summary>
	/// <returns></returns>
	List<byte> AddaCardToHand(int playerLoc, byte CardData)
	{
		// Appends the card and returns the live stored list, not a copy; any location other than
		// 0–2 returns null.
		if (playerLoc == 0)
		{
			User0CardValue.Add(CardData);
			return User0CardValue;
		}
		else if (playerLoc == 1)
		{
			User1CardValue.Add(CardData);
			return User1CardValue;
		}
		else if (playerLoc == 2)
		{
			User2CardValue.Add(CardData);
			return User2CardValue;
		}
		return null;
	}

	/// <summary>
	/// 玩家删除手牌
	/// </summary>
	/// <param name="HandCard"></param>
	/// <param name="CardData"></param>
	/// <returns></returns>
	List<byte> RemoveCardFromHand(int player, byte CardData)
	{
		// Removes the first card equal to CardData and returns the live list. It returns null when
		// the location is out of range or the card is absent. Only location 1 logs its hand before
		// removal.
		Debug.LogWarning("要删除牌的玩家：" + player + "，牌值：" + CardData);
		if (player == 0)
		{
			for (int i = 0; i < User0CardValue.Count; i++)
			{
				if (CardData == User0CardValue[i])
				{
					if (User0CardValue.Contains(CardData))
					{
						User0CardValue.Remove(CardData);
						return User0CardValue;
					}
				}
			}
		}
		if (player == 1)
		{
			WriteLog("删除出牌前的牌值", 1, User1CardValue);
			for (int i = 0; i < User1CardValue.Count; i++)
			{
				if (CardData == User1CardValue[i])
				{
					if (User1CardValue.Contains(CardData))
					{
						User1CardValue.Remove(CardData);
						return User1CardValue;
					}
				}
			}
		}
		if (player == 2)
		{
			for (int i = 0; i < User2CardValue.Count; i++)
			{
				if (CardData == User2CardValue[i])
				{
					if (User2CardValue.Contains(CardData))
					{
						User2CardValue.Remove(CardData);
						return User2CardValue;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 记录手牌列表
	/// </summary>
	/// <param name="title"></param>
	/// <param name="Player"></param>
	/// <param name="CardData"></param>
	void WriteLog(string title, int Player, List<byte> CardData)
	{
		// Builds a comma-terminated value list; the values 3, 17 and 5 give "3,17,5," with count
		// 3.
		string data = string.Empty;
		for (int i = 0; i < CardData.Count; i++)
		{
			data += CardData[i] + ",";
		}
		Debug.LogWarning(title + "玩家：" + Player + ",牌值" + data + "数目：" + CardData.Count);
	}


	/// <summary>
	/// 清理手牌
	/// </summary>
	void ClearHandCard(int Player)
	{
		// Empties the hand grids only; the stored value list is untouched, so callers follow with
		// AddCards.
		if (Player == 0)
		{
			for (int i = 0; i < User0HandCards.Length; i++)
			{
				while (User0HandCards[i].transform.childCount != 0)
				{
					NGUITools.Destroy(User0HandCards[i].transform.GetChild(0));
				}
			}
		}
		else if (Player == 1)
		{
			for (int i = 0; i < User1HandCards.Length; i++)
			{
				while (User1HandCards[i].transform.childCount != 0)
				{
					NGUITools.Destroy(User1HandCards[i].transform.GetChild(0));
				}
			}
		}
		else if (Player == 2)
		{
			for (int i = 0; i < User2HandCards.Length; i++)
			{
				while (User2HandCards[i].transform.childCount != 0)
				{
					NGUITools.Destroy(User2HandCards[i].transform.GetChild(0));
				}
			}
		}
	}

	/// <summary>
	/// 是否是花牌
	/// </summary>
	/// <param name="HuaCard"></param>
	/// <returns></returns>
	bool IsHuaCard(byte HuaCard)
	{
		// Five fixed values count as hua cards. DeleteOperateCard uses this to decide whether a
		// card's partner value is 16 lower or 16 higher.
		if (HuaCard == 0x11 || HuaCard == 0x13 || HuaCard == 0x15 || HuaCard == 0x17 || HuaCard == 0x19)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 删除玩家的操作牌
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="PlayerLoc"></param>
	List<byte> DeleteOperateCard(byte CardData, int PlayerLoc)
	{
		// Removes one hand card matching CardData or its partner and returns the live list, or
		// null when nothing matches. For a hua card such as 0x13 the partner is 0x03; otherwise it
		// is CardData + 16, so 0x05 also matches 0x15. The first match in hand order is removed.
		Debug.LogWarning("删除操作牌：" + CardData + ",操作玩家位置：" + PlayerLoc);
		//删除数据的时候需要删除该牌值相加16后的牌值
		if (PlayerLoc == 0)
		{
			for (int i = 0; i < User0CardValue.Count; i++)
			{
				//假设操作牌为花牌，那么碰吃的牌的牌值是减16
				if (IsHuaCard(CardData))
				{
					if (CardData == User0CardValue[i] || User0CardValue[i] == (CardData - 16))
					{
						User0CardValue.Remove(User0CardValue[i]);
						return User0CardValue;
					}
				}
				else//假设操作牌为风牌，那么碰吃牌的值得牌值是加16
				{
					if (CardData == User0CardValue[i] || User0CardValue[i] == CardData + 16)
					{
						User0CardValue.Remove(User0CardValue[i]);
						return User0CardValue;
					}
				}

			}
		}
		else if (PlayerLoc == 1)
		{
			for (int i = 0; i < User1CardValue.Count; i++)
			{
				if (IsHuaCard(CardData))
				{
					if (CardData == User1CardValue[i] || User1CardValue[i] == (CardData - 16))
					{
						User1CardValue.Remove(User1CardValue[i]);
						return User1CardValue;
					}
				}
				else
				{
					if (CardData == User1CardValue[i] || User1CardValue[i] == CardData + 16)
					{
						User1CardValue.Remove(User1CardValue[i]);
						return User1CardValue;
					}
				}
			}
		}
		else if (PlayerLoc == 2)
		{
			for (int i = 0; i < User2CardValue.Count; i++)
			{
				if (IsHuaCard(CardData))
				{
					if (CardData == User2CardValue[i] || User2CardValue[i] == (CardData - 16))
					{
						User2CardValue.Remove(User2CardValue[i]);
						return User2CardValue;
					}
				}
				else
				{
					if (CardData == User2CardValue[i] || User2CardValue[i] == CardData + 16)
					{
						User2CardValue.Remove(User2CardValue[i]);
						return User2CardValue;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// 判斷当前操作牌是否是赶踏牌
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="PlayerLoc"></param>
	/// <returns></returns>
	bool IsGanTa(byte CardData, int PlayerLoc)
	{
		// Counts exact copies of CardData in the stored hand and returns true for 2 or fewer; a
		// hand with three copies returns false. An out-of-range location counts 0 and returns
		// true.
		int count = 0;
		if (PlayerLoc == 0)
		{
			for (int i = 0; i < User0CardValue.Count; i++)
			{
				if (CardData == User0CardValue[i])
				{
					count++;
				}
			}
		}
		else if (PlayerLoc == 1)
		{
			for (int i = 0; i < User1CardValue.Count; i++)
			{
				if (CardData == User1CardValue[i])
				{
					count++;
				}
			}
		}
		else if (PlayerLoc == 2)
		{
			for (int i = 0; i < User2CardValue.Count; i++)
			{
				if (CardData == User2CardValue[i])
				{
					count++;
				}
			}
		}
		if (count > 2)
		{
			return false;
		}
		return true;
	}



	/// <summary>
	/// 获得四藏的牌
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	List<byte> GetSiCangCard(int UserLoc)
	{
		// Returns values whose index appears 4 or more times in the hand and that are not yet in
		// SiCangData for this location. SwitchIndex2Value turns each index back into the value
		// that is compared and returned. An empty list means no notice.
		List<byte> HandList = new List<byte>();
		List<byte> IndexList = new List<byte>();
		Dictionary<byte, System.Collections.ArrayList> cardsByIndex = new Dictionary<byte, System.Collections.ArrayList>();
		List<byte> retList = new List<byte>();
		switch (UserLoc)
		{
			case 0:
				for (int i = 0; i < User0CardValue.Count; i++)
				{
					HandList.Add(User0CardValue[i]);
				}
				break;
			case 1:
				for (int i = 0; i < User1CardValue.Count; i++)
				{
					HandList.Add(User1CardValue[i]);
				}
				break;
			case 2:
				for (int i = 0; i < User2CardValue.Count; i++)
				{
					HandList.Add(User2CardValue[i]);
				}
				break;
			default:
				break;
		}
		//获得映射后的数据
		for (int i = 0; i < HandList.Count; i++)
		{
			IndexList.Add(Global.CurrGameLogic.SwitchValue2Index(HandList[i]));
		}
		//映射算法，将同样的数据放在集合中
		for (int i = 0; i < IndexList.Count; i++)
		{
			if (cardsByIndex.ContainsKey(IndexList[i]))
			{
				cardsByIndex[IndexList[i]].Add(IndexList[i]);
			}
			else
			{
				cardsByIndex.Add(IndexList[i], new System.Collections.ArrayList { IndexList[i] });
			}
		}
		//遍历Dic集合，得到大于四张牌的集合存入List中
		List<byte> keys = new List<byte>(cardsByIndex.Keys);
		foreach (byte key in keys)
		{
			if (cardsByIndex[key].Count >= 4)
			{
				List<byte> CangCard = new List<byte>();
				if (SiCangData.ContainsKey(UserLoc))
				{
					CangCard = SiCangData[UserLoc];
				}
				bool isExistence = false;
				for (int i = 0; i < CangCard.Count; i++)
				{
					if (Global.CurrGameLogic.SwitchIndex2Value(key) == CangCard[i])
					{
						isExistence = true;
					}

				}
				if (!isExistence)
				{
					retList.Add(Global.CurrGameLogic.SwitchIndex2Value(key));
				}
			}
		}
		return retList;
	}

	/// <summary>
	/// 获得五藏的牌
	/// 获得找闲的牌
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	List<int> GetWuCangCard(int UserLoc)
	{
		//是否处于找闲状态
		bool isExistence = false;
		//存放五藏和找闲的容器
		List<int> result = new List<int>();
		// Result layout: values with exactly 5 copies not yet in WuCangData, then single-copy
		// values found in the location's Zhao list, then a final flag that is 1 if any Zhao match
		// was added and 0 otherwise. One fresh five-copy card and no Zhao match gives [value, 0].
		List<byte> HandList = new List<byte>();
		List<byte> IndexList = new List<byte>();
		Dictionary<byte, System.Collections.ArrayList> cardsByIndex = new Dictionary<byte, System.Collections.ArrayList>();
		switch (UserLoc)
		{
			case 0:
				for (int i = 0; i < User0CardValue.Count; i++)
				{
					HandList.Add(User0CardValue[i]);
				}
				break;
			case 1:
				for (int i = 0; i < User1CardValue.Count; i++)
				{
					HandList.Add(User1CardValue[i]);
				}
				break;
			case 2:
				for (int i = 0; i < User2CardValue.Count; i++)
				{
					HandList.Add(User2CardValue[i]);
				}
				break;
			default:
				break;
		}
		//获得映射后的数据
		for (int i = 0; i < HandList.Count; i++)
		{
			IndexList.Add(Global.CurrGameLogic.SwitchValue2Index(HandList[i]));
		}
		//映射算法，将同样的数据放在集合中
		for (int i = 0; i < IndexList.Count; i++)
		{
			if (cardsByIndex.ContainsKey(IndexList[i]))
			{
				cardsByIndex[IndexList[i]].Add(IndexList[i]);
			}
			else
			{
				cardsByIndex.Add(IndexList[i], new System.Collections.ArrayList { IndexList[i] });
			}
		}
		//遍历Dic集合，得到五张牌的集合存入List中
		List<byte> keys = new List<byte>(cardsByIndex.Keys);
		foreach (byte key in keys)
		{
			List<byte> cangCards = new List<byte>();
			if (WuCangData.ContainsKey(UserLoc))
			{
				cangCards = WuCangData[UserLoc];
			}

			if (cardsByIndex[key].Count == 5)
			{
				//存储是否是藏起的暗藏牌
				bool isCang = false;
				isExistence = false;
				for (int i = 0; i < cangCards.Count; i++)
				{
					if (Global.CurrGameLogic.SwitchIndex2Value(key) == cangCards[i])
					{
						isCang = true;
					}
				}
				if (!isCang)
				{
					result.Add(Global.CurrGameLogic.SwitchIndex2Value(key));
				}
			}
		}
		//找闲的判断
		foreach (byte key in keys)
		{
			if (cardsByIndex[key].Count == 1)
			{
				List<byte> ZhaoCard = new List<byte>();
				switch (UserLoc)
				{
					case 0:
						ZhaoCard = User0ZhaoList;
						break;
					case 1:
						ZhaoCard = User1ZhaoList;
						break;
					case 2:
						ZhaoCard = User2ZhaoList;
						break;
				}

				for (int i = 0; i < ZhaoCard.Count; i++)
				{
					if (ZhaoCard[i] == Global.CurrGameLogic.SwitchIndex2Value(key))
					{
						isExistence = true;
						result.Add(Global.CurrGameLogic.SwitchIndex2Value(key));
					}
				}
			}
		}
		//将是否是找闲状态添加到数据的尾巴上
		result.Add(isExistence ? 1 : 0);
		return result;
	}

	//自动检测是否可以进行藏起牌的操作
	void ZhuDongOperateNotify(int OperateUser, int OperateCode)
	{
		//存储四藏牌的列表
		List<byte> SiCangList = new List<byte>();
		List<int> WuCangList = new List<int>();
		// OperateUser is a chair and is converted here. For code 16, each value from GetSiCangCard
		// gets its own notice. For code 32 the last element is the flag: when it is 1, only
		// element 0 is shown, marked gan-ta; otherwise every element before the flag is shown. Any
		// other code shows nothing.
		int Player = GetPlayerNumber(OperateUser);
		switch (OperateCode)
		{
			case 16://解决手动点击摆牌
				SiCangList = GetSiCangCard(Player);
				if (SiCangList.Count > 0)
				{
					for (int i = 0; i < SiCangList.Count; i++)
					{
						byte SiCangCard = SiCangList[i];
						int SiHuaCardCount = DataManager.Instance.GameData.GetHuaCardCount(SiCangCard);
						AddOperateNotify(OperateNotifyAnimLoc[Player], OperateCode, SiCangCard, SiHuaCardCount);
					}
				}
				break;
			case 32:
				WuCangList = GetWuCangCard(Player);
				// GetWuCangCard always appends the flag, so WuCangList has at least one element
				// here.
				int LastData = WuCangList[WuCangList.Count - 1];
				if (LastData == 1)
				{
					int WuHuaCardCount = DataManager.Instance.GameData.GetHuaCardCount((byte)WuCangList[0]);
					AddOperateNotify(OperateNotifyAnimLoc[Player], OperateCode, (byte)WuCangList[0], WuHuaCardCount, 0, 0, true);

				}
				else
				{
					for (int i = 0; i < WuCangList.Count - 1; i++)
					{
						int WuHuaCardCount = DataManager.Instance.GameData.GetHuaCardCount((byte)WuCangList[i]);
						AddOperateNotify(OperateNotifyAnimLoc[Player], OperateCode, (byte)WuCangList[i], WuHuaCardCount);
					}

				}
				break;
			default:
				break;
		}
	}

	//获取有可进行操作玩家的数据
	void GetOperateNotifyContent(List<int[]> Content)
	{
		// Code 13 row: chair, provider, action mask, action card, hu data, and optional hand hua
		// counts in row 11.
		int[] chairID = Content[0];
		int[] cbProvideUser = Content[1];
		int[] cbActionMask = Content[2];
		int[] cbActionCard = Content[3];
		int[] cardHuaCount = Content[4];
		int[] LaiZiCount = Content[5];
		int[] LZRepalce = Content[6];
		int[] YaKouItem = Content[7];
		int[] WeaveKind = Content[8];
		int[] CenterCard = Content[9];
		int[] HuaCardCount = Content[10];
		int[] HandHuaCount = Content.Count > 11 ? Content[11] : new int[5];
		int player = GetPlayerNumber(chairID[0]);
		//让玩家可以进行操作
		if ((cbActionMask[0] & 128) != 0)
		{
			// With bit 128 set, only the hu panel is shown. Otherwise a notice appears at the
			// location with the full mask and the card's hua count from GameData.
			GetHuCardContent(chairID[0], HandHuaCount, cardHuaCount[0], LaiZiCount[0], LZRepalce[0], YaKouItem, WeaveKind, CenterCard, HuaCardCount, false);
		}
		else
		{
			GameObject parentObj = null;
			//获得显示的区域
			parentObj = OperateNotifyAnimLoc[player];
			//计算CardData的花数
			int ghuacount = DataManager.Instance.GameData.GetHuaCardCount((byte)cbActionCard[0]);

			AddOperateNotify(parentObj, cbActionMask[0], (byte)cbActionCard[0], ghuacount);
		}
	}

	/// <summary>
	/// 创建操作面板
	/// </summary>
	/// <param name="cbActionMask"></param>
	/// <param name="cbActionCard"></param>
	/// <param name="cardHuaCount"></param>
	/// <param name="LaiZiCount"></param>
	/// <param name="LZReplace"></param>
	void AddOperateNotify(GameObject Parent, int cbActionMask, byte cbActionCard, int cardHuaCount, byte LaiZiCount = 0, byte LZReplace = 0, bool isGanTa = false)
	{
		// A null parent shows nothing. The panel is a display copy: its close button is hidden,
		// its collider is off and it is removed one second later.
		if (Parent == null)
		{
			return;
		}
		//显示操作的面板
		GameObject operatePanel = Resources.Load<GameObject>("Prefabs/UI/Game/OperatePanel");
		operatePanel = NGUITools.AddChild(Parent, operatePanel);
		Parent.GetComponent<UIGrid>().Reposition();
		Parent.GetComponent<UIGrid>().repositionNow = true;
		Transform warpBg = operatePanel.transform.FindChild("Warp");
		warpBg.transform.localPosition = new Vector3(0, 0, 0);
		warpBg.FindChild("Grid").FindChild("BtnClose").gameObject.SetActive(false);
		operatePanel.GetComponent<BoxCollider>().enabled = false;
		//设置底下四组操作牌
		operatePanel.GetComponent<OperatePanelView>().SetOperateCardGroup(cbActionMask, cbActionCard, cardHuaCount, LaiZiCount, LZReplace, isGanTa);
		//删除操作面板
		StartCoroutine(DeleteOperateNotifyPanel(Parent));
	}


	IEnumerator DeleteOperateNotifyPanel(GameObject Parent)
	{
		// Clears every child of Parent, so a notice added less than a second before this runs is
		// removed as well.
		yield return new WaitForSeconds(1);
		while (Parent.transform.childCount > 0)
		{
			NGUITools.Destroy(Parent.transform.GetChild(0));
		}
	}

	//胡牌操作
	void GetHuCardContent(int Winner, int[] HandHuaCount, int HuPoint, int HuScore, int GoldCard, int[] YaKou, int[] WeaveKind, int[] CenterCard, int[] HuaCardCount, bool isSendCard = false)
	{
		// Copies the int arrays into a CMD_HuCardItem, narrowing each value to byte. The
		// parameters named HuPoint, HuScore and GoldCard receive the callers' hua count, LaiZi
		// count and LZ replace values. The panel gets 255 and null for two arguments and is
		// removed after 2 seconds.
		CmdHuapai.CMD_HuCardItem huCardItem = new CmdHuapai.CMD_HuCardItem();
		huCardItem.cbYaKou = new byte[YaKou.Length];
		huCardItem.cbWeaveKind = new byte[WeaveKind.Length];
		huCardItem.cbCenterCard = new byte[CenterCard.Length];
		huCardItem.cbHuaCardCount = new byte[HuaCardCount.Length];
		for (int i = 0; i < YaKou.Length; i++)
		{
			huCardItem.cbYaKou[i] = (byte)YaKou[i];
		}
		for (int i = 0; i < WeaveKind.Length; i++)
		{
			huCardItem.cbWeaveKind[i] = (byte)WeaveKind[i];
		}
		for (int i = 0; i < CenterCard.Length; i++)
		{
			huCardItem.cbCenterCard[i] = (byte)CenterCard[i];
		}
		for (int i = 0; i < HuaCardCount.Length; i++)
		{
			huCardItem.cbHuaCardCount[i] = (byte)HuaCardCount[i];
		}
		huCardItem.cbHuPoint = (byte)HuPoint;
		huCardItem.cbHuScore = (byte)HuScore;
		huCardItem.cbGoldCard = (byte)GoldCard;
		GameObject huCardPrefab = ShowHuOperatePanel();
		huCardPrefab.GetComponent<HuOperatePanelView>().BackGameSet(Winner, HandHuaCount, 255, huCardItem, null, isSendCard);
		StartCoroutine(DeleteHuCardPanel());
	}
	//显示胡牌操作的面板
	GameObject ShowHuOperatePanel()
	{
		//显示操作的面板
		GameObject huCarddPrefab = Resources.Load<GameObject>("Prefabs/UI/Game/HuOperatePanel");
		// The panel is parented to the object named UI Root, and its close button's collider is
		// disabled.
		huCarddPrefab = NGUITools.AddChild(GameObject.Find("UI Root"), huCarddPrefab);
		huCarddPrefab.transform.FindChild("BtnClose").gameObject.GetComponent<BoxCollider>().enabled = false;
		return huCarddPrefab;
	}

	IEnumerator DeleteHuCardPanel()
	{
		yield return new WaitForSeconds(2);
		// The panel is found by Unity's clone name, HuOperatePanel(Clone), so each call removes at
		// most one such panel.
		if (GameObject.Find("HuOperatePanel(Clone)") != null)
		{
			NGUITools.Destroy(GameObject.Find("HuOperatePanel(Clone)"));
		}
	}

	//得到通的次数
	void GetTongCardCount(List<int[]> Content)
	{
		// Tong row: chair in row 0, count in row 1; the message carries the screen location and
		// the count.
		int[] proChair = Content[0];
		int[] TongCount = Content[1];
		ArrayList list = new ArrayList();
		int Player = GetPlayerNumber(proChair[0]);
		list.Add(Player);
		list.Add(TongCount[0]);
		MessageEvent.Instance.SendMessage(MSG.Play_Back_User_Tong_Count, list);
	}
	/// <summary>
	/// 删除庄家打出的牌
	/// </summary>
	/// <param name="ProviderUser"></param>
	IEnumerator DeleteOperateCard(int ProviderUser)
	{
		// After 1.5 seconds this removes whatever is then the newest child of the provider's
		// out-card slot; an empty slot is left alone.
		yield return new WaitForSeconds(1.5f);
		int CardCount = OutCardLoc[ProviderUser].transform.childCount;
		if (CardCount > 0)
		{
			NGUITools.Destroy(OutCardLoc[ProviderUser].transform.GetChild(CardCount - 1));
		}
	}
	/// <summary>
	/// 播放操作动画
	/// </summary>
	/// <param name="chair"></param>
	void PlayOperatedAnim(int chair, int opCode, bool isGanTa = false)
	{
		// The sprite name is set on the loaded CommonSprite prefab before it is copied, so a code
		// outside the switch keeps whatever name the prefab last held. The copy grows to scale 4
		// over 1 second, and then iTween calls HideAnim on this object by name.
		if (opCode == 0)
		{
			return;
		}
		GameObject animLoc = UserAnimLoc[chair];
		GameObject sprite = Resources.Load<GameObject>("Prefabs/UI/Common/CommonSprite");
		UIAtlas atlas = Resources.Load<UIAtlas>("Prefabs/Atlas/SDR");
		UISprite spr = sprite.GetComponent<UISprite>();
		spr.atlas = atlas;
		if (isGanTa)
		{
			spr.spriteName = "op_icon_ganta";
		}
		else
		{
			switch (opCode)
			{
				case 1:
					spr.spriteName = "op_icon_dui";
					break;
				case 2:
					spr.spriteName = "op_icon_zhao";
					break;
				case 4:
					spr.spriteName = "op_icon_kaifang";
					break;
				case 16:
					spr.spriteName = "op_icon_sicang";
					break;
				case 32:
					spr.spriteName = "op_icon_wucang";
					break;
				default:
					break;
			}
		}
		sprite = NGUITools.AddChild(animLoc, sprite);
		Hashtable ht = iTween.Hash("scale", new Vector3(4, 4, 4), "islocal", true, "time", 1f, "oncomplete", "HideAnim", "oncompletetarget", gameObject, "oncompleteparams", sprite);
		iTween.ScaleTo(sprite, ht);

	}

	/// <summary>
	/// iTween calls this through the string "HideAnim", so renaming it stops the icon from being
	/// removed.
	/// </summary>
	public void HideAnim(GameObject go)
	{
		NGUITools.Destroy(go);
	}


	/// <summary>
	/// 卡牌移动动画
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="PlayerLoc"></param>
	void PlayOutCardAnim(byte CardData, int PlayerLoc)
	{
		// Flies a Card copy from the location's UserOutCardAnim object to the local position of
		// its target over 2 seconds. AnimCallBack receives the copy, the location as an int and
		// the value as a byte.
		Vector3 targetPos;
		targetPos = new Vector3();
		GameObject AnimLoc = UserOutCardAnim[PlayerLoc];

		if (PlayerLoc == 0)
		{
			targetPos = UserOutCardAnimTargetLoc[0].transform.localPosition;
		}
		else if (PlayerLoc == 1)
		{
			targetPos = UserOutCardAnimTargetLoc[1].transform.localPosition;
		}
		else if (PlayerLoc == 2)
		{
			targetPos = UserOutCardAnimTargetLoc[2].transform.localPosition;
		}
		GameObject Card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
		Card = NGUITools.AddChild(AnimLoc, Card);
		Card.GetComponent<global::Card>().Value = CardData;

		ArrayList list = new ArrayList();
		list.Add(Card);
		list.Add(PlayerLoc);
		list.Add(CardData);
		Hashtable ht = iTween.Hash();
		ht.Add("position", targetPos);
		ht.Add("islocal", true);
		ht.Add("time", 2f);
		ht.Add("oncomplete", "AnimCallBack");
		ht.Add("oncompletetarget", gameObject);
		ht.Add("oncompleteparams", list);
		iTween.MoveTo(Card, ht);
	}


	/// <summary>
	/// Invoked by name from iTween, so the unboxing casts must match the types added in
	/// PlayOutCardAnim: int location and byte value. After removing the flying copy, it adds the
	/// real card to OutCardLoc 0.1 seconds later.
	/// </summary>
	void AnimCallBack(ArrayList list)
	{
		NGUITools.Destroy((GameObject)list[0]);
		StartCoroutine(AddOutCardPrefabs(OutCardLoc[(int)list[1]], (byte)list[2]));
	}
	/// <summary>
	/// 发牌动画
	/// </summary>
	/// <param name="CardData"></param>
	/// <param name="Playerloc"></param>
	void SendCardAnim(byte CardData, int Playerloc)
	{
		// A Card copy at the location's SendCardAnimLoc grows to scale 2 over 1 second and is then
		// destroyed by SendCardAnimCallBack, which uses only element 2 of the list.
		GameObject AnimLoc = SendCardAnimLoc[Playerloc];
		GameObject Card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
		Card = NGUITools.AddChild(AnimLoc, Card);
		Card.GetComponent<global::Card>().Value = CardData;
		ArrayList passValue = new ArrayList();
		passValue.Add(CardData);
		passValue.Add(Playerloc);
		passValue.Add(Card);
		Hashtable ht = iTween.Hash("scale", new Vector3(2, 2, 2), "islocal", true, "time", 1f, "oncomplete", "SendCardAnimCallBack", "oncompletetarget", gameObject, "oncompleteparams", passValue);
		iTween.ScaleTo(Card, ht);
	}

	//发牌动画结束时的回调函数
	void SendCardAnimCallBack(ArrayList list)
	{
		NGUITools.Destroy((GameObject)list[2]);
	}


	/// <summary>
	/// 播放出牌音效
	/// </summary>
	/// <param name="index"></param>
	void PlayCardSound(byte index)
	{
		// Sound paths are Card/Girl/ plus the decimal index, so index 5 gives Card/Girl/5.
		string soundPath = "Card/";

		soundPath += "Girl/";
		soundPath += index.ToString();

		SoundManager.Instance.PlaySound(soundPath);
	}



	/// <summary>
	/// 播放操作音频文件
	/// </summary>
	/// <param name="op"></param>
	void PlayOperateSound(int op, bool isGanTa)
	{
		// Paths are Table/Girl/ plus a name. Codes 16 and 32 share one sound, the gan-ta flag
		// overrides the code, and an unlisted code plays the bare Table/Girl/ path.
		string soundPath = "Table/";

		soundPath += "Girl/";
		if (isGanTa)
		{
			soundPath += "ganta";
		}
		else
		{
			switch (op)
			{
				case 1:
					soundPath += "dui";
					break;
				case 2:
					soundPath += "zhao";
					break;
				case 4:
					soundPath += "kaifan";
					break;
				case 16:
				case 32:
					soundPath += "tong";
					break;
				default:
					break;
			}
		}
		SoundManager.Instance.PlaySound(soundPath);
	}
	/// <summary>
	/// 清除上一局数据
	/// </summary>
	void ClearData()
	{
		// Resets per-round state before a replay: out-card slots, cang and Zhao records, stored
		// hands and operate lists, hand grids, operate areas and the dissolve panel. m_meChairID,
		// UserName and the round labels are kept.
		for (int i = 0; i < OutCardLoc.Length; i++)
		{
			while (OutCardLoc[i].transform.childCount != 0)
			{
				NGUITools.Destroy(OutCardLoc[i].transform.GetChild(0));
			}
		}
		SiCangData.Clear();
		WuCangData.Clear();
		User0ZhaoList.Clear();
		User1ZhaoList.Clear();
		User2ZhaoList.Clear();
		User0CardValue.Clear();
		User1CardValue.Clear();
		User2CardValue.Clear();
		User0OperateCard.Clear();
		User1OperateCard.Clear();
		User2OperateCard.Clear();
		DisGamePanel.SetActive(false);
		for (int i = 0; i < User0HandCards.Length; i++)
		{
			while (User0HandCards[i].transform.childCount != 0)
			{
				NGUITools.Destroy(User0HandCards[i].transform.GetChild(0));
			}
		}
		for (int i = 0; i < User1HandCards.Length; i++)
		{
			while (User1HandCards[i].transform.childCount != 0)
			{
				NGUITools.Destroy(User1HandCards[i].transform.GetChild(0));
			}
		}
		for (int i = 0; i < User2HandCards.Length; i++)
		{
			while (User2HandCards[i].transform.childCount != 0)
			{
				NGUITools.Destroy(User2HandCards[i].transform.GetChild(0));
			}
		}
		while (User1OPerateArea.transform.childCount != 0)
		{
			NGUITools.Destroy(User1OPerateArea.transform.GetChild(0));
		}
		while (User2OperateArea.transform.childCount != 0)
		{
			NGUITools.Destroy(User2OperateArea.transform.GetChild(0));
		}
		while (User0OperateArea.transform.childCount != 0)
		{
			NGUITools.Destroy(User0OperateArea.transform.GetChild(0));
		}
	}

	//根据点击按钮获取局数的回放数据
	void GetCurrentRoundData(int CurRound)
	{
		// Copies one round's lines from m_AllLines into NormalRoundData. RoundInfo[CurRound] is
		// its first line and RoundInfo[CurRound + 1] the line after its last, except for the final
		// round, which runs to the end. RoundInfo values 30 and 55 give 25 lines, 30 to 54.
		int StartLine = PlayBackManager.Instance.RoundInfo[CurRound];//开始位置
		int EndLine = 0;
		if (CurRound == PlayBackManager.Instance.HaveRealRound)
		{
			int rowCount = PlayBackManager.Instance.m_AllLines.Length - StartLine;//结束位置
			NormalRoundData = new string[rowCount];
			for (int i = 0; i < rowCount; i++)
			{
				NormalRoundData[i] = PlayBackManager.Instance.m_AllLines[i + StartLine];
			}
		}
		else
		{
			EndLine = PlayBackManager.Instance.RoundInfo[CurRound + 1];//结束位置
			int rowCount = EndLine - StartLine;
			NormalRoundData = new string[rowCount];
			Debug.LogWarning("开始行数：" + StartLine + "结束行数：" + EndLine + ",总共行数：" + rowCount);
			Debug.LogWarning("数组Length：" + NormalRoundData.Length + "11:" + PlayBackManager.Instance.m_AllLines.Length);
			//通过计算得到要播放行的数据
			for (int i = 0; i < rowCount; i++)//rowCount 如果等于 播放的行数
			{
				NormalRoundData[i] = PlayBackManager.Instance.m_AllLines[i + StartLine];//获取数据到回放数组
			}
		}
	}

	void OnSliderValueChange()
	{
		Transform TargetSliderBg = UIProgressBar.current.transform;
		float value = 0;
		if (TargetSliderBg.name.Equals("BgGround"))
		{
			value = TargetSliderBg.GetComponent<UISlider>().value;
			Debug.Log("拖动大小:" + TargetSliderBg.GetComponent<UISlider>().value);
			CurrentIndex = Convert.ToInt32(NormalRoundData.Length * value);
		}
	}

	//得到本机所在的椅子号，用在结算界面的显示
	public int getUserChair(int chair)
	{
		// Public access to GetPlayerNumber; the result depends on the m_meChairID set by the
		// header row.
		return GetPlayerNumber(chair);
	}
	#endregion




}
