/*
 * Drives the player status screen. Start fills labels and the job and growth panels from the
 * active character and builds the avatar from a cloned base model on a fixed layer. Button
 * callbacks only raise flags, which Update reads in a small state machine. Back starts a
 * half-second fade and then pops the scene. Achievement hides this screen's widgets and starts the
 * achievement scene until Back is pushed, which restores the view instead of leaving.
 */
using UnityEngine;

public sealed class PlayerStatusScene : MonoBehaviour
{
	private const int AVATAR_LAYER = 18;

	public GUIJobStatus m_guiJobStatus;
	public GUIPlayerStatusGrowth m_guiStatusGrowth;
	public Object m_baseModelPrefab;
	public PlayerAvatar m_avatar;
	public AchievementScene m_achievementScene;
	public SpriteObject m_spriteCregitBase;
	public SpriteObject m_spriteGrowthBase;

	private Object m_baseModelClone;
	private SystemFont m_fontPlayerName;
	private SystemFont m_fontCregit;
	private SystemFont m_fontGrowthPoint;
	private SystemFont m_fontItemElement;
	private MenuDragButton m_buttonBack;
	private MenuDragButton m_buttonAchievement;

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
	private bool m_pushAchievement;
	private SpriteObject m_spriteJobBase;
	private SpriteObject m_spriteStatusBase;

	private float m_timer;
	
	void Awake()
	{
		// Cloned here so Start can hand the copy to the avatar's Create.
		m_baseModelClone = Instantiate( m_baseModelPrefab );

		// Each named child must exist under this transform, otherwise the chained gameObject
		// access throws.
		m_spriteJobBase = transform.FindChild( "SpriteJobStatusWindow" ).gameObject.GetComponent< SpriteObject >();
		m_spriteStatusBase = transform.FindChild( "SpritePlayerStatusWindow" ).gameObject.GetComponent< SpriteObject >();
		m_fontPlayerName = transform.FindChild( "FontPlayerName" ).gameObject.GetComponent< SystemFont >();
		m_fontCregit = transform.FindChild( "FontCregit" ).gameObject.GetComponent< SystemFont >();
		m_fontGrowthPoint = transform.FindChild( "FontGrowthPointNum" ).gameObject.GetComponent< SystemFont >();
		m_fontItemElement = transform.FindChild( "FontItemElementNum" ).gameObject.GetComponent< SystemFont >();
		m_buttonAchievement = transform.FindChild( "AchievementButton" ).gameObject.GetComponent< MenuDragButton >();
	}

	// Use this for initialization
	void Start ()
	{
		Fade.instance.BlackIn( 0.5f, 0.0f );

		if( LoadingDisp.instance != null ){
			LoadingDisp.instance.needDisp = false;
		}

		m_buttonBack = transform.FindChild( "BackButton" ).gameObject.GetComponent< MenuDragButton >();
		// Handlers only set flags, so a push is acted on by the next Update rather than inside the
		// button callback.
		m_buttonBack.onPush += OnPushButtonBack;
		m_buttonAchievement.onPush += OnPushButtonAchievement;

		CharacterData characterData = PlayerData.instance.ActiveCharacterData;

		m_guiJobStatus.Init( characterData );

		m_fontPlayerName.text = characterData.name;
		m_fontGrowthPoint.text = characterData.growthPoint.ToString();
		m_fontItemElement.text = characterData.itemElement.ToString();

		m_guiStatusGrowth.Init( characterData.baseStatus, ( PlayerBaseParam.Job )characterData.job );

		// Applied before Create and again after it, so objects Create places under the avatar also
		// end up on AVATAR_LAYER.
		UnityUtil.SetLayerRelativeGameObject( m_avatar.gameObject, AVATAR_LAYER );

		m_avatar.Create( m_baseModelClone, characterData );
		m_avatar.PlayLobbyWaitMotion();

		UnityUtil.SetLayerRelativeGameObject( m_avatar.gameObject, AVATAR_LAYER );
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch ( m_state ) {
		case State.Main:
			// Back is checked first, so it wins if both buttons were pushed in the same frame.
			if ( m_pushBack ) {
				if ( LoadingDisp.instance != null ){
					LoadingDisp.instance.OneTimeFrontSpriteRequest();
					LoadingDisp.instance.needDisp = true;
				}
				m_state = State.Fade;
				// Seconds left before the scene is popped, counted down in the Fade state.
				m_timer = 0.5f;
				
				// Stops the buttons so no further pushes arrive during the fade.
				AllButtonStop();
				// Returns before the flag reset below, so m_pushBack is still set on entering
				// Fade, where it is ignored and then cleared.
				return;
			} else if (m_pushAchievement){
				m_state = State.HideStart;
			}
			break;
		case State.HideStart:
			UpdateHideStart();
			break;
		case State.Hide:
			UpdateHide();
			break;
		case State.Fade:
			m_timer -= Time.deltaTime;
			
			if ( m_timer <= 0.0f ) {
				m_state = State.End;
				
				SceneManager.instance.PopScene();
			}
			break;
		case State.End:

			break;
		}
		
		m_pushBack = false;
		m_pushAchievement = false;
	}

	private void AllButtonStop()
	{
		MenuDragButton.StopAllButton( gameObject );
	}
	
	/// <summary>
	/// Runs for a single frame: starts the achievement selection, hides the status view and moves
	/// straight to Hide.
	/// </summary>
	private void UpdateHideStart()
	{
		m_achievementScene.StartSelect();
		SetVisible( false );
		m_state = State.Hide;
	}
	
	private void UpdateHide()
	{
		// While hidden, Back returns to the main view rather than leaving the scene.
		if (m_pushBack) {
			SetVisible( true );
			m_state = State.Main;
			m_achievementScene.Hide();
		}
	}
	
	/// <summary>
	/// Toggles the widgets of the main status view together, while the achievement scene is shown
	/// or hidden separately by the caller.
	/// </summary>
	private void SetVisible( bool _visible )
	{
		m_avatar.visible = _visible;
		m_guiStatusGrowth.visible = _visible;
		m_guiJobStatus.visible = _visible;
		m_spriteJobBase.visible = _visible;
		m_spriteStatusBase.visible = _visible;
		m_fontPlayerName.enabled = _visible;
		m_fontCregit.enabled = _visible;
		m_fontGrowthPoint.enabled = _visible;
		m_fontItemElement.enabled = _visible;
		m_spriteCregitBase.visible = _visible;
		m_buttonAchievement.visible = _visible;
	}
	
	private void OnPushButtonBack( MenuDragButton _button )
	{
		m_pushBack = true;
	}
	
	private void OnPushButtonAchievement( MenuDragButton _button )
	{
		m_pushAchievement = true;
	}
}
