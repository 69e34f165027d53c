/*
 * Starts the client. Start runs Device.Run, sets the screen sleep timeout to -1 and the frame rate
 * target to 30. When a GameObject named "Manager" exists, it attaches the shared manager
 * components to this object and keeps it across scenes. After waiting for the end of the frame, it
 * registers for its events and sends "Init_End", which it handles itself by activating the
 * LoginManager object. A version-control message updates Global fields and, based on the server's
 * allow-connect byte, opens a forced or optional update panel or raises the version check event.
 * Focus changes during a game send chat codes.
 */
using System.Collections;
using UnityEngine;

public class AppManager : MonoBehaviour, ICommand
{
	public LoginManager m_LoginManager;

	private string[] m_Events = new string[]
	{
		"Init_Check_IP", "Init_Check_Update",
		"Init_End", "MDM_GP_LOGIN_SUB_GP_VERSION_CONTROL",
	};

	private void Awake()
	{
	}

	private void Start()
	{
		Device.Run();
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 30;
		// "Manager" only gates setup; the components and DontDestroyOnLoad apply to this object.
		GameObject manager = GameObject.Find("Manager");
		if (manager != null)
		{
			base.StartCoroutine(this.InitManager());
		}
	}

	private IEnumerator InitManager()
	{
		Object.DontDestroyOnLoad(base.gameObject);
		base.gameObject.AddComponent<MessageEvent>();
		base.gameObject.AddComponent<UIManage>();
		base.gameObject.AddComponent<SocketManage>();
		base.gameObject.AddComponent<DataManager>();
		base.gameObject.AddComponent<AudioListener>();
		// The two AudioSources are passed to SoundManager.Init in this order, as music and then
		// sound.
		AudioSource music = base.gameObject.AddComponent<AudioSource>();
		AudioSource sound = base.gameObject.AddComponent<AudioSource>();
		SoundManager soundManager = base.gameObject.AddComponent<SoundManager>();
		base.gameObject.AddComponent<HttpManage>();
		base.gameObject.AddComponent<DownLoadManager>();
		base.gameObject.AddComponent<RoomManager>();
		base.gameObject.AddComponent<BaoFangManager>();
		base.gameObject.AddComponent<LocationHelp>();
		soundManager.Init(music, sound);
		base.gameObject.AddComponent<GotyeManager>();
		base.gameObject.AddComponent<Log4netHelper>();
		yield return new WaitForEndOfFrame();
		// Registration comes before SendMessage so this object's own Execute receives "Init_End".
		MessageEvent.Instance.RegMultiCmd(this, this.m_Events);
		MessageEvent.Instance.SendMessage("Init_End", null);
		yield break;
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
	}

	/// <summary>
	/// While Game.Instance exists, losing focus sends "{6}" and regaining focus sends "{7}".
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (!focusStatus)
		{
			if (Game.Instance != null)
			{
				SendUtilsPlatform.SendGameChat("{6}");
			}
		}
		else
		{
			if (Game.Instance != null)
			{
				SendUtilsPlatform.SendGameChat("{7}");
			}
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}

	private void OnApplicationQuit()
	{
	}

	private void OnDestroy()
	{
	}

	public void Execute(Message message)
	{
		switch (message.Name)
		{
		// Init_Check_Update and Init_Check_IP are registered but take no action here.
		case "Init_Check_Update":
			break;
		case "Init_End":
			this.OnInitEnd();
			break;
		case "MDM_GP_LOGIN_SUB_GP_VERSION_CONTROL":
			this.VersionControl((CMD_GP_Version)message.Body);
			break;
		}
	}

	private void OnInitEnd()
	{
		if (this.m_LoginManager != null)
		{
			this.m_LoginManager.gameObject.SetActive(true);
		}
	}

	private void VersionControl(CMD_GP_Version Version)
	{
		// Global.ServerContral and UpdateVersion1.addrUrl are set before UpdataVersion opens any
		// update panel.
		Global.ServerContral = (int)Version.dwServerContral;
		Debug.Log("Version.dwServerContral = " + Version.dwServerContral);
		UpdateVersion1.addrUrl = Utility.GetPlatfromEncodingString(Version.szUrlContent);
		Debug.Log("url:" + UpdateVersion1.addrUrl);
		this.UpdataVersion(Version.cbAllowConnect);
		Debug.Log("是否有新的版本：" + Version.bNewVersion);
		Global.isWriteLog = Version.bNewVersion;
	}

	/// <summary>
	/// A value of 2 opens the UpdateVer1 panel and 1 opens UpdateVer2. Any other value, including
	/// 0, sends "Common_Event_Check_VerSion" to continue normal login.
	/// </summary>
	private void UpdataVersion(byte AllowConnect)
	{
		if (AllowConnect == 2)
		{
			Debug.Log("-----------强制更新了-------------");
			UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer1");
		}
		else if (AllowConnect == 1)
		{
			Debug.Log("-----------提示更新了-------------");
			UIManage.Instance.ShowPanel("Prefabs/UI/UpdateVer/UpdateVer2");
		}
		else
		{
			Debug.Log("-----------正常登录-------------");
			MessageEvent.Instance.SendMessage("Common_Event_Check_VerSion", null);
		}
	}
}
