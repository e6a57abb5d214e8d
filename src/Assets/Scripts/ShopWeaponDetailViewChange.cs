/*
 * Switches a shop weapon screen between three views: player, weapon model and detail text. It does
 * this by activating the matching content root and button set. The button handlers set m_mode, and
 * UpdateMode applies it. Update applies it again on every frame, so any other change to these
 * objects is overridden on the next frame. The screen starts in weapon view.
 */
using UnityEngine;

public sealed class ShopWeaponDetailViewChange : MonoBehaviour
{
	private enum Mode
	{
		PLAYER,
		WEAPON,
		DETAIL_TEXT,
	}
	
	public GameObject m_avatarRoot = null;

	public GameObject m_weaponModelRoot = null;
	public GameObject m_weaponModelRootUnder = null;

	public GameObject m_detailTextRoot = null;

	public GameObject m_playerActiveButton = null;
	public GameObject m_modelActiveButton = null;
	public GameObject m_textActiveButton = null;
	
	public GameObject m_playerNoActiveButton = null;
	public GameObject m_modelNoActiveButton = null;
	public GameObject m_textNoActiveButton = null;
	
	private Mode m_mode;
	
	/// <summary>
	/// A null field is skipped, so any button or root left unassigned is simply ignored.
	/// </summary>
	void SetActive( GameObject _root, bool _active )
	{
		if( _root == null ){
			return;
		}
		_root.SetActiveRecursively( _active );
	}
	
	void UpdateMode()
	{
		bool isPlayerView = ( m_mode == Mode.PLAYER );
		bool isWeaponView = ( m_mode == Mode.WEAPON );
		bool isTextView   = ( m_mode == Mode.DETAIL_TEXT );
		
		// Each view has an active and an inactive button variant, and exactly one of each pair is
		// shown. For example, WEAPON mode shows the model's active button and the inactive buttons
		// for player and text.
		SetActive( m_playerActiveButton, isPlayerView );
		SetActive( m_modelActiveButton, isWeaponView );
		SetActive( m_textActiveButton, isTextView );
		
		SetActive( m_playerNoActiveButton, !isPlayerView );
		SetActive( m_modelNoActiveButton, !isWeaponView );
		SetActive( m_textNoActiveButton, !isTextView );

		if( m_avatarRoot != null ){
			UnityUtil.SetActiveRelativeGameObject( m_avatarRoot, isPlayerView );
		}
		if( m_weaponModelRoot != null ){
			UnityUtil.SetActiveRelativeGameObject( m_weaponModelRoot, isWeaponView );
		}
		if( m_weaponModelRootUnder != null ){
			m_weaponModelRootUnder.SetActiveRecursively( isWeaponView );
		}
		if( m_detailTextRoot != null ){
			UnityUtil.SetActiveRelativeGameObject( m_detailTextRoot, isTextView );
		}
	}
	
	void Start()
	{
		m_mode = Mode.WEAPON;
		UpdateMode();
	}
	
	void Update()
	{
		UpdateMode();
	}
	
	void OnPushButtonPlayerView( GameObject _sender )
	{
		m_mode = Mode.PLAYER;
		UpdateMode();
	}
	void OnPushButtonWeaponView( GameObject _sender )
	{
		m_mode = Mode.WEAPON;
		UpdateMode();
	}
	void OnPushButtonWeaponDetailText( GameObject _sender )
	{
		m_mode = Mode.DETAIL_TEXT;
		UpdateMode();
	}
}
