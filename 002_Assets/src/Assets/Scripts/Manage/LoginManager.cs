/*
 * Drives the login screen: Awake registers for the socket and login messages, Start wires the NGUI
 * buttons and starts an automatic login, and Execute reacts to each message. A login attempt first
 * opens the login server socket. A connect-success message triggers a version check, and its
 * callback OnCheckUpdate sends the login command when a username and password are held. If no
 * connect result arrives within ten seconds, ConnectOtherLoginServer fetches a fallback address
 * list over HTTP and tries each entry in turn every five seconds, with m_TryCount as the cursor.
 * On login success the credentials are saved to PlayerPrefs and the Main scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginManager : MonoBehaviour,ICommand {
	
	/// <summary>
	/// Set in Awake to the latest instance; the registration panels use it to reach this component.
	/// </summary>
	private static LoginManager _instance;

	//消息监听
	private string[] m_Events = new string[] {
		"Socket_Event_OnConnect_Success",
		"Socket_Event_OnConnect_Fail",
		"MDM_GR_LOGON_SUB_GR_LOGON_ERROR",
		"MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS",
		"WeChat_Login_ConnetctSerevr",
		"Common_Event_Check_VerSion",
	};

	//UI的定义
	
	public GameObject UI_LoadingPanel;

	//登陆界面
	public GameObject UI_BtnSwitchRegLogin;

	public GameObject UI_BtnWechatLogin;

	public GameObject UI_RegPanel;
	public UIInput UI_iptRegUsername;
	public UIInput UI_iptRegPassword;
	public GameObject UI_BtnReg;
	public GameObject btn_UserAgreeMent;

	public GameObject UI_LoginPanel;
	public UIInput UI_iptLoginUsername;
	public UIInput UI_iptLoginPassword;
	public GameObject UI_BtnLogin;

	public GameObject RegisterPanel;

	private string m_Username;

	/// <summary>
	/// Index of the next fallback address in GetServerIP. ConnectLoginServer resets it to 0, and
	/// the connect-fail handler reads it to tell whether more addresses are still pending.
	/// </summary>
	private int m_TryCount;

	private string m_Password;

	/// <summary>
	/// Starts false, so the first switch click shows the registration panel.
	/// </summary>
	private bool showedRegPanel;

	private int accountType;

	public static LoginManager Instance{
		get{
			return _instance;
		}
	}

	public string Username{
		get{
			return m_Username;
		}
		set{
			m_Username = value;
		}
	}

	public string Password{
		get{
			return m_Password;
		}
		set{
			m_Password= value;
		}
	}

	/// <summary>
	/// Registers every name in m_Events before Start runs; OnDestroy removes the same array, so
	/// both calls depend on this one list.
	/// </summary>
	void Awake(){
		MessageEvent.Instance.RegMultiCmd(this,m_Events);
		_instance = this;
	}


	// Use this for initialization
	void Start () {
		//登陆按钮点击
		if(UI_BtnLogin != null){
			UIEventListener.Get (UI_BtnLogin).onClick = OnBtnLoginClick;
		}
		//切换登陆界面按钮点击
		if(UI_BtnSwitchRegLogin != null){
			UIEventListener.Get(UI_BtnSwitchRegLogin).onClick = OnBtnSwitchRegLoginClick;
		}

		//微信登陆按钮点击
		if(UI_BtnWechatLogin != null){
			UIEventListener.Get(UI_BtnWechatLogin).onClick = OnWechatClick;
		}

		//用户协议点击
		if(btn_UserAgreeMent != null){
			UIEventListener.Get(btn_UserAgreeMent).onClick =( (GameObject go)=>{
				GameObject user = Resources.Load("Prefabs/UI/Login/UserAgreePanel") as GameObject;
				user = NGUITools.AddChild(GameObject.Find("UI Root"),user);
			});
		}

		// Starts the location lookup; getLocInfo stores the result in Global.UserLocationInfo when
		// it arrives.
		GetUserLocation();
		//自动登录
		CheckLogin();
	}

	void OnDestroy(){
		MessageEvent.Instance.RemoveMultiCmd (this, m_Events);
	}

	/// <summary>
	/// Dispatches the messages registered from m_Events; any other name matches no case and is
	/// ignored.
	/// </summary>
	public void Execute(Message msg){
		switch (msg.Name) {
			//网络消息
		case "Socket_Event_OnConnect_Success":
			//停掉连接备用登录服务器的定时调用
			if(IsInvoking("ConnectOtherLoginServer")){
				// Cancels the pending fallback timer so a successful connect does not start
				// another address fetch.
				CancelInvoke("ConnectOtherLoginServer");
			}

			// The reply comes back as Common_Event_Check_VerSion, which leads to OnCheckUpdate and
			// the actual login command.
			SendUtilsPlatform.SendCheckUpdate();

			break;
		case "Socket_Event_OnConnect_Fail":
			//备用登录服务器还有下一个地址要尝试
			if(m_TryCount > 0 && IsInvoking("ConnectOtherLoginServer")){
				// While fallback addresses remain (m_TryCount > 0 and another
				// ConnectOtherLoginServer is scheduled), a failed connect is swallowed so the next
				// address can be tried.
				break;
			}
			//停掉连接备用登录服务器的定时调用
			if(IsInvoking("ConnectOtherLoginServer")){
				CancelInvoke("ConnectOtherLoginServer");
			}
			// Only reached when no further attempt is pending, so the failure alert is shown once
			// per round.
			OnSocketConncet(false);
			break;
			//MDM_GR_LOGON-SUB_GR_LOGON_ERROR
		case "MDM_GR_LOGON_SUB_GR_LOGON_ERROR":
			//停掉连接备用登录服务器的定时调用
			if(IsInvoking("ConnectOtherLoginServer")){
				CancelInvoke("ConnectOtherLoginServer");
			}
			// The message body is the server's error text, which is shown in the alert.
			OnLogonResult(CmdGame.SUB_GR_LOGON_ERROR,(string)msg.Body);
			break;
		case "MDM_GR_LOGON_SUB_GR_LOGON_SUCCESS":
			//停掉连接备用登录服务器的定时调用
			if(IsInvoking("ConnectOtherLoginServer")){
				CancelInvoke("ConnectOtherLoginServer");
			}
			OnLogonResult(CmdGame.SUB_GR_LOGON_SUCCESS,string.Empty);
			break;
		// Posted by CheckLogin on an account switch and by PCRegPanelManager after registration;
		// it starts a fresh connect with the fallback timer.
		case "WeChat_Login_ConnetctSerevr":
			ConnectLoginServer();
			break;
		case "Common_Event_Check_VerSion":
			OnCheckUpdate();
			break;
		}
	}

	/// <summary>
	/// 点击登陆按钮
	/// </summary>
	/// <param name="go">Go.</param>
	void OnBtnLoginClick(GameObject go){
		// Fields are checked in order and the first empty one alerts and returns; if only the
		// password is empty, m_Username has already been updated.
		if (string.IsNullOrEmpty (UI_iptLoginUsername.value)) {
			UIManage.Instance.ShowAlert("错误","请输入用户名",true,"确定",null);
			return;
		}
		m_Username = UI_iptLoginUsername.value;
		if (string.IsNullOrEmpty (UI_iptLoginPassword.value)) {
			UIManage.Instance.ShowAlert("错误","请输入密码",true,"确定",null);
			return;
		}
		m_Password = UI_iptLoginPassword.value;
		
		// The connect runs without the fallback timer used by ConnectLoginServer; the login
		// command is sent later from OnCheckUpdate once the version check returns.
		UI_LoadingPanel.SetActive (true);
		//连接登录服务器
		SocketManage.Instance.ConnectLoginServer ();
	}

	/// <summary>
	/// socket连接结果回调
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	void OnSocketConncet(bool success){
        
		// In the shown code this is called only with false, from the connect-fail handler and from
		// a failed address fetch.
		if (!success) {
			//连接登陆服务器失败
			UIManage.Instance.ShowAlert("提示","连接登陆服务器失败,请稍后再试或者联系客服",true,"确定",null);
			UI_LoadingPanel.SetActive(false);
		} else {
			//连接登陆服务器成功
			//登录
			SendUtilsPlatform.SendLoginCmd(m_Username,MD5Tool.Encrypt(m_Password).ToString());
            
		}
	}

	/// <summary>
	/// 点击微信登陆
	/// </summary>
	/// <param name="go">Go.</param>
	void OnWechatClick(GameObject go){
		SoundManager.Instance.PlayButtonSound ();

		Username = PlayerPrefs.GetString ("username");
		Password = PlayerPrefs.GetString ("password");
		// Saved credentials are reused only while Global.isExchangeAccount is false. The flag is
		// set here, so a later click while it stays true falls through to WeChat login.
		if (!Global.isExchangeAccount && !string.IsNullOrEmpty (Username) && !string.IsNullOrEmpty (Password)) {
			//有账户 账号登陆
			Debug.Log("---------通过已有账号登录登录");
			Global.isExchangeAccount = true;
			UI_LoadingPanel.SetActive (true);
			SocketManage.Instance.ConnectLoginServer();
		} else {
			//没有账号 默认微信登陆
			Debug.Log("---------微信登录");
			Global.wechatLogin = true;
			Wechat.Login ();
		}
	}

	/// <summary>
	/// 点击切换登陆按钮
	/// </summary>
	void OnBtnSwitchRegLoginClick(GameObject button){
		// Toggles between the two panels; the label names the panel the next click will show.
		showedRegPanel = !showedRegPanel;
		UILabel label = button.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		if(!showedRegPanel){
			UI_LoginPanel.SetActive(true);
			UI_RegPanel.SetActive(false);
			label.text = "注册账号";
		}else if(showedRegPanel == true){
			UI_LoginPanel.SetActive(false);
			UI_RegPanel.SetActive(true);
			label.text = "账号登陆";
		}
	}

	/// <summary>
	/// 进入游戏时检查是否有记录，有进行一次自动登录
	/// </summary>
	void CheckLogin(){
		//判断是第一次进入游戏，还是从切换账户进入
		if (GameObject.Find ("LoadScene") != null) {
			//切换账户
			Debug.LogWarning ("切换账号了");
			// A surviving LoadScene object marks an account switch. It is destroyed and the
			// credentials cleared, so OnCheckUpdate hides the loading panel instead of logging in.
			NGUITools.Destroy(GameObject.Find("LoadScene"));
			m_Username = string.Empty;
			m_Password = string.Empty;
			MessageEvent.Instance.SendMessage ("WeChat_Login_ConnetctSerevr",null);
		} else {
			//第一次进入
			Debug.Log ("第一次进入，自动登录");
			AutoLogin ();
		}
	}

	/// <summary>
	/// 自动登录
	/// </summary>
	void AutoLogin(){
		// Empty strings are loaded when nothing was saved. The connect still happens, and
		// OnCheckUpdate then just hides the loading panel.
		Username = PlayerPrefs.GetString("username");
		Password = PlayerPrefs.GetString ("password");
		UI_iptLoginUsername.value = Username;
		UI_iptLoginPassword.value = Password;

		UI_LoadingPanel.SetActive(true);
		ConnectLoginServer();
	}

	/// <summary>
	/// 连接登录服务器
	/// </summary>
	void ConnectLoginServer(){
		// Restarts at the first fallback address. The 10-second timer fires
		// ConnectOtherLoginServer unless a connect success or a login result cancels it first.
		m_TryCount = 0;
		SocketManage.Instance.ConnectLoginServer();
		//开启一个10秒定时器尝试连接备用登录服务器
		Invoke("ConnectOtherLoginServer",10);
	}

	/// <summary>
	/// 连接备用登录服务器
	/// </summary>
	void ConnectOtherLoginServer(){

		// ShowLoading(10) keeps the loading indicator up while the address list is fetched.
		UIManage.Instance.ShowLoading (10);
		StartCoroutine (GetServerIP ());
	}

	/// <summary>
	/// 从远程资源获取服务器ip
	/// </summary>
	/// <returns>The server IP.</returns>
	IEnumerator  GetServerIP(){

		// Fetches the fallback address file; a network error is reported as a failed connect.
		WWW www = new WWW ("http://lvs.galbeto.example/357/login.txt");
		yield return www;
		if(www.error != null){
			OnSocketConncet(false);
			yield break;
		}
		Debug.Log(www.text);
		// The body is DES-decrypted into either one address or several separated by '|'.
		string dectyip = galbeto.CryptoHelper.DecryptDes(www.text,"CHANGEME");
		Debug.Log("解密：" + dectyip);
		string ip = string.Empty;
		if(dectyip.Contains("|")){
			Debug.Log("尝试oss第" + m_TryCount + "个ip");
			string[] ips = dectyip.Split(new char[]{'|'});
			// Example with three addresses: the first call takes ips[0], m_TryCount becomes 1, and
			// a retry is scheduled in 5 seconds. The third call takes ips[2] and m_TryCount
			// becomes 3, so no retry is scheduled and a further failure shows the alert.
			ip = ips[m_TryCount++];
			if(m_TryCount < ips.Length){
				Invoke("ConnectOtherLoginServer",5);
			}
		}else{
			ip = dectyip;
		}
		Global.Login_IP = ip;
		SocketManage.Instance.ConnectLoginServer();
	}
	
	/// <summary>
	/// 登录结果
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="msg">Message.</param>
	void OnLogonResult(int result,string msg){
		switch (result) {
			//登录失败
		case CmdGame.SUB_GR_LOGON_ERROR:
			//取消 用微信登陆 标示
			Global.wechatLogin = false;
			UI_LoadingPanel.SetActive(false);
			UIManage.Instance.ShowAlert("错误",msg,true,"确定",null);
			// On failure the socket is closed and the wechatLogin flag cleared before the error
			// text is shown.
			SocketManage.Instance.CloseSoket();
			break;
			//登录成功
		case CmdGame.SUB_GR_LOGON_SUCCESS:

			// Credentials are stored only after a successful login; AutoLogin and the
			// saved-account path in OnWechatClick read these keys.
			PlayerPrefs.SetString("username",Username);
			PlayerPrefs.SetString("password",Password);
			DataManager.Instance.UserData.username = Username;
			DataManager.Instance.UserData.password = Password;
			//进入大厅
			Application.LoadLevel("Main");
			break;
		}
	}

	/// <summary>
	/// 检查版本回调
	/// </summary>
	void OnCheckUpdate(){
		//热更检查
		if (Convert.ToInt32(Global.ServerContral) < Global.ClientContral) {

		} else {
			//如果是微信渠道
			if(Global.ChannelID == 1){
				//加载微信登录按钮
				UI_BtnWechatLogin.SetActive(true);

				//判断如果是微信登录，隐藏账号注册界面
				RegisterPanel.SetActive(false);

				//用户协议按钮显示
				btn_UserAgreeMent.SetActive(true);
			}
		}

		// Sends the login when both credentials are held. An empty pair, such as a first start
		// with nothing saved or an account switch, leaves the login screen shown.
		if(!string.IsNullOrEmpty(m_Username)&&!string.IsNullOrEmpty(m_Password)){

			Debug.Log("--1--");
			SendUtilsPlatform.SendLoginCmd(m_Username,MD5Tool.Encrypt(m_Password));
		}else{
			Debug.Log("--2--");
			UI_LoadingPanel.SetActive(false);
		}

	}

	/// <summary>
	/// 获取地理位置信息
	/// </summary>
	private void GetUserLocation(){
		// The same callback is both stored on LocationHelp and passed to GetLocation.
		LocationHelp.GetUserLocation = getLocInfo;
		LocationHelp.Instance.GetLocation(getLocInfo);
	}

	private void getLocInfo(LocationInfo Info){
		Global.UserLocationInfo = Info;
	}
}
