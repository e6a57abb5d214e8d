/*
 * Shows the active character's avatar and, from the per-job sprite array, only the ability graph
 * for that character's job, then sets the help type for this screen. Button handlers raise flags.
 * Update then runs a half-second fade and, depending on the button, either pops the scene or calls
 * PushRoomParam.
 */
using UnityEngine;

public sealed class PlayerStatusSceneNGUI : MonoBehaviour
{
	private const int AVATAR_LAYER = 18;
	
	public Object m_baseModelPrefab;
	public PlayerAvatar m_avatar;
	public UISprite[] m_abilityGraphJob;
	
	private Object m_baseModelClone;
	
	private enum State
	{
		Main,
		HideStart,
		Hide,
		Fade,
		End,
	}
	private State m_state;
	
	private bool m_pushBack;
	private bool m_pushStatusUp;
	
	private float m_timer;
	
	void Awake()
	{
		m_baseModelClone = Instantiate( m_baseModelPrefab );
	}
	
	void Start ()
	{
		Fade.instance.BlackIn( 0.5f, 0.0f );
		
		LoadingDisp.needDispRequest = false;
		
		CharacterData characterData = PlayerData.instance.ActiveCharacterData;
		
		UnityUtil.SetLayerRelativeGameObject( m_avatar.gameObject, AVATAR_LAYER );
		
		m_avatar.Create( m_baseModelClone, characterData );
		m_avatar.PlayLobbyWaitMotion();
		
		UnityUtil.SetLayerRelativeGameObject( m_avatar.gameObject, AVATAR_LAYER );
		// Every graph is hidden first, so at most one stays visible after the job lookup below.
		foreach( UISprite job in m_abilityGraphJob )
		{
			if( job == null ) continue;
			job.gameObject.active = false;
		}
		
		// characterData.job indexes the array directly, so it must be below
		// m_abilityGraphJob.Length.
		if( m_abilityGraphJob[characterData.job] != null ){
			m_abilityGraphJob[characterData.job].gameObject.active = true;
		}
		
		HelpSystem.type = HelpSystem.HelpType.PLAYER_STATUS;
	}
	
	void Update ()
	{
		switch ( m_state ) {
		case State.Main:
			if ( m_pushBack || m_pushStatusUp ) {
				if( LoadingDisp.instance != null ){
					LoadingDisp.instance.OneTimeFrontSpriteRequest();
					LoadingDisp.instance.needDisp = true;
				}
				m_state = State.Fade;
				m_timer = 0.5f;
				
				// Status-up overrides Back when both flags are set in the same frame.
				m_next = Next.Back;
				if( m_pushStatusUp ){
					m_next = Next.StatusUp;
				}
				// Skips the flag reset below, which then happens at the end of the first Fade
				// frame.
				return;
			}
			break;
		case State.Fade:
			m_timer -= Time.deltaTime;
			
			if ( m_timer <= 0.0f ) {
				m_state = State.End;
				switch( m_next )
				{
				case Next.StatusUp:
					SceneManager.instance.PushRoomParam();
					break;
				case Next.Back:
				default:
					SceneManager.instance.PopScene();
					break;
				}
			}
			break;
		case State.End:
			
			break;
		}
		
		m_pushBack = false;
		m_pushStatusUp = false;
	}
	
	private void OnPushButtonBack( GameObject _button )
	{
		m_pushBack = true;
	}
	
	private void OnPushButtonStatusUp( GameObject _sender )
	{
		m_pushStatusUp = true;
	}
	
	private enum Next
	{
		Back,
		StatusUp
	}
	private Next m_next;
}
