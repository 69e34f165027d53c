/*
 * Menu bar with exit, change-table and managed-play buttons. Each assigned button shares one click
 * handler that dispatches on the clicked object's name, and exit and change-table become broadcast
 * messages. OnDestroy asks Unity to unload unused assets.
 */
using UnityEngine;

public class GameMenuView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_BtnExit;//退出按钮

    [SerializeField]
    private GameObject m_BtnChangeTable;//换桌按钮

    [SerializeField]
    private GameObject m_BtnTuoGuan;//托管按钮

	private void Start()
	{

        if (m_BtnExit != null)
        {
            UIEventListener.Get(m_BtnExit).onClick = OnBtnClick;//退出
        }
        if (m_BtnChangeTable != null)
        {
            UIEventListener.Get(m_BtnChangeTable).onClick = OnBtnClick;//换桌
        }

        if (m_BtnTuoGuan != null)
        {
            UIEventListener.Get(m_BtnTuoGuan).onClick = OnBtnClick;//托管
        }


	}

	private void Update()
	{

	}

	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

    private void OnBtnClick(GameObject go)
	{
		// Matching is by GameObject name, so a renamed button falls to the default case and does
		// nothing; the managed-play case also does nothing.
		switch (go.name)
		{
			case "BtnExit":
                MessageEvent.Instance.SendMessage("Game_Event_Exit_Click", null);
				break;
			case "BtnChangeTable":
				MessageEvent.Instance.SendMessage("Game_Event_ChangeTable_Click", null);
				break;
            case "BtnTuoGuan"://托管
                break;
            default:
                break;
        }
    }
}
