using Regedit;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidBridge : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Update()
	{
	}

	public void WechatCallback(string str)
	{
		Debug.Log("-------------------------WechatCallback-------------------------");
		Debug.Log("str=" + str);
		Dictionary<string, string> dictionary = this.ParseArgs(str);
		if (dictionary["exec"].Equals("installed"))
		{
			UIManage.Instance.ShowAlert("提示", "未安装微信，请安装微信后再使用微信登录", true, "确定", null);
		}
		else if (dictionary["exec"].Equals("login"))
		{
			try
			{
				string uriString = Define.Web_server + "/webservice/weixinLogin.aspx";
				Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
				dictionary2.Add("game", "sdr357");
				dictionary2.Add("code", dictionary["code"]);
				HttpManage.Instance.Get(uriString, dictionary2, new Action<bool, string>(this.WechatLoginHttpFinish));
			}
			catch (Exception ex)
			{
				Debug.Log("微信登录异常：" + ex.Message);
				UIManage.Instance.ShowAlert("提示", "微信登录异常，请稍候再试！json Interence noVailed", true, "确定", null);
			}
		}
	}

	private void WechatLoginHttpFinish(bool success, string content)
	{
		Debug.Log("Android微信登录：" + success);
		if (!success)
		{
			UIManage.Instance.ShowAlert(string.Empty, "微信登录失败,请检查你的网络连接，稍候登录！www download error:" + content, true, "确定", null);
			return;
		}
		try
		{
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(content);
			if ((int)jsonData["code"] == 0)
			{
				UIManage.Instance.ShowLoading(10);
				string text = (string)jsonData["unionid"];
				Global.wechatHeadImgUrl = (string)jsonData["headimgurl"];
				LoginManager.Instance.Username = text;
				LoginManager.Instance.Password = text;
				SocketManage.Instance.CloseSoket();
				MessageEvent.Instance.SendMessage("WeChat_Login_ConnetctSerevr", null);
				Global.isShowSystemM = true;
			}
			else
			{
				string arg = jsonData["code"].ToString();
				UIManage.Instance.ShowAlert("提示", "微信登录异常，请稍候再试！code:" + arg + ",unionid:" + (string)jsonData["unionid"], true, "确定", null);
			}
		}
		catch (Exception ex)
		{
			Debug.Log("微信账号获取到，登录异常：" + ex.Message);
			UIManage.Instance.ShowAlert("提示", "微信登录异常，请稍候再试！Json To Explain Failed：" + content, true, "确定", null);
		}
	}

	public void AndroidCallback(string str)
	{
		Debug.Log("str = " + str);
		if (Game.Instance != null)
		{
			return;
		}
		Global.TarRoomid = Convert.ToUInt32(str);
		Debug.Log("Global.TarRoomid = " + Global.TarRoomid);
		if (GameGroupView.Instance != null)
		{
			Debug.Log("直接进入房间");
			GameGroupView.Instance.CheckJoinRoom();
		}
	}

	private Dictionary<string, string> ParseArgs(string strArgs)
	{
		Dictionary<string, string> dictionary = null;
		if (strArgs.IndexOf("=") != -1)
		{
			dictionary = new Dictionary<string, string>();
			string[] array = strArgs.Split(new char[]
			{
				'&'
			});
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				if (text.IndexOf("=") != -1)
				{
					string[] array3 = text.Split(new char[]
					{
						'='
					});
					dictionary.Add(array3[0], array3[1]);
				}
			}
			List<string> list = new List<string>(dictionary.Keys);
			using (List<string>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string text2 = enumerator.Current;
					Log.Debug(string.Concat(new object[]
					{
						"key=",
						text2,
						",value=",
						dictionary[text2]
					}));
				}
			}
		}
		return dictionary;
	}
}
