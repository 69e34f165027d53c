/*
 * Turns string callbacks into WeChat login or room-join actions. WechatCallback parses a
 * query-style string. An "installed" exec shows an alert, and a "login" exec sends the code to the
 * web service. WechatLoginHttpFinish then reads the JSON reply, stores the unionid as both
 * username and password, closes the socket and broadcasts "WeChat_Login_ConnetctSerevr".
 * AndroidCallback stores a room id and asks GameGroupView to join it when no game is running.
 * Start keeps the object alive across scene loads.
 */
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
		Dictionary<string, string> args = this.ParseArgs(str);
		// ParseArgs returns null when str has no '=', and a missing "exec" key throws
		// KeyNotFoundException, so str must contain exec=... for either branch.
		if (args["exec"].Equals("installed"))
		{
			UIManage.Instance.ShowAlert("提示", "未安装微信，请安装微信后再使用微信登录", true, "确定", null);
		}
		else if (args["exec"].Equals("login"))
		{
			try
			{
				string url = Define.Web_server + "/webservice/weixinLogin.aspx";
				Dictionary<string, string> form = new Dictionary<string, string>();
				form.Add("game", "sdr357");
				form.Add("code", args["code"]);
				// The HTTP result arrives later in WechatLoginHttpFinish, not in this method.
				HttpManage.Instance.Get(url, form, new Action<bool, string>(this.WechatLoginHttpFinish));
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
			// A code of 0 is the success case; any other code shows an alert with the code and
			// unionid.
			if ((int)jsonData["code"] == 0)
			{
				UIManage.Instance.ShowLoading(10);
				string unionid = (string)jsonData["unionid"];
				Global.wechatHeadImgUrl = (string)jsonData["headimgurl"];
				// The same unionid fills both credentials before the socket is closed and the
				// reconnect message is sent.
				LoginManager.Instance.Username = unionid;
				LoginManager.Instance.Password = unionid;
				SocketManage.Instance.CloseSoket();
				MessageEvent.Instance.SendMessage("WeChat_Login_ConnetctSerevr", null);
				Global.isShowSystemM = true;
			}
			else
			{
				string code = jsonData["code"].ToString();
				UIManage.Instance.ShowAlert("提示", "微信登录异常，请稍候再试！code:" + code + ",unionid:" + (string)jsonData["unionid"], true, "确定", null);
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
		// Ignored while a Game instance exists. Convert.ToUInt32 throws FormatException on
		// non-numeric text, and the join only runs if GameGroupView is present.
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

	/// <summary>
	/// Splits on '&amp;' and then on '='. Pairs without '=' are skipped, text after a second '=' is
	/// dropped, and a repeated key throws ArgumentException from Dictionary.Add. For example,
	/// "exec=login&amp;code=abc" gives exec → login and code → abc. Each pair is passed to
	/// Log.Debug, whose body is empty.
	/// </summary>
	private Dictionary<string, string> ParseArgs(string strArgs)
	{
		Dictionary<string, string> args = null;
		if (strArgs.IndexOf("=") != -1)
		{
			args = new Dictionary<string, string>();
			string[] pairs = strArgs.Split(new char[]
			{
				'&'
			});
			for (int i = 0; i < pairs.Length; i++)
			{
				string pair = pairs[i];
				if (pair.IndexOf("=") != -1)
				{
					string[] keyValue = pair.Split(new char[]
					{
						'='
					});
					args.Add(keyValue[0], keyValue[1]);
				}
			}
			List<string> keys = new List<string>(args.Keys);
			using (List<string>.Enumerator enumerator = keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string key = enumerator.Current;
					Log.Debug(string.Concat(new object[]
					{
						"key=",
						key,
						",value=",
						args[key]
					}));
				}
			}
		}
		return args;
	}
}
