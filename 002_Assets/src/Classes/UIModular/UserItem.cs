/*
 * Writes the given name and id into the two labels, which must both be assigned.
 */
using UnityEngine;

/// <summary>
/// 成员列表的一项（Prefabs/UI/VIP/UserItem）：昵称和ID
/// </summary>
public class UserItem : MonoBehaviour
{
    public UILabel lb_Name;
    public UILabel lb_ID;

    public void SetInfo(string name, string id)
    {
        lb_Name.text = name;
        lb_ID.text = id;
    }
}
