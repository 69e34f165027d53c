/*
 * Builds and sends the client's outgoing network requests, and defines the fixed binary layouts
 * exchanged with the server. Each Send method in SendUtilsPlatform fills a request object, mostly
 * from the shared DataManager.Instance.UserData cache and Global settings. It serializes the
 * object with ToArray and hands the bytes to SocketManage.Instance.SendData together with a main
 * and sub command pair. The StructBase subclasses mirror packet layouts field by field: outgoing
 * ones override ToArray, incoming ones override Init and read fields in exact wire order, and each
 * exposes a static Size. Several senders cut unused space off the end of a buffer, so only the
 * used part of a variable-length field goes on the wire.
 */
using System;
using System.Text;


using UnityEngine;
using LitJson;


/// <summary>
/// Stateless helpers: every method is static, reads the cached user data at the moment of the call
/// and sends at once. UserData must therefore already be filled in before most of these are called.
/// </summary>
internal class SendUtilsPlatform {
	public static void SendRequestGamelist() {
		Debug.Log("请求列表");
		// The entry point is the fixed text "www", the same value the login and password-change
		// requests send, and the list is requested for Global.GameKind.
		CMD_GP_ReqList reqlist = new CMD_GP_ReqList();
		reqlist.dwUserID = DataManager.Instance.UserData.userID;
		reqlist.cUserClassLevel = DataManager.Instance.UserData.userClassLevel;
		reqlist.szUserEntryPoint = "www";
		reqlist.wKindID = Global.GameKind;
		SocketManage.Instance.SendData((ushort)MDM_GP_LIST.MDM_GP_LIST, (ushort)SUB_GP_LIST.SUB_GP_GET_LIST, reqlist.ToArray());	
	}

	/// <summary>
	/// 大厅内发送坐下请求
	/// </summary>
	public static void SendHostSitRequest()
	{
		// Both table and chair are set to the invalid markers and the password length to 0, so the
		// client names no particular seat in this request.
		CmdBaofang.CMD_GR_TableHostSitReq cmd=new CmdBaofang.CMD_GR_TableHostSitReq();
		cmd.wTableID=CMD.INVALID_TABLE;
		cmd.wChairID=CMD.INVALID_CHAIR;
		cmd.cbPassLen=0;
		SocketManage.Instance.SendData((ushort)MDM_GR_USER.MDM_GR_USER, (ushort)SUB_GR_USER.SUB_GR_TABLE_HOST_SIT, cmd.ToArray());	
	}

	/// <summary>
	/// Unlike SendHostSitRequest, this names a table and a shared server ID but still leaves the
	/// chair as CMD.INVALID_CHAIR.
	/// </summary>
	public static void SendSitRequest(ushort tableID,UInt32 roomID) {
		CMD_GR_UserSitReq sitReq = new CMD_GR_UserSitReq();
		int sendSize = 0;
		byte[] newRequestData = null;
		sitReq.wChairID = CMD.INVALID_CHAIR;
		sitReq.wTableID = tableID;
		sitReq.dwShareServerID = roomID;
		// Code page 936 is the GBK encoding that the other senders reach through
		// Utility.UTF8ToGBKBytes. cbPassLen is taken from the encoded byte length, not the
		// character count.
		sitReq.szTablePass = Encoding.GetEncoding(936).GetBytes(String.Empty);
		sitReq.cbPassLen = (byte)sitReq.szTablePass.Length;
		byte[] fullRequestData = sitReq.ToArray();
		// Only the first Size minus PASS_LEN bytes of the serialized struct are sent, which cuts
		// the trailing password buffer off the packet. This works only while szTablePass stays the
		// last field that ToArray writes.
		sendSize = CMD_GR_UserSitReq.Size - Define.PASS_LEN;
		newRequestData = new byte[sendSize];
		
		Memory.CopyMemory(fullRequestData, 0, newRequestData,0, sendSize);
		SocketManage.Instance.SendData((ushort)MDM_GR_USER.MDM_GR_USER, (ushort)SUB_GR_USER.SUB_GR_USER_SIT, newRequestData);
	}

	public static void SendLoginCmd(string username, string passwd) {
		Log.Debug("SendLoginCmd");
		CMD_GP_LogonByAccounts logon = new CMD_GP_LogonByAccounts();
		// uint.Parse throws FormatException or OverflowException when Global.Version is not a
		// valid unsigned integer, so a version string with dots or letters makes login fail before
		// anything is sent.
		logon.dwLabbyVersion = uint.Parse(Global.Version);
		logon.szAccounts = username;
		logon.szPassWord = passwd;
		// Nine zero entries. CMD_GP_LogonByAccounts.ToArray writes one DWORD per element, so the
		// array length directly sets how many bytes go on the wire, and any other length shifts
		// every later field.
		logon.dwGameVersion = new uint[9];
		logon.szUserEntryPoint = "www";
		// The device type is always reported as Android, whatever platform runs the code;
		// SendCheckUpdate does the same.
		logon.dwDeviceType = (uint)DeviceType.Android;
		logon.strComputerID = Device.GetDeviceUniqueIdentifier();
		logon.cbChannelID = (byte)Global.ChannelID;
		logon.cbGameKind = Global.GameKind;
		byte[] data = logon.ToArray();

		SocketManage.Instance.SendData((ushort)MDM_GP_LOGON.MDM_GP_LOGON, (ushort)SUB_GP_LOGON.SUB_GP_LOGON_ACCOUNTS, data);
	}

	/*
	 * 更改个人资料?
	 */
	public static void SendChangeHeadImgCmd(int nFaceID) {
		// The three individual-info senders build the same complete CMD_GP_ModifyIndividual from
		// cached user data and differ in one field. Here the face ID comes from the argument,
		// while gender, lock flag, passwords and nickname are filled from the cache, so every
		// request carries the cached values for all the other fields.
		CMD_GP_ModifyIndividual mf = new CMD_GP_ModifyIndividual();
		mf.dwUserID = DataManager.Instance.UserData.userID;
		mf.nFaceID = nFaceID;
		mf.cbGender = (byte)DataManager.Instance.UserData.gender;
		mf.cbProLocker = Convert.ToByte(DataManager.Instance.UserData.proLocker);
		mf.szProInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		// The login password is sent as the result of MD5Tool.Encrypt on the cached plain
		// password, turned into text and then into GBK bytes. Both insure-password fields carry
		// the same cached dtp_insure_pass.
		mf.szPassword = Utility.UTF8ToGBKBytes(MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString());
		mf.szInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		mf.szEmail = Utility.UTF8ToGBKBytes("");
		mf.szNickName = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_accounts);
		byte[] data = mf.ToArray();
		Debug.Log(".....data size:" + data.Length);
		Debug.Log(".....Size:"+CMD_GP_ModifyIndividual.Size);
		SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GP_MODIFY_INDIVIDUAL, data);
	}

	/* Change the information_ Gender */
	public static void SendChangeSex(byte sex) {
		// Same full layout as SendChangeHeadImgCmd, but gender comes from the sex argument and the
		// face ID from the cache.
		CMD_GP_ModifyIndividual mf = new CMD_GP_ModifyIndividual();
		mf.dwUserID = DataManager.Instance.UserData.userID;
		mf.nFaceID = DataManager.Instance.UserData.faceID;
		mf.cbGender = sex;
		mf.cbProLocker = Convert.ToByte(DataManager.Instance.UserData.proLocker);
		mf.szProInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		mf.szPassword = Utility.UTF8ToGBKBytes(MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString());
		mf.szInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		mf.szEmail = Utility.UTF8ToGBKBytes("");
		mf.szNickName = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_accounts);
		byte[] data = mf.ToArray();
		Log.Debug(".....change data size:" + data.Length);
		SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GP_MODIFY_INDIVIDUAL, data);
	}

	/* Change the nick name */
	public static void SendChangeNiceName(string NiceName) {
		// Same layout again; only szNickName comes from the argument. It is GBK-encoded, so a
		// multi-byte character takes more than one byte of the name field.
		CMD_GP_ModifyIndividual mf = new CMD_GP_ModifyIndividual();
		mf.dwUserID = DataManager.Instance.UserData.userID;
		mf.nFaceID = DataManager.Instance.UserData.faceID;
		mf.cbGender = (byte)DataManager.Instance.UserData.gender;
		mf.cbProLocker = Convert.ToByte(DataManager.Instance.UserData.proLocker);
		mf.szProInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		mf.szPassword = Utility.UTF8ToGBKBytes(MD5Tool.Encrypt(DataManager.Instance.UserData.password).ToString());
		mf.szInsurePass = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_insure_pass);
		mf.szEmail = Utility.UTF8ToGBKBytes("");
		mf.szNickName = Utility.UTF8ToGBKBytes(NiceName);
		byte[] data = mf.ToArray();
		Log.Debug(".....change data size:" + data.Length);
		SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GP_MODIFY_INDIVIDUAL, data);
	}

	//发送签到请求
	public static void SendSignRequest() {
		// The request carries only the cached user ID and is sent under the logon main command
		// rather than a separate service command.
		CMD_GP_UserID req = new CMD_GP_UserID();
		req.dwUserID = DataManager.Instance.UserData.userID;
		SocketManage.Instance.SendData((ushort)MDM_GP_LOGON.MDM_GP_LOGON, (ushort)SUB_GP_LOGON.SUB_GP_NEW_SIGN, req.ToArray());
	}

	//阅读邮件后将服务端对应的邮件置读
	public static void SendMailOperate(int idx, MailKind kind, MailStatus status) {
		// Reports a status for the mail at index idx of the given kind. The status is passed
		// through unchanged, so the same call can set any MailStatus value, not only a read state.
		CMD_Mail_Operate mail = new CMD_Mail_Operate();
		mail.idx = idx;
		mail.dwUserID = DataManager.Instance.UserData.userID;
		mail.kind = kind;
		mail.operate_status = status;
		SocketManage.Instance.SendData((ushort)MDM_GP_LOGON.MDM_GP_LOGON, (ushort)SUB_GP_LOGON.SUB_GP_MAIL_READ, mail.ToArray());
	}

	public static void SendGlobalMessage(int count, string msg) {
		CMD_Global_Message bugle = new CMD_Global_Message();
		// Only the GBK-encoded text and its byte length are filled in. The (byte) cast keeps the
		// low 8 bits, so a message that encodes to 300 bytes would report msgSize 44.
		bugle.strMsg = Utility.UTF8ToGBKBytes(msg);
		bugle.msgSize = (byte)bugle.strMsg.Length;
		SocketManage.Instance.SendData((ushort)MDM_GP_LOGON.MDM_GP_LOGON, (ushort)SUB_GP_LOGON.SUB_GP_BUG, bugle.ToArray());
	}

	public static void SendUpdatePwd(string oldps, string okps) {
		
		// Unlike the login request, the version here is the constant CmdPlatform.VER_PLAZA_FRAME
		// rather than a parse of Global.Version, and every string is encoded to GBK bytes before
		// it is assigned.
		CMD_GP_ModifyLogonPwd mdps = new CMD_GP_ModifyLogonPwd();
		mdps.dwLabbyVersion = CmdPlatform.VER_PLAZA_FRAME;
		mdps.szAccounts = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.username);
		// The old and new passwords are sent exactly as passed in, with no hashing in this method,
		// so whatever form the server expects must already be applied by the caller.
		mdps.szPassWord = Utility.UTF8ToGBKBytes(oldps);
		mdps.szNewPassWord = Utility.UTF8ToGBKBytes(okps);
		mdps.szUserEntryPoint = Utility.UTF8ToGBKBytes("www");
		mdps.dwGameVersion = new uint[9];
		byte[] data = mdps.ToArray();

		Debug.Log("---------修改密码的用户名:" + DataManager.Instance.UserData.username);
		Debug.Log("-------------Size :" + CMD_GP_ModifyLogonPwd.Size);
		Debug.Log("------------data size:" + data.Length);
		SocketManage.Instance.SendData((ushort)MDM_GP_LOGON.MDM_GP_LOGON, (ushort)SUB_GP_LOGON.SUB_GP_MD_LOGON_PWD, data);
	}

	//领取低保
	public static void SendGetLowPor() {
		// The claim request and the info request below share CMD_GP_LowPro_Get and differ only in
		// the sub command; both send the cached dtp_user_pass.
		CMD_GP_LowPro_Get lowProReq = new CMD_GP_LowPro_Get();
		lowProReq.dwUserID = DataManager.Instance.UserData.userID;
		lowProReq.szLoginPsw = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_pass);
		SocketManage.Instance.SendData((ushort)MDM_GP_BANK.MDM_GP_BANK, (ushort)SUB_GP_BANK_LOWPRO.SUB_GP_BANK_LOWPRO_GET, lowProReq.ToArray());
	}

	//请求领取低保信息
	public static void SendGetLowPorInfo() {
		CMD_GP_LowPro_Get lowProReq = new CMD_GP_LowPro_Get();
		lowProReq.dwUserID = DataManager.Instance.UserData.userID;
		lowProReq.szLoginPsw = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_pass);
		SocketManage.Instance.SendData((ushort)MDM_GP_BANK.MDM_GP_BANK, (ushort)SUB_GP_BANK_LOWPRO.SUB_GP_BANK_LOWPRO_INFO, lowProReq.ToArray());
	}

	/// <summary>
	/// Operate is copied into cbType and Content into lGold unchanged. The client IP is the cached
	/// ip string turned into an integer by Utility.IpToInt and then cast to uint.
	/// </summary>
	public static void SendSafeBoxOpreate(byte Operate, long Content) {
		CMD_GP_BankOperate box = new CMD_GP_BankOperate();
		box.cbType = Operate;
		box.dwUserID = DataManager.Instance.UserData.userID;
		box.dwClientIP = (uint)Utility.IpToInt(DataManager.Instance.UserData.ip);
		box.lGold = Content;
		box.szPassWord = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_pass);
		SocketManage.Instance.SendData((ushort)MDM_GP_BANK.MDM_GP_BANK, (ushort)SUB_GP_BANK_BANK.SUB_GP_BANK_OPREATE, box.ToArray());
	}

	//请求用户信息
	public static void SendRequestUserInfo() {
		// The request is built as a CMD_Diamond_Req and sent under the bank main command with a
		// user-service sub command ID. The game kind and the cached password are attached.
		CMD_Diamond_Req diamondReq = new CMD_Diamond_Req();
		diamondReq.dwUserID = DataManager.Instance.UserData.userID;
		diamondReq.szLoginPsw = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_pass);
		diamondReq.wGameKind = Global.GameKind;
		SocketManage.Instance.SendData((ushort)MDM_GP_BANK.MDM_GP_BANK, (ushort)SUB_GP_USER.SUB_GP_DIAMOND_REQ, diamondReq.ToArray());
	}
	//游戏内聊天
	public static void SendChat(string content) {
		// Target ID and font colour are fixed at 0. The packet is shortened to Size -
		// MAX_CHAR_CHATMESSAGE + wChatLength bytes, which drops the unused end of the message
		// buffer: a message that encodes to 10 bytes sends the fixed fields plus exactly 10 text
		// bytes. This relies on szChatMessage being the last field written and on the encoded text
		// not exceeding MAX_CHAR_CHATMESSAGE.
		CMD_GR_UserChat cmd = new CMD_GR_UserChat();
		cmd.dwSendUserID = DataManager.Instance.UserData.userID;
		cmd.dwTargetUserID = 0;
		cmd.crFontColor = 0;
		cmd.szChatMessage = Utility.UTF8ToGBKBytes(content);
		cmd.wChatLength = (ushort)cmd.szChatMessage.Length;


		byte[] newData = new byte[CMD_GR_UserChat.Size - Define.MAX_CHAR_CHATMESSAGE + cmd.wChatLength];
		Memory.CopyMemory(cmd.ToArray(), 0, newData, 0, CMD_GR_UserChat.Size - Define.MAX_CHAR_CHATMESSAGE + cmd.wChatLength);
		SocketManage.Instance.SendData((ushort)MDM_GR_SERVICE.MDM_GR_SERVICE, (ushort)SUB_GR_SERVICE.SUB_GR_USER_CHAT, newData);
	}

	//游戏内聊天
	public static void SendGameChat(string content) {
		// Builds the same trimmed chat packet as SendChat; only the command pair differs, which
		// routes it through the game frame instead of the room service.
		CMD_GR_UserChat cmd = new CMD_GR_UserChat();

		cmd.dwSendUserID = DataManager.Instance.UserData.userID;
		cmd.dwTargetUserID = 0;
		cmd.crFontColor = 0;
		cmd.szChatMessage = Utility.UTF8ToGBKBytes(content);
		cmd.wChatLength = (ushort)cmd.szChatMessage.Length;


		byte[] newData = new byte[CMD_GR_UserChat.Size - Define.MAX_CHAR_CHATMESSAGE + cmd.wChatLength];

		Memory.CopyMemory(cmd.ToArray(), 0, newData, 0, CMD_GR_UserChat.Size - Define.MAX_CHAR_CHATMESSAGE + cmd.wChatLength);
		SocketManage.Instance.SendData((ushort)MDM_GF_GAME.MDM_GF_GAME, (ushort)SUB_GF_FRAME.SUB_GF_USER_CHAT, newData);
	}

	//道具赠送
	public static void SendProp(int PropID, int ReceiveID) {
		// Convert.ToUInt32 and Convert.ToUInt16 throw OverflowException for a negative receiver ID
		// or a prop ID outside 0 to 65535, so bad IDs fail before anything is sent. The gift
		// always has count 1 and send location 1.
		CMD_GF_Gift PropData = new CMD_GF_Gift();
		PropData.cbSendLocation = System.Convert.ToByte(1);
		PropData.dwSendUserID = DataManager.Instance.UserData.userID;
		PropData.dwRcvUserID = System.Convert.ToUInt32(ReceiveID);
		PropData.wGiftID = System.Convert.ToUInt16(PropID);
		PropData.wFlowerCount = 1;
		byte[] data = PropData.ToArray();
		SocketManage.Instance.SendData((ushort)MDM_GF_GAME.MDM_GF_FRAME, (ushort)SUB_GF_FRAME.SUB_GF_USER_GIFT, data);
	}

	//购买道具请求
	public static void SendBuyPropRequest(int PropID, int number) {
		CMD_PROP_BUY cmd = new CMD_PROP_BUY();
		cmd.dwUserID = DataManager.Instance.UserData.userID;
		cmd.wPropID = Convert.ToUInt16(PropID);
		// number is cast to byte with no range check, which keeps only the low 8 bits: 256 becomes
		// 0 and 300 becomes 44. PropID, by contrast, goes through Convert.ToUInt16 and throws when
		// it is out of range.
		cmd.cbNum = (byte)number;
		byte[] data = cmd.ToArray();
		SocketManage.Instance.SendData((ushort)MDM_GP_MB_CENTER.MDM_GP_MB_CENTER, (ushort)SUB_GR_MB.SUB_GR_MB_BUYPROP, data);
	}

	public static void SendUserProp() {
		// Asks for the backpack contents using only the cached user ID, under the same
		// mobile-center main command as the buy request.
		CMD_GP_UserID cmd = new CMD_GP_UserID();
		cmd.dwUserID = DataManager.Instance.UserData.userID;
		SocketManage.Instance.SendData((ushort)MDM_GP_MB_CENTER.MDM_GP_MB_CENTER, (ushort)SUB_GR_MB.SUB_GR_MB_QUERYBACKPACK, cmd.ToArray());
	}

	//页面打开时查询道具列表
	public static void SendPropListRequest() {
		CMD_GP_UserID cmd = new CMD_GP_UserID();
		cmd.dwUserID = DataManager.Instance.UserData.userID;
		SocketManage.Instance.SendCmd((ushort)MDM_GP_MB_CENTER.MDM_GP_MB_CENTER, (ushort)SUB_GR_MB.SUB_GR_PROPLIST);
	}

	public static void SendUploadFace(CMD_GP_UploadCustomFace Face) {
		// wCurrentSize is treated as the count of used bytes in this chunk. A full chunk is sent
		// exactly as serialized; a shorter one has its unused tail cut off, so a chunk 400 bytes
		// short of MAX_SIZE_CHUNK is sent 400 bytes shorter than the serialized struct. This
		// assumes the chunk buffer is the last field ToArray writes.
		if (Face.wCurrentSize != Define.MAX_SIZE_CHUNK) {
			int size = Face.ToArray().Length - (Define.MAX_SIZE_CHUNK - Face.wCurrentSize);
			byte[] data = new byte[size];
			Memory.CopyMemory(Face.ToArray(), 0, data, 0, size);
			SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GP_UPLOAD_FACE, data);
		} else {
			SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GP_UPLOAD_FACE, Face.ToArray());
		}
	}

	public static void SendDownloadFace(uint userid) {
		// Any user ID can be passed in, so this can request another player's face as well as the
		// current user's.
		CMD_GP_DownloadFace cmd = new CMD_GP_DownloadFace();
		cmd.dwUserID = userid;
		SocketManage.Instance.SendData((ushort)MDM_GP_USER_SERVICE.MDM_GP_USER_SERVICE, (ushort)SUB_GP_USER.SUB_GR_DOWNLOAD_FACE, cmd.ToArray());
	}

	//大喇叭道具
	public static void SendBugleProperty(string content) {
		CMD_GF_BugleProperty bugle = new CMD_GF_BugleProperty();
		// The location is fixed at 1 and crText at 110, and the user name comes from the cached
		// account name. ToArray writes the name with width NAME_LEN and the content with width
		// 120.
		bugle.cbSendLocation = 1;
		bugle.szUserName = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.username);
		bugle.crText = 110;
		bugle.szContext = Utility.UTF8ToGBKBytes(content);
		byte[] data = bugle.ToArray();
		SocketManage.Instance.SendData((ushort)MDM_GF_GAME.MDM_GF_FRAME, (ushort)SUB_GF_FRAME.SUB_GF_BUGLE_PROPERTY, data);
	}

	//游戏内购买道具
	public static void GameGetProp(int PropID, int PropCount) {
		CMD_GF_BuyProperty BuyProp = new CMD_GF_BuyProperty();
		BuyProp.wPropertyID = System.Convert.ToUInt16(PropID);
		// PropCount goes through the same unchecked byte cast as in SendBuyPropRequest, and the
		// cached login password is sent along with the request.
		BuyProp.cbPropNum = (byte)PropCount;
		BuyProp.dwUserID = DataManager.Instance.UserData.userID;
		BuyProp.szPassword = Utility.UTF8ToGBKBytes(DataManager.Instance.UserData.dtp_user_pass);
		SocketManage.Instance.SendData((ushort)MDM_GF_GAME.MDM_GF_FRAME, (ushort)SUB_GF_FRAME.SUB_GF_BUYPROPERTY, BuyProp.ToArray());

	}

	/// <summary>断线回连后强制离线旧socket
	///
	/// </summary>
	/// <param name="UserID"></param>
	public static void SendUserOffline(uint UserID)
	{
		// Only the user ID goes into the body, under CmdBaofang's user command pair. The target is
		// the argument, not the cached user.
		CmdBaofang.CMD_GP_OfflineUser cmd=new CmdBaofang.CMD_GP_OfflineUser();
		cmd.dwUserID=UserID;
		byte[] newData=cmd.ToArray();
		SocketManage.Instance.SendData((ushort)CmdBaofang.MDM_GP_USER.MDM_GP_USER,(ushort)CmdBaofang.SUB_GP_USERINFO.SUB_GP_OFFLINE_USER,newData);
	}

	public static void SendCheckUpdate()
	{
		// Carries the same version, channel, game kind, device type and machine ID as the login
		// request but no account fields, so uint.Parse(Global.Version) can throw here as well.
		CMD_GP_CheckUpdate cmd=new CMD_GP_CheckUpdate();
		cmd.cbChannelID =(byte)Global.ChannelID;
		cmd.dwLabbyVersion=uint.Parse(Global.Version);
		cmd.dwDeviceType=(uint)DeviceType.Android;
		cmd.strComputerID=Device.GetDeviceUniqueIdentifier();
		cmd.cbGameKind=Global.GameKind;
		byte[] data=cmd.ToArray();
		SocketManage.Instance.SendData((ushort)MDM_GP_UPDATE.MDM_GP_UPDATE, (ushort)SUB_GP_UPDATE.SUB_GP_CHECKUPDATE, data);
	}
}
/// <summary>
/// Incoming version-check reply. Size 2058 equals 1 + 1 + 2 + 4 + 1024 + 2 + 1024, the widths of
/// the fields in read order.
/// </summary>
public class CMD_GP_Version : StructBase {
	/// 是否有新的版本
	public bool bNewVersion;
	/// 是否允许链接
	public byte cbAllowConnect;
	/// 更新地址长度
	public ushort wUrlLength;
	///管理服务选项
	public uint dwServerContral;
	/// 更新地址
	public byte[] szUrlContent;
	/// 更新公告长度
	public ushort wNoticeLength;
	/// 更新公告
	public byte[] szNoticeContent;

	public CMD_GP_Version() {
	}

	public static int Size {
		get {
			return 2058;
		}
	}

	public override void Init(byte[] data) {
		base.Init(data);
		this.bNewVersion = ReadBoolean();
		this.cbAllowConnect = this.ReadByte();
		this.wUrlLength = this.ReadWord();
		this.dwServerContral = this.ReadDWord();
		// The URL and notice are always read as full 1024-byte buffers. wUrlLength and
		// wNoticeLength are stored but not applied here, so the arrays still hold their padding.
		this.szUrlContent = this.ReadBytes(1024);
		this.wNoticeLength = this.ReadWord();
		this.szNoticeContent = this.ReadBytes(1024);
	}
}
//登录
public class CMD_GP_LogonByAccounts : StructBase { /* 帐号登录*/
	public uint dwLabbyVersion;//大厅版本
	public string szAccounts;
	public string szPassWord;
	public uint[] dwGameVersion;
	public string szUserEntryPoint;//游戏入口标示
	public uint dwDeviceType;
	public string strComputerID;
	public byte cbChannelID;
	public ushort cbGameKind;//游戏种类ID

	/// <summary>
	/// These are reusable headers for the two tagged extension blocks that ToArray appends after
	/// the fixed fields. Each is a tagDataDescribe holding the payload size and a DTP_GP type ID.
	/// </summary>
	tagDataDescribe channelDescribe = new tagDataDescribe();
	tagDataDescribe gameKindDescribe = new tagDataDescribe();
	public CMD_GP_LogonByAccounts() {
	}

	public static int Size {
		get {
			return 158;
		}

	}

	/// <summary>
	/// Writes the fixed fields in wire order, then each extension as a 4-byte descriptor followed
	/// by its payload. The channel block has size 1 with a single byte, and the game-kind block has
	/// size 2 with a WORD. Each descriptor's wDataSize must match the bytes written after it.
	/// </summary>
	public override byte[] ToArray()
	{
		
		WriteDWord(dwLabbyVersion);
		WriteString(szAccounts, Define.NAME_LEN);
		WriteString(szPassWord, Define.PASS_LEN);
		// Writes one DWORD per element, so the array length sets the packet length. A null
		// dwGameVersion throws NullReferenceException here.
		foreach(uint version in dwGameVersion) {
			WriteDWord(version);
		}
		WriteString(szUserEntryPoint, CTNT_Length.L_USER_ENTRY_POINT);
		WriteDWord(dwDeviceType);
		WriteString(strComputerID, Define.LEN_MACHINE_ID);
		channelDescribe.wDataSize = 1;
		channelDescribe.wDataDescribe = (ushort)DTP_GP.DTP_GP_GAME_CHANNEL_ID;
		WriteBytes(channelDescribe.ToArray(), tagDataDescribe.Size);
		WriteByte(cbChannelID);
		gameKindDescribe.wDataSize = 2;
		gameKindDescribe.wDataDescribe = (ushort)DTP_GP.DTP_GP_GAME_KIND_ID;
		WriteBytes(gameKindDescribe.ToArray(), tagDataDescribe.Size);
		WriteWord(cbGameKind);
		return base.ToArray();
	}

}


public class CMD_GP_CheckUpdate : StructBase {
	public uint dwLabbyVersion;//大厅版本
	public byte cbChannelID;
	public ushort cbGameKind;//游戏种类ID
	public uint dwDeviceType;
	public string strComputerID;
	public CMD_GP_CheckUpdate(){
	}

	public static int Size {
		get {
			return 44;
		}
	}
	/// <summary>
	/// The field order differs from the login request: channel and kind come right after the
	/// version, with no descriptor headers. The two layouts therefore cannot be swapped even though
	/// they share field names.
	/// </summary>
	public override byte[] ToArray() {

		WriteDWord(dwLabbyVersion);
		WriteByte(cbChannelID);
		WriteWord(cbGameKind);
		WriteDWord(dwDeviceType);
		WriteString(strComputerID, Define.LEN_MACHINE_ID);
		return base.ToArray();
	}


}
//日期时间结构描述
public class SYSTEMTIME : StructBase {
	/// <summary>
	/// Eight WORD fields read in declaration order, giving Size 16 = 8 × 2. There is no ToArray
	/// override, so this type is only read from the wire.
	/// </summary>
	public ushort wYear;
	public ushort wMonth;
	public ushort wDayOfWeek;
	public ushort wDay;
	public ushort wHour;
	public ushort wMinute;
	public ushort wSecond;
	public ushort wMilliseconds;
	public SYSTEMTIME(){
	}

	public static int Size {
		get{
			return 16;
		}

	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.wYear = ReadWord();
		this.wMonth = ReadWord();
		this.wDayOfWeek = ReadWord();
		this.wDay = ReadWord();
		this.wHour = ReadWord();
		wMinute = ReadWord();
		wSecond = ReadWord();
		wMilliseconds = ReadWord();
	}
}


//登录成功
public class CMD_GP_LogonSuccess : StructBase {
	public ushort wFaceID;//头像标识
	public byte cbGender;//用户性别
	public byte cbAccountType;//账号类型
	public byte cbMember;//会员类型
	public uint dwUserID;//用户ID
	public uint dwGameID;//GameID
	public uint dwExperience;//用户经验
	public int lLoveliness;//魅力
	public int lUserMedal;//用户奖牌
	public uint dwCustomFaceVer;//自定义标识
	public byte cbMoorMachine;//锁定机器
	public byte cbProLocker;//密码锁//0=解锁，1=加锁
	public int nHammerCount;//小喇叭数量
	public int nTicketCount;//奖券数量
	public int nPlayTimeCount;//游戏时长
	public int cUserClassLevel;//--玩家vip等级
	public byte cGetDaliyAwardFlag;//是否已领取每次登陆奖（==0 已领取；==1 未领取）
	public byte cGoldFlag;//是否已经领取由于金币低于阀值补助操作（==0 已领取；==1 未领取）
	public int iDaliyLoseCount;
	public int iDaliyWinCount;
	//积分信息
	public long lGameScore;//游戏积分
	public uint lWinCount;//胜利盘数
	public uint lLostCount;//失败盘数
	public uint lDrawCount;//和局盘数
	public uint lFleeCount;//逃跑盘数
	public uint lGamePoint;//积分

	public byte cbCertiStatus;

	public byte[] szToken;

	public long lDiamond;//元宝数量


	public CMD_GP_LogonSuccess() {
	}
	public static int Size {
		get {
			return 119;
		}
	}
	/// <summary>
	/// Fields are read strictly in wire order, so moving or retyping one read shifts every later
	/// field. For example, reading lGameScore with ReadINT instead of ReadINT64 would misalign the
	/// five DWORD counters after it.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);
		this.wFaceID = ReadWord();
		this.cbGender = ReadByte();
		this.cbAccountType = ReadByte();
		this.cbMember = ReadByte();
		this.dwUserID = ReadDWord();
		this.dwGameID = ReadDWord();
		this.dwExperience = ReadDWord();
		this.lLoveliness = ReadINT();
		this.lUserMedal = ReadINT();
		this.dwCustomFaceVer = ReadDWord();
		this.cbMoorMachine = ReadByte();
		this.cbProLocker = ReadByte();
		this.nHammerCount = ReadINT();
		this.nTicketCount = ReadINT();
		nPlayTimeCount = ReadINT();
		cUserClassLevel = ReadINT();
		cGetDaliyAwardFlag = ReadByte();
		cGoldFlag = ReadByte();
		iDaliyLoseCount = ReadINT();
		iDaliyWinCount = ReadINT();
		lGameScore = ReadINT64();
		lWinCount = ReadDWord();
		lLostCount = ReadDWord();
		lDrawCount = ReadDWord();
		lFleeCount = ReadDWord();
		lGamePoint = ReadDWord();
		cbCertiStatus = ReadByte();
		// The token stays as raw bytes of length Define.LEN_MD5; it is not decoded into a string
		// here.
		szToken = ReadBytes(Define.LEN_MD5);//新添加的token
	}
}


public class CMD_GP_LogonError : StructBase {
	public int lErrorCode;
	public byte[] szErrorDescribe;

	public CMD_GP_LogonError() {
	}

	public static int Size {
		get {
			return 132;
		}

	}

	public override void Init(byte[] data) {
		base.Init(data);
		lErrorCode = ReadLong();
		// The error text stays as raw bytes of length L_GP_LOGON_ERROR, with no decoding in Init.
		szErrorDescribe = ReadBytes(CTNT_Length.L_GP_LOGON_ERROR);
	}
}

public class CMD_GP_ListConfig : StructBase {
	public bool bShowOnLineCount;
	public uint crSelectBk;
	public bool bActiveFlag;
	public byte cbActiveKindIDCount;
	public uint crActiveBk;
	public uint crActiveText;
	public bool bHotFlag;
	public uint dwHottestPlayerCount;
	public uint dwHotterPlayerCount;
	public uint crHottestText;
	public uint crHotterText;
	public ushort[] wActiveKindID = new ushort[255];
	public CMD_GP_ListConfig() {
	}

	public static int Size {
		get {
			// Marshal.SizeOf(typeof(ushort)) is 2, so Size is 32 + 2 × 255 = 542 bytes.
			return 32 + System.Runtime.InteropServices.Marshal.SizeOf(typeof(ushort)) * 255;
		}

	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.bShowOnLineCount = ReadBoolean();
		this.crSelectBk = ReadCOLORREF();

		this.bActiveFlag = ReadBoolean();
		this.cbActiveKindIDCount = ReadByte();
		this.crActiveBk = ReadCOLORREF();
		this.crActiveText = ReadCOLORREF();

		this.bHotFlag = ReadBoolean();
		this.dwHottestPlayerCount = ReadDWord();
		this.dwHotterPlayerCount = ReadDWord();
		this.crHottestText = ReadCOLORREF();
		this.crHotterText = ReadCOLORREF();

		// All 255 slots of wActiveKindID are always read, whatever cbActiveKindIDCount says, so
		// the packet must carry the full array for later fields to line up.
		for(int i = 0 ; i < wActiveKindID.Length ; i ++) {
			this.wActiveKindID[i] = this.ReadWord();
		}
	}
}

/// <summary>
/// A four-byte header of two WORDs that is both read and written. CMD_GP_LogonByAccounts writes one
/// before each extension payload, with wDataSize giving the payload length in bytes.
/// </summary>
public class tagDataDescribe : StructBase {
	public ushort wDataSize;
	public ushort wDataDescribe;

	public tagDataDescribe() { }

	public static int Size {
		get {
			return 4;
		}

	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.wDataSize = ReadWord();
		this.wDataDescribe = ReadWord();

	}

	public override byte[] ToArray() {
		WriteWord(wDataSize);
		WriteWord(wDataDescribe);
		return base.ToArray();
	}

}

public class tagGameType : StructBase {
	public ushort wSortID;
	public ushort wTypeID;
	public byte[] szTypeName;
	public tagGameType() {

	}
	public static int Size {
		get {
			return 36;
		}
	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.wSortID = ReadWord();

		this.wTypeID = ReadWord();
		// The type name stays as raw bytes of length L_TYPE_NAME and is not converted to a string.
		this.szTypeName = ReadBytes(CTNT_Length.L_TYPE_NAME);
	}
}

//游戏种类数据包
public class tagGameKind : StructBase {
	public ushort wSortID;
	public ushort wTypeID;
	public ushort wKindID;
	public uint dwMaxVersion;
	public uint dwOnLineCount;
	public byte[] szKindName;
	public string szProcessName;//游戏进程名
	public string strAndroidInfo;
	public uint dwSupportDevice; //支持设备
	public tagGameKind() {

	}
	public static int Size {
		get {
			return 210;
		}
	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.wSortID = ReadWord();
		this.wTypeID = ReadWord();
		this.wKindID = ReadWord();
		this.dwMaxVersion = ReadDWord();
		this.dwOnLineCount = ReadDWord();
		// The kind name stays as raw bytes, while the process name and Android info are read as
		// strings with their fixed lengths.
		this.szKindName = ReadBytes(CTNT_Length.L_KIND_NAME);
		this.szProcessName = ReadString(CTNT_Length.L_PROCESS_NAME);
		this.strAndroidInfo = ReadString(CTNT_Length.L_ANDROID_INFO);
		this.dwSupportDevice = ReadDWord();

	}
}


public class tagGameStation : StructBase {
	public ushort wSortID;
	public ushort wKindID;
	public ushort wJoinID;
	public ushort wStationID;
	public byte[] szStationName;
	public tagGameStation() {

	}
	public static int Size {
		get {
			return 40;
		}

	}
	public override void Init(byte[] data) {
		base.Init(data);
		this.wSortID = ReadWord();
		this.wKindID = ReadWord();
		this.wJoinID = ReadWord();
		this.wStationID = ReadWord();
		this.szStationName = ReadBytes(CTNT_Length.L_STATION_NAME);
	}
}


public class CMD_Diamond_Req : StructBase {
	public ushort wGameKind;
	public uint dwUserID;
	public byte[] szLoginPsw;
	public CMD_Diamond_Req() {

	}
	public static int Size {
		get {
			return 38;
		}

	}
	/// <summary>
	/// Writes the game kind first, then the user ID, then the password bytes with the fixed width
	/// PASS_LEN.
	/// </summary>
	public override byte[] ToArray() {
		WriteWord(wGameKind);
		WriteDWord(dwUserID);
		WriteBytes(szLoginPsw, Define.PASS_LEN);
		return base.ToArray();
	}

}


public class CMD_GP_UserScore_Req : StructBase {
	public uint dwUserID;
	public byte[] szLoginPsw;
	public CMD_GP_UserScore_Req() {
	}
	public static int Size {
		get {
			return 37;
		}

	}
	public override byte[] ToArray() {

		// Writes the user ID followed by the password bytes with the fixed width PASS_LEN.
		WriteDWord(dwUserID);
		WriteBytes(szLoginPsw, Define.PASS_LEN);
		return base.ToArray();
	}
}


public class CMD_GP_UserScore : StructBase {
	public long lGold;
	public long lBankGold;
	public int lGamePoint;
	public int lUserMedal;
	public int lExperience;
	public long lDiamond;
	public CMD_GP_UserScore() {

	}
	public static int Size {
		get {
			return 36;
		}

	}

	/// <summary>
	/// Size 36 = 8 + 8 + 4 + 4 + 4 + 8: gold, bank gold, the three ints and diamond, in read order.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);
		lGold = this.ReadScore();
		lBankGold = this.ReadScore();
		lGamePoint = this.ReadINT();
		lUserMedal = this.ReadINT();
		lExperience = this.ReadINT();
		lDiamond = this.ReadScore();
	}
}


public class CMD_GP_LowPro_Info : StructBase {
	public int lNowTimes;
	public long lGold;
	public int ITime;

	public CMD_GP_LowPro_Info() {

	}
	public static int Size {
		get {
			return 16;
		}
	}
	/// <summary>
	/// Size 16 = 4 + 8 + 4: the times counter read with ReadLong, the 8-byte gold value, then the
	/// time.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);

		this.lNowTimes = ReadLong();
		this.lGold = ReadLongLong();
		this.ITime = ReadINT();
	}
}


public class CMD_GP_LowPro_Get : StructBase {
	public uint dwUserID;
	public byte[] szLoginPsw;

	public CMD_GP_LowPro_Get() {

	}
	public static int Size {
		get {
			return 37;
		}

	}
	public override byte[] ToArray() {
		WriteDWord(dwUserID);
		WriteBytes(szLoginPsw, Define.PASS_LEN);
		return base.ToArray();
	}
}


public class CMD_GP_LowPro_Return : StructBase {
	public byte cbReturnValue;
	public long lGold;
	public int ITime;
	public byte[] szDescribeString;

	public CMD_GP_LowPro_Return() {

	}
	public static int Size {
		get {
			return 141;
		}

	}
	/// <summary>
	/// Size 141 = 1 + 8 + 4 + 128. The description is a fixed 128-byte buffer kept as raw bytes.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);

		this.cbReturnValue = ReadByte();
		this.lGold = ReadLongLong();
		this.ITime = ReadINT();
		this.szDescribeString = ReadBytes(128);
	}
}


public class CMD_GP_BankOperate : StructBase {
	public byte cbType;//操作类型//1==存款,2==取款
	public long lGold;//操作金额
	public uint dwUserID;//用户Id
	public uint dwClientIP;//操作地址//INT
	public byte[] szPassWord;//用户密码

	public CMD_GP_BankOperate() {

	}
	public static int Size {
		get {
			return 50;
		}

	}
	/// <summary>
	/// Writes the type byte first, then the 8-byte amount, user ID, client IP and password with
	/// width PASS_LEN. The server reads these by position, so the order must not change.
	/// </summary>
	public override byte[] ToArray() {
		WriteByte(cbType);
		WriteLongLong(lGold);
		WriteDWord(dwUserID);
		WriteDWord(dwClientIP);
		WriteBytes(szPassWord, Define.PASS_LEN);
		return base.ToArray();
	}
}





public class CMD_GP_BankOpreateResult : StructBase {
	public int IReturnValue;//操作结果
	public long IGold;//操作金额
	public long IBankGold;//操作后金币
	public byte[] szDescribeString;//操作描述

	public CMD_GP_BankOpreateResult() {

	}
	public static int Size {
		get {
			return 148;
		}

	}
	/// <summary>
	/// Size 148 = 4 + 8 + 8 + 128: the result code, two 8-byte amounts and a fixed 128-byte
	/// description.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);

		this.IReturnValue = ReadLong();
		this.IGold = ReadLongLong();
		this.IBankGold = ReadLongLong();
		this.szDescribeString = ReadBytes(128);
	}
}


public class tagGameServer : StructBase {
	public ushort wSortID;
	public ushort wKindID;
	public ushort wServerID;
	public ushort wStationID;
	public ushort wServerPort;
	public uint dwServerAddr;
	public uint dwServerAddrHelper;   //备用服务器IP，主要解决当主服务器IP连接不上的情况下，如果有备用IP则重新连接备用IP
	public uint dwOnLineCount;
	public byte[] szServerName;
	public ushort wServerType;//房间类型
	public ushort wLimitCount;
	public byte cbRoomLev;
	public long IEnterLimitScore;//需要进入房间的金币
	public tagGameServer() {

	}
	public static int Size {
		get {
			return 67;
		}

	}
	/// <summary>
	/// Both server addresses are stored as raw DWORDs, not converted to address strings, and
	/// IEnterLimitScore is read last as an 8-byte value.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);
		wSortID = ReadWord();
		wKindID = ReadWord();
		wServerID = ReadWord();
		wStationID = ReadWord();
		wServerPort = ReadWord();
		dwServerAddr = ReadDWord();
		dwServerAddrHelper = ReadDWord();
		dwOnLineCount = ReadDWord();
		szServerName = ReadBytes(CTNT_Length.L_SERVER_NAME);
		wServerType = ReadWord();
		wLimitCount = ReadWord();
		cbRoomLev = ReadByte();
		IEnterLimitScore = ReadLongLong();
	}
}

public class CMD_GP_ReqList : StructBase {
	public uint dwUserID;
	public int cUserClassLevel;
	public string szUserEntryPoint;
	public ushort wKindID;

	public CMD_GP_ReqList() {

	}
	public static int Size {
		get {
			return 26;
		}

	}


	/// <summary>
	/// cUserClassLevel is written with WriteINT as a full integer, and the entry point string takes
	/// the fixed width Define.LEN_LINE.
	/// </summary>
	public override byte[] ToArray() {
		WriteDWord(dwUserID);
		WriteINT(cUserClassLevel);
		WriteString(szUserEntryPoint, Define.LEN_LINE);
		WriteWord(wKindID);
		return base.ToArray();
	}
}

public class CMD_GP_NewSignStatus : StructBase {
	public bool bSigned;
	public int nIndex; //当前该领第几天
	public int[] prop = new int[7];
	public int[] kind = new int[7];
	public int[] muilt = new int[7];

	public CMD_GP_NewSignStatus() {

	}
	public static int Size {
		get {
			return 89;
		}

	}

	/// <summary>
	/// Size 89 = 1 + 4 + 3 × 7 × 4. After the flag and nIndex, each 7-entry array is read in full
	/// before the next one begins, so the data is grouped by array rather than by day.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);
		bSigned = ReadBoolean();
		nIndex = ReadINT();
		for(int i = 0 ; i < 7 ; i ++) {
			prop[i] = ReadINT();
		}
		for(int i = 0 ; i < 7 ; i ++) {
			kind[i] = ReadINT();
		}
		for(int i = 0 ; i < 7 ; i ++) {
			muilt[i] = ReadINT();
		}
	}
}


public class CMD_GF_BugleProperty : StructBase {
	public byte cbSendLocation;//喇叭位置//1大厅，2房间
	public byte[] szUserName;//昵称
	public uint crText;//字体颜色
	public byte[] szContext;//内容

	public CMD_GF_BugleProperty() {

	}
	public static int Size {
		get {
			return 157;
		}

	}

	/// <summary>
	/// Init and ToArray use the same order and widths, with a fixed 120-byte context buffer, so
	/// reading and writing are symmetric.
	/// </summary>
	public override void Init(byte[] data) {
		base.Init(data);

		cbSendLocation = ReadByte();
		szUserName = ReadBytes(Define.NAME_LEN);
		crText = ReadCOLORREF();
		szContext = ReadBytes(120);
	}
	public override byte[] ToArray() {
		WriteByte(cbSendLocation);
		WriteBytes(szUserName, Define.NAME_LEN);
		WriteCOLORREF(crText);
		WriteBytes(szContext, 120);
		return base.ToArray();
	}
}
