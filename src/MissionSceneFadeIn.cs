/*
 * Waits until no fade is running, then starts a 0.5-second black-in once. m_state starts at Wait
 * as the enum default, and End does nothing.
 */
using UnityEngine;

public sealed class MissionSceneFadeIn : MonoBehaviour
{
	private enum State
	{
		Wait,
		End
	}
	
	private State m_state;

	void Update()
	{
		switch( m_state )
		{
		case State.Wait:
			UpdateWait();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}
	
	private void UpdateWait()
	{
		if( Fade.isActive == true )
		{
			return;
		}
		Fade.instance.BlackIn( 0.5f, 0.0f );
		m_state = State.End;
	}
	private void UpdateEnd()
	{
		
	}
}
