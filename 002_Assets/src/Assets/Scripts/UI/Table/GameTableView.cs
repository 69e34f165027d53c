/*
 * Drives the card-table screen of a flower-card game. It subscribes to the names in m_Messages,
 * and Execute routes each incoming server or UI message to a handler that redraws hand cards,
 * discard areas, weave (operate) areas, prompts, sounds and pop-up panels. Two rule variants are
 * handled side by side: when Global.isSBG is set, the CmdHuapaiSBG structs are read and their hu
 * data is copied into the shared CmdHuapai.CMD_HuCardItem before the common code runs. Table state
 * is shared through DataManager's GameData, which holds chair ids, status, the pending action mask
 * and card, and per-player weave records. A server chair is turned into a view slot with
 * GetPlayerChair before any per-seat view array is indexed, and OnGameScene rebuilds the whole
 * table from a status snapshot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using static CmdBaofang;
using System.Linq;
using LitJson;
using UnityEngine.SceneManagement;
using static CmdHuapai;
using static CmdHuapaiSBG;
using Regedit;
/// <summary>
/// Registered with MessageEvent as an ICommand, so Execute is its single entry point for table
/// events. The static Instance gives other classes access to the view that last ran Awake.
/// </summary>
public class GameTableView : MonoBehaviour, ICommand
{
    [SerializeField]
    GameObject m_BtnMenu;
    [SerializeField]
    GameObject m_MenuPanel;
    [SerializeField]
    GameObject m_BtnMenuExit;

    /// <summary>
    /// The local player's hand columns. Handlers that remove a card by value or index scan these in
    /// array order and take the first match.
    /// </summary>
    [SerializeField]
    GameObject[] m_CardGroups;

    [SerializeField]
    GameObject m_BtnReady;

    [SerializeField]
    GameObject m_BtnShare;
    [SerializeField]
    GameObject m_BtnDismiss;
    [SerializeField]
    GameObject m_SetDismiss;

    [SerializeField]
    GameObject m_TableBtnGroup;

    [SerializeField]
    GameObject btn_CommonCard;
    [SerializeField]
    GameObject btn_LiaoYeCard;

    /// <summary>
    /// m_OutCardAreas, m_OutCardLocations, m_OperateCardAreas and m_OperateAnimLocation are indexed
    /// by view slot, which is the result of GetPlayerChair, and not by server chair.
    /// </summary>
    [SerializeField]
    GameObject[] m_OutCardAreas;
    [SerializeField]
    GameObject[] m_OutCardLocations;
    [SerializeField]
    UIGrid[] m_OperateCardAreas;
    [SerializeField]
    Transform[] m_OutCardOrigin;

    [SerializeField]
    Transform[] m_OperateAnimLocation;

    [SerializeField]
    UISprite ui_TableLogo;

    [SerializeField]
    UILabel ui_Tooltip;

    [SerializeField]
    GameObject ui_OperateTip;

    [SerializeField]
    UILabel ui_OperateTipLabel;

    /// <summary>
    /// Both references are taken from DataManager in Awake, before InitWareaCards writes
    /// PlayerWareaItem through m_GameData.
    /// </summary>
    private GameData m_GameData;
    private UserData m_UserData;

    /// <summary>
    /// Setting a value first stops any running pulse and restores scale 1, so a new prompt never
    /// inherits a half-finished tween. Only the three prompts compared below pulse up to three
    /// times their size over two seconds, after which iTween calls InitTooltip by name to shrink
    /// the label back.
    /// </summary>
    public string Tooltip
    {
        get
        {
            return ui_Tooltip.text;
        }
        set
        {
            iTween.Stop(ui_Tooltip.gameObject);
            ui_Tooltip.transform.localScale = Vector3.one;
            ui_Tooltip.text = value;
            if (value.Equals("请操作") || value.Equals("请藏牌") || value.Equals("请出牌"))
            {
                iTween.ScaleTo(ui_Tooltip.gameObject, iTween.Hash("islocal", true,
                    "scale", new Vector3(3, 3, 3),
                    "time", 2f,
                    "oncomplete", "InitTooltip",
                    "oncompletetarget", this.gameObject));
            }
        }
    }

    /// <summary>
    /// 弹框提示复原
    /// </summary>
    void InitTooltip()
    {
        // Reached only through the tween's oncomplete string, so renaming the method needs the
        // same change in the Tooltip setter.
        ui_Tooltip.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Unlike Tooltip, every assignment shows the banner and pulses it. The tween's oncomplete
    /// names HideOperateTip, which deactivates the banner after two seconds, so each value is a
    /// short-lived notice.
    /// </summary>
    public string OperateTipLabel
    {
        get
        {
            return ui_OperateTipLabel.text;
        }
        set
        {
            ui_OperateTip.SetActive(true);
            iTween.Stop(ui_OperateTip.gameObject);
            ui_OperateTip.transform.localScale = Vector3.one;
            ui_OperateTipLabel.text = value;
            iTween.ScaleTo(ui_OperateTip.gameObject, iTween.Hash("islocal", true,
                "scale", new Vector3(3, 3, 3),
                "time", 2f,
                "oncomplete", "HideOperateTip",
                "oncompletetarget", this.gameObject));
        }
    }
    void HideOperateTip()
    {
        ui_OperateTip.SetActive(false);
    }

    /// <summary>
    /// Registered in Awake and removed in OnDestroy using this same array. A name handled in
    /// Execute must also appear here to be delivered, and a name listed here without a matching
    /// case falls to default and is ignored.
    /// </summary>
    string[] m_Messages = {
		                      "Game_User_Status",
		                      "Game_Event_Game_Status",
		                      "Game_Event_Game_Scene",
		                      "Game_Event_Game_Start_Play",
		                      "Game_Event_Game_Start_Cang",
		                      "Game_Event_Game_Out_Card",
                              "Game_Event_CardGroup_Remove_Card",
							  "Game_Event_Game_Send_Card",
                              "Game_Event_Game_Operate_Notify",
                              "Game_Event_Game_Operate_Cang",
							  "Game_Event_Game_Operate_Result",
		                      "Game_Event_Game_User_Card",
		                      "Game_Event_Game_Cang_Result",
		                      "Game_Event_Game_Ready",
                              "Game_Event_Game_End",
                              "Game_Event_OnClick_Dissmision",
                              "Game_Event_Tips",
                              "MDM_GF_GAME_SUB_S_GAME_STARTCANG",
                              "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID",
                              "Game_Event_Game_Card_Decr",
                              "MDM_GF_GAME_SUB_S_ALL_GAME_ROUNDS_END",
	                      };
    /// <summary>
    /// Holds three items in this order: the round-end command, the chair index with the highest
    /// dwZiMOCount, and the chair index with the highest dwFangPaoCount. Array.IndexOf returns the
    /// first index on a tie, so counts {2,5,5} give 1.
    /// </summary>
    ArrayList m_AllRoundsEnd;   // 总成绩：等本局结算面板打开后发 "All_Rounds_Panel"

    /// <summary>
    /// Assigned at the end of Awake, after the subscriptions and the weave reset.
    /// </summary>
    private static GameTableView _instance;
    public static GameTableView Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Subscribing in Awake rather than Start means messages can arrive before Start has bound the
    /// buttons or built GameInfoPanel. InitWareaCards runs here so that PlayerWareaItem already has
    /// one empty dictionary per player before any weave handler indexes it.
    /// </summary>
    void Awake()
    {
        m_GameData = DataManager.Instance.GameData;
        m_UserData = DataManager.Instance.UserData;
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);

        InitWareaCards();
        _instance = this;
    }

    /// <summary>
    /// Builds the info panel and wires the buttons. The share button is hidden only when ChannelID
    /// is 1 and ServerContral is below ClientContral.
    /// </summary>
    void Start()
    {
        UIInit();
        BindEvent();
        if (Global.ChannelID == 1 && Global.ServerContral < Global.ClientContral) //IOS
        {
            m_BtnShare.SetActive(false);
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // Unregisters the same names that Awake registered, and zeroes BaoFangManager.m_RoomID,
        // which BtnShareClick treats as having no room to share.
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
        BaoFangManager.m_RoomID = 0;
    }

    #region SocketMessageEvent
    /// <summary>
    /// Dispatches on message.Name and casts Body to the type each sender attaches; a Body of any
    /// other type throws at the cast. Several cases must check Global.isSBG first, because the same
    /// message name carries either a CmdHuapai or a CmdHuapaiSBG struct depending on the variant.
    /// </summary>
    public void Execute(Message message)
    {
        switch (message.Name)
        {
            case "Game_User_Status":
                OnUserStatus((CMD_GR_UserStatus)message.Body);
                break;
            case "Game_Event_Game_Scene":
                OnGameScene(message.Body);
                break;
            case "Game_Event_Game_Start_Play":
                // The card-choice buttons are hidden as soon as a hand starts, in both the play
                // opening and the cang opening.
                SetChooseLiaoYeZi(false);
                OnGameStartPlay((CmdHuapai.CMD_S_GameStartPlay)message.Body);
                break;
            case "Game_Event_Game_Start_Cang":
                SetChooseLiaoYeZi(false);
                if (Global.isSBG)
                {
                    // The SBG struct is flattened into the shared CMD_HuCardItem by copying its
                    // seven common fields. Its cbLZReplace is passed on as a separate argument
                    // instead.
                    CmdHuapaiSBG.CMD_S_GameStartCang cmd = (CmdHuapaiSBG.CMD_S_GameStartCang)message.Body;
                    CmdHuapai.CMD_HuCardItem huCardItem = new CmdHuapai.CMD_HuCardItem()
                    {
                        cbCenterCard = cmd.HuCardItem.cbCenterCard,
                        cbGoldCard = cmd.HuCardItem.cbGoldCard,
                        cbHuaCardCount = cmd.HuCardItem.cbHuaCardCount,
                        cbHuPoint = cmd.HuCardItem.cbHuPoint,
                        cbHuScore = cmd.HuCardItem.cbHuScore,
                        cbWeaveKind = cmd.HuCardItem.cbWeaveKind,
                        cbYaKou = cmd.HuCardItem.cbYaKou,
                    };

                    OnGameStartCang(cmd.cbCardData, cmd.cbFirstCurrentAction, cmd.wFirstCurrentUser, huCardItem, cmd.HuCardItem.cbLZReplace);
                }
                else
                {
                    CmdHuapai.CMD_S_GameStartCang cmd = (CmdHuapai.CMD_S_GameStartCang)message.Body;
                    OnGameStartCang(cmd.cbCardData, cmd.cbFirstCurrentAction, cmd.wFirstCurrentUser, cmd.HuCardItem);
                }
                break;
            case "Game_Event_Game_End":
                // The flag is raised before the coroutine starts, because the end panel only
                // appears 1.3 seconds later.
                DataManager.Instance.GameData.m_isHaveGameEndView = true;
                StartCoroutine(OnGameEnd((ArrayList)message.Body));
                break;
            case "Game_Event_Game_Ready":
                OnGameReady();
                break;
            case "Game_Event_Game_Out_Card":
                OnGameOutCard((CmdHuapai.CMD_S_OutCard)message.Body);
                break;
            case "Game_Event_Game_Send_Card":      //发牌
                OnGameSendCard(message.Body);       
                break;
            case "Game_Event_Game_Cang_Result":    //藏牌结果
                OnGameCangResult(message.Body);
                break;
            case "Game_Event_Game_Operate_Notify":      //操作通知
                OnGameOperateNotify(message.Body);
                break;
            case "Game_Event_Game_Operate_Cang":        //藏牌通知
                OnGameOperateCang(ShowOperatePanel(), (byte)message.Body);
                break;
            case "Game_Event_Game_Operate_Result":      //操作结果
                OnGameOperateResult(((ArrayList)message.Body));
                break;
            case "Game_Event_Game_User_Card":
                OnGameUserCard((CmdHuapai.CMD_S_UserCard)message.Body);
                break;
            case "Game_Event_Tips":
                OnEvnetTips((string)message.Body);
                break;
            case "Game_Event_OnClick_Dissmision":
                OnDismiss();
                break;
            case "Game_Event_CardGroup_Remove_Card":
                break;
            //结束
            case "MDM_GF_GAME_SUB_S_ALL_GAME_ROUNDS_END":
                // Parses the raw bytes of the final result, clears UseStatusExit, and caches the
                // data in m_AllRoundsEnd so OnGameEnd can forward it. The room id is also stored
                // in PlayerPrefs under RoomID.
                CmdBaofang.CMD_S_AllGameRoundsEnd roundEnd = new CmdBaofang.CMD_S_AllGameRoundsEnd();
                roundEnd.Init((byte[])message.Body);
                m_GameData.UseStatusExit = false;
                m_AllRoundsEnd = new ArrayList { roundEnd, Array.IndexOf(roundEnd.dwZiMOCount, roundEnd.dwZiMOCount.Max()), Array.IndexOf(roundEnd.dwFangPaoCount, roundEnd.dwFangPaoCount.Max()) };
                PlayerPrefs.SetInt("RoomID", (int)m_GameData.RoomID);
                break;
            case "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID":
                CmdBaofang.CMD_S_ShareServerID shareServer = new CmdBaofang.CMD_S_ShareServerID();
                shareServer.Init((byte[])message.Body);
                string serverId = shareServer.dwShareServerID.ToString();
                // The fifth and sixth decimal digits of the share server id choose the table logo
                // and the GameName used in share text. For an id whose digits there are 0 and 7,
                // kindDigits is 7, and 7 % 4 = 3 selects the SBG logo. The id needs at least six
                // digits. A remainder of 0 leaves the sprite unchanged, although its alpha is
                // still set to 1.
                int kindDigits = int.Parse(serverId[4] + "" + serverId[5]);
                switch (kindDigits % 4)
                {
                    case 1:
                        ui_TableLogo.spriteName = "table_logo_3a";
                        PlayerPrefs.SetString("GameName", "三精");
                        break;
                    case 2:
                        ui_TableLogo.spriteName = "table_logo_5a";
                        PlayerPrefs.SetString("GameName", "五精");
                        break;
                    case 3:
                        ui_TableLogo.spriteName = "table_logo_sbg";
                        PlayerPrefs.SetString("GameName", "双别杠");
                        break;
                    default:
                        break;
                }
                ui_TableLogo.alpha = 1;
                break;
            case "Game_Event_Game_Status":
                OnGameStatus((int)message.Body);
                break;
            case "Game_Event_Game_Card_Decr":
                OnCardDecr((int)message.Body);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 用户状态改变
    /// </summary>
    /// <param name="status">Status.</param>
    void OnUserStatus(CMD_GR_UserStatus status)
    {
        // Only the ready status is acted on; the null and free statuses are accepted without any
        // change.
        switch (status.cbUserStatus)
        {
            case (byte)UserStatus.US_READY: //初始化界面
                OnUserReady(status.wChairID);
                break;
            case (byte)UserStatus.US_NULL:
            case (byte)UserStatus.US_FREE:

                break;
            default:
                break;
        }
    }
    /// <summary>
    /// chair is a server chair. Only the local player's own ready hides the ready button; other
    /// players' ready states are not drawn here.
    /// </summary>
    void OnUserReady(int chair)
    {
        if (m_GameData.meChairID == chair)
        {
            m_BtnReady.SetActive(false);
        }
    }
    /// <summary>
    /// 游戏开始
    /// </summary>
    void OnGameStart(byte[] data)
    {

    }
    /// <summary>
    /// 收到发牌数据
    /// </summary>
    void OnSendCard()
    {

    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    IEnumerator OnGameEnd(ArrayList data)
    {
        // Action panels are closed first, so no pending choice stays clickable while the end panel
        // waits out its 1.3 second delay.
        HideOperatePanel();
        HideHuOperatePanel();
        yield return new WaitForSeconds(1.3f);
        var panel = ShowGameEndPanel();
        // The Body layout is fixed: [0] is the variant's end struct, [1] is a uint, and [2] is the
        // TablePlayer array. Element [0] is cast again below to choose the sound.
        panel.GetComponent<HuaPaiGameEndView>().SetGameEndInfo(data[0], (uint)data[1], (TablePlayer[])data[2]);
        // The all-rounds summary is forwarded only after this round's end panel exists, and only
        // if the final-result message arrived before.
        if (m_AllRoundsEnd != null)
        {
            MessageEvent.Instance.SendMessage("All_Rounds_Panel", m_AllRoundsEnd);
        }
        // At most one sound plays. If the winner equals the provider and is a real chair, zimo
        // plays in the winner's voice. If both are INVALID_CHAIR, huangpai plays in the local
        // player's voice. A valid winner with a different provider gives hu. A valid provider with
        // no winner plays nothing.
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_GameEnd endData = (CmdHuapaiSBG.CMD_S_GameEnd)data[0];
            if (endData.wWinner == endData.wProvideUser && endData.wWinner != GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(endData.wWinner), "zimo");
            }
            if (endData.wWinner == GameData.INVALID_CHAIR && endData.wProvideUser == GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(m_GameData.meChairID), "huangpai");
            }
            if (endData.wWinner != endData.wProvideUser && endData.wWinner != GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(endData.wWinner), "hu");
            }
        }
        else
        {
            // The non-SBG branch applies the same three rules to CmdHuapai.CMD_S_GameEnd.
            CmdHuapai.CMD_S_GameEnd endData = (CmdHuapai.CMD_S_GameEnd)data[0];
            if (endData.wWinner == endData.wProvideUser && endData.wWinner != GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(endData.wWinner), "zimo");
            }
            if (endData.wWinner == GameData.INVALID_CHAIR && endData.wProvideUser == GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(m_GameData.meChairID), "huangpai");
            }
            if (endData.wWinner != endData.wProvideUser && endData.wWinner != GameData.INVALID_CHAIR)
            {
                PlayEventSound(GetPlayerGender(endData.wWinner), "hu");
            }
        }
    }
    /// <summary>
    /// 准备
    /// </summary>
    void OnGameReady()
    {
        // Prepares the table for the next hand. Every discard is destroyed, InitWareaCards resets
        // the weave records and views, any remaining children of the operate grids are destroyed,
        // and the card-choice buttons reappear.
        foreach (GameObject go in m_OutCardAreas)
        {
            GameObject[] childs = Utils.GetChildsGameObject(go.transform);
            foreach (var item in childs)
            {
                NGUITools.Destroy(item);
            }
        }
        InitWareaCards();
        foreach (UIGrid area in m_OperateCardAreas)
        {
            GameObject[] childs = Utils.GetChildsGameObject(area.transform);
            foreach (var item in childs)
            {
                NGUITools.Destroy(item);
            }
        }
        SetChooseLiaoYeZi(true);
    }

    /// <summary>
    /// 准备按钮点击
    /// </summary>
    void OnReadyClick()
    {
        MessageEvent.Instance.SendMessage("Game_Event_Ready_Click", null);
    }

    /// <summary>
    /// 退出
    /// </summary>
    void OnExitClick()
    {


    }
    /// <summary>
    /// 换桌
    /// </summary>
    void OnChangeTableClick()
    {
    }
    #region 游戏阶段处理
    /// <summary>
    /// 游戏场景
    /// </summary>
    /// <param name="data">Data.</param>
    void OnGameScene(object data)
    {
        // Picks the snapshot type from m_GameData.GameStatus, not from the message, so GameStatus
        // must already hold the new status when the scene message arrives. In the free state this
        // only shows the table buttons and sends Game_Event_Game_Ready with false.
        switch (m_GameData.GameStatus)
        {
            case GameData.GAMESTATUS_FREE://空闲状态
                CmdHuapai.CMD_S_StatusFree freeScene = (CmdHuapai.CMD_S_StatusFree)data;
                m_TableBtnGroup.SetActive(true);
                MessageEvent.Instance.SendMessage("Game_Event_Game_Ready", false);
                break;
            case GameData.GAMESTATUS_CANG:
                SetChooseLiaoYeZi(false);
                if (Global.isSBG)       //双别杠
                {
                    // Uses the same seven-field copy as Execute's start-cang case, with
                    // cbLZReplace passed separately.
                    CmdHuapaiSBG.CMD_S_StatusCang cstatusCang = (CmdHuapaiSBG.CMD_S_StatusCang)data;
                    CmdHuapai.CMD_HuCardItem huCardItemSBG = new CmdHuapai.CMD_HuCardItem()
                    {
                        cbCenterCard = cstatusCang.HuCardItem.cbCenterCard,
                        cbGoldCard = cstatusCang.HuCardItem.cbGoldCard,
                        cbHuaCardCount = cstatusCang.HuCardItem.cbHuaCardCount,
                        cbHuPoint = cstatusCang.HuCardItem.cbHuPoint,
                        cbHuScore = cstatusCang.HuCardItem.cbHuScore,
                        cbWeaveKind = cstatusCang.HuCardItem.cbWeaveKind,
                        cbYaKou = cstatusCang.HuCardItem.cbYaKou,
                    };
                    OnSceneCang(cstatusCang.cbCardData, cstatusCang.cbFirstCurrentAction, cstatusCang.wFirstCurrentUser, huCardItemSBG, cstatusCang.HuCardItem.cbLZReplace);
                }
                else
                {
                    CmdHuapai.CMD_S_StatusCang statusCang = (CmdHuapai.CMD_S_StatusCang)data;
                    OnSceneCang(statusCang.cbCardData, statusCang.cbFirstCurrentAction, statusCang.wFirstCurrentUser, statusCang.HuCardItem);
                }
                
                break;
            case GameData.GAMESTATUS_PLAY:
                SetChooseLiaoYeZi(false);

                Dictionary<int, int> playerCountAQi = m_GameData.GetHuaCardCount(null);
                if (Global.isSBG)        //双别杠
                {
                    CmdHuapaiSBG.CMD_S_StatusPlay cstatusPlay = (CmdHuapaiSBG.CMD_S_StatusPlay)data;
                    // SBG weave items are converted here: each center card is turned from a card
                    // value into an index with SwitchValue2Index, and the other four fields are
                    // copied. The non-SBG WeaveItemArray is passed as it is, and RecoverWeave then
                    // uses cbCenterCard as the weave index.
                    CmdHuapai.CMD_WeaveItem[] weaveItemArray = new CmdHuapai.CMD_WeaveItem[cstatusPlay.WeaveItemArray.Length];
                    for (int i = 0; i < cstatusPlay.WeaveItemArray.Length; i++)
                    {
                        weaveItemArray[i] = new CmdHuapai.CMD_WeaveItem
                        {
                            cbCenterCard = Global.CurrGameLogic.SwitchValue2Index(cstatusPlay.WeaveItemArray[i].cbCenterCard),
                            cbHuaCardCount = cstatusPlay.WeaveItemArray[i].cbHuaCardCount,
                            cbPublicCard = cstatusPlay.WeaveItemArray[i].cbPublicCard,
                            cbWeaveKind = cstatusPlay.WeaveItemArray[i].cbWeaveKind,
                            wProvideUser = cstatusPlay.WeaveItemArray[i].wProvideUser,
                        };
                    }
                    CmdHuapai.CMD_HuCardItem huCardItemSBG = new CmdHuapai.CMD_HuCardItem()
                    {
                        cbCenterCard = cstatusPlay.HuCardItem.cbCenterCard,
                        cbGoldCard = cstatusPlay.HuCardItem.cbGoldCard,
                        cbHuaCardCount = cstatusPlay.HuCardItem.cbHuaCardCount,
                        cbHuPoint = cstatusPlay.HuCardItem.cbHuPoint,
                        cbHuScore = cstatusPlay.HuCardItem.cbHuScore,
                        cbWeaveKind = cstatusPlay.HuCardItem.cbWeaveKind,
                        cbYaKou = cstatusPlay.HuCardItem.cbYaKou,
                    };
                    // Only the SBG path supplies cbLReplace and the hu item's cbLZReplace; for the
                    // other variant both stay null.
                    OnScenePlay(cstatusPlay.wCurrentUser, cstatusPlay.cbCardData, cstatusPlay.cbDiscardCount, cstatusPlay.cbDiscardCard, cstatusPlay.cbWeaveCount, weaveItemArray, cstatusPlay.cbOutCardData, cstatusPlay.wOutCardUser, cstatusPlay.cbActionMask, cstatusPlay.cbActionCard, huCardItemSBG, cstatusPlay.cbLReplace, cstatusPlay.HuCardItem.cbLZReplace);
                }
                else
                {
                    CmdHuapai.CMD_S_StatusPlay playScene = (CmdHuapai.CMD_S_StatusPlay)data;
                    OnScenePlay(playScene.wCurrentUser, playScene.cbCardData, playScene.cbDiscardCount, playScene.cbDiscardCard, playScene.cbWeaveCount, playScene.WeaveItemArray, playScene.cbOutCardData, playScene.wOutCardUser, playScene.cbActionMask, playScene.cbActionCard, playScene.HuCardItem);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 场景藏牌状态
    /// </summary>
    void OnSceneCang(byte[] cbCardData, byte cbFirstCurrentAction, ushort wFirstCurrentUser, CmdHuapai.CMD_HuCardItem huCardItem, byte[] cbLReplace = null)
    {
        // The rebuild order matters. Weave records are reset, the hand is sorted, the old hand
        // objects are destroyed, and then the fresh hand is drawn and grouped, so no card from
        // before the reconnect survives.
        InitWareaCards();
        SortCard(ref cbCardData);
        ClearHandCards();
        DrawPlayerHandCards(cbCardData);
        m_TableBtnGroup.SetActive(false);
        // Only the player named by wFirstCurrentUser gets a panel. A hu action wins: ActionMask
        // keeps the other bits with WIK_HU cleared, ActionCard is set to 0, and the hu panel
        // receives 0xff as its card. Otherwise a four- or five-cang bit opens the cang panel. For
        // example, a mask of WIK_HU | WIK_SI_GUI stores WIK_SI_GUI and opens only the hu panel
        // now.
        if (cbFirstCurrentAction != GameData.WIK_NULL && wFirstCurrentUser == m_GameData.meChairID)
        {
            if ((cbFirstCurrentAction & GameData.WIK_HU) != GameData.WIK_NULL)
            {
                m_GameData.ActionMask = (byte)(cbFirstCurrentAction & ~(GameData.WIK_HU));
                m_GameData.ActionCard = 0;
                var hu_ope_panel = ShowHuOperatePanel();
                hu_ope_panel.GetComponent<HuOperatePanelView>().Set(0xff, huCardItem, cbLReplace, false);
            }
            else if (((cbFirstCurrentAction & GameData.WIK_SI_GUI) != GameData.WIK_NULL) ||
                    ((cbFirstCurrentAction & GameData.WIK_WU_GUI) != GameData.WIK_NULL))
            {
                OnGameOperateCang(ShowOperatePanel(), cbFirstCurrentAction);
            }
        }
        OperateTipLabel = "清统清藏";
    }
    /// <summary>
    /// 游戏开始状态
    /// </summary>
    void OnScenePlay(ushort wCurrentUser, byte[] cbCardData, byte[] cbDiscardCount, byte[] cbDiscardCard, byte[] cbWeaveCount, CmdHuapai.CMD_WeaveItem[] WeaveItemArray, byte cbOutCardData, ushort wOutCardUser, byte cbActionMask, byte cbActionCard, CmdHuapai.CMD_HuCardItem HuCardItem, byte[] cbLReplace = null, byte[] HuCardItem_cbLReplace = null)
    {
        // Restores a game already in the play phase. The hand, discards and weaves are rebuilt
        // without animation, and the last played card goes back into its owner's discard area when
        // cbOutCardData differs from WIK_NULL.
        InitWareaCards();
        SortCard(ref cbCardData);
        ClearHandCards();
        DrawPlayerHandCards(cbCardData);
        m_TableBtnGroup.SetActive(false);
        RecoverOutCard(cbDiscardCount, cbDiscardCard);
        RecoverWeave(WeaveItemArray, cbWeaveCount);
        if (cbOutCardData != GameData.WIK_NULL)
        {
            OutCardAreaAddCard(wOutCardUser, cbOutCardData);
        }
        if (cbActionMask == 0)
        {
            Tooltip = "请出牌";
        }
        else
        {   //有操作
            // Pending actions are checked in priority order: hu, then four-cang, then five-cang,
            // then anything else. The last group goes straight to SetOperateCardGroup with the
            // action card and its hua count.
            if ((cbActionMask & GameData.WIK_HU) != GameData.WIK_NULL)
            {
                // Unlike the cang-phase paths, a claim here keeps the real action card and stores
                // the card's player in ActionResumeUser.
                m_GameData.ActionMask = (byte)(cbActionMask & ~(GameData.WIK_HU));
                m_GameData.ActionCard = cbActionCard;
                m_GameData.ActionResumeUser = wOutCardUser;
                var hu_ope_panel = ShowHuOperatePanel();
                hu_ope_panel.GetComponent<HuOperatePanelView>().Set(cbActionCard, HuCardItem, HuCardItem_cbLReplace, false);
            }
            else if ((cbActionMask & GameData.WIK_SI_GUI) != GameData.WIK_NULL)
            {
                OnGameOperateCang(ShowOperatePanel(), cbActionMask);
            }
            else if ((cbActionMask & GameData.WIK_WU_GUI) != GameData.WIK_NULL)
            {
                // A five-cang mask can be met by a new cang group, by gan-ta on an existing weave,
                // or by both. Each analysis adds its own entries to the same panel, and the panel
                // is created even when both results are empty.
                var panel = ShowOperatePanel();
                List<byte[]> items = m_GameData.AnalyzeWuCang();
                if (items != null && items.Count > 0)
                {
                    OnGameOperateCang(panel, cbActionMask);
                }
                List<CmdHuapai.CMD_WeaveItem> gantaItems = m_GameData.AnalyzeGanTa();
                if (gantaItems != null && gantaItems.Count > 0)
                {
                    ShowGanTaOpearteCardGroup(gantaItems, panel);
                }
            }
            else
            {
                int huaCount = m_GameData.GetHuaCardCount(cbActionCard);
                var panel = ShowOperatePanel();
                panel.GetComponent<OperatePanelView>().SetOperateCardGroup(cbActionMask, cbActionCard, huaCount, 0, 0, false);
            }
        }
        // This final choice overrides the prompt set above. Any pending action asks the player to
        // act; otherwise the current player is asked to discard and everyone else waits.
        if (cbActionMask != GameData.WIK_NULL)
        {
            Tooltip = "请操作";
        }
        else if (wCurrentUser == m_GameData.meChairID)
        {
            Tooltip = "请出牌";
        }
        else
        {
            Tooltip = "等待其他玩家";
        }
    }
    /// <summary>
    /// 游戏开始
    /// </summary>
    void OnGameStartPlay(CmdHuapai.CMD_S_GameStartPlay cmd)
    {
        // Starts a hand that has no cang opening. Weave records are reset, the dealt hand is
        // sorted in place through the ref argument and grouped, and the prompt is chosen from
        // wCurrentUser.
        InitWareaCards();
        SortCard(ref cmd.cbCardData);
        DrawPlayerHandCards(cmd.cbCardData);
        m_TableBtnGroup.SetActive(false);
        if (cmd.wCurrentUser != m_GameData.meChairID)
        {
            Tooltip = "等待其他玩家出牌";
        }
        else
        {
            Tooltip = "请出牌";
        }
    }
    /// <summary>
    /// 游戏藏牌
    /// </summary>
    void OnGameStartCang(byte[] cbCardData, byte cbFirstCurrentAction, ushort wFirstCurrentUser, CmdHuapai.CMD_HuCardItem huCardItem, byte[] cbLZReplace = null)
    {
        // Unlike OnSceneCang, any non-hu first action of the local player opens the cang panel
        // here, without checking the cang bits.
        InitWareaCards();
        SortCard(ref cbCardData);
        DrawPlayerHandCards(cbCardData);
        m_TableBtnGroup.SetActive(false);
        if (cbFirstCurrentAction != GameData.WIK_NULL && m_GameData.meChairID == wFirstCurrentUser)
        {
            if ((cbFirstCurrentAction & GameData.WIK_HU) != GameData.WIK_NULL)
            {
                m_GameData.ActionMask = (byte)(cbFirstCurrentAction & ~(GameData.WIK_HU));
                m_GameData.ActionCard = 0;
                var hu_ope_panel = ShowHuOperatePanel();
                hu_ope_panel.GetComponent<HuOperatePanelView>().Set(0xff, huCardItem, cbLZReplace, false);
            }
            else
            {
                OnGameOperateCang(ShowOperatePanel(), cbFirstCurrentAction);
            }
        }
        // The prompt follows wFirstCurrentUser even when that player's action is WIK_NULL.
        if (wFirstCurrentUser == m_GameData.meChairID) Tooltip = "请藏牌";
        else Tooltip = "等待其他玩家藏牌";

        OperateTipLabel = "清统清藏";
    }
    /// <summary>
    /// 藏牌结果
    /// </summary>
    void OnGameCangResult(object data)
    {
        // The variant's fields are pulled into locals so the rest of the method can be shared.
        // Only the SBG struct provides cbLZReplace; it stays null otherwise.
        ushort wOperateUser;
        byte cbOperateCode;
        byte cbOperateCard;
        byte cbCurrentAction;
        ushort wCurrentUser;
        CmdHuapai.CMD_HuCardItem huCardItem;
        byte[] cbLZReplace = null;
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_CangResult cmd = (CmdHuapaiSBG.CMD_S_CangResult)data;
            wOperateUser = cmd.wOperateUser;
            cbOperateCode = cmd.cbOperateCode;
            cbOperateCard = cmd.cbOperateCard;
            cbCurrentAction = cmd.cbCurrentAction;
            wCurrentUser = cmd.wCurrentUser;

            huCardItem = new CmdHuapai.CMD_HuCardItem()
            {
                cbCenterCard = cmd.HuCardItem.cbCenterCard,
                cbGoldCard = cmd.HuCardItem.cbGoldCard,
                cbHuaCardCount = cmd.HuCardItem.cbHuaCardCount,
                cbHuPoint = cmd.HuCardItem.cbHuPoint,
                cbHuScore = cmd.HuCardItem.cbHuScore,
                cbWeaveKind = cmd.HuCardItem.cbWeaveKind,
                cbYaKou = cmd.HuCardItem.cbYaKou,
            };
            cbLZReplace = cmd.HuCardItem.cbLZReplace;
        }
        else
        {
            CmdHuapai.CMD_S_CangResult cmd = (CmdHuapai.CMD_S_CangResult)data;
            wOperateUser = cmd.wOperateUser;
            cbOperateCode = cmd.cbOperateCode;
            cbOperateCard = cmd.cbOperateCard;
            cbCurrentAction = cmd.cbCurrentAction;
            wCurrentUser = cmd.wCurrentUser;
            huCardItem = cmd.HuCardItem;
			Debug.LogWarning("------藏牌结果：" + wOperateUser + ",wCurrentUser:" + wCurrentUser);
        }
        IGameLogic logic = (IGameLogic)Global.CurrGameLogic;
        int operateChair = logic.GetPlayerChair(m_GameData.meChairID, wOperateUser);  //需要在Action处理之后调用
        // Every client shows the operator's icon and plays the matching sound. The operator's own
        // client then regroups its hand so all copies of the hidden card sit in one column.
        // cbOperateCard arrives as a value and is converted to an index for ClassifyCang.
        PlayOperatedAnim(operateChair, cbOperateCode);
        PlayOperateSound(GetPlayerGender(wOperateUser), cbOperateCode, false);
        if (wOperateUser == m_GameData.meChairID)
        {
            if (cbOperateCode == GameData.WIK_SI_GUI || cbOperateCode == GameData.WIK_WU_GUI)
            {
                ClassifyCang(((GameLogic)logic).SwitchValue2Index(cbOperateCard));
            }
        }
        // A follow-up action for the local player can open both panels. The cang panel opens when
        // a cang bit is set, and, independently, the hu panel opens with the last cang card;
        // ActionMask keeps the non-hu bits.
        if (cbCurrentAction != GameData.WIK_NULL && wCurrentUser == m_GameData.meChairID)
        {
            if ((cbCurrentAction & GameData.WIK_SI_GUI) != GameData.WIK_NULL || (cbCurrentAction & GameData.WIK_WU_GUI) != GameData.WIK_NULL)
            {
                OnGameOperateCang(ShowOperatePanel(), cbCurrentAction);
            }
            if ((cbCurrentAction & GameData.WIK_HU) != GameData.WIK_NULL)
            {
                m_GameData.ActionMask = (byte)(cbCurrentAction & ~(GameData.WIK_HU));
                m_GameData.ActionCard = 0;
                var panel = ShowHuOperatePanel();
                panel.GetComponent<HuOperatePanelView>().Set(cbOperateCard, huCardItem, cbLZReplace, false);
            }
        }
        // The prompt depends on two things: whether the local player is current, and whether an
        // action is pending. No action means the next step is a discard.
        if (wCurrentUser == m_GameData.meChairID)
        {
                if (cbCurrentAction == GameData.WIK_NULL)
                {
                    Tooltip = "请出牌";
                }
                else
                {
                    Tooltip = "请藏牌";
                }
        }
        else
        {
            if (cbCurrentAction == GameData.WIK_NULL)
            {
                Tooltip = "等待其他玩家出牌";
            }
            else
            {
                Tooltip = "等待其他玩家藏牌";
            }
        }
    }
    /// <summary>
    /// 游戏状态
    /// </summary>
    void OnGameStatus(int status)
    {
        // Only the change to the free state re-shows the ready button; OnUserReady hides it again
        // once the local chair is ready.
        if (status == GameData.GAMESTATUS_FREE)
        {
            m_BtnReady.SetActive(true);
        }
    }
    /// <summary>
    /// 剩余牌数量
    /// </summary>
    void OnCardDecr(int cardCount)
    {
        // cardCount is the number of cards left. At 6 or fewer the notice is re-shown on every
        // decrement, so 6, 5 and 4 each trigger it.
        if (cardCount <= 6)
        {
            OperateTipLabel = "最后三张海底捞";
        }
    }
    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="data">Data.</param>
    void OnGameSendCard(object data)
    {
        // Handles the draw notice. When the local player is current and has actions, hu takes
        // priority and its panel gets 0xff and a final true. A cang bit instead opens the cang
        // panel, plus any gan-ta entries.
        byte cbActionMask;
        ushort wCurrentUser;
        CmdHuapai.CMD_HuCardItem HuCardItem;
        byte[] HuCardItem_cbLReplace = null;
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_SendCard sendCard = (CmdHuapaiSBG.CMD_S_SendCard)data;
            cbActionMask = sendCard.cbActionMask;
            wCurrentUser = sendCard.wCurrentUser;
            HuCardItem = new CmdHuapai.CMD_HuCardItem()
            {
                cbCenterCard = sendCard.HuCardItem.cbCenterCard,
                cbGoldCard = sendCard.HuCardItem.cbGoldCard,
                cbHuaCardCount = sendCard.HuCardItem.cbHuaCardCount,
                cbHuPoint = sendCard.HuCardItem.cbHuPoint,
                cbHuScore = sendCard.HuCardItem.cbHuScore,
                cbWeaveKind = sendCard.HuCardItem.cbWeaveKind,
                cbYaKou = sendCard.HuCardItem.cbYaKou,
            };
            HuCardItem_cbLReplace = sendCard.HuCardItem.cbLZReplace;
        }
        else
        {
            CmdHuapai.CMD_S_SendCard sendCard = (CmdHuapai.CMD_S_SendCard)data;
            cbActionMask = sendCard.cbActionMask;
            wCurrentUser = sendCard.wCurrentUser;
            HuCardItem = sendCard.HuCardItem;
        }

        if (cbActionMask != GameData.WIK_NULL && wCurrentUser == m_GameData.meChairID) //如果是YOU操作&&我补的牌=自动弹出操作
        {
            if ((cbActionMask & GameData.WIK_HU) != GameData.WIK_NULL)
            {
                m_GameData.ActionMask = (byte)(cbActionMask & ~(GameData.WIK_HU));
                var panel = ShowHuOperatePanel();
                panel.GetComponent<HuOperatePanelView>().Set(0xff, HuCardItem, HuCardItem_cbLReplace, true);
            }
            else if ((cbActionMask & GameData.WIK_SI_GUI) != GameData.WIK_NULL || (cbActionMask & GameData.WIK_WU_GUI) != GameData.WIK_NULL)
            {
                var panel = ShowOperatePanel();
                OnGameOperateCang(panel, cbActionMask);
                List<CmdHuapai.CMD_WeaveItem> items = m_GameData.AnalyzeGanTa();
                if (items != null && items.Count > 0)
                {
                    ShowGanTaOpearteCardGroup(items, panel);
                    // Returning here skips the 请操作 prompt whenever gan-ta entries were added.
                    return;
                }
            }
            Tooltip = "请操作";
        }
        else if (cbActionMask == GameData.WIK_NULL && wCurrentUser == m_GameData.meChairID)
        {
            Tooltip = "请出牌";
        }
        else
        {
            Tooltip = "请等待其他玩家操作";
        }
    }
    /// <summary>
    /// 出牌
    /// </summary>
    /// <param name="cmd">Cmd.</param>
    void OnGameOutCard(CmdHuapai.CMD_S_OutCard cmd)
    {
        // For another player's card, only the discard area changes. For the local player, the hand
        // card is removed first. That is the card remembered in CurrentOutCard if its value
        // matches the server's; otherwise it is the first card of that value found by scanning
        // m_CardGroups in order. If CurrentOutCard is null, nothing leaves the hand, but the
        // discard is still added.
        if (cmd.wOutCardUser != m_GameData.meChairID)
        {
            OutCardAreaAddCard(cmd.wOutCardUser, cmd.cbOutCardData, true);
            Tooltip = "请等待其他玩家操作";
        }
        else
        {
            if (m_GameData.CurrentOutCard != null)
            {
                if (m_GameData.CurrentOutCard.GetComponent<Card>().Value == cmd.cbOutCardData) //如果当前出的牌就是服务器返回的
                {
                    Transform cardgroup = m_GameData.CurrentOutCard.transform.parent;
                    cardgroup.GetComponent<CardGroupView>().RemoveCard(m_GameData.CurrentOutCard, true, true);
                }
                else
                {   //当前出的牌与服务器返回的不同
                    bool removed = false;
                    foreach (GameObject cardGroup in m_CardGroups)
                    {
                        for (int j = 0; j < cardGroup.transform.childCount; j++)
                        {
                            Transform card = cardGroup.transform.GetChild(j);
                            if (card != null)
                            {
                                if (card.GetComponent<Card>().Value == cmd.cbOutCardData)
                                {
                                    cardGroup.GetComponent<CardGroupView>().RemoveCard(card.gameObject, true, true);
                                    removed = true;
                                    break;
                                }
                            }
                        }
                        if (removed)
                            break;
                    }
                }
            }
            OnUserOutCard(cmd.cbOutCardData);
        }
        // The sound file is chosen by card index, so a female player's card at index 12 plays
        // Card/Girl/12.
        PlayCardSound(GetPlayerGender(cmd.wOutCardUser), Global.CurrGameLogic.SwitchValue2Index(cmd.cbOutCardData));
    }

    /// <summary>
    /// Adds the local player's discard with the enlarge animation.
    /// </summary>
    void OnUserOutCard(byte value)
    {
        Tooltip = "请等待其他玩家操作";
        OutCardAreaAddCard(m_GameData.meChairID, value, true);
    }
    /// <summary>
    /// 操作面板添加牌
    /// </summary>
    /// <param name="index"></param>
    void WareaItemAdd(ushort opUser, int opCode, byte index, int huaCardCount, bool playAnim = true)
    {
        // opUser is a server chair. It selects the grid through GetPlayerChair but indexes
        // PlayerWareaItem directly. Each call adds a new view, but the record for a card index is
        // kept only the first time, so a second weave on the same index is displayed but not
        // recorded.
        IGameLogic logic = (IGameLogic)Global.CurrGameLogic;
        int chair = logic.GetPlayerChair(m_GameData.meChairID, opUser);
        //添加牌
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Game/OperateAreaCards");
        // Resources.Load returns the asset; NGUITools.AddChild instantiates it under the slot's
        // grid, and from then on the variable holds the instance.
        prefab = NGUITools.AddChild(m_OperateCardAreas[chair].gameObject, prefab);
        prefab.transform.localScale = new Vector3(2.5f, 2.5f, 1);
        prefab.GetComponent<OperateAreaCardsView>().Set(opCode, index, huaCardCount);
        //reposition
        m_OperateCardAreas[chair].repositionNow = true;
        m_OperateCardAreas[chair].Reposition();
        if (!m_GameData.PlayerWareaItem[opUser].ContainsKey(index))
        {
            m_GameData.PlayerWareaItem[opUser].Add(index, new WareaItem
            {
                m_Card = index,
                m_OperateCode = opCode,
                m_GameObject = prefab,
            });
        }
        // Restoration callers pass false, so rebuilt weaves play no animation.
        if (playAnim)
        {
            PlayOperatedAnim(chair, opCode);
        }
    }
    /// <summary>
    /// 出牌区添加牌
    /// </summary>
    void OutCardAreaAddCard(int svrChair, byte value, bool playAnim = false)
    {
        // svrChair is converted to a view slot first. With playAnim, the last card of every area
        // is returned to scale 1 and its grid laid out, so only the newest discard on the table
        // stays enlarged.
        IGameLogic logic = (IGameLogic)Global.CurrGameLogic;
        int chair = logic.GetPlayerChair(m_GameData.meChairID, svrChair);
        if (playAnim)
        {
            foreach (var go in m_OutCardAreas)
            {
                if (go.transform.childCount > 0)
                {
                    Transform current = go.transform.GetChild(go.transform.childCount - 1);
                    if (current != null)
                    {
                        current.transform.localScale = new Vector3(1, 1, 1);
                        go.GetComponent<UIGrid>().repositionNow = true;
                        go.GetComponent<UIGrid>().Reposition();
                    }
                }
            }
        }

        // Each discard is a new OutCard instance whose Card has touch disabled.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Game/OutCard");
        prefab = NGUITools.AddChild(m_OutCardAreas[chair], prefab);
            OutCard outCard = prefab.GetComponent<OutCard>();
            outCard.Card.EnableTouch(false);
            outCard.Card.Value = value;
            // Depth is the child count plus 2, so each new discard draws above the earlier ones in
            // the same area.
            outCard.Depth = m_OutCardAreas[chair].transform.childCount + 2;

            // An animated card starts at double size at the slot's out-card location, and its 0.05
            // second move targets that same position. Without animation the card is sized normally
            // and the grid is arranged at once.
            if (playAnim)
            {
                prefab.transform.localScale = new Vector3(2f, 2f, 2f);
                prefab.transform.position = m_OutCardLocations[chair].transform.position;
                iTween.MoveTo(prefab, iTween.Hash("position", m_OutCardLocations[chair].transform.position, "time", 0.05f));
            }
            else
            {
                prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                m_OutCardAreas[chair].GetComponent<UIGrid>().repositionNow = true;
                m_OutCardAreas[chair].GetComponent<UIGrid>().Reposition();
            }
    }
    /// <summary>
    /// 出牌区删除牌
    /// </summary>

    void OutCardAreaRemoceCard(int svrChair, byte value)
    {
        // Removes only the last discard in the provider's area, and only when its value equals the
        // claimed card; otherwise the area is left unchanged. New discards are appended as the
        // last child by OutCardAreaAddCard, so the last child is the most recent card.
        IGameLogic logic = (IGameLogic)Global.CurrGameLogic;
        int chair = logic.GetPlayerChair(m_GameData.meChairID, svrChair);
        if (m_OutCardAreas[chair].transform.childCount < 1) return;
        if (m_OutCardAreas[chair].transform.GetChild(m_OutCardAreas[chair].transform.childCount - 1) == null) return;
        GameObject go = m_OutCardAreas[chair].transform.GetChild(m_OutCardAreas[chair].transform.childCount - 1).gameObject;
        if (go != null)
        {
            if (go.GetComponent<OutCard>().Card.Value == value)
            {
                NGUITools.Destroy(go);
            }
        }
    }

    /// <summary>
    /// 操作通知
    /// </summary>
    /// <param name="data"></param>

    void OnGameOperateNotify(object data)
    {
        // Handles a chance to claim another player's discard. Priority is hu, then chi (left,
        // center or right), then cang. A mask with none of these bits only sets the prompt.
        byte cbActionMask;
        byte cbActionCard;
        CmdHuapai.CMD_HuCardItem HuCardItem;
        ushort wResumeUser;
        byte[] HuCardItem_cbLReplace = null;
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_OperateNotify cmd = (CmdHuapaiSBG.CMD_S_OperateNotify)data;
            cbActionMask = cmd.cbActionMask;
            cbActionCard = cmd.cbActionCard;
            wResumeUser = cmd.wResumeUser;
            HuCardItem = new CmdHuapai.CMD_HuCardItem()
            {
                cbCenterCard = cmd.HuCardItem.cbCenterCard,
                cbGoldCard = cmd.HuCardItem.cbGoldCard,
                cbHuaCardCount = cmd.HuCardItem.cbHuaCardCount,
                cbHuPoint = cmd.HuCardItem.cbHuPoint,
                cbHuScore = cmd.HuCardItem.cbHuScore,
                cbWeaveKind = cmd.HuCardItem.cbWeaveKind,
                cbYaKou = cmd.HuCardItem.cbYaKou,
            };
            HuCardItem_cbLReplace = cmd.HuCardItem.cbLZReplace;
        }
        else
        {
            CmdHuapai.CMD_S_OperateNotify cmd = (CmdHuapai.CMD_S_OperateNotify)data;
            cbActionMask = cmd.cbActionMask;
            cbActionCard = cmd.cbActionCard;
            HuCardItem = cmd.HuCardItem;
            wResumeUser = cmd.wResumeUser;
        }
        // An empty mask shows nothing and leaves the prompt as it was.
        if (cbActionMask == GameData.WIK_NULL)
        {
            return;
        }
        if ((cbActionMask & GameData.WIK_HU) != GameData.WIK_NULL)
        {
            // Hu stores the remaining mask, the card and the resume user in GameData before
            // showing its panel.
            m_GameData.ActionMask = (byte)(cbActionMask & ~(GameData.WIK_HU));
            m_GameData.ActionCard = cbActionCard;
            m_GameData.ActionResumeUser = wResumeUser;
            var result_ope_panel = ShowHuOperatePanel();
            result_ope_panel.GetComponent<HuOperatePanelView>().Set(cbActionCard, HuCardItem, HuCardItem_cbLReplace, false);
        }
        else if ((cbActionMask & GameData.WIK_LEFT) != GameData.WIK_NULL || (cbActionMask & GameData.WIK_CENTER) != GameData.WIK_NULL || (cbActionMask & GameData.WIK_RIGHT) != GameData.WIK_NULL)
        {
            var panel = ShowOperatePanel();
            int huaCount = m_GameData.GetHuaCardCount(cbActionCard);
            // Chi entries pass 0 for the last two arguments, where cang entries pass item[1] and a
            // hua card.
            panel.GetComponent<OperatePanelView>().SetOperateCardGroup(cbActionMask, cbActionCard, huaCount, 0, 0);
        }
        else if ((cbActionMask & GameData.WIK_SI_GUI) != GameData.WIK_NULL || (cbActionMask & GameData.WIK_WU_GUI) != GameData.WIK_NULL)
        {
            //杠
            var panel = ShowOperatePanel();
            OnGameOperateCang(panel, cbActionMask);
            List<CmdHuapai.CMD_WeaveItem> items = m_GameData.AnalyzeGanTa();
            if (items != null && items.Count > 0)
            {
                ShowGanTaOpearteCardGroup(items, panel);
                return;
            }
        }
        Tooltip = "请操作";
    }
    /// <summary>
    /// Fills the given panel with one entry per possible cang group. AnalyzeSiCang and
    /// AnalyzeWuCang return pairs whose first byte is a card index, which SwitchIndex2Value turns
    /// into a value. The second byte is passed through, along with the hua count and the
    /// Switch2HuaCard result for that value. A bit not set in actionMask leaves its list empty, and
    /// a null result adds nothing.
    /// </summary>
    void OnGameOperateCang(GameObject panel, byte actionMask)
    {
        List<byte[]> sicangitems = new List<byte[]>();
        List<byte[]> wucangitems = new List<byte[]>();
        if ((actionMask & GameData.WIK_SI_GUI) != 0)
        {
            sicangitems = m_GameData.AnalyzeSiCang();
        }
        if ((actionMask & GameData.WIK_WU_GUI) != 0)
        {
            wucangitems = m_GameData.AnalyzeWuCang();
        }

        GameLogic glogic = Global.CurrGameLogic;
        if ((sicangitems != null && sicangitems.Count > 0) || (wucangitems != null && wucangitems.Count > 0))
        {
            if (sicangitems != null && sicangitems.Count > 0)
            {
                foreach (byte[] item in sicangitems)
                {
                    byte cardValue = glogic.SwitchIndex2Value(item[0]);
                    int huaCount = m_GameData.GetHuaCardCount(cardValue);
                    panel.GetComponent<OperatePanelView>().SetOperateCardGroup(GameData.WIK_SI_GUI, cardValue, huaCount, item[1], glogic.Switch2HuaCard(cardValue));
                }
            }
            if (wucangitems != null && wucangitems.Count > 0)
            {
                foreach (byte[] item in wucangitems)
                {
                    byte cardValue = glogic.SwitchIndex2Value(item[0]);
                    int huaCount = m_GameData.GetHuaCardCount(cardValue);
                    panel.GetComponent<OperatePanelView>().SetOperateCardGroup(GameData.WIK_WU_GUI, cardValue, huaCount, item[1], glogic.Switch2HuaCard(cardValue));
                }
            }
        }
    }


    /// <summary>
    /// 操作结果
    /// </summary>
    /// <param name="data"></param>

    void OnGameOperateResult(ArrayList data)
    {
        // Applies an action completed by any player. data[0] is the variant's result struct, and
        // data[1] is a bool saying whether a five-cang was a gan-ta on an existing weave. The card
        // arrives as a value and is converted once to cbOpCardIndex for all the steps below.
        ushort wOperateUser;
        byte cbOperateCode;
        byte cbOperateCard;
        byte cbHuaCardCount;
        ushort wProvideUser;
        if (Global.isSBG)
        {
            CmdHuapaiSBG.CMD_S_OperateResult cmdSBG = (CmdHuapaiSBG.CMD_S_OperateResult)data[0];
            wOperateUser = cmdSBG.wOperateUser;
            cbOperateCode = cmdSBG.cbOperateCode;
            cbOperateCard = cmdSBG.cbOperateCard;
            wProvideUser = cmdSBG.wProvideUser;
            cbHuaCardCount = cmdSBG.cbHuaCardCount;
        }
        else
        {
            CmdHuapai.CMD_S_OperateResult cmd = (CmdHuapai.CMD_S_OperateResult)data[0];
            wOperateUser = cmd.wOperateUser;
            cbOperateCode = cmd.cbOperateCode;
            cbOperateCard = cmd.cbOperateCard;
            wProvideUser = cmd.wProvideUser;
            cbHuaCardCount = cmd.cbHuaCardCount;
        }
        bool isGanTa = (bool)data[1];
        IGameLogic igl = (IGameLogic)Global.CurrGameLogic;
        int operateChair = igl.GetPlayerChair(m_GameData.meChairID, wOperateUser);  //需要在Action处理之后调用

        // Plain cang actions that are not gan-ta animate here. Gan-ta gets its own icon below, and
        // other actions animate inside WareaItemAdd.
        if (cbOperateCode == GameData.WIK_SI_GUI || (cbOperateCode == GameData.WIK_WU_GUI && !isGanTa))
        {
            if (!isGanTa)
            {
                PlayOperatedAnim(operateChair, cbOperateCode);
            }
        }
        byte cbOpCardIndex = ((GameLogic)igl).SwitchValue2Index(cbOperateCard);
        // The upgrade rewrites a recorded weave only when its code is WIK_GANG; it keeps that
        // weave's view and resets it with the five-cang code. The hua count is 2 for indexes 0, 2,
        // 4, 6 and 8 and 0 otherwise, so index 3 resets with 0.
        if (isGanTa && cbOperateCode == GameData.WIK_WU_GUI)         //干   把碰转成碰干
        {
            //根据Operate Index查询Wearea对象
            //查询其牌Index，转成杠
            if (m_GameData.PlayerWareaItem[wOperateUser].ContainsKey(cbOpCardIndex))
            {
                WareaItem item = m_GameData.PlayerWareaItem[wOperateUser][cbOpCardIndex];
                if (item.m_OperateCode == GameData.WIK_GANG)
                {
                    int huaCardCount = 0;
                    if (cbOpCardIndex == 0 || cbOpCardIndex == 2 || cbOpCardIndex == 4 || cbOpCardIndex == 6 || cbOpCardIndex == 8)
                    {
                        huaCardCount = 2;
                    }
                    item.m_GameObject.GetComponent<OperateAreaCardsView>().Reset(cbOperateCode, cbOpCardIndex, huaCardCount);
                }
            }
            PlayOperatedAnim(operateChair, cbOperateCode, true);
        }
        // Other actions (WIK_PENG, WIK_GANG, WIK_LEFT and so on) add a weave, close the local
        // action panel, and take the claimed card back from the provider's discards. Cang actions
        // and WIK_NULL skip all three steps.
        if (cbOperateCode != GameData.WIK_SI_GUI && cbOperateCode != GameData.WIK_WU_GUI && cbOperateCode != GameData.WIK_NULL)
        {
            WareaItemAdd(wOperateUser, cbOperateCode, cbOpCardIndex, cbHuaCardCount);
            HideOperatePanel();
            OutCardAreaRemoceCard(wProvideUser, cbOperateCard);
        }
        // A local cang regroups the hand so the hidden copies sit together.
        if (wOperateUser == m_GameData.meChairID)
        {
            if (cbOperateCode == GameData.WIK_SI_GUI || (cbOperateCode == GameData.WIK_WU_GUI && !isGanTa))
            {
                ClassifyCang(cbOpCardIndex);
            }

        }
        if (wOperateUser == m_GameData.meChairID)
        {
            // The number of cards leaving the local hand depends on the code: 2 for WIK_PENG, 3
            // for WIK_GANG, 4 for WIK_LEFT, 1 for gan-ta, and none otherwise. For WIK_PENG on
            // index 5, the first two hand cards whose Index is 5 are collected, scanning groups
            // and children in order, and then removed. Removal happens after the scan, so deleting
            // cards does not shift child positions during the loop.
            int cardCountToRemove = 0;
            switch (cbOperateCode)
            {
                case GameData.WIK_PENG:
                    cardCountToRemove = 2;
                    break;
                case GameData.WIK_GANG:
                    cardCountToRemove = 3;
                    break;
                case GameData.WIK_LEFT:
                    cardCountToRemove = 4;
                    break;
                case GameData.WIK_WU_GUI:
                    if (isGanTa)
                    {
                        cardCountToRemove = 1;
                    }
                    break;
                default:
                    break;
            }
            if (cardCountToRemove > 0)
            {
                List<KeyValuePair<CardGroupView, GameObject>> removeList = new List<KeyValuePair<CardGroupView, GameObject>>();
                foreach (GameObject cardGroup in m_CardGroups)
                {
                    if (cardCountToRemove <= 0)
                    {   //防止多余牌被删除
                        break;
                    }
                    for (int i = 0; i < cardGroup.transform.childCount; i++)
                    {
                        if (cardCountToRemove <= 0)
                        {   //防止多余牌被删除
                            break;
                        }
                        GameObject card = cardGroup.transform.GetChild(i).gameObject;
                        if (card.GetComponent<Card>().Index == cbOpCardIndex)
                        {
                            removeList.Add(new KeyValuePair<CardGroupView, GameObject>(cardGroup.GetComponent<CardGroupView>(), card));
                            cardCountToRemove--;
                        }
                    }
                }
                foreach (var item in removeList)
                {
                    item.Key.RemoveCard(item.Value, true, true);
                }
                removeList = null;

            }
        }
        // A local pass (WIK_NULL) asks for a discard when the stored ActionMask had a cang bit or
        // when the local player provided the card; otherwise it asks to wait. A local WIK_PENG
        // asks for a discard, and other local codes keep the current prompt. Any other operator
        // makes the local player wait.
        if (wOperateUser == m_GameData.meChairID)
        {
            if (cbOperateCode == GameData.WIK_NULL)     //放弃操作
            {
                if ((m_GameData.ActionMask & GameData.WIK_SI_GUI) != GameData.WIK_NULL || (m_GameData.ActionMask & GameData.WIK_WU_GUI) != GameData.WIK_NULL)
                {
                    Tooltip = "请出牌";
                }
                else if (wProvideUser == m_GameData.meChairID)
                {
                    Tooltip = "请出牌";
                }
                else
                {
                    Tooltip = "请等待其他玩家出牌";
                }
            }
            else if (cbOperateCode == GameData.WIK_PENG)
            {
                Tooltip = "请出牌";
            }
        }
        else
        {
            Tooltip = "请等待其他玩家出牌";
        }
        // The sound uses the operator's gender, and gan-ta overrides the code.
        PlayOperateSound(GetPlayerGender(wOperateUser), cbOperateCode, isGanTa);
    }
    /// <summary>
    /// 摸牌
    /// </summary>
    void OnGameUserCard(CmdHuapai.CMD_S_UserCard cmd)
    {
        // Cross-checks the server's copy of the local hand against the cards on screen. Both lists
        // drop zeros and are sorted, so order and padding do not matter, and then their MD5
        // strings are compared. On a mismatch the per-group snapshot is logged and the socket is
        // closed. Each logged line lists every card gathered so far, because myHandleCards
        // accumulates across groups.
        List<byte> imcards = new List<byte>(cmd.cbCardData);
        List<byte> myHandleCards = new List<byte>();
        List<string> checkArray = new List<string>();
        foreach (GameObject go in m_CardGroups)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.GetChild(i).gameObject;
                myHandleCards.Add(child.GetComponent<Card>().Value);
            }
            checkArray.Add(string.Format("{0} : {1}", go.name, Utils.Array2String(myHandleCards.ToArray())));
        }

        imcards.RemoveAll(card => card == 0);
        myHandleCards.RemoveAll(card => card == 0);
        imcards.Sort();
        myHandleCards.Sort();

        string md51 = MD5Tool.Encrypt(imcards.ToArray());
        string md52 = MD5Tool.Encrypt(myHandleCards.ToArray());
        if (!md51.Equals(md52))
        {
            checkArray.Add("------- GameTableView --- CloseSocket--------");
            foreach (var line in checkArray)
            {
                Log4netHelper.GetLogger().WriteLog(line);
            }
            SocketManage.Instance.CloseSoket();
        }

    }

    /// <summary>
    /// Shows tip text that arrives through the Game_Event_Tips message.
    /// </summary>
    void OnEvnetTips(string str)
    {
        Tooltip = str;
    }
    #endregion
    #endregion
    /// <summary>
    /// 恢复出牌
    /// </summary>
    /// <param name="cards"></param>
    void RecoverOutCard(byte[] count, byte[] cards)
    {
        // All discard areas are emptied before the rebuild. count holds one discard count per
        // server chair, and cards stores each chair's discards in a block of 34, so chair 2's
        // fourth card is cards[2 * 34 + 3] = cards[71]. Cards are re-added without animation.
        foreach (GameObject go in m_OutCardAreas)
        {
            if (go.transform.childCount > 0)
            {
                GameObject[] tempGO = new GameObject[go.transform.childCount];
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    tempGO[i] = go.transform.GetChild(i).gameObject;
                }
                foreach (GameObject g in tempGO)
                {
                    NGUITools.Destroy(g);
                }
                Resources.UnloadUnusedAssets();
            }
        }
        for (int chair = 0; chair < count.Length; chair++)
        {
            for (int j = 0; j < count[chair]; j++)
            {
                byte card = cards[chair * 34 + j];
                OutCardAreaAddCard(chair, card);
            }
        }
    }
    /// <summary>
    /// 恢复组合牌
    /// </summary>
    /// <param name="cards"></param>
    void RecoverWeave(CmdHuapai.CMD_WeaveItem[] WeaveItemArray, byte[] cbWeaveCount)
    {
        // cbWeaveCount gives each server chair's weave count, and WeaveItemArray has a block of 8
        // per chair, so chair 1's third weave is WeaveItemArray[10]. Each weave is re-added with
        // animation off.
        for (int userIndex = 0; userIndex < cbWeaveCount.Length; userIndex++)
        {
            for (int i = 0; i < cbWeaveCount[userIndex]; i++)
            {
                CmdHuapai.CMD_WeaveItem weaveAction = WeaveItemArray[userIndex * 8 + i];
                WareaItemAdd((ushort)userIndex, weaveAction.cbWeaveKind, weaveAction.cbCenterCard, weaveAction.cbHuaCardCount, false);
            }
        }
    }

    /// <summary>
    /// Destroys every weave view, then replaces PlayerWareaItem with one empty dictionary per
    /// player (using the logic's player count), indexed by server chair. Children are copied to an
    /// array before destruction, so the loop does not depend on the changing child list.
    /// </summary>
    void InitWareaCards()
    {
        //销毁界面牌
        foreach (UIGrid area in m_OperateCardAreas)
        {
            if (area.transform.childCount > 0)
            {
                GameObject[] tempGO = new GameObject[area.transform.childCount];
                for (int i = 0; i < area.transform.childCount; i++)
                {
                    tempGO[i] = area.transform.GetChild(i).gameObject;
                }
                foreach (GameObject g in tempGO)
                {
                    NGUITools.Destroy(g);
                }
                Resources.UnloadUnusedAssets();
            }
        }
        m_GameData.PlayerWareaItem = new Dictionary<byte, WareaItem>[Global.CurrGameLogic.GetGamePlayerCount()];
        for (int i = 0; i < m_GameData.PlayerWareaItem.Length; ++i)
        {
            m_GameData.PlayerWareaItem[i] = new Dictionary<byte, WareaItem>();
        }
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="cardData"></param>
    void SortCard(ref byte[] cardData)
    {
        // Sorts in place with CardValueComparer, so the caller's array stays sorted afterwards.
        Array.Sort(cardData, new CardValueComparer());
    }
    /// <summary>
    /// 玩家手牌发牌
    /// </summary>
    void DrawPlayerHandCards(byte[] cards)
    {
        //统计每扇手牌
        Dictionary<byte, ArrayList> paiFanLeft = new Dictionary<byte, ArrayList>();
        // Every non-zero card is first created in the first hand group and bucketed by its Index.
        // The buckets are then packed into columns, which are moved to scene objects named
        // CardGroup_N.
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != 0x00)
            {
                GameObject card = m_CardGroups[0].GetComponent<CardGroupView>().AddCard(cards[i]);
                if (paiFanLeft.ContainsKey(card.GetComponent<Card>().Index))
                {
                    paiFanLeft[card.GetComponent<Card>().Index].Add(card);
                }
                else
                {
                    paiFanLeft.Add(card.GetComponent<Card>().Index, new ArrayList { card });
                }
            }
        }
        Dictionary<byte, ArrayList> arrangeLeft = new Dictionary<byte, ArrayList>();
        byte arrangeLeftIndex = 0;
        List<byte> fanList = paiFanLeft.Keys.ToList();
        // Keys are copied to a list because buckets are removed during the loop. Any index with
        // three or more copies becomes a column of its own.
        foreach (var item in fanList)
        {
            if (paiFanLeft[item].Count >= 3)
            {
                arrangeLeft.Add(arrangeLeftIndex, paiFanLeft[item]);
                arrangeLeftIndex++;
                paiFanLeft.Remove(item);
            }
        }
        // Each row lists three card indexes. When all three are still unassigned, their buckets
        // are merged into one column, in row order.
        byte[,] groupArray = new byte[,]
        {
            {12,13,14},
            {18,19,20},
            {10,11,0},//A,2,3
            {2,16,17},//3,9,J
            {7,8,21},//6,7,K
            {6,9,15},//5,8,Q
        };
        for (byte i = 0; i < 6; i++)
        {
            if (paiFanLeft.ContainsKey(groupArray[i, 0])
                    && paiFanLeft.ContainsKey(groupArray[i, 1])
                    && paiFanLeft.ContainsKey(groupArray[i, 2]))
            {
                int cnt = paiFanLeft[groupArray[i, 0]].Count + paiFanLeft[groupArray[i, 1]].Count + paiFanLeft[groupArray[i, 2]].Count;
                if (cnt >= 3)
                {
                    arrangeLeft.Add(arrangeLeftIndex, paiFanLeft[groupArray[i, 0]]);
                    arrangeLeft[arrangeLeftIndex].AddRange(paiFanLeft[groupArray[i, 1]]);
                    arrangeLeft[arrangeLeftIndex].AddRange(paiFanLeft[groupArray[i, 2]]);
                    arrangeLeftIndex++;
                    paiFanLeft.Remove(groupArray[i, 0]);
                    paiFanLeft.Remove(groupArray[i, 1]);
                    paiFanLeft.Remove(groupArray[i, 2]);
                }
            }
        }
        // Remaining buckets are packed in key order into shared columns, and a new column starts
        // once more than 4 cards have been added. Buckets of 2, 2 and 1 give addCount values of 2,
        // 4 and then 5, so one column holds all five cards and the next bucket starts a new
        // column.
        fanList = paiFanLeft.Keys.ToList();
        //接下来将两扇合并
        int addCount = 0;
        foreach (var item in fanList)
        {
            if (arrangeLeft.ContainsKey(arrangeLeftIndex))
            {
                arrangeLeft[arrangeLeftIndex].AddRange(paiFanLeft[item]);
            }
            else
            {
                arrangeLeft.Add(arrangeLeftIndex, paiFanLeft[item]);
            }
            addCount += paiFanLeft[item].Count;
            if (addCount > 4)
            {
                arrangeLeftIndex++;
                addCount = 0;
            }
        }
        fanList = arrangeLeft.Keys.ToList();
        // Column index i goes to CardGroup_(i+1) up to index 9, which is CardGroup_10. From index
        // 10 on, the index itself is appended, so 11 gives CardGroup_11. Each card is added to its
        // target and then removed from CardGroup_1 without arranging, and the final message asks
        // all groups to arrange.
        CardGroupView firstGroupView = GameObject.Find("CardGroup_1").GetComponent<CardGroupView>();
        foreach (byte item in fanList)
        {
            string groupName = "CardGroup_";
            if (item + 1 > 10)
                groupName += item;
            else
                groupName += (item + 1);
            CardGroupView groupView = GameObject.Find(groupName).GetComponent<CardGroupView>();
            foreach (GameObject card in arrangeLeft[item])
            {
                if (card != null)
                {
                    groupView.AddCard(card);
                    firstGroupView.RemoveCard(card, false, false);
                }
            }
        }
        arrangeLeft = null;
        paiFanLeft = null;
        MessageEvent.Instance.SendMessage("Game_Event_Arrange_All_Card_Group_", null); //自动发牌后整理排序牌
    }
    /// <summary>
    /// 销毁玩家手牌
    /// </summary>
    void ClearHandCards()
    {
        // Destroys every card in the hand groups from a snapshot of their children, then unloads
        // unused assets. Only the two scene handlers call it before redrawing.
        foreach (GameObject go in m_CardGroups)
        {
            if (go.transform.childCount > 0)
            {
                GameObject[] tempGO = new GameObject[go.transform.childCount];
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    tempGO[i] = go.transform.GetChild(i).gameObject;
                }
                for (int k = 0; k < tempGO.Length; k++)
                {
                    NGUITools.Destroy(tempGO[k]);
                    tempGO[k] = null;
                }
                Resources.UnloadUnusedAssets();
            }
        }
    }
    /// <summary>
    /// 藏了一张牌
    /// </summary>
    /// <param name="index"></param>
    void ClassifyCang(byte index)
    {
        // Gathers all hand cards with the given index, group by group, and moves them into the
        // group that holds the most, keeping the earliest group on a tie. If groups A and B hold 1
        // and 3 copies, all four end up in B. Each card is removed without arranging, added and
        // reparented, and then every group that held a copy is arranged once. Nothing happens when
        // no group holds the index.
        GameObject maxGO = null;
        List<GameObject> listCardGroup = new List<GameObject>();
        List<List<GameObject>> cangList = new List<List<GameObject>>();
        foreach (GameObject cardGroup in m_CardGroups)
        {
            List<GameObject> cardList = cardGroup.GetComponent<CardGroupView>().GetCards(index);
            if (cardList != null && cardList.Count > 0)
            {
                listCardGroup.Add(cardGroup);
                cangList.Add(cardList);
            }
        }
        if (cangList != null && cangList.Count > 0)
        {
            int maxIndex = 0;
            for (int i = 0; i < listCardGroup.Count; i++)
            {
                if (cangList[i].Count > cangList[maxIndex].Count)
                {
                    maxIndex = i;
                }
            }
            maxGO = listCardGroup[maxIndex];
        }
        if (maxGO != null && cangList != null && cangList.Count > 0)
        {
            Transform cardGroup = null;
            foreach (List<GameObject> innerGo in cangList)
            {
                foreach (var card in innerGo)
                {
                    cardGroup = card.transform.parent;
                    cardGroup.GetComponent<CardGroupView>().RemoveCard(card, false, false);
                    maxGO.GetComponent<CardGroupView>().AddCard(card);
                    card.transform.parent = maxGO.transform;
                    NGUITools.MarkParentAsChanged(card);
                }
            }
            foreach (GameObject item in listCardGroup)
            {
                item.GetComponent<CardGroupView>().Arrange();
            }
        }
    }
    /// <summary>
    /// 按钮事件绑定
    /// </summary>
    void BindEvent()
    {
        // Missing references are skipped. Both m_SetDismiss and m_BtnDismiss start the same
        // dismiss flow.
        if (m_SetDismiss != null)
        {
            UIEventListener.Get(m_SetDismiss).onClick = BtnDismissClick;
        }
        if (m_BtnMenu != null)
        {
            UIEventListener.Get(m_BtnMenu).onClick = BtnMenuClick;
        }
        if (m_BtnMenuExit != null)
        {
            UIEventListener.Get(m_BtnMenuExit).onClick = MenuExitClick;
        }
        if (m_BtnDismiss != null)
        {
            UIEventListener.Get(m_BtnDismiss).onClick = BtnDismissClick;
        }
        if (m_BtnReady != null)
        {
            UIEventListener.Get(m_BtnReady).onClick = BtnReadyCliek;
        }
        if (m_BtnShare != null)
        {
            UIEventListener.Get(m_BtnShare).onClick = BtnShareClick;
        }
    }
    /// <summary>
    /// 初始化显示
    /// </summary>
    void UIInit()
    {
        if (m_GameData.meChairID == 0)
        {

        }
        // The info panel is created under UI Root before the round-info request is sent.
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Game/GameInfoPanel");
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.name = "GameInfoPanel";
        MessageEvent.Instance.SendMessage("MDM_GF_GAME_SUB_C_GET_ROUND_INFO", null);
    }
    /// <summary>
    /// 操作面板
    /// </summary>
    /// <returns>The operate panel.</returns>
    public GameObject ShowOperatePanel()
    {
        // Each call creates a new panel under UI Root; the fixed name is what HideOperatePanel
        // searches for.
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Game/OperatePanel");
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.name = "OperatePanel";
        return prefab;
    }
    /// <summary>
    /// 游戏结束面板
    /// </summary>
    /// <returns>The game end panel.</returns>
    public GameObject ShowGameEndPanel()
    {
        // Called from OnGameEnd after its delay; the name is set in the same way as the other
        // panels.
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Game/GameEndView");
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.name = "GameEndPanel";
        return prefab;
    }
    /// <summary>
    /// 胡牌操作面板
    /// </summary>
    /// <returns>The hu operate panel.</returns>
    public GameObject ShowHuOperatePanel()
    {
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Game/HuOperatePanel");
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.name = "HuOperatePanel";
        return prefab;
    }
    /// <summary>
    /// 隐藏胡牌面板
    /// </summary>
    public void HideHuOperatePanel()
    {
        // Destroys the panel found by name and does nothing when none exists.
        GameObject go = GameObject.Find("HuOperatePanel");
        if (go != null)
        {
            NGUITools.Destroy(go);
        }
    }
    /// <summary>
    /// 展示杠后面摸牌的杠
    /// </summary>
    /// <param name="items"></param>
    /// <param name="panel"></param>
    void ShowGanTaOpearteCardGroup(List<CmdHuapai.CMD_WeaveItem> items, GameObject panel)
    {
        // Adds one five-cang entry per gan-ta candidate, flagged with true as the last argument.
        // cbCenterCard is an index here: it is turned into a value for the panel, and the hua
        // count is 2 when the index is 0, 2, 4, 6 or 8, as in OnGameOperateResult.
        GameLogic logic = Global.CurrGameLogic;
        foreach (var item in items)
        {
            byte cardValue = item.cbCenterCard;
            int huaCount = 0;
            if (cardValue == 0 || cardValue == 2 || cardValue == 4 || cardValue == 6 || cardValue == 8)
            {
                huaCount = 2;
            }
            panel.GetComponent<OperatePanelView>().SetOperateCardGroup(GameData.WIK_WU_GUI, Global.CurrGameLogic.SwitchIndex2Value(cardValue), huaCount, 0, 0, true);
        }
    }
    /// <summary>
    /// 隐藏操作面板
    /// </summary>
    public void HideOperatePanel()
    {
        GameObject go = GameObject.Find("OperatePanel");
        if (go)
        {
            NGUITools.Destroy(go);
        }
    }
    /// <summary>
    /// 菜单按钮事件
    /// </summary>
    /// <param name="go"></param>
    void BtnMenuClick(GameObject go)
    {
        // Opening the menu swaps the menu button for the close button, and MenuExitClick reverses
        // all three states.
        SoundManager.Instance.PlayButtonSound();
        m_MenuPanel.SetActive(true);
        m_BtnMenu.SetActive(false);
        m_BtnMenuExit.SetActive(true);
    }
    /// <summary>
    /// 关闭菜单
    /// </summary>
    /// <param name="go"></param>
    void MenuExitClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        m_MenuPanel.SetActive(false);
        m_BtnMenu.SetActive(true);
        m_BtnMenuExit.SetActive(false);
    }
    /// <summary>
    /// 解散房间
    /// </summary>
    /// <param name="go"></param>
    void BtnDismissClick(GameObject go)
    {
        // The click goes through MessageEvent, and Execute's Game_Event_OnClick_Dissmision case
        // then calls OnDismiss.
        SoundManager.Instance.PlayButtonSound();
        MessageEvent.Instance.SendMessage("Game_Event_OnClick_Dissmision", null);
    }
    /// <summary>
    /// 解散房间处理
    /// </summary>
    void OnDismiss()
    {
        // In the free state, chair 0 sends the creator-dismiss command. Other chairs leave the
        // room while BaoFangManager.m_CurRound is 1 or less, and request dismissal from round 2
        // on. During cang or play, every chair sends the dismiss request.
        if (m_GameData.GameStatus == GameData.GAMESTATUS_FREE)  //进行游戏但未开始
        {
            if (m_GameData.meChairID == 0)     //总是房主解散房间
            {
                SocketManage.Instance.SendCmd((int)MainCmd.MDM_GF_GAME, (int)SubCmd.MDM_GF_GAME_SUB_C_CREATER_DISMISS_ROOM, true);
            }
            else
            {

                if (BaoFangManager.m_CurRound <= 1)     //第一局
                {
                    SocketManage.Instance.SendCmd((int)MainCmd.MDM_GR_USER, (int)SubCmd.MDM_GR_USER_LEFT_ROOM, true);
                }
                else
                {
                    SocketManage.Instance.SendCmd((int)MainCmd.MDM_GF_GAME, (int)SubCmd.MDM_GF_GAME_SUB_C_CREATER_DISMISS_ROOM, true);
                }
            }
        }
        if (m_GameData.GameStatus == GameData.GAMESTATUS_CANG || m_GameData.GameStatus == GameData.GAMESTATUS_PLAY)
        {
            SocketManage.Instance.SendCmd((int)MainCmd.MDM_GF_GAME, (int)SubCmd.MDM_GF_GAME_SUB_C_CREATER_DISMISS_ROOM, true);
        }
    }
    /// <summary>
    /// 准备
    /// </summary>
    /// <param name="go"></param>
    void BtnReadyCliek(GameObject go)
    {
        // The button is not hidden here; OnUserReady hides it once the server reports the local
        // chair as ready.
        SoundManager.Instance.PlayButtonSound();
        MessageEvent.Instance.SendMessage("Game_Event_User_Ready", null);
    }

    /// <summary>
    /// 战绩分享
    /// </summary>
    /// <param name="btn"></param>
    void BtnShareClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // When the room id is 0, as OnDestroy sets it, nothing is shared. The title carries the
        // room number, and the description joins PlayerPrefs values such as GameName, which the
        // share-server-id case stores.
        if (BaoFangManager.m_RoomID == 0)
        {
            return;
        }

        string webPageUrl = "http://www.share-site.example/357/index.html";

        string title = "欢乐花牌 房号" + BaoFangManager.m_RoomID;
        string des = PlayerPrefs.GetString("GameName") + "," + PlayerPrefs.GetInt("AllRound") + "局,"
                + PlayerPrefs.GetString("ScoreType") + " " + PlayerPrefs.GetString("ZhuJinJianBan") + "," 
                + PlayerPrefs.GetString("GanTa") + "，速度来战";
        Debug.LogWarning("des:" + des);
        Wechat.Share(webPageUrl, title, des, BaoFangManager.m_RoomID.ToString());
    }
    /// <summary>
    /// svrChair is a server chair and is used directly as the TablePlayers index.
    /// </summary>
    GameGender GetPlayerGender(int svrChair)
    {
        return (GameGender)m_GameData.TablePlayers[svrChair].cbGender;
    }
    /// <summary>
    /// Builds a path under Table/ with a Boy/ or Girl/ folder, such as Table/Girl/huangpai; any
    /// other gender adds no folder.
    /// </summary>
    void PlayEventSound(GameGender gender, string ev)    //zimo
    {
        var sound = "Table/";
        switch (gender)
        {
            case GameGender.MALE:
                sound += "Boy/";
                break;
            case GameGender.FEMALE:
                sound += "Girl/";
                break;
            default:
                break;
        }
        sound += ev;
        SoundManager.Instance.PlaySound(sound);
    }
    /// <summary>
    /// 出牌声音
    /// </summary>
    /// <param name="gender"></param>
    /// <param name="index"></param>
    void PlayCardSound(GameGender gender, byte index)
    {
        var sound = "Card/";
        switch (gender)
        {
            case GameGender.MALE:
                sound += "Boy/";
                break;
            case GameGender.FEMALE:
                sound += "Girl/";
                break;
            default:
                break;
        }
        sound += index.ToString();
        SoundManager.Instance.PlaySound(sound);
    }
    void PlayOperateSound(GameGender gender, int op, bool isGanTa)
    {
        // Uses the same folder rule. Gan-ta plays ganta; otherwise the code selects dui, zhao,
        // kaifan or tong.
        var sound = "Table/";
        switch (gender)
        {
            case GameGender.MALE:
                sound += "Boy/";
                break;
            case GameGender.FEMALE:
                sound += "Girl/";
                break;
            default:
                break;
        }
        if (isGanTa)
            sound += "ganta";
        else
            switch (op)
            {
                case GameData.WIK_PENG:
                    sound += "dui";
                    break;
                case GameData.WIK_GANG:
                    sound += "zhao";
                    break;
                case GameData.WIK_LEFT:
                    sound += "kaifan";
                    break;
                case GameData.WIK_WU_GUI:
                case GameData.WIK_SI_GUI:
                    sound += "tong";
                    break;
                default:
                    break;
            }
        SoundManager.Instance.PlaySound(sound);
    }
    void PlayOutCardAnim(int chair, GameObject card)
    {
        var originPos = m_OperateAnimLocation[chair].gameObject;
        card.transform.localPosition = originPos.transform.position;
        iTween.MoveTo(card, iTween.Hash("", m_OutCardLocations[chair].transform.localPosition, "time", 1.0f));
    }
    void PlayOperatedAnim(int chair, int opCode, bool isGanTa = false)
    {
        // chair is a view slot. The icon sprite is chosen by code, with ganta taking precedence.
        // An instance is then added at the slot's animation anchor, scaled to three times its size
        // over one second, and passed through oncompleteparams to HideAnim, which destroys it.
        if (opCode == GameData.WIK_NULL) return;
        var originPos = m_OperateAnimLocation[chair].gameObject;
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Common/CommonSprite");

        var atlas = Resources.Load<UIAtlas>("Prefabs/Atlas/SDR");
        UISprite sprite = prefab.GetComponent<UISprite>();
        sprite.atlas = atlas;

        if (isGanTa)
            sprite.spriteName = "op_icon_ganta";
        else
            switch (opCode)
            {
                case GameData.WIK_PENG:
                    sprite.spriteName = "op_icon_dui";
                    break;
                case GameData.WIK_GANG:
                    sprite.spriteName = "op_icon_zhao";
                    break;
                case GameData.WIK_LEFT:
                    sprite.spriteName = "op_icon_kaifang";
                    break;
                case GameData.WIK_SI_GUI:
                    sprite.spriteName = "op_icon_sicang";
                    break;
                case GameData.WIK_WU_GUI:
                    sprite.spriteName = "op_icon_wucang";
                    break;
                default:
                    break;
            }
        prefab = NGUITools.AddChild(originPos, prefab);
        Hashtable iTweenParam = iTween.Hash(
                                      "scale", new Vector3(3f, 3f, 3f),
                                      "islocal", true,
                                      "time", 1.0f,
                                      "oncomplete", "HideAnim",
                                      "oncompletetarget", this.gameObject,
                                      "oncompleteparams", prefab);
        iTween.ScaleTo(prefab, iTweenParam);
    }
    /// <summary>
    /// Called by iTween's oncomplete with the instance created in PlayOperatedAnim.
    /// </summary>
    public void HideAnim(GameObject go)
    {
        NGUITools.Destroy(go);
    }

    /// <summary>
    /// Shown in OnGameReady and hidden whenever a hand starts or is restored.
    /// </summary>
    void SetChooseLiaoYeZi(bool isActive)
    {
        btn_CommonCard.SetActive(isActive);
        btn_LiaoYeCard.SetActive(isActive);
    }

    /// <summary>
    /// 查询玩家操作区的牌组数量
    /// </summary>
    /// <param name="Chair">玩家椅子号</param>
    /// <returns></returns>
    public static int FindUserOperateCardCount(int Chair)
    {
        // Counts weave views for a server chair. With a live Game instance, the view slot selects
        // a child of the OperateAreas object. Otherwise BackGameManager maps the chair, and slots
        // 0 and 1 read UIGrid0 and UIGrid1 while any other slot reads UIGrid2.
        if (Game.Instance != null)
        {
            int viewChair = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(DataManager.Instance.GameData.meChairID, Chair);

            GameObject operateArea = GameObject.Find("OperateAreas").transform.GetChild(viewChair).gameObject;
            return operateArea.transform.childCount;
        }
        else
        {
            int viewChair = BackGameManager.Instance.getUserChair(Chair);
            Transform operateArea = null;
            if (viewChair == 0)
                operateArea = GameObject.Find("UIGrid0").transform;
            else if (viewChair == 1)
                operateArea = GameObject.Find("UIGrid1").transform;
            else
                operateArea = GameObject.Find("UIGrid2").transform;
            return operateArea.childCount;
        }
    }
}
