/*
 * Wires the lobby's game-group buttons to their actions. Two buttons hand off to separate Android
 * apps through RunApp. The iconBtnCow item switches the main UI to the room group and stores that
 * item's KindIDs in Global.currentGameKindIDs. Start hooks the click handlers and, when
 * Global.isExitRoom is set, restores the room group and clears the flag. CheckJoinRoom consumes a
 * pending Global.TarRoomid by passing it to GameGroupView.
 */
using UnityEngine;
using LitJson;
public class GameGroupManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last and is null before any Awake has
    /// run.
    /// </summary>
    public static GameGroupManager _instance;
    public static GameGroupManager Instance
    {
        get { return _instance; }
    }

    public GameObject iconBtnSDR;
    public GameObject iconBtnLandLord;
    public GameObject iconBtnXueLiu;
    [SerializeField]
    private GameObject iconBtnCow;

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (iconBtnSDR != null)
        {
        }

        if (iconBtnLandLord != null)
        {
            UIEventListener.Get(iconBtnLandLord).onClick = OnLandOnClick;
        }
        if (iconBtnXueLiu != null)
        {
            UIEventListener.Get(iconBtnXueLiu).onClick = OnXueLiuOnClick;
        }

        if (iconBtnCow != null)
        {
            UIEventListener.Get(iconBtnCow).onClick = OnGameButtonOnClick;
        }

        if (Global.ServerContral < Global.ClientContral)
        {
        }

        if (Global.isExitRoom)
        {
            UIManage.Instance.ShowMainGroup(MainGroup.RoomGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;
            // Needs iconBtnCow to be assigned. Returning from a room restores that item's kind
            // IDs, and the flag is then cleared so a later Start shows the default group.
            Global.currentGameKindIDs = iconBtnCow.GetComponent<GameGroupItemManager>().KindIDs;
            Global.isExitRoom = false;
        }
    }



    void Update()
    {

    }

    private void OnLandOnClick(GameObject go)
    {
        string[] args = new string[] { "com.cyneren.lordland", DataManager.Instance.UserData.username, DataManager.Instance.UserData.password };
        string url = "http://www.games.example/download/landlord.html";
        RunApp("SDR", args, url);
    }

    private void OnXueLiuOnClick(GameObject go)
    {
        string[] args = new string[] { "com.cyneren.xueliu", DataManager.Instance.UserData.username, DataManager.Instance.UserData.password };
        string url = "http://www.games.example/download/xl.html";
        RunApp("SDR", args, url);
    }

    private void OnGameButtonOnClick(GameObject go)
    {
        UIManage.Instance.ShowMainGroup(MainGroup.RoomGroup);
        Global.MainUIGroupState = Global.EnumMainUIGroupState.RoomGroup;

        // The clicked object must carry a GameGroupItemManager; arrays are reference types, so
        // Global shares the item's KindIDs array rather than a copy.
        Global.currentGameKindIDs = go.GetComponent<GameGroupItemManager>().KindIDs;
    }

    private void RunApp(string game, string[] args, string url)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The Java call below runs on Unity's current Android activity.
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        if (args != null && url != null)
        {
            bool installed = activity.Call<bool>("installedAPK", args); //packname,username,password
            // A false result from the Java side opens the download page at url; a true result does
            // nothing more here.
            if (!installed)
            {
                Application.OpenURL(url);
            }
        }
    }

    private void AppRun(string appURL, string url)
    {
    }

    /// <summary>
    /// Maps a game type to an install path and a process name, then forwards both to the string
    /// overload.
    /// </summary>
    private void WinRun(GameType type)
    {
        string path = null;         //要启动的程序路径
        string processesByName = null;   //进程名，遍历进程的时候需要用到
        // Any exception from the lookup is swallowed. For XueLiu the process name is set before
        // the lookup, so a failure leaves the name set and the path null. For the other two cases
        // a failure leaves both null.
        try
        {
            switch (type)
            {
                case GameType.SDR3A:
                    path = Regedit.Regedit.getInstallPath("CYNEREN");
                    processesByName = "SDR";
                    break;
                case GameType.LordLand:
                    path = Regedit.Regedit.getInstallPath("SDR357LANDLORD");
                    processesByName = "LandLord";
                    break;
                case GameType.XueLiu:
                    processesByName = "XueLiu";
                    path = Regedit.Regedit.getInstallPath("SDR357XUELIU");
                    break;
                // Unknown types reach the overload with both values null.
                default:
                    break;
            }
        }
        catch (System.Exception)
        {

        }

        WinRun(path, processesByName);
    }

    private void WinRun(string installPath, string processesByName)
    {
    }

    public void CheckJoinRoom()
    {
        if (Global.TarRoomid != 0)
        {
            GameGroupView.Instance.OnJoinGame(Global.TarRoomid.ToString());
            // Reset after use so a second call does nothing until a new room id is set.
            Global.TarRoomid = 0;
        }
    }
}
