/*
 * Settings panel that wires its buttons in Start, restores the saved audio switch states and card
 * style from PlayerPrefs, and registers every UISlider in the scene for volume changes. The
 * switches save "BgSound" or "EfSound" as -1 for off and 0 for on, then ask SoundManager to update
 * muting; the sliders save "MusicVolume" and "SoundVolume". The two card buttons act as a radio
 * pair saving "Normal" or "Salix". On destroy, if Game.Instance exists and the saved style differs
 * from the one read at Start, "ExchangeAtlas" is broadcast under "UI Root". Other buttons quit,
 * close, dismiss, open the VIP panel or switch account.
 */
using UnityEngine;

public class SettingPanelManager : MonoBehaviour 
{
    public GameObject musicbtnonoff;
    public GameObject soundbtnonoff;
    public GameObject btn_DisGame;
    public GameObject btn_ExitGame;
    public GameObject btn_ExchangeAccount;
    public GameObject btn_QunZhuOpe;
    public GameObject btn_exit;
    /// <summary>
    /// Each flag is false until its slider's first change event, which loads the saved volume
    /// instead of saving the slider's value.
    /// </summary>
    bool MusicTouch = false;
    bool SoundTouch = false;
    bool CommonChangeCard = false;
    bool LiuYeZiCard = false;

    public GameObject CommonCheck;
    public GameObject LiuYeZiCheck;
    public GameObject btn_CommonCard;
    public GameObject btn_LiuYeZiCard;
    /// <summary>
    /// Card style read from PlayerPrefs in Start; OnDestroy compares the saved value against it to
    /// detect a change made while the panel was open.
    /// </summary>
    private string CardType = string.Empty;

	// Use this for initialization
	void Start () 
    {
        // When Game.Instance exists, dismissing and the QunZhu button are shown while account
        // switching and quitting are hidden; otherwise the prefab's own active states stay.
        if (Game.Instance != null)
        {
            btn_DisGame.SetActive(true);
            btn_QunZhuOpe.SetActive(true);
            btn_ExchangeAccount.SetActive(false);
            btn_ExitGame.SetActive(false);
        }

        if (musicbtnonoff != null)
        {
            UIEventListener.Get(musicbtnonoff).onClick = MusicBtnOnOff;
        }
        if (soundbtnonoff != null)
        {
            UIEventListener.Get(soundbtnonoff).onClick = SoundBtnOnOff;
        }
        SetSoundButtonState();
        if (btn_DisGame != null)
        {
            UIEventListener.Get(btn_DisGame).onClick = DisGameEvent;
        }
        if (btn_ExitGame != null)
        {
            UIEventListener.Get(btn_ExitGame).onClick = ExitGameEvent;
        }
        if (btn_ExchangeAccount != null)
        {
            UIEventListener.Get(btn_ExchangeAccount).onClick = ExchangeAccountEvent;
        }
        if (btn_exit != null)
        {
            UIEventListener.Get(btn_exit).onClick = ExitEvent;
        }
        if(btn_QunZhuOpe != null)
        {
            UIEventListener.Get(btn_QunZhuOpe).onClick = QunZhuOpeEvent;
        }
        if (btn_CommonCard != null)
        {
            UIEventListener.Get(btn_CommonCard).onClick = CommonCardEvent;
        }
        if (btn_LiuYeZiCard != null)
        {
            UIEventListener.Get(btn_LiuYeZiCard).onClick = LiuYeZiCardEvent;
        }
        // 音量拉动调节注册
        UISlider[] sliders = FindObjectsOfType<UISlider>();
        // Every UISlider in the scene gets the handler, not only this panel's; OnSliderValueChange
        // tells them apart by parent name.
        foreach (UISlider slider in sliders)
        {
            EventDelegate.Add(slider.onChange, OnSliderValueChange);
        }


        // The QunZhu button stays visible only when bit value 256 of UserRight is set; this runs
        // after the Game check, so it can hide a button that check just showed.
        if ((DataManager.Instance.UserData.UserRight & 256) == 0)
        {
            btn_QunZhuOpe.SetActive(false);
        }

        // Read once here; the card buttons overwrite the saved value later but not this field.
        CardType = PlayerPrefs.GetString("playerCardPatternType");
        // Any saved value other than "Normal" or "Salix" leaves both button sprites as they are.
        if (CardType == "Normal")
        {
            btn_CommonCard.GetComponent<UISprite>().spriteName = "switch_btn_1";
            btn_LiuYeZiCard.GetComponent<UISprite>().spriteName = "common_btn_4";
        }
        else if (CardType == "Salix")
        {
            btn_LiuYeZiCard.GetComponent<UISprite>().spriteName = "switch_btn_1";
            btn_CommonCard.GetComponent<UISprite>().spriteName = "common_btn_4";
        }
    }
    private void OnDestroy()
    {
        // The broadcast happens only when Game.Instance exists and the saved style changed during
        // this panel's life.
        if (Game.Instance != null && CardType != PlayerPrefs.GetString("playerCardPatternType"))
        {
            string newCardType = PlayerPrefs.GetString("playerCardPatternType");
            GameObject.Find("UI Root").BroadcastMessage("ExchangeAtlas", newCardType);
        }
    }
    void OnSliderValueChange()
    {
        // UIProgressBar.current is the slider whose onChange is firing; its parent's name selects
        // music or sound.
        Transform curobj= UIProgressBar.current.transform;
        Debug.Log("name:" + curobj.name);
        // On the first music event the slider and SoundManager take the saved volume; GetFloat
        // returns 0 when none is saved, so both start at 0. Later events apply and save the slider
        // value.
        if (curobj.parent.name.Equals("MusicControl"))
        {
            Debug.Log("调背景音乐大小:" + curobj.GetComponent<UISlider>().value);
            //注册声音只会用到一次
            if (!MusicTouch)
            {
                MusicTouch = true;
                Debug.Log("Music:" + PlayerPrefs.GetFloat("MusicVolume"));
                curobj.GetComponent<UISlider>().value = PlayerPrefs.GetFloat("MusicVolume");
                SoundManager.Instance.MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
            }
            else
            {
                SoundManager.Instance.MusicVolume = curobj.GetComponent<UISlider>().value;
                PlayerPrefs.SetFloat("MusicVolume", curobj.GetComponent<UISlider>().value);
            }
        }

        if (curobj.parent.name.Equals("SoundControl"))
        {
            Debug.Log("调音效大小");
            // Same first-event rule as music, using "SoundVolume".
            if (!SoundTouch)
            {
 
                curobj.GetComponent<UISlider>().value = PlayerPrefs.GetFloat("SoundVolume");
                SoundManager.Instance.SoundVolume = PlayerPrefs.GetFloat("SoundVolume");
                SoundTouch = true;
            }
            else
            {
                SoundManager.Instance.SoundVolume = curobj.GetComponent<UISlider>().value;
                PlayerPrefs.SetFloat("SoundVolume", curobj.GetComponent<UISlider>().value);
            }
        }
        
    }

    void CommonCardEvent(GameObject btn)
    {
        // Clicking the already-selected button does nothing; the selected button shows
        // "switch_btn_1", the other "common_btn_4".
        if (btn_CommonCard.GetComponent<UISprite>().spriteName.Equals("switch_btn_1"))
        {
            return;
        }
        btn_CommonCard.GetComponent<UISprite>().spriteName = "switch_btn_1";
        btn_LiuYeZiCard.GetComponent<UISprite>().spriteName = "common_btn_4";
        // The runtime Global value and the saved preference are set together, so the choice lasts
        // after a restart and is seen by OnDestroy.
        Global.playerCardPatternType = CardPatternType.Normal;
        PlayerPrefs.SetString("playerCardPatternType","Normal");
    }
    void LiuYeZiCardEvent(GameObject btn)
    {
        if (btn_LiuYeZiCard.GetComponent<UISprite>().spriteName.Equals("switch_btn_1"))
        {
            return;
        }
        btn_LiuYeZiCard.GetComponent<UISprite>().spriteName = "switch_btn_1";
        btn_CommonCard.GetComponent<UISprite>().spriteName = "common_btn_4";
        Global.playerCardPatternType = CardPatternType.Salix;
        PlayerPrefs.SetString("playerCardPatternType", "Salix");
    }

    void QunZhuOpeEvent(GameObject btn)
    {
        // Closes the settings panel by its clone name before adding the VIP panel under "UI Root".
        NGUITools.Destroy(GameObject.Find("SettingPanel(Clone)"));
        GameObject go = Resources.Load("Prefabs/UI/VIP/VIPPanel") as GameObject;
        go = NGUITools.AddChild(GameObject.Find("UI Root"), go);
    }

    void DisGameEvent(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        MessageEvent.Instance.SendMessage("Game_Event_OnClick_Dissmision", null);
        // The dismiss message is sent before the panel is destroyed by its clone name.
        NGUITools.Destroy(GameObject.Find("SettingPanel(Clone)"));
    }

    void ExitGameEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        Application.Quit();
    }

    //切换账号处理
    void ExchangeAccountEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        //清团内数据
        if (FindObjectOfType<AppManager>() != null)
        {
            NGUITools.Destroy(FindObjectOfType<AppManager>().gameObject);
        }
        //清sdk等相关数据
        NGUITools.Destroy(GameObject.Find("AndroidBridge"));
        NGUITools.Destroy(GameObject.Find("UnityIOSBridge"));
        SocketManage.Instance.CloseSoket();//关闭网络连接
        Global.isExchangeAccount = true;
        Application.LoadLevel("Login");//进入登陆界面
    }

    void SoundBtnOnOff(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        UIOnOffSwitchButton btnSound = soundbtnonoff.GetComponent<UIOnOffSwitchButton>();

        // The switch's current state decides the saved value: OFF stores -1 and ON stores 0, and
        // UpdateMute then applies it.
        if (btnSound.State == UIOnOffSwitchButtonState.OFF)
        {
            Debug.Log("关闭音效");
            PlayerPrefs.SetInt("EfSound", -1);
            
        }
        if (btnSound.State == UIOnOffSwitchButtonState.ON)
        {
            Debug.Log("打开音效");
            PlayerPrefs.SetInt("EfSound", 0);
        }
        SoundManager.Instance.UpdateMute();
    }

    void ExitEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // Exit only destroys the panel; nothing is saved here.
        NGUITools.Destroy(GameObject.Find("SettingPanel(Clone)"));
    }

    void MusicBtnOnOff(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        UIOnOffSwitchButton btnMusic = musicbtnonoff.GetComponent<UIOnOffSwitchButton>();

        // Same rule as the sound switch, using "BgSound".
        if (btnMusic.State == UIOnOffSwitchButtonState.OFF)
        {
            Debug.Log("关闭背景音乐");
            PlayerPrefs.SetInt("BgSound", -1);
        }
        if (btnMusic.State == UIOnOffSwitchButtonState.ON)
        {
            Debug.Log("打开背景音乐");
            PlayerPrefs.SetInt("BgSound", 0);
        }
        SoundManager.Instance.UpdateMute();
    }

    void SetSoundButtonState()
    {
        UIOnOffSwitchButton btnSound = soundbtnonoff.GetComponent<UIOnOffSwitchButton>();
        UIOnOffSwitchButton btnMusic = musicbtnonoff.GetComponent<UIOnOffSwitchButton>();
        // Switches start in their default state and ChangeState flips those saved as -1; a missing
        // key reads as 0 and leaves the switch unchanged.
        if (PlayerPrefs.GetInt("EfSound") == -1)
        {
            btnSound.ChangeState();
        }
        if (PlayerPrefs.GetInt("BgSound") == -1)
        {
            btnMusic.ChangeState();
        }
    }
}
