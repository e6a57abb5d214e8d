/*
 * Plays a timed fade sequence on two sprites, then destroys its own GameObject. Each Update
 * advances one shared timer, and a state switch waits m_startTime, fades both sprites in over
 * m_fadeTime, holds for m_dispTime, fades out over m_fadeTime, and destroys the object on the
 * following frame. The timer resets at each state change, so every phase is measured from its own
 * start.
 */
using UnityEngine;
public sealed class EffectMissionStart : MonoBehaviour {

	public	SpriteObject	m_sprite1;			//	スプライトオブジェクト１
	public	SpriteObject	m_sprite2;			//	スプライトオブジェクト２

	public	float	m_startTime = 0.5f;			//	開始前余韻
	public	float	m_fadeTime = 0.5f;			//	フェード時間
	public	float	m_dispTime = 1.0f;			//	表示時間
	
	//	状態
    private enum State
	{
		Start,						//	開始直後
		MissionFade,				//	フェードイン
		MissionDisp,				//	表示
		MissionFadeOut,				//	フェードアウト
		StartFade,
		StartDisp,
		StartFadeOut,
		End,						//	終了
	}
	private	State	m_state;				//	状態

	private	float	m_timer;			//	タイマー


	void Start()
	{
		//	スプライトオブジェクト確認
		if( (m_sprite1 == null)||(m_sprite2 == null) )
		{
			// Both sprites are required, so without them the object is removed at once.
			Destroy(this.gameObject);
            return;
		}

		//	初期化
		m_sprite1.visible = false;
		m_sprite2.visible = false;
	}

	void Update()
	{
		m_timer += Time.deltaTime;		//	タイマー更新

		float val = 0.0f;				//	フェード補間値

		switch( m_state )
		{
			//	開始直後
			case State.Start:
				if( m_timer >= m_startTime )
				{
					m_state = State.MissionFade;
					m_timer= 0.0f;
				}
				break;
			//	フェードイン
			case State.MissionFade:
				// Alpha rises linearly; with the default 0.5 s fade, 0.25 s in gives 0.5. On the
				// frame that reaches the limit it is set to exactly 1.
				val = m_timer / m_fadeTime;
				m_sprite1.visible = true;
				m_sprite2.visible = true;
				if( m_timer >= m_fadeTime )
				{
					val = 1.0f;
					m_state = State.MissionDisp;
					m_timer = 0.0f;
				}
				m_sprite1.color = new Color(1.0f,1.0f,1.0f,val);
				// sprite2 copies sprite1's color so the two always fade together.
				m_sprite2.color = m_sprite1.color;
				break;
			//	表示
			case State.MissionDisp:
				if( m_timer >= m_dispTime )
				{
					m_state = State.MissionFadeOut;
					m_timer = 0.0f;
				}
				break;
			//	フェードアウト
			case State.MissionFadeOut:
				// Uses the same ratio as the fade-in and applies 1 - val below, so alpha reaches 0
				// on the frame the sprites are hidden.
				val = m_timer / m_fadeTime;
				if( m_timer >= m_fadeTime )
				{
					val = 1.0f;
					m_state = State.End;
					m_timer= 0.0f;
					m_sprite1.visible = false;
					m_sprite2.visible = false;
				}
				m_sprite1.color = new Color(1.0f,1.0f,1.0f,1.0f-val);
				m_sprite2.color = m_sprite1.color;
				break;
			case State.End:
				Destroy( this.gameObject );
				break;
		}


	}
}
