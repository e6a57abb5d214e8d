/*
 * Shows a pad of item icons that slides in, lets the player touch them through one GUIItemPadIcon
 * per palette slot, then slides out again. StartItemPad only raises a request flag. Update then
 * runs a four-state machine: Idle, Appear, Active, Leave, and back to Idle. During Appear and
 * Leave it interpolates an offset and applies it to the attach transforms of the sprite managers.
 * Start must run before the pad appears, because it creates the sprites and icons for every slot,
 * and Init must supply the PlayerItemPalette the icons read. The pad leaves when an icon sets
 * needErase after using an item, or when the base-area touch query reports isOn false.
 */
using UnityEngine;

/// <summary>
/// 初期化   Start  

/// 表示 使った時のアイテムの発射先
/// アイテムの画像を出す
/// 使用後取り消す
/// Itempadは引数で与えられた回線数だけ出ますが、　一列しか対応していないです。　今後二列とか三列とか出す可能性はあります
/// </summary>
public sealed class GUIItemPad : MonoBehaviour
{
	/// <summary>
	/// 二度と書き直したくないので　引数を少なくするためにシーン上でセットする。
	/// </summary>
	public SpriteManager[] m_textureIcon;	
	public SpriteManager m_textureBase;
	public SpriteManager m_texturePalette01;
	public SpriteManager m_textureItemCount;
	public SpriteObject[] m_spriteUseArea;
	public Object m_spritePrefab;
	
	/// <summary>
	/// Start indexes m_iconSpritePosCenter and m_countSpritePosition for every slot below
	/// PlayerItemPalette.MAX, so both need at least that many entries.
	/// </summary>
	public Vector2[] m_iconSpritePosCenter;
	public Vector2[] m_iconSpriteTextureLeftUp;
	public Vector2 m_iconSpriteSize;
	public float m_iconSpriteZ;
	
	public Vector2[] m_countMaxSpriteTextureLeftUp;
	/// <summary>
	/// Indexed by the item count itself in GUIItemPadIcon.RefreshSprite, so it needs an entry for
	/// every count a slot can hold.
	/// </summary>
	public Vector2[] m_countSpriteTextureLeftUp;
	public Vector2[] m_countSpritePosition;
	public Vector2 m_countSpriteSize;
	public float m_countSpriteZ;
	

	
	/// <summary>
	/// Length in seconds of both the slide-in and the slide-out.
	/// </summary>
	public float m_apperTime = 0.5f;
	/// <summary>
	/// Offset of the hidden position: Appear moves from the full offset to zero, and Leave moves
	/// from zero back to the full offset.
	/// </summary>
	public Vector2 m_apperOffset;
	
	public TextMesh m_textMesh;
	
	/// <summary>
	/// Start keeps only the z of each manager, with x and y set to zero, so every offset is
	/// measured from the origin at that depth.
	/// </summary>
	private Vector3 m_positionBaseFirst;
	private Vector3 m_positionIconFirst;
	private Vector3 m_positionPalette01First;
	private Vector3 m_positionItemCountFirst;
	
	
	private PlayerItemPalette m_palette;
	private FlexArray< SpriteObject > m_spriteCollection;
	private FlexArray< SpriteObject > m_spriteCountCollection;
	private FlexArray< GUIItemPadIcon > m_icon;
	
	private InputTouchResource m_input;
	
	/// <summary>
	/// Consumed only in the Idle state, so a request made while the pad is in any other state is
	/// refused by StartItemPad.
	/// </summary>
	private bool m_needDisp;

	private State m_state;
	private float m_timer;
	/// <summary>
	/// True while sliding in or fully shown, false while leaving or idle.
	/// </summary>
	public bool isActive { get { switch ( m_state ) { case State.Appear : return true; case State.Active : return true; default : return false; } } }
	private int itemCount { get { return PlayerItemPalette.MAX; } }
	public PlayerItemPalette itemPalette{get{ return m_palette; }}

	/// <summary>
	/// Use area in sprite coordinates; the size is a half-extent, because CheckRect adds and
	/// subtracts it from the center.
	/// </summary>
	private Vector2 m_spUseAreaCenter;
	private Vector2 m_spUseAreaSize;
	/// <summary>
	/// Set by icons after ItemUse. Active reads it only on the frame that registers m_input, and
	/// StartErase clears it.
	/// </summary>
	private bool m_needErase;
	public bool needErase { set { m_needErase = value; } }
	
	private Vector2 m_spBaseAreaCenter;
	private Vector2 m_spBaseAreaSize;
	public PlayerItemPaletteSingle GetItemPaletteSingle( int _order ) { return itemPalette.GetItemSingle( _order ); }
	
	
	public Vector2 GetIconTextureLeftUp( int _i ) { return m_iconSpriteTextureLeftUp[ _i ]; }
	
	public Vector2 GetItemCountTextureLeftUp( int _i ) { return m_countSpriteTextureLeftUp[ _i ]; }

	public Vector2 GetItemCountMaxTextureLeftUp( int _i ) { return m_countMaxSpriteTextureLeftUp[ _i ]; }
	
	public string itemDetailString { set{ m_textMesh.text = value; }}

	public Vector2 GetItemCountSpriteSize(){ return m_countSpriteSize; }
	
	public SpriteManager GetTextureIcon(int _i)
	{
		return m_textureIcon[_i];
	}
	
	public SpriteManager GetTextureItemCount()
	{
		return m_textureItemCount;
	}
	
	public Vector2 GetSpriteSize()
	{
		return m_iconSpriteSize;
	}

	
	public float GetSpriteZ()
	{
		return m_iconSpriteZ;
	}
	
	
	public Vector2 GetSpritePosCenter(int _order)
	{
		return m_iconSpritePosCenter[_order];
	}
	
	public Color useAreaColor
	{
		set
		{
			foreach ( SpriteObject spUseArea in m_spriteUseArea )
			{
				spUseArea.color = value;
			}
		}
	}
	

	
	/// <summary>
	/// Bounds are inclusive and _range is a half-extent. For example, center (102,180) with range
	/// (339,60) accepts x from -237 to 441 and y from 120 to 240.
	/// </summary>
	private bool CheckRect( Vector2 _checkPos, Vector2 _centerPos, Vector2 _range )
	{
		
		float left	= _centerPos.x - _range.x;
		float right	= _centerPos.x + _range.x;
		float up	= _centerPos.y + _range.y;
		float down	= _centerPos.y - _range.y;
		
		if ( _checkPos.x < left )
		{
			return false;
		}		
				
		if ( _checkPos.x > right )
		{
			return false;
		}		
		
		if ( _checkPos.y > up )
		{
			return false;
		}
		
		if ( _checkPos.y < down )
		{
			return false;
		}
		
		return true;
	}


	public bool IsUseArea( Vector2 _spPos )
	{
		return CheckRect( _spPos, m_spUseAreaCenter, m_spUseAreaSize );
	}

	/// <summary>
	/// Returns the first icon, in slot order, whose rectangle (half the icon size around its
	/// center) contains the point, or null if there is none. The loop stops at the shorter of the
	/// position array and the icon list.
	/// </summary>
	public GUIItemPadIcon IsItemPaletteSingleArea( Vector2 _spPos )
	{
		for ( int i = 0; i < m_iconSpritePosCenter.Length ; ++i )
		{
			GUIItemPadIcon retIcon = null;
			if ( i >= m_icon.Length ) { break; }
			retIcon = m_icon[i];
			
			if ( CheckRect( _spPos, m_iconSpritePosCenter[ i ], m_iconSpriteSize * 0.5f ) ) 
			{
				return retIcon;
			}
		}
		return null;
	}
	
	/// <summary>
	/// アイテムをpadに表示
	/// </summary>
	public bool StartItemPad()
	{
		if ( m_state != State.Idle ) { return false; }
		m_needDisp = true;
		return true;
    }
	
	private void Start () {
		m_spUseAreaCenter = new Vector2( 102, 180  );
		m_spUseAreaSize = new Vector2( 339, 60 );
		
		m_spBaseAreaCenter = new Vector2( 102, 0 );
		m_spBaseAreaSize = new Vector2( 350, 254 );
		
		
		// All three collections are sized for one entry per palette slot.
		m_spriteCollection = new FlexArray<SpriteObject>( PlayerItemPalette.MAX );
		m_spriteCountCollection = new FlexArray<SpriteObject> ( PlayerItemPalette.MAX );
		m_icon = new FlexArray<GUIItemPadIcon> ( PlayerItemPalette.MAX );
		m_positionBaseFirst = new Vector3( 0, 0, m_textureBase.positionZ );
		m_positionIconFirst = new Vector3( 0, 0, m_textureIcon[ 0 ].positionZ );
		m_positionPalette01First = new Vector3( 0, 0, m_texturePalette01.positionZ );
		m_positionItemCountFirst = new Vector3( 0, 0, m_textureItemCount.positionZ );
		
		DebugUtil.LogIxravio("TextResource Load Request" );
		// Requested here because icons look up item description strings from this group once a
		// touch begins.
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.ITEM_PALETTE );
		
		//テキストを非表示
		m_textMesh.renderer.enabled = false;
		
		var itemCount = PlayerItemPalette.MAX;
		// Two prefab instances per slot: one for the item icon and one for its count.
		for ( var i = 0; i < itemCount ; ++ i ) {
			GameObject obj = Instantiate( m_spritePrefab ) as GameObject;
			SpriteObject spriteObj = obj.GetComponent<SpriteObject>();
			
			GameObject objCount = Instantiate( m_spritePrefab ) as GameObject;
			SpriteObject spriteObjCount = objCount.GetComponent<SpriteObject>();
			
			
			obj.transform.parent = transform;
			objCount.transform.parent = transform;
			
			// The icon sprite is stored only when the prefab carries a SpriteObject component.
			if ( spriteObj != null ) {
				spriteObj.position = new Vector3( m_iconSpritePosCenter[ i ].x, m_iconSpritePosCenter[ i ].y, m_iconSpriteZ );
				m_spriteCollection.PushBack( spriteObj );
			}
			
			spriteObjCount.position = new Vector3( m_countSpritePosition[ i ].x, m_countSpritePosition[ i ].y , m_countSpriteZ );
			m_spriteCountCollection.PushBack( spriteObjCount );
		}
		
		// Built after both loops finish, so slot i is paired with the icon sprite and count sprite
		// made for index i.
		for ( var i = 0; i < PlayerItemPalette.MAX ; ++i ) {
			m_icon.PushBack( new GUIItemPadIcon( this , i , m_spriteCollection[ i ], m_spriteCountCollection[ i ] ) );
		}
		
		// The pad starts at the hidden offset and invisible, ready for the first Appear.
		SetSpriteAllOffset( m_apperOffset );
		
		SetSpriteVisible( false );

		
    }
	
	/// <summary>
	/// Must be called before the pad appears, because OnStartItemPadAppear reads the slots through
	/// itemPalette.
	/// </summary>
	public void Init( PlayerItemPalette _palette )
	{
		m_palette = _palette;

	}
	
	/// <summary>
	/// Icons are updated before the state switch in every state except Idle. An icon's own state
	/// stays Invalid, so it does nothing, until OnStartItemPad runs at the end of Appear.
	/// </summary>
	private void Update () {
		// Applied only in Appear and Leave, by the switch at the end of the method.
		Vector3 offset = m_apperOffset;
		if ( m_state != State.Idle ) 
		{
			foreach ( GUIItemPadIcon icon in m_icon ) 
			{
				icon.Update();
			}
		}
		

		switch ( m_state ) {
		case State.Idle : 
			{
        		if ( m_needDisp )  {
        			m_state = State.Appear;
					m_needDisp = false;
					SetSpriteVisible ( true );
					m_timer = 0;
					
					foreach ( GUIItemPadIcon icon in m_icon ) 
					{
						icon.OnStartItemPadAppear(); 
					}
					
				}
				break;
			}
		case State.Appear : 
			{
				m_timer += Time.deltaTime;
				
				// Clamping the timer makes the rate exactly 1. Because the state is already
				// Active, the offset is reset to zero directly instead of through the final
				// switch.
				if ( m_timer >= m_apperTime )
				{	
					m_timer = m_apperTime;
					m_state = State.Active;
					m_textMesh.text = string.Empty;
					m_textMesh.renderer.enabled = true;
					
					// Icons become touchable only once the pad is fully shown.
					for ( int i = 0 ; i < PlayerItemPalette.MAX ; ++ i )
					{	
						m_icon[i].OnStartItemPad();
					}
					
					SetSpriteAllOffset( Vector3.zero );
				}
				float ofsRate = ( m_timer / m_apperTime);
				// For example, with m_apperTime 0.5 and a timer of 0.2, the rate is 0.4 and the
				// offset is 0.6 times m_apperOffset.
				offset = (1.0f - ofsRate) * m_apperOffset;
				
				break;
			}
		case State.Active : 
			{
				
				// The first Active frame registers a touch resource over the base area. On each
				// later frame, if the query reports isOn false, the pad starts leaving.
				if ( m_input == null )
				{
					var spCenter = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spBaseAreaCenter );
					var spSize = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_spBaseAreaSize );
					m_input = InputTouchProxy.instance.RegistWithOutRectTouchFinger( 
						spCenter,
						spSize,
						"itemPadErase"
						);
					
					if ( m_needErase )
					{
						StartErase();
					}
					
				}
				else
				{
					bool isOn;
					var getTouch = InputTouchProxy.instance.GetTouchWithResource( m_input, out isOn );
					if ( isOn == false ) 
					{
						StartErase();
					}
				}
		
				break;
			}
			
		case State.Leave : 
			{
				m_timer += Time.deltaTime;
				
				if ( m_timer >= m_apperTime )
				{	
					m_timer = m_apperTime;
					// The sprites are hidden while they sit near the full offset, which is where
					// the next Appear starts from.
					m_state = State.Idle;
					SetSpriteVisible( false );
				}
				
				float ofsRate = ( m_timer / m_apperTime );
				
				offset = ofsRate * m_apperOffset;
				
				break;
			}
		}
		
		// On the frame Leave finishes the state is already Idle, so no offset is applied, but the
		// sprites are hidden by then.
		switch ( m_state )
		{
		case State.Appear :
		case State.Leave :
			SetSpriteAllOffset( offset );
			break;
			
		}

    }
	
	
	/// <summary>
	/// Resetting the timer starts the Leave interpolation from zero. Each icon releases its own
	/// touch and returns to its rest position.
	/// </summary>
	private void StartErase() 
	{
		m_needErase = false;
		m_state = State.Leave;
		m_timer = 0;
		if ( m_input != null )
		{
			m_input.Release();
			m_input = null;
		}
		foreach ( GUIItemPadIcon icon in m_icon ) 
		{
			icon.OnEndItemPad();
		}
		//テキストを非表示
		m_textMesh.renderer.enabled = false;
	}
	
	/// <summary>
	/// Moves only the manager transforms; every icon texture manager gets the same rest position.
	/// </summary>
	private void SetSpriteAllOffset( Vector3 _offset )
	{
		foreach ( SpriteManager iconSprite in m_textureIcon ) {
			iconSprite.attachTransform.position = m_positionIconFirst + _offset;
		}
		
		m_textureBase.attachTransform.position = m_positionBaseFirst + _offset;
		m_texturePalette01.attachTransform.position = m_positionPalette01First + _offset;
		m_textureItemCount.attachTransform.position = m_positionItemCountFirst + _offset;

	}
	
	/// <summary>
	/// Count sprites are not toggled here; GUIItemPadIcon.RefreshSprite sets their visibility.
	/// </summary>
	private void SetSpriteVisible( bool _visible )
	{
		foreach ( SpriteObject icon in m_spriteCollection ) {
			icon.visible = _visible;
		}
			foreach ( SpriteObject spUseArea in m_spriteUseArea )
			{
				spUseArea.visible = _visible;
			}
		
		m_textureBase.visible = _visible;
		m_texturePalette01.visible = _visible;
		m_textureItemCount.visible = _visible;
	}
	
	private enum State
	{
		Idle,
		Appear,
		Active,
		Leave,
	}
}
