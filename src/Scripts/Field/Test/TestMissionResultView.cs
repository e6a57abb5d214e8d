/*
 * Mission result screen. Start fades in from black, shows the result text and queues a mission
 * result request to the online layer. Update ends the screen through SceneManager as soon as the
 * screen is touched anywhere.
 */
using UnityEngine;

public sealed class TestMissionResultView : MonoBehaviour
{
	// 表示するテキスト
	public GUIText	m_text;

	// Use this for initialization
	void Start()
	{
		MissionResult	result = SceneManager.instance.missionResult;

		if( Fade.instance != null )
		{
			Fade.instance.BlackIn( 0.5f );
		}

		if( m_text != null )
		{
			switch( result.result )
			{
			case MissionResult.Result.Invalid:
				m_text.text = "Invalid Result.";
				break;
			case MissionResult.Result.Success:
				m_text.text = "Mission Success";
				break;
			case MissionResult.Result.Failed:
				m_text.text = "Mission Failed";
				break;
			default:
				break;
			}

			// The touch hint is added in every case. For a result not listed above, the text keeps
			// its earlier content before the hint is added.
			m_text.text += "\nAny touch to Start Menu";
		}

		OnlineBehaviour	online = OnlineBehaviour.Instance();
		if( null != online ){
			// オンラインクリア検査リクエスト
			online.setCommQueue( (int)Network.Comm.COMM_MISSION_RESULT, (byte)0 );
		}
	}

	// Update is called once per frame
	void Update()
	{
		Vector2	center = new Vector2( Screen.width / 2, Screen.height / 2 );
		Vector2	size = new Vector2( Screen.width, Screen.height );
		// Registers a touch area as large as the screen every frame. A non-null result means a
		// touch there, and it is released before the scene moves on.
		InputTouchResource	_touch = InputTouchProxy.instance.RegistRectTouchFinger( center, size );
		if( _touch != null )
		{
			// タッチ解放
			_touch.Release();
			Debug.Log ( "_touch != NULL" );
			// タッチされたら次の処理へ
			SceneManager.instance.OnMissionResultEnd();
		}
	}
}
