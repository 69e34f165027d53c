/*
 * Drives the room-creation panel. Each option group holds child items that each have a "Checkbox"
 * toggle. OnCreateClick reads the checked child names and two checkmark buttons, and sends them as
 * six strings with "Game_Event_Create_Game". OnToggleValueChange reacts to game choices by
 * relabelling the round options, switching the score option and showing or hiding the piao and
 * GanTaHu groups. Start must run first: it selects the default game and attaches the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateGameRoomView : MonoBehaviour
{
    #region serializeField

    [SerializeField]
    private GameObject RoundGroup;
    [SerializeField]
    private GameObject GameGroup;
    [SerializeField]
    private GameObject PiaoGroup;
    [SerializeField]
    private GameObject ScoreGroup;
    [SerializeField]
    private GameObject GanTaHu;
    [SerializeField]
    private GameObject btnCreate;
    [SerializeField]
    private GameObject btnClose;
    [SerializeField]
    private UIToggle toggleSDZ;
    [SerializeField]
    private GameObject DiaCount2;
    [SerializeField]
    private GameObject DiaCount4;
    [SerializeField]
    private GameObject UI_Warn;

    [SerializeField]
    private GameObject btn_GanTaHu;

    [SerializeField]
    private GameObject btn_ZhuGoldJIanBan;
    #endregion

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnClose).onClick = OnCloseClick;
        UIEventListener.Get(btnCreate).onClick = OnCreateClick;
        UIEventListener.Get(btn_GanTaHu).onClick = OnGanTaChooseClick;
        UIEventListener.Get(btn_ZhuGoldJIanBan).onClick = OnZhuGoldJianBan;


        // FindObjectsOfType returns every active UIToggle in the scene, not only this panel's, so
        // OnToggleValueChange filters by the toggle's parent.
        UIToggle[] toggles = FindObjectsOfType<UIToggle>();
        // Preselects the second game item (index 1) as the default game.
        GameGroup.transform.GetChild(1).FindChild("Checkbox").gameObject.GetComponent<UIToggle>().value = true;
        EventDelegate delegate_t = new EventDelegate(this, "OnToggleValueChange");
        foreach (UIToggle toggle in toggles)
        {
            EventDelegate.Add(toggle.onChange, new EventDelegate.Callback(OnToggleValueChange));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCloseClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        UIManage.Instance.HidePanel(this.gameObject);
    }



    /// <summary>
    /// The Checkmark child's active state is the option's value; OnCreateClick reads it back
    /// instead of keeping a separate field.
    /// </summary>
    private void OnGanTaChooseClick(GameObject btn)
    {
        btn_GanTaHu.transform.FindChild("Checkmark").gameObject.SetActive(!btn_GanTaHu.transform.FindChild("Checkmark").gameObject.activeSelf);
    }

    private void OnZhuGoldJianBan(GameObject btn)
    {
        btn_ZhuGoldJIanBan.transform.FindChild("Checkmark").gameObject.SetActive(!btn_ZhuGoldJIanBan.transform.FindChild("Checkmark").gameObject.activeSelf);
    }

    private void OnCreateClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        // If no toggle in a group is checked, the defaults stay: empty names, score kind 2 and
        // piao kind 0.
        string gamename = string.Empty;
        string roundname = string.Empty;
        int scoreKind = 2;
        byte piaoKind = 0;

        byte gtrule = 1;//踏胡规则
        byte mainjiangjianban = 1;//住金减半
        // The first checked child wins, and the value sent is that child's GameObject name, not
        // its label text.
        for (int i = 0; i < GameGroup.transform.childCount; i++)
        {

            GameObject item = GameGroup.transform.GetChild(i).FindChild("Checkbox").gameObject;
            if (item.GetComponent<UIToggle>().value)
            {
                gamename = item.transform.parent.name;
                break;
            }
        }

        for (int i = 0; i < RoundGroup.transform.childCount; i++)
        {
            GameObject item = RoundGroup.transform.GetChild(i).FindChild("Checkbox").gameObject;
            if (item.GetComponent<UIToggle>().value)
            {
                roundname = item.transform.parent.name;
                break;
            }
        }

        // A "HuScore" item gives 2 and "GameScore" gives 1; a checked item with any other name
        // keeps the default 2.
        for (int i = 0; i < ScoreGroup.transform.childCount; i++)
        {
            GameObject item = ScoreGroup.transform.GetChild(i).FindChild("Checkbox").gameObject;
            if (item.GetComponent<UIToggle>().value)
            {
                if (item.transform.parent.name.Equals("HuScore"))
                {
                    scoreKind = 2;
                }
                else if (item.transform.parent.name.Equals("GameScore"))
                {
                    scoreKind = 1;
                }
                break;
            }
        }

        // Children without a Checkbox are skipped. This loop has no break, so the last checked
        // Piao item decides. Names outside Piao0 to Piao3 leave the earlier value.
        for (int i = 0; i < PiaoGroup.transform.childCount; i++)
        {
            Transform checkbox = PiaoGroup.transform.GetChild(i).FindChild("Checkbox");
            if (checkbox == null)
            {
                continue;
            }
            GameObject item = checkbox.gameObject;
            if (item.GetComponent<UIToggle>().value)
            {
                switch (item.transform.parent.name)
                {
                    case "Piao0":
                        piaoKind = 0;
                        break;
                    case "Piao1":
                        piaoKind = 1;
                        break;
                    case "Piao2":
                        piaoKind = 2;
                        break;
                    case "Piao3":
                        piaoKind = 3;
                        break;
                }
            }

        }

        // A visible checkmark maps to 2 and a hidden one to 1. For example, checking GanTaHu and
        // leaving the other unchecked gives gtrule 2 and mainjiangjianban 1.
        gtrule = btn_GanTaHu.transform.FindChild("Checkmark").gameObject.activeSelf ? (byte)2 : (byte)1;
        mainjiangjianban = btn_ZhuGoldJIanBan.transform.FindChild("Checkmark").gameObject.activeSelf ? (byte)2 : (byte)1;
        Debug.Log("是否赶踏胡：" + gtrule);
        Debug.Log("主精是否减半：" + mainjiangjianban);
        // Listeners receive the values in this order: game, round, score kind, piao kind, gtrule,
        // mainjiangjianban.
        MessageEvent.Instance.SendMessage("Game_Event_Create_Game", new List<string>() { gamename, roundname, scoreKind.ToString(), piaoKind.ToString(),
            gtrule.ToString(),mainjiangjianban.ToString()});
    }

    /// <summary>
    /// Runs on every change of any hooked toggle, including uncheckings. UIToggle.current
    /// identifies the sender, and the GameGroup branches act only when a game item becomes checked.
    /// </summary>
    private void OnToggleValueChange()
    {
        SoundManager.Instance.PlayButtonSound();
        Debug.Log(UIToggle.current.transform.parent.name);
        Transform item = UIToggle.current.transform.parent;
        // The SDZ game uses the eight- and sixteen-round labels; any other checked game item gets
        // the four- and nine-round labels.
        if (item.name.Equals("SDZCheckbox") && item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            RoundGroup.transform.GetChild(0).FindChild("Label").gameObject.GetComponent<UILabel>().text = "八局";
            RoundGroup.transform.GetChild(1).FindChild("Label").gameObject.GetComponent<UILabel>().text = "十六局";
        }
        else if (item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            RoundGroup.transform.GetChild(0).FindChild("Label").gameObject.GetComponent<UILabel>().text = "四局";
            RoundGroup.transform.GetChild(1).FindChild("Label").gameObject.GetComponent<UILabel>().text = "九局";
        }

        // The SBG game selects the second score option, shows PiaoGroup, and hides the first score
        // option one frame later through ChangeState. Other games re-show and select the first
        // score option and hide PiaoGroup.
        if (item.name.Equals("SBGCheckbox") && item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            ScoreGroup.transform.GetChild(0).FindChild("Checkbox").GetComponent<UIToggle>().value = false;
            ScoreGroup.transform.GetChild(1).FindChild("Checkbox").GetComponent<UIToggle>().value = true;
            PiaoGroup.SetActive(true);
            StartCoroutine(ChangeState(ScoreGroup.transform.GetChild(0).gameObject));
        }
        else if (item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            ScoreGroup.transform.GetChild(0).gameObject.SetActive(true);
            ScoreGroup.transform.GetChild(0).FindChild("Checkbox").GetComponent<UIToggle>().value = true;
            ScoreGroup.transform.GetChild(1).FindChild("Checkbox").GetComponent<UIToggle>().value = false;
            PiaoGroup.SetActive(false);
        }
        // Only the 5A game shows the GanTaHu option; checking any other game hides it.
        if (item.name.Equals("5ACheckbox") && item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            GanTaHu.SetActive(true);
        }
        else if (item.parent.gameObject.Equals(GameGroup) && UIToggle.current.value)
        {
            GanTaHu.SetActive(false);
        }

        // In this mode the diamond-count and warning objects are hidden on every toggle change,
        // and the round checks below are skipped.
        if (Global.ServerContral < Global.ClientContral && Global.ChannelID == 1)
        {
            DiaCount4.SetActive(false);
            DiaCount2.SetActive(false);
            UI_Warn.SetActive(false);
            return;
        }

        if (item.name.Equals("Round1") && UIToggle.current.value)
        {

        }
        else if (item.name.Equals("Round2") && UIToggle.current.value)
        {

        }

    }


    /// <summary>
    /// Waits one frame, then deactivates go, so the deactivation lands after the toggle values set
    /// in the same handler.
    /// </summary>
    IEnumerator ChangeState(GameObject go)
    {
        yield return null;
        go.SetActive(false);
    }
}
