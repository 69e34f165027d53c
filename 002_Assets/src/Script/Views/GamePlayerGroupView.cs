/*
 * Assigns seat numbers to the player views: Start gives each element of m_Players a ChairID equal
 * to its array position. Awake subscribes to the user status and enter messages and OnDestroy
 * unsubscribes, though Execute takes no action on either.
 */
using System;
using UnityEngine;

public class GamePlayerGroupView : MonoBehaviour, ICommand
{
    [SerializeField]
     private GameObject[] m_Players;



    private string[] m_Messages = new string[]{"Game_User_Status", "Game_User_Enter"};

    private void Awake()
    {
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }
    private void Start()
    {
        SetPlayerGroupChair();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    public void Execute(Message message)
    {
        switch (message.Name)
        {
            case "Game_User_Status":
                break;
            case "Game_User_Enter":
                break;
            default:
                break;
        }
    }

    void SetPlayerGroupChair()
    {
        for (int i = 0; i < m_Players.Length; i++)
        {
            // Each element must carry a GamePlayerView, or GetComponent returns null and this line
            // throws.
            m_Players[i].GetComponent<GamePlayerView>().ChairID = i;
            Log.Debug("Player HashCode=" + m_Players[i].GetHashCode());
        }
    }

    void SetOtherPlayer()
    {

    }

}
