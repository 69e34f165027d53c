/*
 * Represents one draggable card on screen. Its byte value decides which atlas and sprite its
 * UISprite shows, and a drag-and-drop gesture either moves it between card groups or plays it.
 * Index and Value are kept in step through the current game logic's conversion methods. On drag
 * start the card records its parent and local position. On release it picks an outcome by the tag
 * of the surface under it, broadcasts the matching MessageEvent message and returns to the
 * recorded local position. Clicks are forwarded as a selection message.
 */
using System.Collections.Generic;
using UnityEngine;

public class Card : UIDragDropItem {
    byte _index;
    [SerializeField]
    public byte Index {
        get {
            return this._index;
        }
        // Assigning through Value rather than _value runs the full Value setter, which reloads the
        // atlas and recomputes _index from the converted value. The stored index is therefore
        // whatever SwitchValue2Index gives back, not necessarily the raw argument.
        set {
            this._index = value;
            this.Value = Global.CurrGameLogic.SwitchIndex2Value(value);
            SetSpriteName(Value);
        }
    }

    private int _depth;
    public int Depth {
        // Depth is read from and written to the UISprite's draw depth on each access;
        // CardGroupView uses it to layer overlapping cards.
        get { return this.GetComponent<UISprite>().depth; }
        set { this.GetComponent<UISprite>().depth = value; }
    }

    public Vector3 Position {
        get { return this.transform.localPosition; }
        set { this.transform.localPosition = value; }
    }

    private byte _value;

    [SerializeField]
    BoxCollider m_Collider;

    public byte Value {
        get
        {
            return this._value;
        }
        set
        {
            //判断并更换牌纹图集
            switch (PlayerPrefs.GetString("playerCardPatternType"))
            {
                case "Normal":
                default:
                    UIAtlas normalAtlas =(UIAtlas)Resources.Load("Prefabs/Atlas/SDR_N_Card",typeof(UIAtlas));
                    this.gameObject.GetComponent<UISprite>().atlas = normalAtlas;
                    break;
                case "Salix":
                    UIAtlas salixAtlas = (UIAtlas)Resources.Load("Prefabs/Atlas/SDR_S_Card", typeof(UIAtlas));
                    this.gameObject.GetComponent<UISprite>().atlas = salixAtlas;
                    break;
            }

            this._value = value;
            // Setting Value also rewrites the index, so lookups by Index in CardGroupView match
            // the new card face.
            this._index = Global.CurrGameLogic.SwitchValue2Index(value);
            SetSpriteName(value);
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // A collider assigned in the Inspector is kept; otherwise the one on this GameObject is
        // the one EnableTouch toggles.
        if (m_Collider == null)
        {
            m_Collider = this.GetComponent<BoxCollider>();
        }
        UIEventListener.Get(gameObject).onDoubleClick = OnCardDoubleClick;
        UIEventListener.Get(gameObject).onClick = OnCardClick;
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
    }

    void SetSpriteName(byte value)
    {
        var spriteName = Global.CurrGameLogic.GetCardSpriteName(value);
        this.GetComponent<UISprite>().spriteName = spriteName;
    }

    private Transform _sourceParent;
    private Vector3 _sourcePostion;
    private Transform _targetParent;
    private float _DragDropTime;

    protected override void OnDragDropStart()
    {
        Debug.Log("OnDragDropStart");
        // These saved values are what the release branches restore and what IsMoveEnough measures
        // against, so they are captured before the base drag handling starts.
        _sourceParent = this.transform.parent;
        _sourcePostion = this.transform.localPosition;
        _DragDropTime = Time.time;
        base.OnDragDropStart();
    }

    /// <summary>
    /// Branches are tested in order, so a surface matching an earlier condition never reaches a
    /// later one. Dropping on another group, or on a card in it, reparents this card and sends the
    /// source, target and card transforms. Dropping back on the source group, a background or a
    /// card of the same group snaps the card back. Dropping anywhere else is treated as an attempt
    /// to play the card.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        Debug.Log("OnDragDropRelease");
        Debug.LogWarning("surface:" +  (surface != null ? surface.name : null));
        try
        {
            // The card is reparented before the message goes out, so a receiving group already
            // sees it among its transform children.
            if (surface != null && surface.tag == "GameCardGroup" && surface.transform != _sourceParent)
            {
                Debug.LogWarning("--1--");
                //drop release surface a CardGroup
                this.transform.parent = surface.transform;
                MessageEvent.Instance.SendMessage("Game_Event_Drop_Card_Release", new Dictionary<string, Transform>()
                    {
                        {"source",_sourceParent},
                        {"target",surface.transform},
                        {"card",gameObject.transform}
                    });
            }
            else if (surface != null && surface.transform.parent != null && surface.transform.parent.tag == "GameCardGroup" && surface.transform.parent.transform != _sourceParent)
            {
                Debug.LogWarning("--2--");
                //drop release surface a card in CardGroup
                this.transform.parent = surface.transform.parent.transform;
                MessageEvent.Instance.SendMessage("Game_Event_Drop_Card_Release", new Dictionary<string, Transform>()
                    {
                        {"source",_sourceParent},
                        {"target",surface.transform.parent.transform},
                        {"card",gameObject.transform}
                    });
            }
            else if (surface != null && surface.tag == "GameCardGroup" && surface.transform == _sourceParent)
            {
                Debug.LogWarning("--3--");
                //drop release surface a CardGroup (source CardGroup)
                this.transform.localPosition = _sourcePostion;
            }
            else if (surface != null && surface.tag == "GameCardGroupBG")
            {
                Debug.LogWarning("--4--");
                this.transform.localPosition = _sourcePostion;

            }
            else if (surface != null && surface.transform.parent != null && surface.transform.parent.tag == "GameCardGroup" && surface.transform == _sourceParent)
            {
                Debug.LogWarning("--5--");
                //drop release surface a card in CardGroup (source CardGroup)
                this.transform.localPosition = _sourcePostion;
            }
            else if (surface != null && surface.transform.parent != null && surface.transform.parent.tag == "GameCardGroup")
            {
                Debug.LogWarning("--6--");
                this.transform.localPosition = _sourcePostion;
            }
            else
            {
                Debug.LogWarning("--7--");
                //出牌
                if (Game.Instance.CurrentActionUser == DataManager.Instance.GameData.meChairID)
                {
                    // A card with value 0x31 is not played from here; it only snaps back.
                    if (Value != 0x31)
                    {
                        // IsMoveEnough must run before any position reset, because it compares the
                        // current drag position with the recorded start.
                        if (IsMoveEnough())
                        {
                            byte index = Global.CurrGameLogic.SwitchValue2Index(Value);

                            GameData gameData = DataManager.Instance.GameData;
                            //不能出藏过的牌
                            if (gameData.SiCangIndex.Contains(index) || gameData.WuCangIndex.Contains(index))
                            {
                                MessageEvent.Instance.SendMessage("Game_Event_Tips", "藏过的牌不能打出");
                            }
                            else
                            {
                                MessageEvent.Instance.SendMessage("Game_Event_User_Out_Card", new System.Collections.ArrayList() { Value, gameObject });
                            }
                        }
                        this.transform.localPosition = _sourcePostion;
                    }
                    else
                    {
                        this.transform.localPosition = _sourcePostion;
                    }
                }
                else
                {
                    this.transform.localPosition = _sourcePostion;
                }
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }
        finally
        {
            // Runs on every path, including after reparenting and after an exception, so the card
            // ends at its recorded local coordinates. In the reparenting branches those
            // coordinates apply relative to the new parent.
            this.transform.localPosition = _sourcePostion;
        }
        
        base.OnDragDropRelease(surface);
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("OnTriggerEnter" + other.name);
    }

    public void EnableTouch(bool enable)
    {
        m_Collider.enabled = enable;
    }

    void OnCardDoubleClick(GameObject go)
    {
    }

    void OnCardClick(GameObject go)
    {
        // CardGroupView toggles its selected card on this message and re-lays out the group with
        // wider spacing.
        MessageEvent.Instance.SendMessage("Game_Event_User_Select_Card",gameObject);
    }


    //切换牌面的图集
    public void ExchangeAtlas(string type)
    {
        switch (type)
        {
            case "Normal":
            default:
                UIAtlas normalAtlas = (UIAtlas)Resources.Load("Prefabs/Atlas/SDR_N_Card", typeof(UIAtlas));
                this.gameObject.GetComponent<UISprite>().atlas = normalAtlas;
                break;
            case "Salix":
                UIAtlas salixAtlas = (UIAtlas)Resources.Load("Prefabs/Atlas/SDR_S_Card", typeof(UIAtlas));
                this.gameObject.GetComponent<UISprite>().atlas = salixAtlas;
                break;
        }
    }

    //检测拖拽手势移动是否足够
    public bool IsMoveEnough()
    {
        // The gesture counts as a play when the card moved at least 200 units along either axis,
        // each measured separately. A drag of (150, -210) passes because |y| is 210, while (150,
        // 150) fails even though its straight-line length is about 212.
        float distance = 200f;

        var x = this.transform.localPosition.x - _sourcePostion.x;

        var y = this.transform.localPosition.y - _sourcePostion.y;

        x = x >= 0 ? x : -1 * x;
        y = y >= 0 ? y : -1 * y;

        if(x >= distance || y >= distance)
        {
            Debug.LogWarning("距离够了,允许出牌");
            return true;
        }
        else
        {
            Debug.LogWarning("距离不够,不允许出牌");
            return false;
        }
    }
}
