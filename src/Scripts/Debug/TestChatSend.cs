//
//	チャット文送信テスト
//
using UnityEngine;

public sealed class TestChatSend : MonoBehaviour
{
	private const string DEBUG_MENU_NAME = "ChatSend";

	// メニューが押されたらON
	bool	m_send = false;

	enum State {
		Idle = 0,
		Active,
	};
	State	m_state = State.Idle;

	float	m_timer = 0.0f;

	int		m_sendCount = 0;

	// Use this for initialization
	void Start()
	{
	}

	void OnDestroy()
	{
		if( DebugMenu.exist )
		{
		}
	}

	/// <summary>
	/// Debug menu callback that only raises m_send; Update acts on it. A press made while a run is
	/// active stays pending and starts a new run once Update is back in Idle.
	/// </summary>
	bool DebugFunction( int _param /* ignored */, Object _paramObject /* ignored */ )
	{
		m_send = true;
		return	true;
	}

	// Update is called once per frame
	void Update()
	{
		switch( m_state )
		{
		case State.Idle:
			if( m_send )
			{
				// 送信開始
				m_send = false;
				m_state = State.Active;
				// A zero timer makes the first message go out on the first Active frame.
				m_timer = 0.0f;

				m_sendCount = 1;
			}
			break;
		case State.Active:
			m_timer -= Time.deltaTime;
			if( m_timer <= 0.0f )
			{
				// 送る
				m_timer = 0.5f;
				string	message = "Test" + m_sendCount.ToString();
				OnlineBehaviour.Instance().setChat( message );
				OnlineBehaviour.Instance().setCommQueue( (int)Network.Comm.COMM_SPOT_CHAT_TEXT, 0 );

				m_sendCount++;

				// なくなったら抜ける
				if( m_sendCount > 30 )
				{
					m_state = State.Idle;
				}
			}
			break;
		default:
			break;
		}
	}
}
