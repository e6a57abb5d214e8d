/*
 * Displays one help page. StartDisp activates it and plays its tween, and a push of the exit
 * button deactivates it and tells HelpSystem, which returns to Idle.
 */
using UnityEngine;

public sealed class HelpView : MonoBehaviour {


	private enum State
	{
		Idle,
		Main,
	}

	public UITweener m_tween;
		
	private State m_state;

	private bool m_pushExit;

public void StartDisp(){
		gameObject.SetActiveRecursively( true );
		m_state	= State.Main;
		
		if( m_tween != null ){
			m_tween.Play( true );
		}
}

	void Awake()
	{
	}

	void Start()
	{
	}
	
	void Update()
	{
		switch( m_state ){
		case State.Idle:
			UpdateIdle();
			break;
		case State.Main:
			UpdateMain();
			break;
		}
		
		// Cleared each frame so an exit press counts only in Main.
		m_pushExit	= false;
	}
	
	void UpdateIdle(){}
	
	private void UpdateMain()
	{
		if( m_pushExit ){
			
			gameObject.SetActiveRecursively( false );
			m_state	= State.Idle;
			
			HelpSystem.OnHelpExit();
			
			return;
		}
	}
	
	void OnPushButtonExit( GameObject _sender )
	{
		m_pushExit	= true;
	}
}
