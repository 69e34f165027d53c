/*
 * Runs a small per-frame state machine that boots the client. Start calls Device.Run and selects
 * STATE_ADD_SCRIPT, and the next Update adds a SocketManage component to this object. The machine
 * then idles in STATE_STOP.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	public const int STATE_STOP = 0;
	public const int STATE_ADD_SCRIPT = 1;
	public const int STATE_CHECK_VERSION = 2;
	public const int STATE_INIT_UI = 3;
	
	private int state;
	private int frame;

	void Start()
	{
        Device.Run();
		GotoState(STATE_ADD_SCRIPT);
	}
	
	void Update()
	{
		frame ++;

		switch( state )
		{
		case STATE_ADD_SCRIPT:
			Log.Debug("STATE_ADD_SCRIPT");
			// The check keeps a second SocketManage from being added to the same object.
			if( GetComponent<SocketManage>() == null )
			{
				gameObject.AddComponent<SocketManage>();
			}
			GotoState(STATE_STOP);
			break;
        case STATE_CHECK_VERSION:
            Log.Debug("STATE_CHECK_VERSION");
            GotoState(STATE_STOP);
            break;
        case STATE_STOP:
			break;
		}
	}

    private void GotoState(int state)
    {
        frame = 0;
        this.state = state;
    }

	void OnApplicationPause()
	{
	}
	
	void OnApplicationFocus()
	{
	}
}
