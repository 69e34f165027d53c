/*
 * Shows the play animation object while something is inside this trigger, except that the first
 * entry only arms it.
 */
using UnityEngine;

public class CardBGBoxCheck : MonoBehaviour {

    //出牌触发动画
    public GameObject UI_Anim;

    bool isAnim = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        Debug.LogWarning("--------------碰撞触发");
        // The first trigger entry only sets the flag; each later entry activates UI_Anim, and
        // every exit hides it.
        if(isAnim)
        {
            UI_Anim.SetActive(true);
        }
        else
        {
            isAnim = true;
        }
        
    }

    void OnTriggerExit(Collider other)
    {
        Debug.LogWarning("--------------碰撞结束");
        UI_Anim.SetActive(false);
    }
}
