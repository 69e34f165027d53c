/*
 * Holds the game kind IDs for one game-group item, which GameGroupManager copies into
 * Global.currentGameKindIDs on click.
 */
using UnityEngine;

public class GameGroupItemManager : MonoBehaviour
{
    public static GameGroupItemManager _instance;
    public static GameGroupItemManager Instance
    {
        get { return _instance; }
    }

    public int[] KindIDs;

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

   

    void Update()
    {

    }
}
