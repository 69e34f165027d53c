/*
 * Shows a tip panel with title, problem, solution and button texts: the exit button hides the
 * panel through UIManage and the confirm button runs a handler supplied by the caller.
 */
using UnityEngine;

public class CommonTipManager : MonoBehaviour {

    public GameObject btn_Exit;//退出按键
    public GameObject btn_Sure;//确认按键

    public UILabel Title;
    public UILabel Problem;//问题显示
    public UILabel Solution;//解决方式
    public UILabel btnName;

    
	// Use this for initialization
	void Start () 
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }

	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    void ExitEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }

    public void SetLableInfo(string title,string problem,string solution,string btnname,UIEventListener.VoidDelegate func)
    {
        Title.text = title;
        Problem.text = problem;
        Solution.text = solution;
        btnName.text = btnname;
        if (btn_Sure != null)
        {
            // Assigning with = replaces any earlier handler, so only the func from the latest call
            // runs.
            UIEventListener.Get(btn_Sure).onClick = func;
        }
    }
}
