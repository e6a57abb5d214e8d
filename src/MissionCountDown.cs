/*
 * Shows a two-digit mission countdown from the wait session's countDownTime with a limit sprite
 * plus ones and tens digit sprites, hiding all three while the session is absent or needs no
 * countdown. Sprite names are only rewritten when the whole-second value differs from the last one
 * shown.
 */
using UnityEngine;

public sealed class MissionCountDown : MonoBehaviour {

	public UISprite m_spriteLimit;
	public UISprite m_spriteTime_1;
	public UISprite m_spriteTime_10;

	private int m_oldCountDown;

	void Awake() {
		m_oldCountDown = -1;
	}

	void Start () {

	}

	private void SetVisible( UISprite _sprite, bool _visible )
	{
		if( _sprite != null ){
			_sprite.gameObject.active = _visible;
		}
	}
	private void SetVisible( bool _visible )
	{
		SetVisible( m_spriteLimit, _visible );
		SetVisible( m_spriteTime_1, _visible );
		SetVisible( m_spriteTime_10, _visible );
	}

	void Update ()
	{
		if( MissionWaitSessionComm.instance == null )
		{
			SetVisible( false );
			return;
		}

		if( MissionWaitSessionComm.instance.needCountDown )
		{
			UpdateTimer();
		}else{
			SetVisible( false );
		}
	}

	void UpdateTimer()
	{
		int time = ( int )MissionWaitSessionComm.instance.countDownTime;

		if( time == m_oldCountDown ) return;

		// Clamped so the tens sprite always gets one digit: 123 is shown as 99.
		if( time >= 99 )
		{
			time = 99;
		}

		m_oldCountDown = time;

		SetVisible( m_spriteLimit, true );

		SetVisible( m_spriteTime_1, true );
		m_spriteTime_1.spriteName = "count_mum_" + ( time % 10 ).ToString();
		// For 7 the tens sprite is hidden; for 42 it shows count_mum_4 and the ones sprite shows
		// count_mum_2.
		if( time >= 10 )
		{
			SetVisible( m_spriteTime_10, true );
			m_spriteTime_10.spriteName = "count_mum_" + ( time / 10 ).ToString();
		}else{
			SetVisible( m_spriteTime_10, false );
		}
	}
}
