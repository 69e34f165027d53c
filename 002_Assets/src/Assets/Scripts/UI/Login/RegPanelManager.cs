/*
 * Runs the same registration flow as PCRegPanelManager but also requires an ID card number and a
 * name. It posts to a different service and sends the IP held in DataManager's user data. After a
 * reply with code 0 it logs in directly through SendLogin rather than through LoginManager's
 * messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Regedit;
using log4net;

public class RegPanelManager : MonoBehaviour {
	
	public GameObject iptUsername;
	public GameObject iptPassword;
	public GameObject iptConfirmPassword;
	public GameObject btnReg;
	public UIInput input_ID;
	public UIInput input_name;
	
	private string IDCard;
	private string Name;
	private string username;
	private string password;
	
	
	// Use this for initialization
	void Start () {
		if(btnReg != null){
			UIEventListener.Get (btnReg).onClick = OnBtnRegClick;
		}
	}
	
	/// <summary>
	/// Checks run in this order: username, password, ID, name, confirmation, then match. The first
	/// failure alerts and returns.
	/// </summary>
	void OnBtnRegClick(GameObject go){

		username = iptUsername.GetComponent<UIInput>().value;
		password = iptPassword.GetComponent<UIInput>().value;
		string confirmPassword = iptConfirmPassword.GetComponent<UIInput>().value;
		if(string.IsNullOrEmpty(username)){
			UIManage.Instance.ShowAlert(string.Empty,"请输入账号",true,"确定",null);
			return;
		}
		if(string.IsNullOrEmpty(password)){
			UIManage.Instance.ShowAlert(string.Empty,"请输入密码",true,"确定",null);
			return;
		}
		if(input_ID.value == string.Empty || input_ID == null){
			UIManage.Instance.ShowAlert("错误","请输入身份证",true,"确定",null);
			return;
		}
		else{
			IDCard = input_ID.value;
		}
		if(input_name.value == string.Empty || input_name == null){
			UIManage.Instance.ShowAlert("错误","请输入名字",true,"确定",null);
			return;
		}
		else{
			Name = input_name.value;
		}
		if(string.IsNullOrEmpty(confirmPassword)){
			UIManage.Instance.ShowAlert(string.Empty,"请输入确认密码",true,"确定",null);
			return;
		}
		
		if(!password.Equals(confirmPassword)){
			UIManage.Instance.ShowAlert(string.Empty,"密码与确认密码不一致",true,"确定",null);
			return;
		}
		
		string devicemodel = Device.GetDeviceModel();
		string deviceid = Device.GetDeviceUniqueIdentifier();
		string ip = DataManager.Instance.UserData.ip;
		string url = Define.Web_server + "/webservice/Regwebservice.aspx";
		Dictionary<string,string> paramlist = new Dictionary<string, string>();
		paramlist.Add("accounts",username);
		paramlist.Add("pwd",MD5Tool.Encrypt(password));
		paramlist.Add("point",devicemodel);
		paramlist.Add("MachineSerial",deviceid);
		paramlist.Add("IP",ip);
		paramlist.Add("Id",IDCard);
		// Only the name goes through Utility.UrlEncode; the other values are added exactly as
		// typed or computed.
		paramlist.Add("name",Utility.UrlEncode(Name));
		
		UIManage.Instance.ShowLoading(10);
		HttpManage.Instance.Get(url,paramlist,HttpFinish);
	}
	/// <summary>
	/// Reply handling matches PCRegPanelManager: code 0 means success, and any other code shows
	/// msg.
	/// </summary>
	void HttpFinish(bool success,string content){
		UIManage.Instance.HideLoading();
		if(!success){
			UIManage.Instance.ShowAlert(string.Empty,"由于网络原因，注册失败，请稍候再试！",true,"确定",null);
			return;
		}
		JsonData jd = JsonMapper.ToObject(content);
		Log.Debug(content);
		if((int)jd["code"] != 0){
			UIManage.Instance.ShowAlert(string.Empty,(string)jd["msg"],true,"确定",null);
			return;
		}
		UIManage.Instance.ShowAlert(string.Empty,"注册成功，请稍等",true,"确定",null);
		SendLogin();
	}

	/// <summary>
	/// Sends the login command right after requesting the connect, not from a connect callback. The
	/// credentials come from this panel's fields, not from LoginManager's Username and Password.
	/// </summary>
	private void SendLogin(){
		SocketManage.Instance.ConnectLoginServer();
		SendUtilsPlatform.SendLoginCmd(username,MD5Tool.Encrypt(password));
	}
}
