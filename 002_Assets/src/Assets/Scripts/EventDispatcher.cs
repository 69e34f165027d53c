/*
 * Keeps static lists of callbacks so that the network and message layers can report results to any
 * code that is listening, without knowing who that code is. Each event follows one pattern: a
 * delegate type, a static field or event that holds the subscriber chain, an add method that
 * combines a handler in, a remove method that takes it out, and an Event method that invokes the
 * chain synchronously when it is not null. Every field is static, so the chains are shared by the
 * whole program, do not depend on any instance of this component, and survive scene loads. A
 * handler receives only the calls made after it is added, and it stays referenced until it is
 * removed.
 */
using UnityEngine;

/// <summary>
/// 事件调度器
/// 
/// </summary>
public class EventDispatcher : MonoBehaviour
{
	/// <summary>
	/// Public static delegate fields like this one are plain fields, not events. Besides going
	/// through the add and remove methods, any code can assign them outright, which replaces every
	/// subscriber, or invoke them directly.
	/// </summary>
	public delegate void UserScoreEventHandler( byte[] data );
	public static UserScoreEventHandler userScoreEventHandler;
	//用户解析PlayerData数据使用的事件
	public delegate void SceneEventHandler( byte[] data );
	/// <summary>
	/// The same byte array instance is passed to every subscriber in turn, so a handler that
	/// changes its contents also changes what later handlers see.
	/// </summary>
	public static SceneEventHandler sceneEventHandler;

	/// <summary>
	/// 系统消息 事件
	/// </summary>
	public delegate void SystemMessageEventHandler( CMD_GR_Message message );
	public static SystemMessageEventHandler systemMessageEventHandler;

	/// <summary>
	/// 坐下失败
	/// </summary>
	public delegate void UserSitFailedEventHandler( byte[] data );
	public static UserSitFailedEventHandler userSitFailedEventHandler;

	/// <summary>
	/// 用户登录出错 事件
	/// </summary>
	public delegate void UserLogonErrorEventHandler( CMD_GR_LogonError logonError );
	public static UserLogonErrorEventHandler userLogonErrorEventHandler;

	/// <summary>
	/// 用户 发送 keepLive 事件
	/// </summary>
	public delegate void UserDetectSocketEventHandler();
	public static UserDetectSocketEventHandler userDetectSocketEventHandler;

	/// <summary>
	/// 用户登录 完成 事件
	/// </summary>
	public delegate void UserLogonFinishEventHandler( GamePlayer player );
	public static UserLogonFinishEventHandler userLogonFinishEventHandler;

	//用户进入事件
	public delegate void UserComeEventHandler( GamePlayer player );
	public static UserComeEventHandler userComeEventHandler;

	/// <summary>
	/// 用户  在房间的 状态 事件
	/// </summary>
	public delegate void RoomUserStatusEventHandler( CMD_GR_UserStatus userStatus );
	public static RoomUserStatusEventHandler roomUserStatusEventHandler;

	/// <summary>
	/// 用户状态 事件
	/// </summary>
	public delegate void UserStatusEventHandler( CMD_GR_UserStatus userStatus );
	/// <summary>
	/// This type has the same signature as RoomUserStatusEventHandler, but the two are distinct
	/// types. A method group converts to either one, yet a delegate instance of one cannot be
	/// passed where the other is expected.
	/// </summary>
	public static UserStatusEventHandler userStatusEventHandler;

	/// <summary>
	/// 椅子状态 事件
	/// </summary>
	public delegate void TableInfoEventHandler( CMD_GR_TableInfo userStatus );
	public static TableInfoEventHandler tableInfoEventHandler;

	//桌子状态
	public delegate void TableStatusEventHandler( CMD_GR_TableStatus userStatus );
	/// <summary>
	/// This field is reached through EventTableStatus and the add and remove TableStatus methods,
	/// whose names do not match its spelling.
	/// </summary>
	public static TableStatusEventHandler tablerStatusEventHandler;

	//礼物消息
	public delegate void SendGiftNotifyEventHandler( CMD_GF_GiftNotify giftNotify );
	public static SendGiftNotifyEventHandler sendGiftNotifyHandler;

	//道具列表
	public delegate void GetPropListEventHandler( CMD_PROP_LIST proplist );
	public static GetPropListEventHandler getPropListEventHandler;

	//购买道具
	public delegate void UserBuyBoxEventHandler( byte isget );
	/// <summary>
	/// This chain is fired by EventUserPropBox and filled by the addUserPropBoxEventHandler
	/// overload that takes this delegate type.
	/// </summary>
	public static UserBuyBoxEventHandler userBuyBoxEventHandler;

	//喇叭广播
	public delegate void BuglePropertyEventHandler( CMD_GF_BugleProperty bugleProperty );
	public static BuglePropertyEventHandler buglePropertyEventHandler;

	//自已是用道具
	public delegate void UserPropBoxEventHandler( CMD_USER_PROP_BOX userPropBox );
	/// <summary>
	/// This chain is fired by the UserPropBox method, not by EventUserPropBox. It is filled by the
	/// addUserPropBoxEventHandler overload that takes this delegate type.
	/// </summary>
	public static UserPropBoxEventHandler userPropBoxEventHandler;

	//设置房间的背景
	public delegate void CMD_GF_Option_EventHandler( CMD_GF_Option option );
	public static CMD_GF_Option_EventHandler cmd_GF_Option_EventHandler;

	//网站登录
	public delegate void HttpFinishEventHandler( string content );
	/// <summary>
	/// This field holds at most one handler when it is set through addHttpFinishEventHandler,
	/// because that method clears it before adding.
	/// </summary>
	public static HttpFinishEventHandler httpFinishEventHanlder;

	//比赛结果事件
	public delegate void MatchResult2EventHanlder( CMD_GR_MatchResult2 result );
	public static MatchResult2EventHanlder matchResult2EventHanlder;

	//比赛状态事件
	public delegate void MatchStatusEventHandler( int status );
	public static MatchStatusEventHandler matchStatusEventHandler;

	//保险柜操作
	public delegate void SafeBoxOperateEventHanlder( CMD_GP_BankOpreateResult resurt );
	public static SafeBoxOperateEventHanlder safeBoxOperateEventHanlder;

	//低保领取
	public delegate void BankRuptcyEventHanlder( CMD_GP_LowPro_Info cmd_GP_LowPro_Get );
	public static BankRuptcyEventHanlder bankRuptcyEventHanlder;

	//领低保查询结果
	public delegate void GetLowProEventHanlder( CMD_GP_LowPro_Return result );
	public static GetLowProEventHanlder getLowProEventHanlder;

	//请求个人信息查询结果
	public delegate void ReqUserInfoEventHanlder( CMD_GP_UserScore result );
	public static ReqUserInfoEventHanlder reqUserInfoEventHanlder;

	//用户聊天
	public delegate void UserChatEventHanlder( CMD_GR_UserChat chat );
	public static UserChatEventHanlder userChatEventHanlder;

	//OnGF_USER_CHAT
	public delegate void GameUserChatEventHanlder( CMD_GR_UserChat chat );
	/// <summary>
	/// This chain is separate from userChatEventHanlder even though both take CMD_GR_UserChat. A
	/// chat reaches only the chain whose Event method the caller picks.
	/// </summary>
	public static GameUserChatEventHanlder GameuserChatEventHanlder;

	//上传头像
	public delegate void UploadFaceEventHanlder( CMD_GP_UploadFaceResult result );
	public static UploadFaceEventHanlder uploadFaceEventHanlder;

	//下载头像成功
	public delegate void DownloadFaceEventHanlder( CMD_GP_DownloadFaceSuccess result );
	public static DownloadFaceEventHanlder downloadFaceEventHanlder;

	//图片下载完成
	public delegate void DownloadFinishEventHanlder( uint userid, string path );
	public static DownloadFinishEventHanlder downloadFinishEventHanlder;

	//比赛场列表返回
	public delegate void GamelistFinishEventHanlder();
	public static GamelistFinishEventHanlder gamelistFinishEventHanlder;

	/// <summary>
	/// Start is empty, and so is Update. Nothing in the class depends on an instance existing,
	/// because all of its state is static.
	/// </summary>
	void Start()
	{
	}

	void Update()
	{
	}

	#region 网络层的相关回调 ：实现了连接、数据发送、socket接收、网络错误监听
	/*添加连接回调 网络层sockt连接成功后发送*/
	public delegate void ConnectCallbackEventHandler();
	/// <summary>
	/// This is a private event, so code outside the class can reach it only through the three
	/// methods below. Unlike the public delegate fields, it cannot be reassigned or invoked from
	/// elsewhere.
	/// </summary>
	private static event ConnectCallbackEventHandler ConnectCallbackEvent;
	
	public static void EventConnectCallback()
	{
		// A field-like event is null until its first handler is added and becomes null again when
		// the last one is removed. Invoking it while null would throw NullReferenceException, so
		// with no subscribers the call does nothing.
		if ( ConnectCallbackEvent != null )
		{		
			// The handlers run synchronously on the caller's thread, in the order they were added.
			// If one throws, the later ones are skipped and the exception reaches whoever called
			// EventConnectCallback.
			ConnectCallbackEvent();
		}
	}
	
	public static void addEventConnectCallback( ConnectCallbackEventHandler func )
	{
		// Combining appends to the chain without checking for duplicates. If A is added twice, one
		// EventConnectCallback call runs A twice.
		ConnectCallbackEvent += func;
	}
	
	public static void removeEventConnectCallback( ConnectCallbackEventHandler func )
	{
		// Removal takes out the last-added matching handler. Removing one that was never added
		// leaves the chain unchanged, and removing the only one sets the event back to null.
		// Example: add A, add B, remove A, and only B remains.
		ConnectCallbackEvent -= func;
	}

	/*添加数据发送回调 网络层sockt发送数据时# */
	public delegate void SendCallbackEventHandler();
	private static event SendCallbackEventHandler SendCallbackEvent;
	
	public static void EventSendCallback()
	{
		if ( SendCallbackEvent != null )
		{		
			// This event carries no arguments, so handlers learn nothing about the data that was
			// sent from the call itself.
			SendCallbackEvent();
		}
	}
	
	public static void addEventSendCallback( SendCallbackEventHandler func )
	{
		SendCallbackEvent += func;
	}
	
	public static void removeEventSendCallback( SendCallbackEventHandler func )
	{
		SendCallbackEvent -= func;
	}
	/*添加接收数据回调 网络层sockt接收数据时 把接收的数据发送到跟消息层的事件回调里 */
	public delegate void ReceiveCallbackEventHandler();
	private static event ReceiveCallbackEventHandler ReceiveCallbackEvent;
	
	public static void EventReceiveCallback()
	{
		if ( ReceiveCallbackEvent != null )
		{		
			// Handlers get no payload here. Any received data has to be read through references
			// the handlers already hold.
			ReceiveCallbackEvent();
		}
	}
	
	public static void addEventReceiveCallback( ReceiveCallbackEventHandler func )
	{
		ReceiveCallbackEvent += func;
	}
	
	public static void removeEventReceiveCallback( ReceiveCallbackEventHandler func )
	{
		ReceiveCallbackEvent -= func;
	}
	/*添加发送KNSocket回调 网络层接收到 发送KeepLive 时发送*/
	public delegate void NetKNDetectSocketEventHandler();
	/// <summary>
	/// Despite its lowercase, handler-style name, this is a private event, like
	/// ConnectCallbackEvent.
	/// </summary>
	private static event NetKNDetectSocketEventHandler netKNDetectSocketEventHandler;
	
	public static void EventNetKNDetectSocket()
	{
		if ( netKNDetectSocketEventHandler != null )
		{		
			netKNDetectSocketEventHandler();
		}
	}
	
	public static void addNetKNDetectSocketEventHandler( NetKNDetectSocketEventHandler func )
	{
		netKNDetectSocketEventHandler += func;
	}
	
	public static void removeNetKNDetectSocketEventHandler( NetKNDetectSocketEventHandler func )
	{
		netKNDetectSocketEventHandler -= func;
	}
	
	/*添加网络错误回调 netStart 中添加 class SocketEvent*/
	public delegate void NetErrorEventHandler( SocketEvent netError );
	private static event NetErrorEventHandler netErrorEventCallback;
	

	public static void EventNetError( SocketEvent netError )
	{
		if ( netErrorEventCallback != null )
		{		
			// The same SocketEvent instance goes to each subscriber, so a change made by one
			// handler is visible to the ones after it.
			netErrorEventCallback( netError );
		}
	}
	
	public static void addNetErrorEventHandler( NetErrorEventHandler func )
	{
		netErrorEventCallback += func;
	}
	
	public static void removeNetErrorEventHandler( NetErrorEventHandler func )
	{
		netErrorEventCallback -= func;
	}

	#endregion
	
	#region 登录  ： 登录按钮按下去后向服务器发送协议请求，用户输入昵称再发送创建账号协议
		/* 添加登录消息回调*/
		public delegate void LoginResultEventHandle( int result, string msg );
		private static event LoginResultEventHandle LoginResultCallbackEvent;
	
		public static void EventLoginResult( int result, string msg )
		{
			if ( LoginResultCallbackEvent != null )
			{		
				// result and msg are forwarded unchanged. This class gives the result codes no
				// meaning: the caller sets them and the handlers read them.
				LoginResultCallbackEvent( result, msg );
			}
		}
		
		public static void addEventLoginResult( LoginResultEventHandle func )
		{
			LoginResultCallbackEvent += func;
		}
		
		public static void removeEventLoginResult( LoginResultEventHandle func )
		{
			LoginResultCallbackEvent -= func;
		}
		
		/*添加签到回调*/
		public delegate void LoginRewardsResultEventHandle( CMD_GP_NewSignReturn result );
		private static event LoginRewardsResultEventHandle LoginRewardsResultCallbackEvent;
	
	
		public static void EventLoginRewardsResult( CMD_GP_NewSignReturn result )
		{
			if ( LoginRewardsResultCallbackEvent != null )
			{		
				LoginRewardsResultCallbackEvent( result );
			}
		}
		
		public static void addEventLoginRewardsResult( LoginRewardsResultEventHandle func )
		{
			// Clearing first makes this a replace, not an add. After adding A and then B, only B
			// receives EventLoginRewardsResult, and any handler registered earlier elsewhere is
			// dropped without notice.
			LoginRewardsResultCallbackEvent = null;
			LoginRewardsResultCallbackEvent += func;
		}
		
		public static void removeEventLoginRewardsResult( LoginRewardsResultEventHandle func )
		{
			// After a replacement, removing an older handler does nothing, because that handler is
			// no longer in the chain.
			LoginRewardsResultCallbackEvent -= func;
		}
		//邮件操作回调
		public delegate void MailOperateResultEventHandle( CMD_Mail_Operate_result result );
		/// <summary>
		/// As a public event, this can be subscribed to with += and -= from outside without going
		/// through the add methods. Only this class can invoke it or set it to null.
		/// </summary>
		public static event MailOperateResultEventHandle MailOperateResultCallbackEvent;
	
		public static void EventMailOperateResult( CMD_Mail_Operate_result result )
		{
			if ( MailOperateResultCallbackEvent != null )
			{		
				MailOperateResultCallbackEvent( result );
			}
		}
		
		public static void addEventMailOperateResult( MailOperateResultEventHandle func )
		{
			MailOperateResultCallbackEvent += func;
		}
		
		public static void removeEventMailOperateResult( MailOperateResultEventHandle func )
		{
			MailOperateResultCallbackEvent -= func;
		}
		/*添加修改密码回调*/
		public delegate void ModifyPwdResultEventHandle( CMD_GP_ModifyLogonPwdResult result );
		/// <summary>
		/// This event is public, so other code can add a second handler directly with +=. The next
		/// addEventModifyPwdResult call then drops that handler along with all the others.
		/// </summary>
		public static event ModifyPwdResultEventHandle ModifyLogonPwdResultCallbackEvent;
	
		public static void EventModifyPwdResult( CMD_GP_ModifyLogonPwdResult result )
		{
			if ( ModifyLogonPwdResultCallbackEvent != null )
			{		
				ModifyLogonPwdResultCallbackEvent( result );
			}
		}
		
		public static void addEventModifyPwdResult( ModifyPwdResultEventHandle func )
		{
			// This reset makes password results go to the most recently added handler only, unlike
			// the individual-data event below, which keeps every subscriber.
			ModifyLogonPwdResultCallbackEvent = null;
			ModifyLogonPwdResultCallbackEvent += func;
		}
		
		/*添加更改个人资料回调*/
		public delegate void ModifyIndividualResultEventHandle( CMD_GP_ModifyIndividualResult result );
		public static event ModifyIndividualResultEventHandle ModifyIndividualResultCallbackEvent;
	
		public static void EventModifyIndividualResult( CMD_GP_ModifyIndividualResult result )
		{
			if ( ModifyIndividualResultCallbackEvent != null )
			{		
				ModifyIndividualResultCallbackEvent( result );
			}
		}
		
		public static void addEventModifyIndividualResult( ModifyIndividualResultEventHandle func )
		{
			// This is a plain combine, so several handlers can all receive the same
			// modify-individual result.
			ModifyIndividualResultCallbackEvent += func;
		}
		
		public static void removeEventModifyIndividualResult( ModifyIndividualResultEventHandle func )
		{
			ModifyIndividualResultCallbackEvent -= func;
		}
	#endregion
	#region  事件回调 坐下、坐下失败、用户登录失败、发送、、发送keeplive、用户登录完成、用户进入房间
	/// <summary>
	/// 系统消息 事件
	/// </summary>

	public static void EventSystemMessage( CMD_GR_Message message )
	{
		// This reads a public field that any code may have replaced by direct assignment, so the
		// chain invoked is whatever was assigned last.
		if ( systemMessageEventHandler != null )
		{	
			systemMessageEventHandler( message );
		}
	}

	public static void addSystemMessageEventHandler( SystemMessageEventHandler func )
	{
		systemMessageEventHandler += func;
	}

	public static void removeSystemMessageEventHandler( SystemMessageEventHandler func )
	{
		systemMessageEventHandler -= func;
	}
			
			
	/// <summary>
	/// 用户得分 事件
	/// </summary>
	
	public static void EventUserScore( byte[] data )
	{
		if ( userScoreEventHandler != null )
		{	
			// The raw score bytes are passed as they are. Each handler parses the buffer itself,
			// and all handlers share the same array.
			userScoreEventHandler( data );
		}
	}
	
	public static void addUserScoreEventHandler( UserScoreEventHandler func )
	{
		userScoreEventHandler += func;
	}
	
	public static void removeUserScoreEventHandler( UserScoreEventHandler func )
	{
		userScoreEventHandler -= func;
	}
	
	/// <summary>
	/// 坐下失败 事件
	/// </summary>
	
	public static void EventSitFailed( byte[] data )
	{
		if ( userSitFailedEventHandler != null )
		{	
			// As with the score event, the sit-failure payload stays as raw bytes for subscribers
			// to decode.
			userSitFailedEventHandler( data );
		}
	}
	
	public static void addUserSitFailedEventHandler( UserSitFailedEventHandler func )
	{
		userSitFailedEventHandler += func;
	}
	
	public static void removeUserSitFailedEventHandler( UserSitFailedEventHandler func )
	{
		userSitFailedEventHandler -= func;
	}
	
	/// <summary>
	/// 用户登录出错 事件
	/// </summary>
	
	public static void EventUserLogonError( CMD_GR_LogonError logonError )
	{
		if ( userLogonErrorEventHandler != null )
		{		
			userLogonErrorEventHandler( logonError );
		}
	}
	
	public static void addUserLogonErrorEventHandler( UserLogonErrorEventHandler func )
	{
		userLogonErrorEventHandler += func;
	}
	
	public static void removeUserLogonErrorEventHandler( UserLogonErrorEventHandler func )
	{
		userLogonErrorEventHandler -= func;
	}
	
	/// <summary>
	/// 用户 发送 keepLive 事件
	/// </summary>
	
	public static void EventUserDetectSocke()
	{
		// This chain is separate from netKNDetectSocketEventHandler. Firing EventUserDetectSocke
		// does not fire EventNetKNDetectSocket, and the reverse is also true.
		if ( userDetectSocketEventHandler != null )
		{		
			userDetectSocketEventHandler();
		}
	}
	
	public static void addUserDetectSocketEventHandler( UserDetectSocketEventHandler func )
	{
		userDetectSocketEventHandler += func;
	}
	
	public static void removeUserDetectSocketEventHandler( UserDetectSocketEventHandler func )
	{
		userDetectSocketEventHandler -= func;
	}
	
	/// <summary>
	/// 用户登录 完成 事件
	/// </summary>

	public static void EventUserLogonFinish( GamePlayer player )
	{
		if ( userLogonFinishEventHandler != null )
		{		
			// The same GamePlayer reference goes to each handler, so any changes a handler makes
			// to it are shared.
			userLogonFinishEventHandler( player );
		}
	}
	
	public static void addUserLogonFinishEventHandler( UserLogonFinishEventHandler func )
	{
		userLogonFinishEventHandler += func;
	}
	
	public static void removeUserLogonFinishEventHandler( UserLogonFinishEventHandler func )
	{
		userLogonFinishEventHandler -= func;
	}
					
	/// <summary>
	/// 用户进入 事件
	/// </summary>
	
	public static void EventUserCome( GamePlayer player )
	{
		if ( userComeEventHandler != null )
		{		
			userComeEventHandler( player );
		}
	}
	
	public static void addUserComeEventHandler( UserComeEventHandler func )
	{
		userComeEventHandler += func;
	}
	
	public static void removeUserComeEventHandler( UserComeEventHandler func )
	{
		userComeEventHandler -= func;
	}

	
	/// <summary>
	/// 用户  在房间的 状态 事件
	/// </summary>
	
	public static void EventRoomUserStatus( CMD_GR_UserStatus userStatus )
	{
		if ( roomUserStatusEventHandler != null )
		{		
			// Room-level status goes to roomUserStatusEventHandler only. EventUserStatus below
			// feeds a different chain with the same payload type.
			roomUserStatusEventHandler( userStatus );
		}
	}
	
	public static void addRoomUserStatusEventHandler( RoomUserStatusEventHandler func )
	{
		roomUserStatusEventHandler += func;
	}
	
	public static void removeRoomUserStatusEventHandler( RoomUserStatusEventHandler func )
	{
		roomUserStatusEventHandler -= func;
	}
	
	/// <summary>
	/// 用户状态 事件
	/// </summary>
	
	public static void EventUserStatus( CMD_GR_UserStatus userStatus )
	{
		if ( userStatusEventHandler != null )
		{		
			userStatusEventHandler( userStatus );
		}
	}
	
	public static void addUserStatusEventHandler( UserStatusEventHandler func )
	{
		userStatusEventHandler += func;
	}
	
	public static void removeUserStatusEventHandler( UserStatusEventHandler func )
	{
		userStatusEventHandler -= func;
	}
	/// <summary>
	/// 桌子状态 事件
	/// </summary>
	
	public static void EventTableInfo( CMD_GR_TableInfo tableInfo )
	{
		if ( tableInfoEventHandler != null )
		{		
			// The table info goes to tableInfoEventHandler, whose delegate calls its parameter
			// userStatus.
			tableInfoEventHandler( tableInfo );
		}
	}
	
	public static void addTableInfoEventHandler( TableInfoEventHandler func )
	{
		tableInfoEventHandler += func;
	}
	
	public static void removeTableInfoEventHandler( TableInfoEventHandler func )
	{
		tableInfoEventHandler -= func;
	}
	
	/// <summary>
	/// 桌子状态 事件
	/// </summary>
	
	public static void EventTableStatus( CMD_GR_TableStatus tableStatus )
	{
		if ( tablerStatusEventHandler != null )
		{		
			tablerStatusEventHandler( tableStatus );
		}
	}
	
	public static void addTableStatusEventHandler( TableStatusEventHandler func )
	{
		tablerStatusEventHandler += func;
	}
	
	public static void removeTableStatusEventHandler( TableStatusEventHandler func )
	{
		tablerStatusEventHandler -= func;
	}
	
	/// <summary>
	/// 礼物消息 事件
	/// </summary>
	
	public static void EventGiftNotify( CMD_GF_GiftNotify giftNotify )
	{
		if ( sendGiftNotifyHandler != null )
		{		
			sendGiftNotifyHandler( giftNotify );
		}
	}
	
	public static void addSendGiftNotifyEventHandler( SendGiftNotifyEventHandler func )
	{
		sendGiftNotifyHandler += func;
	}
	
	public static void removeSendGiftNotifyEventHandler( SendGiftNotifyEventHandler func )
	{
		sendGiftNotifyHandler -= func;
	}
	
	/// <summary>
	/// 道具列表 事件
	/// </summary>
	
	public static void EventGetPropList( CMD_PROP_LIST proplist )
	{
		if ( getPropListEventHandler != null )
		{		
			getPropListEventHandler( proplist );
		}
	}
	
	public static void addgetPropListEventHandler( GetPropListEventHandler func )
	{
		getPropListEventHandler += func;
	}
	
	public static void removegetPropListEventHandler( GetPropListEventHandler func )
	{
		getPropListEventHandler -= func;
	}
	
	//道具购买回调
	
	public static void EventUserPropBox( byte get )
	{
		if ( userBuyBoxEventHandler != null )
		{		
			// The byte is forwarded without being interpreted. This method fires the purchase
			// chain, userBuyBoxEventHandler, and not userPropBoxEventHandler.
			userBuyBoxEventHandler( get );
		}
	}
	
	/// <summary>
	/// This overload shares its name with the one that takes UserPropBoxEventHandler, and the
	/// compiler picks between them by parameter type. A method that takes a byte lands here; one
	/// that takes CMD_USER_PROP_BOX lands in the other.
	/// </summary>
	public static void addUserPropBoxEventHandler( UserBuyBoxEventHandler func )
	{
		userBuyBoxEventHandler += func;
	}
	
	/// <summary>
	/// Removal follows the same overload rule, so a handler is removed from the chain that matches
	/// its parameter type.
	/// </summary>
	public static void removeUserPropBoxEventHandler( UserBuyBoxEventHandler func )
	{
		userBuyBoxEventHandler -= func;
	}
	
	//广播道具
	public static void EventBugleProperty( CMD_GF_BugleProperty bugleProperty )
	{
		if ( buglePropertyEventHandler != null )
		{		
			buglePropertyEventHandler( bugleProperty );
		}
	}
	
	public static void addBuglePropertyEventHandler( BuglePropertyEventHandler func )
	{
		buglePropertyEventHandler += func;
	}
	
	public static void removeBuglePropertyEventHandler( BuglePropertyEventHandler func )
	{
		buglePropertyEventHandler -= func;
	}
	// Use for GF_Option  房间自定义的全局命令
	public static void Event_CMD_GF_Option( CMD_GF_Option option )
	{
		if ( cmd_GF_Option_EventHandler != null )
		{		
			// The option payload is forwarded unchanged to every subscriber of
			// cmd_GF_Option_EventHandler.
			cmd_GF_Option_EventHandler( option );
		}
	}
	
	public static void addCMD_GF_Option_EventHandler( CMD_GF_Option_EventHandler func )
	{
		cmd_GF_Option_EventHandler += func;
	}
	
	public static void removeCMD_GF_Option_EventHandler( CMD_GF_Option_EventHandler func )
	{
		cmd_GF_Option_EventHandler -= func;
	}
	
	//自已是用道具事件
	public static void UserPropBox( CMD_USER_PROP_BOX userPropBox )
	{
		if ( userPropBoxEventHandler != null )
		{		
			// This method has no Event prefix, but it is the only method here that fires
			// userPropBoxEventHandler.
			userPropBoxEventHandler( userPropBox );
		}
	}
	
	public static void addUserPropBoxEventHandler( UserPropBoxEventHandler func )
	{
		userPropBoxEventHandler += func;
	}
	
	/// <summary>
	/// This overload removes from userPropBoxEventHandler. The byte-typed overload above removes
	/// from the purchase chain.
	/// </summary>
	public static void removeUserPropBoxEventHandler( UserPropBoxEventHandler func )
	{
		userPropBoxEventHandler -= func;
	}
	/// <summary>
	/// Scene 事件
	/// </summary>
	
	public static void EventScene( byte[] data )
	{
		if ( sceneEventHandler != null )
		{	
			// The scene bytes go unparsed to every subscriber in turn.
			sceneEventHandler( data );
		}
	}
	
	public static void addSceneEventHandler( SceneEventHandler func )
	{
		sceneEventHandler += func;
	}
	
	public static void removeSceneEventHandler( SceneEventHandler func )
	{
		sceneEventHandler -= func;
	}
	
	//网站登录
	public static void EventHttpFinish( string content )
	{
		if ( httpFinishEventHanlder != null )
		{		
			httpFinishEventHanlder( content );
		}
	}
	
	public static void addHttpFinishEventHandler( HttpFinishEventHandler func )
	{
		// As with the other reset methods, adding replaces the whole chain: after adding A and
		// then B, EventHttpFinish calls only B.
		httpFinishEventHanlder = null;
		httpFinishEventHanlder += func;
	}
	
	public static void removeHttpFinishEventHandler( HttpFinishEventHandler func )
	{
		// This works only if func is still the current handler. Once a later add has replaced it,
		// the call does nothing.
		httpFinishEventHanlder -= func;
	}
	//比赛结果
	public static void EventMatchResult2( CMD_GR_MatchResult2 result )
	{
		if ( matchResult2EventHanlder != null )
		{		
			// The match result structure is handed to each subscriber as is.
			matchResult2EventHanlder( result );
		}
	}
	
	public static void addMatchResult2EventHanlder( MatchResult2EventHanlder func )
	{
		matchResult2EventHanlder += func;
	}
	
	public static void removeMatchResult2EventHanlder( MatchResult2EventHanlder func )
	{
		matchResult2EventHanlder -= func;
	}
	
	//比赛状态
	public static void EventMatchStatus( int status )
	{
		if ( matchStatusEventHandler != null )
		{		
			// The integer status is forwarded raw. This class defines no values for it.
			matchStatusEventHandler( status );
		}
	}
	
	public static void addMatchStatusEventHandler( MatchStatusEventHandler func )
	{
		matchStatusEventHandler += func;
	}
	
	public static void removeMatchStatusEventHandler( MatchStatusEventHandler func )
	{
		matchStatusEventHandler -= func;
	}
	
	//保险柜结果
	public static void EventSafeBoxOperate( CMD_GP_BankOpreateResult resurt )
	{
		if ( safeBoxOperateEventHanlder != null )
		{		
			// The bank operation result is passed unchanged to the handlers of
			// safeBoxOperateEventHanlder.
			safeBoxOperateEventHanlder( resurt );
		}
	}
	
	public static void addSafeBoxOperateEventHanlder( SafeBoxOperateEventHanlder func )
	{
		safeBoxOperateEventHanlder += func;
	}
	
	public static void removeSafeBoxOperateEventHanlder( SafeBoxOperateEventHanlder func )
	{
		safeBoxOperateEventHanlder -= func;
	}
	//领低保
	public static void EventOnBankRuptcy( CMD_GP_LowPro_Info BankRuptcy )
	{
		if ( bankRuptcyEventHanlder != null )
		{	
			// The CMD_GP_LowPro_Info payload goes to bankRuptcyEventHanlder. Query results use a
			// separate chain, fired through EventGetLowPro.
			bankRuptcyEventHanlder( BankRuptcy );
		}
	}
	
	public static void addGameBankRuptcyEventHandler( BankRuptcyEventHanlder func )
	{
		bankRuptcyEventHanlder += func;
	}
	
	public static void removeGameBankRuptcyEventHandler( BankRuptcyEventHanlder func )
	{
		bankRuptcyEventHanlder -= func;
	}
	//领低保查询结果
	public static void EventGetLowPro( CMD_GP_LowPro_Return result )
	{
		if ( getLowProEventHanlder != null )
		{		
			getLowProEventHanlder( result );
		}
	}
	
	public static void addGetLowProEventHandler( GetLowProEventHanlder func )
	{
		getLowProEventHanlder += func;
	}
	
	public static void removeGetLowProEventHandler( GetLowProEventHanlder func )
	{
		getLowProEventHanlder -= func;
	}
	//请求个人信息查询结果
	public static void EventReqUserInfo( CMD_GP_UserScore result )
	{
		if ( reqUserInfoEventHanlder != null )
		{		
			// The CMD_GP_UserScore result goes only to reqUserInfoEventHanlder. It does not reach
			// userScoreEventHandler, which takes raw bytes.
			reqUserInfoEventHanlder( result );
		}
	}
	
	public static void addReqUserInfoEventHandler( ReqUserInfoEventHanlder func )
	{
		reqUserInfoEventHanlder += func;
	}
	
	public static void removeReqUserInfoEventHandler( ReqUserInfoEventHanlder func )
	{
		reqUserInfoEventHanlder -= func;
	}
	//用户聊天
	public static void EventUserChat( CMD_GR_UserChat chat )
	{
		if ( userChatEventHanlder != null )
		{		
			userChatEventHanlder( chat );
		}
	}
	
	public static void addUserChatEventHandler( UserChatEventHanlder func )
	{
		userChatEventHanlder += func;
	}
	
	public static void removeUserChatEventHandler( UserChatEventHanlder func )
	{
		userChatEventHanlder -= func;
	}
	//游戏中的聊天
	public static void EventGameUserChat( CMD_GR_UserChat chat )
	{
		if ( GameuserChatEventHanlder != null )
		{		
			// In-game chat uses GameuserChatEventHanlder, so handlers added through
			// addUserChatEventHandler do not see these messages.
			GameuserChatEventHanlder( chat );
		}
	}
	
	public static void addGameUserChatEventHandler( GameUserChatEventHanlder func )
	{
		GameuserChatEventHanlder += func;
	}
	
	public static void removeGameUserChatEventHandler( GameUserChatEventHanlder func )
	{
		GameuserChatEventHanlder -= func;
	}
	
	//头像上传返回
	public static void EventUploadFace( CMD_GP_UploadFaceResult result )
	{
		if ( uploadFaceEventHanlder != null )
		{		
			// The upload result is forwarded unchanged to each subscriber.
			uploadFaceEventHanlder( result );
		}
	}
	
	public static void addUploadFaceEventHandler( UploadFaceEventHanlder func )
	{
		uploadFaceEventHanlder += func;
	}
	
	public static void removeUploadFaceEventHandler( UploadFaceEventHanlder func )
	{
		uploadFaceEventHanlder -= func;
	}
	
	//头像下载返回
	public static void EventDownloadFace( CMD_GP_DownloadFaceSuccess result )
	{
		if ( downloadFaceEventHanlder != null )
		{		
			// This chain is separate from downloadFinishEventHanlder. Handlers that need both
			// calls must register for each one.
			downloadFaceEventHanlder( result );
		}
	}
	
	public static void addDownloadFaceEventHandler( DownloadFaceEventHanlder func )
	{
		downloadFaceEventHanlder += func;
	}
	
	public static void removeDownloadFaceEventHandler( DownloadFaceEventHanlder func )
	{
		downloadFaceEventHanlder -= func;
	}
	//图片下载完成
	public static void EventDownloadFinish( uint userid, string path )
	{
		if ( downloadFinishEventHanlder != null )
		{		
			// Both userid and path reach each handler unchanged. No check is made on path, so
			// handlers see whatever string the caller passed, null included.
			downloadFinishEventHanlder( userid, path );
		}
	}
	
	public static void addDownloadFinishEventHandler( DownloadFinishEventHanlder func )
	{
		downloadFinishEventHanlder += func;
	}
	
	public static void removeDownloadFinishEventHandler( DownloadFinishEventHanlder func )
	{
		downloadFinishEventHanlder -= func;
	}
	//比赛场列表返回
	public static void EventGamelistFinish()
	{
		if ( gamelistFinishEventHanlder != null )
		{		
			// This event has no arguments, so handlers must read the returned list through their
			// own references.
			gamelistFinishEventHanlder();
		}
	}
	
	public static void addGamelistFinishEventHandler( GamelistFinishEventHanlder func )
	{
		gamelistFinishEventHanlder += func;
	}
	
	public static void removeGamelistFinishEventHandler( GamelistFinishEventHanlder func )
	{
		// Removing the last handler makes the field null again, so a later EventGamelistFinish
		// call does nothing until a new handler is added.
		gamelistFinishEventHanlder -= func;
	}
	#endregion
}
