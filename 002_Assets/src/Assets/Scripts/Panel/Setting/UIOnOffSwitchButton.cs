/*
 * A two-state NGUI toggle: a click (NGUI sends OnClick to the collider's object) or a direct
 * ChangeState call flips State and swaps the sprite name. The state starts ON, but the sprite
 * keeps its scene image until the first flip.
 */
using UnityEngine;

public enum UIOnOffSwitchButtonState
{
    ON,
    OFF,
}

/// <summary>
/// 开关按钮：点击在开、关之间切换，并换上对应的图片
/// </summary>
public class UIOnOffSwitchButton : MonoBehaviour
{
    public UISprite sprite;
    public string onSpriteName;
    public string offSpriteName;

    private UIOnOffSwitchButtonState m_State = UIOnOffSwitchButtonState.ON;

    public UIOnOffSwitchButtonState State
    {
        get { return m_State; }
    }

    void OnClick()
    {
        ChangeState();
    }

    /// <summary>
    /// 切换开关状态
    /// </summary>
    public void ChangeState()
    {
        m_State = m_State == UIOnOffSwitchButtonState.ON ? UIOnOffSwitchButtonState.OFF : UIOnOffSwitchButtonState.ON;
        if (sprite != null)
        {
            sprite.spriteName = m_State == UIOnOffSwitchButtonState.ON ? onSpriteName : offSpriteName;
        }
    }
}
