/*
 * Runs a weapon customization shop screen as a state machine that advances once per frame. Callers
 * request a state with SetNextSceneState. On the next Update the current scene object is finished,
 * the old state may be pushed onto a back-navigation stack, and a scene object for the new state
 * is built and initialised. Scene objects get this component and share its state: the selected
 * base, add and spec weapons with their per-slot params, the part-choice flags, the panel, model
 * and spec display helpers, and the static cost and time formulas. While a guidance tip or a
 * communication window is open, Update only polls that window and the scene is neither updated nor
 * late-updated. StartSelect resets the selections and picks the first state from the player's
 * unlock status; reaching INVALID leaves no scene and makes IsEnd true.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopWeaponCustom : MonoBehaviour
{
	/// <summary>
	/// The two layers are swapped on weapon model parts so the part being shown sits on
	/// LAYER_SELECT_WEAPON and the rest on LAYER_NO_SELECT_WEAPON; see SetLayerShowWeaponModel.
	/// </summary>
	private	const	int				LAYER_NO_SELECT_WEAPON	= 16;	
	private	const	int				LAYER_SELECT_WEAPON		= 25;	

	public		GameObject			m_MaterialSelect;
	public		UITweener			m_MaterialSelectTween;
	public		UISprite			m_MaterialSelectWeaponIconLeft;
	public		UISprite			m_MaterialSelectWeaponIconRight;

	public		GameObject			m_WeaponSpec;
	public		UITweener			m_WeaponSpecTween;
	public		UISprite			m_WeaponSpecSpriteMain;
	public		UISprite			m_WeaponSpecSpriteBurst;
	public		UISprite			m_WeaponSpecSpriteCharge;
	public		UISprite			m_WeaponSpecParamIconReload;
	public		UISprite			m_WeaponSpecParamIconResponse;
	public		UISprite			m_WeaponSpecParamIconCritical;
	public		UISprite			m_WeaponSpecParamIconCriticalAtk;
	public		UISprite			m_WeaponSpecParamIconAttack;
	public		UISprite			m_WeaponSpecParamIconDestroy;
	public		UISprite			m_WeaponSpecParamIconMagazine;
	public		UISprite			m_WeaponSpecParamIconRadius;
		
	public		GameObject			m_ItemBox;
	public		ItemBoxContainer	m_ItemBoxContainer;
	public		UITweener			m_ItemBoxTween;

	public		GameObject			m_PartsSelect;
	public		UITweener			m_PartsSelectTween;
	public		GameObject			m_PartsSpec;
	public		UITweener			m_PartsSelectBurst;
	public		UITweener			m_PartsSelectCharge;
	public		UISprite			m_PartsSelectBurstLeft;
	public		UISprite			m_PartsSelectBurstRight;
	public		UISprite			m_PartsSelectChargeLeft;
	public		UISprite			m_PartsSelectChargeRight;
	
	public		Object				m_PrefabMessageWindow;
	public		Object				m_PrefabTipsWIndow;
	
	public		GameObject			m_MaterialSelectBaseWeaponModel;
	public		GameObject			m_MaterialSelectAddWeaponModel;
	public		GameObject			m_SpecWeaponModel;
	public		GameObject			m_PartsSelectWeaponModel;
	
	/// <summary>
	/// Every value but INVALID has a case in Update that builds one scene object; INVALID builds
	/// none, so reaching it ends the screen. The five WEAPON_SPEC values share one scene class and
	/// differ only in the eType passed, and the two ITEM_BOX values likewise.
	/// </summary>
	public enum eSceneState
	{
		INVALID,					
		MATERIAL_SELECT,			
		WEAPON_SPEC,				
		WEAPON_SPEC_MATERIAL_ENTRY_BASE,		
		WEAPON_SPEC_MATERIAL_ENTRY_ADD,		
		WEAPON_SPEC_COMBINE,		
		WEAPON_SPEC_DEVELOPING,		
		ITEM_BOX_SELECT_MAIN_WEAPON,		
		ITEM_BOX_SELECT_ADD_WEAPON,			
		PARTS_SELECT,				
		ERROR_MSG_END,				
		HELP_START,				
	};

 	/// <summary>
 	/// Panel ids for SetPanelEnable; PARTS_SPEC is only activated or deactivated, with no tween.
 	/// </summary>
 	public enum ePanel
	{
 		MATERIAL_SELECT,			
		WEAPON_SPEC,				
 		ITEM_BOX,		
 		PARTS_SELECT,		
		PARTS_SPEC,			
	};
	
	private enum eCommState
	{
		NONE,
		CUSTOM_REQUEST,
	};
	
	/// <summary>
	/// Also true before the first transition, because an unset enum field holds its first value,
	/// INVALID; StartSelect must be called to leave it.
	/// </summary>
	public	bool IsEnd { get { return ( m_SceneState == eSceneState.INVALID ); } }
	
	/// <summary>
	/// Changed only inside Update, one frame after SetNextSceneState records the request in
	/// m_SceneStateNext.
	/// </summary>
	eSceneState				m_SceneState;				
	eSceneState				m_SceneStateNext;			
	/// <summary>
	/// Live scene object for m_SceneState; null when the state has no case in Update's switch, such
	/// as INVALID.
	/// </summary>
	ShopWeaponCustomSceneBase				m_Scene;				
	/// <summary>
	/// Set by SetNextSceneState and cleared when Update applies the change; several requests in one
	/// frame overwrite m_SceneStateNext, so the last one wins.
	/// </summary>
	bool					m_IsSceneStateChange;		
	/// <summary>
	/// History of left states that SetPrevSceneState pops; created in Awake and emptied by
	/// StartSelect.
	/// </summary>
	Stack<eSceneState>		m_SceneStack;				
	/// <summary>
	/// Whether the state being left is pushed when the pending change is applied; SetPrevSceneState
	/// passes false so going back does not push again.
	/// </summary>
	bool					m_IsSceneStackPush;			

	/// <summary>
	/// The base weapon: its item box entry and its three params, main (ACT1), burst part (ACT2) and
	/// charge part (ACT3), any of which may be null.
	/// </summary>
	ItemBoxWeaponSingle		m_BaseWeaponItemBoxSingle;	
	WeaponParam				m_BaseMainWeaponParam;		
	WeaponParam				m_BasePartsBurstWeaponParam;	
	WeaponParam				m_BasePartsChargeWeaponParam;	
	
	/// <summary>
	/// The add weapon, laid out the same way; the two IsSelectAddWeaponParts flags pick which of
	/// its parts go into the combine request.
	/// </summary>
	ItemBoxWeaponSingle		m_AddWeaponItemBoxSingle;	
	WeaponParam				m_AddMainWeaponParam;		
	WeaponParam				m_AddPartsBurstWeaponParam;	
	WeaponParam				m_AddPartsChargeWeaponParam;	

	/// <summary>
	/// The weapon whose spec is shown; set either from an item box entry or from three loose
	/// params, and in the latter case the entry is null.
	/// </summary>
	ItemBoxWeaponSingle		m_SpecWeaponItemBoxSingle;	
	WeaponParam				m_SpecMainWeaponParam;		
	WeaponParam				m_SpecPartsBurstWeaponParam;	
	WeaponParam				m_SpecPartsChargeWeaponParam;	
	
	eCommState				m_CommState;				
	/// <summary>
	/// Pending request and receive objects plus the blocking window shown while either runs; Update
	/// polls them and destroys all three when done.
	/// </summary>
	ShopCommWeaponCustom	m_CommWeaponCustom;			
	MessageWindowNGUI		m_CommWeaponCustomMsgWindow;	
	ShopCommCreateReceive	m_CommWeaponCustomReceive;	

	/// <summary>
	/// Copied in Update just before the communication window is destroyed, so it is valid once
	/// IsCommEnd turns true.
	/// </summary>
	enumERR_CODE			m_CommResult;				
	bool					m_IsSelectAddWeaponPartsBurst;	
	bool					m_IsSelectAddWeaponPartsCharge;	

	/// <summary>
	/// Cost and Time are only stored here for the scenes that set and read them.
	/// </summary>
	int						m_Cost;						
	int						m_Time;						
	bool					m_IsGuidance;				
	/// <summary>
	/// Open guidance tip window; while it exists Update does nothing else.
	/// </summary>
	MessageWindowNGUI		m_HelpMsgWindow;			
	/// <summary>
	/// True when none of the four panel tweens is playing; recomputed each frame a scene exists,
	/// otherwise the last value is kept.
	/// </summary>
	bool					m_IsEndAnm;					
	/// <summary>
	/// False means the guidance tip check for the current state has not run yet, and the scene's
	/// Update is held back until it does.
	/// </summary>
	bool					m_IsGuidanceOnceEnd;		
	/// <summary>
	/// Highest tip step shown so far, 1 to 4; a tip opens only when its step is above this, so each
	/// appears once until StartSelect resets it to 0.
	/// </summary>
	int						m_GuidanceStep;				

	/// <summary>
	/// Lets LateUpdate forward to the scene only in frames where Update got past the modal windows.
	/// </summary>
	bool					m_IsLateUpdate;				

	public	ItemBoxWeaponSingle		BaseWeaponItemBoxSingle			{ get { return m_BaseWeaponItemBoxSingle; } }
	public	WeaponParam				BaseMainWeaponParam				{ get { return m_BaseMainWeaponParam; } }
	public	WeaponParam				BasePartsBurstWeaponParam		{ get { return m_BasePartsBurstWeaponParam; } }
	public	WeaponParam				BasePartsChargeWeaponParam		{ get { return m_BasePartsChargeWeaponParam; } }

	public	ItemBoxWeaponSingle		AddWeaponItemBoxSingle			{ get { return m_AddWeaponItemBoxSingle; } }
	public	WeaponParam				AddMainWeaponParam				{ get { return m_AddMainWeaponParam; } }
	public	WeaponParam				AddPartsBurstWeaponParam		{ get { return m_AddPartsBurstWeaponParam; } }
	public	WeaponParam				AddPartsChargeWeaponParam		{ get { return m_AddPartsChargeWeaponParam; } }

	public	ItemBoxWeaponSingle		SpecWeaponItemBoxSingle			{ get { return m_SpecWeaponItemBoxSingle; } }
	public	WeaponParam				SpecMainWeaponParam				{ get { return m_SpecMainWeaponParam; } }
	public	WeaponParam				SpecPartsBurstWeaponParam		{ get { return m_SpecPartsBurstWeaponParam; } }
	public	WeaponParam				SpecPartsChargeWeaponParam		{ get { return m_SpecPartsChargeWeaponParam; } }
	
	/// <summary>
	/// Read by WeaponCustomCommStart to pick the eCombinePartsSelect value; if neither is set no
	/// request starts.
	/// </summary>
	public	bool					IsSelectAddWeaponPartsBurst		{ get { return m_IsSelectAddWeaponPartsBurst; } set { m_IsSelectAddWeaponPartsBurst = value; } }
	public	bool					IsSelectAddWeaponPartsCharge 	{ get { return m_IsSelectAddWeaponPartsCharge; } set { m_IsSelectAddWeaponPartsCharge = value; } }
	
	/// <summary>
	/// Turns true when Update destroys the communication window, which happens only after every
	/// pending request object has ended.
	/// </summary>
	public	bool					IsCommEnd 						{ get { return m_CommWeaponCustomMsgWindow == null; } }
	public	enumERR_CODE			CommResult 						{ get { return m_CommResult; } }
	
	public	int						Cost 							{ get { return m_Cost; } set { m_Cost = value; } }
	public	int						Time 							{ get { return m_Time; } set { m_Time = value; } }
	public	bool					IsGuidance						{ get { return m_IsGuidance; } }
	public	bool					IsEndAnm						{ get { return m_IsEndAnm; } }
	
	/// <summary>
	/// Loading the text groups here lets every later GetString call, in StartSelect, Update and the
	/// scenes, find its text; the scene stack is also created before any state change can push onto
	/// it.
	/// </summary>
	void Awake()
	{
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME_SUB );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME_CHARGE );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.COMMON );

		GUIMyRoomWeaponSpecWindow.LoadText();

		m_SceneStack = new Stack<eSceneState>();
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		// Cleared first so that either early return below also suppresses the scene's LateUpdate
		// this frame.
		m_IsLateUpdate = false;

		// When the tip closes, m_IsGuidanceOnceEnd is set so the scene's Update can run again from
		// the next frame.
		if( m_HelpMsgWindow != null )
		{
			if( m_HelpMsgWindow.isEnd == true )
			{
				Destroy( m_HelpMsgWindow.gameObject );
				m_HelpMsgWindow = null;
				m_IsGuidanceOnceEnd = true;
			}
			return;
		}
		
		// The window stays until the request and the receive object, whichever exist, both report
		// end; if both existed, the receive result overwrites the request result in m_CommResult.
		if( m_CommWeaponCustomMsgWindow != null )
		{
			if( m_CommWeaponCustom == null || m_CommWeaponCustom.IsEnd == true )
			{
				if( m_CommWeaponCustomReceive == null || m_CommWeaponCustomReceive.isEnd == true )
				{
					if( m_CommWeaponCustom != null )
					{
						m_CommResult = m_CommWeaponCustom.Result;
						Destroy( m_CommWeaponCustom.gameObject );
						m_CommWeaponCustom = null;
					}
					
					if( m_CommWeaponCustomReceive != null )
					{
						m_CommResult = m_CommWeaponCustomReceive.result;
						Destroy( m_CommWeaponCustomReceive.gameObject );
						m_CommWeaponCustomReceive = null;
					}
					
					Destroy( m_CommWeaponCustomMsgWindow.gameObject );
					m_CommWeaponCustomMsgWindow = null;
				}
			}
			return;
		}
		
		m_IsLateUpdate = true;

		// Finish on the old scene runs before Init on the new one. The old state is pushed only if
		// a scene existed, the state really differs and the push flag was set; going from
		// ITEM_BOX_SELECT_MAIN_WEAPON to PARTS_SELECT with push true stores
		// ITEM_BOX_SELECT_MAIN_WEAPON for SetPrevSceneState.
		if( m_IsSceneStateChange )
		{
			m_IsSceneStateChange = false;
			
			if( m_Scene != null )
			{
				m_Scene.Finish();
				m_Scene = null;
				
				if( m_SceneState != m_SceneStateNext && m_IsSceneStackPush == true )
				{
					m_SceneStack.Push( m_SceneState );
					m_IsSceneStackPush = false;
				}
			}
			
			m_SceneState = m_SceneStateNext;
			
			switch( m_SceneState )
			{
			// Entering material select turns m_IsGuidance off. The states below that reset
			// m_IsGuidanceOnceEnd get a fresh tip check once their panel tweens stop.
			case eSceneState.MATERIAL_SELECT:
				m_IsGuidance = false;
				m_Scene = new ShopWeaponCustomSceneMaterialSelect( this );				
				break;
			
			case eSceneState.WEAPON_SPEC:
				m_Scene = new ShopWeaponCustomSceneWeaponSpec( this, ShopWeaponCustomSceneWeaponSpec.eType.NORMAL );
				break;
			
			case eSceneState.WEAPON_SPEC_MATERIAL_ENTRY_BASE:
				m_Scene = new ShopWeaponCustomSceneWeaponSpec( this, ShopWeaponCustomSceneWeaponSpec.eType.MATERIAL_ENTRY_BASE );
				break;
			
			case eSceneState.WEAPON_SPEC_MATERIAL_ENTRY_ADD:
				m_Scene = new ShopWeaponCustomSceneWeaponSpec( this, ShopWeaponCustomSceneWeaponSpec.eType.MATERIAL_ENTRY_ADD );
				break;
				
			case eSceneState.WEAPON_SPEC_COMBINE:
				m_IsGuidanceOnceEnd = false;
				m_Scene = new ShopWeaponCustomSceneWeaponSpec( this, ShopWeaponCustomSceneWeaponSpec.eType.COMBINE );
				break;
				
			case eSceneState.WEAPON_SPEC_DEVELOPING:
				m_Scene = new ShopWeaponCustomSceneWeaponSpec( this, ShopWeaponCustomSceneWeaponSpec.eType.DEVELOPING );
				break;
				
			case eSceneState.ITEM_BOX_SELECT_MAIN_WEAPON:
				m_IsGuidanceOnceEnd = false;
				m_Scene = new ShopWeaponCustomSceneItemBox( this, ShopWeaponCustomSceneItemBox.eType.WEAPON_BASE );
				break;
				
			case eSceneState.ITEM_BOX_SELECT_ADD_WEAPON:
				m_IsGuidanceOnceEnd = false;
				m_Scene = new ShopWeaponCustomSceneItemBox( this, ShopWeaponCustomSceneItemBox.eType.WEAPON_ADD );
				break;
				
			case eSceneState.PARTS_SELECT:
				m_IsGuidanceOnceEnd = false;
				m_Scene = new ShopWeaponCustomScenePartsSelect( this );
				break;
			
			case eSceneState.ERROR_MSG_END:
				string erMsg = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 81 );
				m_Scene = new ShopWeaponCustomSceneMsgWindow( this, erMsg, eSceneState.INVALID, 0 );
				break;
				
			case eSceneState.HELP_START:
				m_Scene = new ShopWeaponCustomSceneHelpStart( this );
				break;
			}
			// States with no case, such as INVALID, leave m_Scene null, so nothing is initialised
			// and IsEnd reports true.
			if( m_Scene != null ) 
			{
				m_Scene.Init();
			}
		}
		
		// The scene updates before m_IsEndAnm is recomputed below, so it sees the previous frame's
		// animation state; it is skipped while a tip check is still due.
		if( m_IsGuidanceOnceEnd == true && m_Scene != null ) 
		{
			m_Scene.Update();
		}
		
		if( m_Scene != null )
		{
			// All four panel tweens must be idle for the animation to count as ended.
			bool flag = true;
			if( m_MaterialSelectTween.enabled == true ) flag = false;
			if( m_WeaponSpecTween.enabled == true ) flag = false;
			if( m_ItemBoxTween.enabled == true ) flag = false;
			if( m_PartsSelectTween.enabled == true ) flag = false;
			m_IsEndAnm = flag;
		}
		
		// Runs once per entered state after its panels stop animating, and reads only
		// m_GuidanceStep, not m_IsGuidance. Each state has a fixed step, a tip opens only when
		// m_GuidanceStep is below it, and the flag is then set whether or not a tip opened. With
		// m_GuidanceStep at 1, entering ITEM_BOX_SELECT_MAIN_WEAPON opens nothing, while
		// ITEM_BOX_SELECT_ADD_WEAPON opens MENU text 101 and raises the step to 2.
		if( m_IsGuidanceOnceEnd == false && m_IsEndAnm == true )
		{
			if( m_SceneState == eSceneState.ITEM_BOX_SELECT_MAIN_WEAPON )
			{
				int step = 1;
				if( m_GuidanceStep < step )
				{
					string guidanceMsg = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 100 );
					m_HelpMsgWindow = OpenTipsWindow( guidanceMsg, step );
					m_GuidanceStep = 1;
				}
			}
			else if( m_SceneState == eSceneState.ITEM_BOX_SELECT_ADD_WEAPON )
			{
				int step = 2;
				if( m_GuidanceStep < step )
				{
					string guidanceMsg = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 101 );
					m_HelpMsgWindow = OpenTipsWindow( guidanceMsg, step );
					m_GuidanceStep = 2;
				}
			}
			else if( m_SceneState == eSceneState.PARTS_SELECT )
			{
				int step = 3;
				if( m_GuidanceStep < step )
				{
					// Text 103 replaces 102 when the add weapon has both a burst and a charge
					// part.
					int msgId = 102;
					if( AddPartsBurstWeaponParam != null && AddPartsChargeWeaponParam != null )
					{
						msgId = 103;
					}
					string guidanceMsg = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, msgId );
					m_HelpMsgWindow = OpenTipsWindow( guidanceMsg, step );
					m_GuidanceStep = step;
				}
			}
			else if( m_SceneState == eSceneState.WEAPON_SPEC_COMBINE )
			{
				int step = 4;
				if( m_GuidanceStep < step )
				{
					string guidanceMsg = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 104 );
					m_HelpMsgWindow = OpenTipsWindow( guidanceMsg, step );
					m_GuidanceStep = step;
				}
			}
			m_IsGuidanceOnceEnd = true;
		}
	}
	
	void LateUpdate()
	{
		// Runs only in frames where Update did not return early for a tip or communication window.
		if( m_IsLateUpdate )
		{
			if( m_Scene != null ) 
			{
				m_Scene.LateUpdate();
			}
		}
	}
	
	/// <summary>
	/// Forwarded to the current scene even while a modal window is open; ignored when there is no
	/// scene.
	/// </summary>
	void OnPushButtonMessage( GameObject _button )
	{
		if( m_Scene != null ) 
		{
			m_Scene.OnPushButtonMessage( _button );
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren without arguments skips inactive objects, so colliders under
	/// inactive children keep their state.
	/// </summary>
	void PanelColliderEnable( GameObject _panel, bool _enable )
	{
		Collider[] colliders = _panel.GetComponentsInChildren<UnityEngine.Collider>();
    		
    		foreach( Collider col in colliders )
		{
			col.enabled = _enable;
		}
	}

	/// <summary>
	/// Returns INVALID on an empty stack, so going back from the first state ends the screen.
	/// </summary>
	eSceneState GetPrevSceneState()
	{
		if( m_SceneStack.Count <= 0 ) 
		{
			return eSceneState.INVALID;
		}
		return m_SceneStack.Pop();
	}
	
	/// <summary>
	/// Without _isChangeSameState a request for the current state is ignored; with it the same
	/// scene is finished and rebuilt, and no push happens because the states match. Nothing changes
	/// until the next Update.
	/// </summary>
	public void SetNextSceneState( eSceneState _state, bool _isChangeSameState = false, bool _isPrevStackPush = true  )
	{
		if( _isChangeSameState == true )
		{
			m_SceneStateNext = _state;
			m_IsSceneStateChange = true;
			m_IsSceneStackPush = _isPrevStackPush;
		}
		else if( m_SceneState != _state ) 
		{
			m_SceneStateNext = _state;
			m_IsSceneStateChange = true;
			m_IsSceneStackPush = _isPrevStackPush;
		}
	}
	
	public void SetPrevSceneState()
	{
		// The popped state is applied without pushing the current one. If it equals the current
		// state the request is ignored, and the entry has already left the stack.
		eSceneState state = GetPrevSceneState();
		SetNextSceneState( state, false, false );
	}

	public void SceneStackClear()
	{
		if ( m_SceneStack != null )
		{
			m_SceneStack.Clear();
		}
	}

	/// <summary>
	/// The caller keeps the returned window to poll and destroy it, as Update does for the
	/// communication window.
	/// </summary>
	public MessageWindowNGUI OpenMessageWindow( string _message, MessageWindowNGUI.MessageType _type, MessageWindowNGUI.MessageLevel _level = MessageWindowNGUI.MessageLevel.Normal )
	{
		GameObject window = GameObject.Instantiate( m_PrefabMessageWindow ) as GameObject;
		MessageWindowNGUI windowScript = window.GetComponent<MessageWindowNGUI>();
		windowScript.StartWindow( _message, _level, _type );
		windowScript.dispZ = 5.0f;
		return windowScript;
	}

	/// <summary>
	/// Like OpenMessageWindow but from the tips prefab, always with the Ok type, and tagged with
	/// the guidance step.
	/// </summary>
	public MessageWindowNGUI OpenTipsWindow( string _message, int _step )
	{
		GameObject window = GameObject.Instantiate( m_PrefabTipsWIndow ) as GameObject;
		MessageWindowNGUI windowScript = window.GetComponent<MessageWindowNGUI>();
		windowScript.StartWindow( _message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );
		windowScript.dispZ = 5.0f;
		windowScript.tipStep = _step;
		return windowScript;
	}

	/// <summary>
	/// Does nothing when the main param is null. A missing burst or charge part is passed to Init
	/// as unique number -1.
	/// </summary>
	public void SetupShowWeaponModel( PlayerWeaponModel _playerWeaponModel, WeaponParam _mainParam, WeaponParam _burstParam, WeaponParam _chargeParam )
	{
		if( _mainParam == null )
		{
			return;
		}

		if( _playerWeaponModel != null )
		{
			int burstNo = ( _burstParam != null ) ? _burstParam.uniqueNo : -1;
			int chargeNo = ( _chargeParam != null ) ? _chargeParam.uniqueNo : -1;
			_playerWeaponModel.Init( _playerWeaponModel.transform, _mainParam.uniqueNo, burstNo, chargeNo );
			// The offset is the main mesh's center minus its position with y zeroed, and each
			// direct child gets it as local position with scale reset to 1.
			Vector3 offset = _playerWeaponModel.GetMainWeaponMeshCenter() - _playerWeaponModel.GetMainWeaponMeshPosition();
			offset.y = 0.0f;
			for( int ii = 0 ; ii < _playerWeaponModel.transform.GetChildCount() ; ++ii )
			{
				Transform t = _playerWeaponModel.transform.GetChild( ii );
				t.localScale = Vector3.one;
				t.localPosition = offset;
			}

			UnityUtil.SetLayerRelativeGameObject( _playerWeaponModel.gameObject, LAYER_SELECT_WEAPON );
		}
	}

	/// <summary>
	/// ACT1 passes the selected layer for all three arguments; ACT2 and ACT3 select only the second
	/// or third argument and pass the unselected layer for the rest. Other action types change
	/// nothing.
	/// </summary>
	public void SetLayerShowWeaponModel( PlayerWeaponModel _playerWeaponModel, WeaponData.ActionType _type )
	{
		if( _playerWeaponModel == null )
		{
			return;
		}
		
		switch( _type )
		{
		case WeaponData.ActionType.ACT1:
			_playerWeaponModel.SetLayer( LAYER_SELECT_WEAPON, LAYER_SELECT_WEAPON, LAYER_SELECT_WEAPON );
			break;
		case WeaponData.ActionType.ACT2:
			_playerWeaponModel.SetLayer( LAYER_NO_SELECT_WEAPON, LAYER_SELECT_WEAPON, LAYER_NO_SELECT_WEAPON );
			break;
		case WeaponData.ActionType.ACT3:
			_playerWeaponModel.SetLayer( LAYER_NO_SELECT_WEAPON, LAYER_NO_SELECT_WEAPON, LAYER_SELECT_WEAPON );
			break;
		}
	}

	/// <summary>
	/// If the chosen slot of the weapon has a param, the spec view is filled from it; otherwise the
	/// view is cleared. A null view or weapon leaves the view untouched.
	/// </summary>
	public void SetupShowWeaponParam( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type, ShopRecipeWeaponSpec _shopRecipeWeaponSpec )
	{
		if( _shopRecipeWeaponSpec == null )
		{
			return;
		}
		if( _weaponSingle == null )
		{
			return;
		}
		
		bool flag = false;
		
		switch( _type )
		{
		case WeaponData.ActionType.ACT1:
			flag = _weaponSingle.baseParam != null;
			break;
			
		case WeaponData.ActionType.ACT2:
			flag = _weaponSingle.subParam != null;
			break;
			
		case WeaponData.ActionType.ACT3:
			flag = _weaponSingle.chargeParam != null;
			break;
		}
		
		if( flag == true )
		{
			ShopRecipeWeaponSpec.WeaponSpec weaponSpec = new ShopRecipeWeaponSpec.WeaponSpec();
			weaponSpec.InitWeaponParam( _weaponSingle, _type );
			_shopRecipeWeaponSpec.Init( weaponSpec );
		}
		else
		{
			_shopRecipeWeaponSpec.Clear();
		}
	}
	
	/// <summary>
	/// Fills the spec view from a main weapon combined with one part, or clears it when there is no
	/// part; the main param itself is not checked here.
	/// </summary>
	public void SetupShowWeaponParamEx( WeaponParam _mainWeaponParam, WeaponParam _partsWeaponParam, ShopRecipeWeaponSpec _shopRecipeWeaponSpec )
	{
		if( _shopRecipeWeaponSpec != null )
		{
			if( _partsWeaponParam != null )
			{
				ShopRecipeWeaponSpec.WeaponSpec weaponSpec = new ShopRecipeWeaponSpec.WeaponSpec();
				weaponSpec.InitWeaponParam( _mainWeaponParam, _partsWeaponParam );
				_shopRecipeWeaponSpec.Init( weaponSpec );
			}
			else
			{
				_shopRecipeWeaponSpec.Clear();
			}
		}
	}
	
	/// <summary>
	/// _single must not be null. Choosing a new base clears the burst-part choice flag.
	/// </summary>
	public void SetBaseWeaponParam( ItemBoxWeaponSingle _single )
	{
		m_BaseWeaponItemBoxSingle = _single;
		m_BaseMainWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT1 );
		m_BasePartsBurstWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT2 );
		m_BasePartsChargeWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT3 );
		IsSelectAddWeaponPartsBurst = false;
	}

	/// <summary>
	/// _single must not be null. Choosing a new add weapon clears the charge-part choice flag.
	/// </summary>
	public void SetAddWeaponParam( ItemBoxWeaponSingle _single )
	{
		m_AddWeaponItemBoxSingle = _single;
		m_AddMainWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT1 );
		m_AddPartsBurstWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT2 );
		m_AddPartsChargeWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT3 );
		IsSelectAddWeaponPartsCharge = false;
	}
	
	/// <summary>
	/// _single must not be null.
	/// </summary>
	public void SetSpecWeaponParam( ItemBoxWeaponSingle _single )
	{
		m_SpecWeaponItemBoxSingle = _single;
		m_SpecMainWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT1 );
		m_SpecPartsBurstWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT2 );
		m_SpecPartsChargeWeaponParam = _single.GetWeaponParam( WeaponData.ActionType.ACT3 );
	}

	public void SetSpecWeaponParam( WeaponParam _mainWeapon, WeaponParam _partsBurst, WeaponParam _partsCharge )
	{
		m_SpecWeaponItemBoxSingle = null;	// クリアしておかないと必要素材数の参照が誤るため、クリアしておく。
		m_SpecMainWeaponParam = _mainWeapon;
		m_SpecPartsBurstWeaponParam = _partsBurst;
		m_SpecPartsChargeWeaponParam = _partsCharge;
	}
	
	/// <summary>
	/// Enabling activates the panel hierarchy before playing its tween forward; disabling only
	/// plays the tween backward and leaves the objects active. Opening or closing PARTS_SELECT
	/// always deactivates PARTS_SPEC, and opening ITEM_BOX calls InitWeapon on the container.
	/// </summary>
	public void SetPanelEnable( ePanel _panelNo, bool _enable )
	{
		switch( _panelNo )
		{
		case ePanel.MATERIAL_SELECT:
			if( _enable ) m_MaterialSelect.SetActiveRecursively( true );
			if( m_MaterialSelectTween != null ) m_MaterialSelectTween.Play( _enable );
			break;
			
		case ePanel.WEAPON_SPEC:
			if( _enable ) m_WeaponSpec.SetActiveRecursively( _enable );
			if( m_WeaponSpecTween != null ) m_WeaponSpecTween.Play( _enable );
			break;
			
		case ePanel.ITEM_BOX:
			if( _enable ) m_ItemBox.SetActiveRecursively( _enable );
			if( m_ItemBoxTween != null ) m_ItemBoxTween.Play( _enable );
			if( _enable ) m_ItemBoxContainer.InitWeapon();
			break;
			
		case ePanel.PARTS_SELECT:
			if( _enable ) m_PartsSelect.SetActiveRecursively( _enable );
			if( m_PartsSelectTween != null ) m_PartsSelectTween.Play( _enable );
			m_PartsSpec.SetActiveRecursively( false );
			break;
			
		case ePanel.PARTS_SPEC:
			m_PartsSpec.SetActiveRecursively( _enable );
			break;
		}
	}
	
	/// <summary>
	/// Starts the combine request only when both base and add weapons are set and at least one add
	/// part is chosen; otherwise it returns false and starts nothing. The window opened here blocks
	/// scene updates until Update sees the request end and sets CommResult.
	/// </summary>
	public bool WeaponCustomCommStart()
	{
		if( m_BaseWeaponItemBoxSingle == null || m_AddWeaponItemBoxSingle == null )
		{
			return false;
		}

		// The default is always overwritten or the method returns: both flags give BURST_CHARGE,
		// burst alone BURST, charge alone CHARGE.
		ShopCommWeaponCustom.eCombinePartsSelect combineSelect = ShopCommWeaponCustom.eCombinePartsSelect.BURST_CHARGE;
		
		if( m_IsSelectAddWeaponPartsBurst && m_IsSelectAddWeaponPartsCharge )
		{
			combineSelect = ShopCommWeaponCustom.eCombinePartsSelect.BURST_CHARGE;
		}
		else if( m_IsSelectAddWeaponPartsBurst )
		{
			combineSelect = ShopCommWeaponCustom.eCombinePartsSelect.BURST;
		}
		else if( m_IsSelectAddWeaponPartsCharge )
		{
			combineSelect = ShopCommWeaponCustom.eCombinePartsSelect.CHARGE;
		}
		else
		{
			return false;
		}
		
		m_CommWeaponCustom = ShopCommWeaponCustom.StartWeaponCustom( m_BaseWeaponItemBoxSingle.index, m_AddWeaponItemBoxSingle.index, combineSelect );

		string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 68 );
		m_CommWeaponCustomMsgWindow = OpenMessageWindow( message, MessageWindowNGUI.MessageType.OutControl, MessageWindowNGUI.MessageLevel.Normal );
		return true;
	}
	
	/// <summary>
	/// Has no precondition and always returns true; its result overwrites CommResult when both
	/// objects were pending.
	/// </summary>
	public bool WeaponCustomReceiveCommStart()
	{
		m_CommWeaponCustomReceive = ShopCommCreateReceive.StartWeaponCreateReceive();

		string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 68 );
		m_CommWeaponCustomMsgWindow = OpenMessageWindow( message, MessageWindowNGUI.MessageType.OutControl, MessageWindowNGUI.MessageLevel.Normal );
		return true;
	}

	/// <summary>
	/// Adds ceil(_costAdd × jj) for jj from 0 to _level onto _costBase, then rounds up. Level 2
	/// with base 100 and add 3 gives 100 + 0 + 3 + 6 = 109; level 3 with base 50 and add 0.1 gives
	/// 50 + 0 + 1 + 1 + 1 = 53. A negative level skips the loop and returns the base.
	/// </summary>
	static private int CostCalc( int _level, float _costBase, float _costAdd )
	{
		float totalCost = _costBase;
		for( int jj = 0 ; jj <= _level ; ++jj )
		{
			totalCost += Mathf.Ceil( _costAdd * jj );
		}
		return Mathf.CeilToInt( totalCost );
	}
	
	// 装てんレートのレベルを取得する
	static private int GetLevelReload( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// The level rises by one for each 0.02 the reload time is below 2.0, floored: a time of
		// 1.0 gives 50, and times above 2.0 give negative levels.
		const float STANDARD_LEVEL_1_RATE = 2.00f;
		const float PER_LEVEL_RATE = 0.02f;
		int level = Mathf.FloorToInt( ( STANDARD_LEVEL_1_RATE - _weaponSingle.GetReloadTime( _type ) ) / PER_LEVEL_RATE );
		return level;
	}
	
	// 反応速度のレベルを取得する
	static private int GetLevelResponse( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// The level rises by one for each 0.01 the response value is below 1.0: 0.5 gives 50, and
		// values above 1.0 give negative levels.
		const float STANDARD_LEVEL_1_RATE = 1.00f;
		const float PER_LEVEL_RATE = 0.01f;
		int level = Mathf.FloorToInt( ( STANDARD_LEVEL_1_RATE - _weaponSingle.GetResponse( _type ) ) / PER_LEVEL_RATE );
		return level;
	}
	
	// クリティカルレートのレベルを取得する
	static private int GetLevelCritical( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// Comes to about the rate times 1000: 0.05 becomes 500, then 5000 after the divide and
		// rounding up, then 50 after dividing by 100 and truncating.
		const float PER_LEVEL_RATE = 0.1f;	// レベル計算用レート
		int level = (int)(Mathf.CeilToInt( _weaponSingle.GetCriticalRate( _type ) * 10000f / PER_LEVEL_RATE ) / 100f );
		return level;
	}
	
	// クリティカルダメージレートのレベルを取得する
	static private int GetLevelCriticalAttack( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// A rate of 1.5 gives 15000 after rounding up, then 150 after dividing by 100 and
		// truncating.
		int level = (int)(Mathf.CeilToInt( _weaponSingle.GetCriticalDamageRate( _type ) * 10000f ) / 100f );
		return level;
	}
	
	// 攻撃力のレベルを取得する
	static private int GetLevelAttack( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// The attack power itself serves as the level, with no scaling.
		int level = _weaponSingle.GetAttackPower( _type );
		return level;
	}

	// 防壁破壊率のレベルを取得する
	static private int GetLevelDestroy( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		// The value is used as the level directly, with no scaling.
		int level = _weaponSingle.GetLifeMaxDamageRate( _type );
		return level;
	}
	
	// 素材の必要素材コインを取得する
	static public int GetChengePartsCost( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		int retCost = 0;		// 返却値

		// 武器のタイプ捕捉
		WeaponParam weaponParam = null;
		// Returns 0 for a null weapon, an action type other than ACT1 to ACT3, an empty slot, or a
		// weapon kind other than the three handled below. Each handled kind sums two CostCalc
		// results over two of its levels.
		if( _weaponSingle == null )
		{
			return 0;
		}
		switch( _type )
		{
		case WeaponData.ActionType.ACT1:
			weaponParam = _weaponSingle.baseParam;
			break;
		case WeaponData.ActionType.ACT2:
			weaponParam = _weaponSingle.subParam;
			break;
		case WeaponData.ActionType.ACT3:
			weaponParam = _weaponSingle.chargeParam;
			break;
		}
		if( weaponParam == null )
		{
			return 0;
		}
		
		// 返却値計算
		switch( weaponParam.weaponKind )
		{
			case WeaponParam.WeaponKind.ASRT_RIFLE:	// アサルトライフル
				{
					int reloadRetCost = 0;		// 一時変数
					int responseRetCost = 0;	// 一時変数
					const float RELOAD_COST_BASE = 100f;	// 初期値
					const float RELOAD_COST_ADD = 3f;		// 増加値
					const float RESPONSE_COST_BASE = 100f;	// 初期値
					const float RESPONSE_COST_ADD = 3f;		// 増加値
					
					// 装てんレートのコストを計算
					int level = GetLevelReload( _weaponSingle, _type );
					// An assault rifle with reload level 2 and response level 0 costs 109 + 100 =
					// 209.
					reloadRetCost = CostCalc( level, RELOAD_COST_BASE, RELOAD_COST_ADD );
					
					// 反応速度のコストを計算
					level = GetLevelResponse( _weaponSingle, _type );
					responseRetCost = CostCalc( level, RESPONSE_COST_BASE, RESPONSE_COST_ADD );
					
					// 合算
					retCost = reloadRetCost + responseRetCost;
				}
				break;
			case WeaponParam.WeaponKind.SNIPER_RIFLE:
				{
					int criticalRetCost = 0;	// 一時変数
					int attackRetCost = 0;		// 一時変数
					const float CRITICAL_COST_BASE = 50f;	// 初期値
					const float CRITICAL_COST_ADD = 0.1f;		// 増加値
					const float CRITICAL_ATTACK_COST_BASE = 50f;	// 初期値
					const float CRITICAL_ATTACK_COST_ADD = 0.1f;		// 増加値
					
					// クリティカルレートのコストを計算
					int level = GetLevelCritical( _weaponSingle, _type );
					criticalRetCost = CostCalc( level, CRITICAL_COST_BASE, CRITICAL_COST_ADD );
					
					// クリティカルダメージレートのコストを計算
					level = GetLevelCriticalAttack( _weaponSingle, _type );
					attackRetCost = CostCalc( level, CRITICAL_ATTACK_COST_BASE, CRITICAL_ATTACK_COST_ADD );
					
					// 合算
					retCost = criticalRetCost + attackRetCost;
				}
				break;
				
			case WeaponParam.WeaponKind.BAZOOKA:
				{
					int attackRetCost = 0;		// 一時変数
					int destroyRetCost = 0;		// 一時変数
					const float ATTACK_COST_BASE = 50f;	// 初期値
					const float ATTACK_COST_ADD = 0.1f;		// 増加値
					const float DESTROY_COST_BASE = 100f;	// 初期値
					const float DESTROY_COST_ADD = 3f;		// 増加値
					
					// 攻撃力のコストを計算
					int level = GetLevelAttack( _weaponSingle, _type );
					attackRetCost = CostCalc( level, ATTACK_COST_BASE, ATTACK_COST_ADD );
					
					// 防壁破壊率のコストを計算
					level = GetLevelDestroy( _weaponSingle, _type );
					destroyRetCost = CostCalc( level, DESTROY_COST_BASE, DESTROY_COST_ADD );
					
					// 合算
					retCost = attackRetCost + destroyRetCost;
				}
				break;
		}
		return retCost;
	}
	
	/// <summary>
	/// A level of 1 or less uses a factor of 1. Above that the factor is the ratio of two growing
	/// sums, and the time is base + add × level × factor, cast to int. Level 10 with base 1 and add
	/// 0.25: first sum 1 + 0.18 + 0.054 = 1.234, second 1 + 0.09 + 0.0054 = 1.0954, factor about
	/// 1.1265, time (int)(1 + 2.816) = 3. A negative level such as -4 gives (int)(1 - 1) = 0.
	/// </summary>
	static private int TimeCalc( int _level, float _timeBase, float _timeAdd )
	{
		float level = 1.0f;
		if( _level > 1 )
		{
			// Level2以降は0.02づつ上がる + 前Level + 0.001づつ上がる   → 加算値
			float totalFirst = 1.0f + 0.02f*( _level - 1 );
			for( int ii = 2 ; ii <= _level ; ii++ )
			{
				totalFirst += 0.001f * ii;
			}
			
			// Level2以降は0.01づつ上がる + 前Level + 0.0001づつ上がる   → 減算値
			float totalSecond = 1.0f + 0.01f*( _level - 1 );
			for( int ii = 2 ; ii <= _level ; ii++ )
			{
				totalSecond += 0.0001f * ii;
			}
			
			// 加算値 ÷ 減算値
			level = totalFirst / totalSecond;
		}

		int retCost = 0;
		retCost = (int)(_timeBase + _timeAdd * _level * level );
		return retCost;
	}
	
	// 素材の必要時間を取得する
	static public int GetChengePartsTime( ItemBoxWeaponSingle _weaponSingle, WeaponData.ActionType _type )
	{
		int retTime = 0;		// 返却値

		// 武器のタイプ捕捉
		WeaponParam weaponParam = null;
		// Same zero cases as GetChengePartsCost; each handled kind sums two TimeCalc results.
		if( _weaponSingle == null )
		{
			return 0;
		}
		switch( _type )
		{
		case WeaponData.ActionType.ACT1:
			weaponParam = _weaponSingle.baseParam;
			break;
		case WeaponData.ActionType.ACT2:
			weaponParam = _weaponSingle.subParam;
			break;
		case WeaponData.ActionType.ACT3:
			weaponParam = _weaponSingle.chargeParam;
			break;
		}
		if( weaponParam == null )
		{
			return 0;
		}
		
		// 返却値計算
		switch( weaponParam.weaponKind )
		{
			case WeaponParam.WeaponKind.ASRT_RIFLE:	// アサルトライフル
				{
					int reloadRetTime = 0;		// 一時変数
					int responseRetTime = 0;	// 一時変数
					const float RELOAD_TIME_BASE = 1f;		// 初期値
					const float RELOAD_TIME_ADD = 0.25f;	// 増加値
					const float RESPONSE_TIME_BASE = 1f;	// 初期値
					const float RESPONSE_TIME_ADD = 0.25f;	// 増加値
					
					// 装てんレートの時間を計算
					int level = GetLevelReload( _weaponSingle, _type );
					// An assault rifle with reload level 10 and response level 0 takes 3 + 1 = 4.
					reloadRetTime = TimeCalc( level, RELOAD_TIME_BASE, RELOAD_TIME_ADD );
					
					// 反応速度の時間を計算
					level = GetLevelResponse( _weaponSingle, _type );
					responseRetTime = TimeCalc( level, RESPONSE_TIME_BASE, RESPONSE_TIME_ADD );
					
					// 合算
					retTime = reloadRetTime + responseRetTime;
				}
				break;
			case WeaponParam.WeaponKind.SNIPER_RIFLE:
				{
					int criticalRetTime = 0;	// 一時変数
					int attackRetTime = 0;		// 一時変数
					const float CRITICAL_TIME_BASE = 1f;	// 初期値
					const float CRITICAL_TIME_ADD = 0.01f;	// 増加値
					const float CRITICAL_ATTACK_TIME_BASE = 1f;	// 初期値
					const float CRITICAL_ATTACK_TIME_ADD = 0.01f;	// 増加値
					
					// クリティカルレートの時間を計算
					int level = GetLevelCritical( _weaponSingle, _type );
					criticalRetTime = TimeCalc( level, CRITICAL_TIME_BASE, CRITICAL_TIME_ADD );
					
					// クリティカルダメージレートの時間を計算
					level = GetLevelCriticalAttack( _weaponSingle, _type );
					attackRetTime = TimeCalc( level, CRITICAL_ATTACK_TIME_BASE, CRITICAL_ATTACK_TIME_ADD );
					
					// 合算
					retTime = criticalRetTime + attackRetTime;
				}
				break;
				
			case WeaponParam.WeaponKind.BAZOOKA:
				{
					int attackRetTime = 0;		// 一時変数
					int destroyRetTime = 0;		// 一時変数
					const float ATTACK_TIME_BASE = 1f;	// 初期値
					const float ATTACK_TIME_ADD = 0.01f;		// 増加値
					const float DESTROY_TIME_BASE = 1f;	// 初期値
					const float DESTROY_TIME_ADD = 0.25f;		// 増加値
					
					// 攻撃力の時間を計算
					int level = GetLevelAttack( _weaponSingle, _type );
					attackRetTime = TimeCalc( level, ATTACK_TIME_BASE, ATTACK_TIME_ADD );
					
					// 防壁破壊率の時間を計算
					level = GetLevelDestroy( _weaponSingle, _type );
					destroyRetTime = TimeCalc( level, DESTROY_TIME_BASE, DESTROY_TIME_ADD );
					
					// 合算
					retTime = attackRetTime + destroyRetTime;
				}
				break;
		}
		return retTime;
	}

	/// <summary>
	/// Hides all five panels, empties the back stack and drops all three weapon selections, then
	/// queues the first state for the next Update. Cost, Time and the part-choice flags are not
	/// reset here.
	/// </summary>
	public void StartSelect()
	{
		m_MaterialSelect.SetActiveRecursively( false );
		m_WeaponSpec.SetActiveRecursively( false );
		m_ItemBox.SetActiveRecursively( false );
		m_PartsSelect.SetActiveRecursively( false );
		m_PartsSpec.SetActiveRecursively( false );
		
		SceneStackClear();
		
		m_BaseWeaponItemBoxSingle = null;
		m_BaseMainWeaponParam = null;
		m_BasePartsBurstWeaponParam = null;
		m_BasePartsChargeWeaponParam = null;
		
		m_AddWeaponItemBoxSingle = null;
		m_AddMainWeaponParam = null;
		m_AddPartsBurstWeaponParam = null;
		m_AddPartsChargeWeaponParam = null;
		
		m_SpecWeaponItemBoxSingle = null;
		m_SpecMainWeaponParam = null;
		m_SpecPartsBurstWeaponParam = null;
		m_SpecPartsChargeWeaponParam = null;
		
		// Without the creation unlock the error scene is queued. With it, the custom unlock leads
		// into HELP_START with no push and m_GuidanceStep back to 0; otherwise
		// WEAPON_SPEC_DEVELOPING is queued.
		if( PlayerData.instance.ActiveCharacterData.weaponCreateStatus != SaveDataPlayerData.CharacterStatus.UNLOCK )
		{
			SetNextSceneState( eSceneState.ERROR_MSG_END, false, true );
		}
		else
		{
			LoadingDisp.needDispRequest = false;
			if( PlayerData.instance.ActiveCharacterData.weaponCustomStatus == SaveDataPlayerData.CharacterStatus.UNLOCK )
			{
				m_IsGuidance = true;
				if( IsGuidance )
				{
					HelpSystem.type = HelpSystem.HelpType.CUSTOM;
					m_GuidanceStep = 0;
					SetNextSceneState( eSceneState.HELP_START, false, false );
				}
				else
				{
					SetNextSceneState( eSceneState.MATERIAL_SELECT, false, true );
				}
			}
			else
			{
				SetNextSceneState( eSceneState.WEAPON_SPEC_DEVELOPING, false, true );
			}
		}
	}
}
