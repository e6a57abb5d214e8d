/*
 * One slot of the item pad: it draws the slot's item icon and count sprite, and turns a touch on
 * the icon into using the item or swapping it with another slot. The owning GUIItemPad calls
 * OnStartItemPadAppear to redraw, OnStartItemPad to enable touches and record rest positions,
 * Update each frame, and OnEndItemPad to disable touches. In Idle, the icon registers a rectangle
 * touch over itself every frame, and a touch on a non-empty slot switches it to Drag. In Drag, the
 * sprites follow the finger, and the drag target at release decides between use, swap, or nothing.
 */
using UnityEngine;
public sealed class GUIItemPadIcon {
	/// <summary>
	/// Defaults to Invalid, in which Update does nothing, until OnStartItemPad runs.
	/// </summary>
	private State m_state;
	
	private GUIItemPad m_parent;
	private int m_paletteOrder;
	private SpriteObject m_sprite;
	private SpriteObject m_spriteCount;
	/// <summary>
	/// Captured after the pad has fully appeared, and restored on release and in OnEndItemPad.
	/// </summary>
	private Vector3 m_spSpriteFirstPosition;
	private Vector3 m_spCountFirstPosition;
	
	private PlayerItemPaletteSingle paletteSingle
	{
		get
		{
			return m_parent.GetItemPaletteSingle( m_paletteOrder );
		} 
	}
	
	private InputTouchResource m_input;
	
	/// <summary>
	/// The sprites move by the finger's movement from this point, so the icon does not jump to
	/// centre on the finger.
	/// </summary>
	private Vector2 m_spFirstTouchPosition;
	
	/// <summary>
	/// Recomputed on every drag frame; only its value at release decides the action.
	/// </summary>
	private DragTarget m_dragTarget;
	private GUIItemPadIcon m_swapTarget;
	
	private float m_timer;
	
	public GUIItemPadIcon ( GUIItemPad _parent, int _paletteOrder,SpriteObject _sprite,SpriteObject _spriteCount)
	{
		m_parent = _parent;
		m_paletteOrder = _paletteOrder;
		m_sprite = _sprite;
		m_spriteCount = _spriteCount;
	}
	
	public void OnStartItemPadAppear()
	{
		RefreshSprite();
	}

	/// <summary>
	/// With a count above zero, the icon uses the item's texture rectangle and texture index, and
	/// the count sprite shows the frame for that count; for example, count 3 reads
	/// m_countSpriteTextureLeftUp[3]. With a count of zero, the count sprite is hidden and the icon
	/// uses rectangle 0 of icon texture 2. The display size comes from the parent in both cases.
	/// </summary>
	private void RefreshSprite()
	{
		var single = paletteSingle;
		var param = single.param;
		
		//通常時　テクスチャICONのピクセルを指定　サイズを指定
		SpriteObject spr = m_sprite;
		
		if ( single.count > 0 ) 
		{

			spr.leftPixelX = param.iconTextureLeft;
			spr.topPixelY = param.iconTextureTop;
			
			m_spriteCount.leftPixelX = (int)m_parent.GetItemCountTextureLeftUp( single.count ).x;
			m_spriteCount.topPixelY = (int)m_parent.GetItemCountTextureLeftUp( single.count ).y;
			m_spriteCount.pixelWidth = (int)m_parent.GetItemCountSpriteSize().x;
			m_spriteCount.pixelHeight = (int)m_parent.GetItemCountSpriteSize().y;
			
			m_spriteCount.dispWidth = m_parent.GetItemCountSpriteSize().x;
			m_spriteCount.dispHeight = m_parent.GetItemCountSpriteSize().y;
			m_spriteCount.texture = m_parent.GetTextureItemCount();
			m_spriteCount.visible = true;
		}
		else 
		{
			spr.leftPixelX = (int)m_parent.GetIconTextureLeftUp( 0 ).x;
			spr.topPixelY = (int)m_parent.GetIconTextureLeftUp( 0 ).y;
			m_spriteCount.visible = false;
		}
		
		spr.pixelWidth = (int)m_parent.GetSpriteSize().x;
		spr.pixelHeight = (int)m_parent.GetSpriteSize().y;
		
		spr.dispWidth = m_parent.GetSpriteSize().x;
		spr.dispHeight = m_parent.GetSpriteSize().y;
		
		//アイテムの数が０の時表示しないってなると画像作るの面倒だから、強引に設定
		if ( single.count > 0 ) 
		{
			spr.texture = m_parent.GetTextureIcon( param.iconTextureIndex );
		}
		else 
		{
			//虫食いアイテムを取る。
			spr.texture = m_parent.GetTextureIcon( 2 );
		}
		
		spr.visible = true;
	}

	public void OnStartItemPad () 
	{
		m_state = State.Idle;
		m_spSpriteFirstPosition = m_sprite.position;
		m_spCountFirstPosition = m_spriteCount.position;
	}
	
	/// <summary>
	/// The state becomes Invalid, so Update ignores this icon until the next OnStartItemPad.
	/// </summary>
	public void OnEndItemPad () { 
		m_state = State.Invalid;
		ReleaseInput();
		m_sprite.position = m_spSpriteFirstPosition;
		m_spriteCount.position = m_spCountFirstPosition;
	}
	
	private void ReleaseInput()
	{
		if ( m_input != null )
		{
			m_input.Release();
			m_input = null;
		}
	}
	public void Update () 
	{	
		switch ( m_state ) {
		case State.Idle : UpdateIdle(); break;
		case State.Drag : UpdateDrag(); break;
		}

	}
	
	/// <summary>
	/// The touch rectangle is registered again every frame around the sprite's current position and
	/// released at once when nothing touches it.
	/// </summary>
	private void UpdateIdle()
	{		
		var spCenter = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_sprite.position );
		var vsXRange = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_sprite.dispWidth ) * 0.5f;//一緒のサイズなのでかけてる
	
		m_input = InputTouchProxy.instance.RegistRectTouchFinger( 
			spCenter,
			new Vector2( vsXRange,vsXRange ),
			"itemIcon"
			);
		
		if ( m_input == null )
		{
			return;
		}
		
		bool isOn;
		var touch = InputTouchProxy.instance.GetTouchWithResource ( m_input, out isOn );
		
		
		
		if ( !isOn )
		{
			ReleaseInput();
			return;
		}

		// A slot without item parameters cannot be dragged.
		if ( paletteSingle.param == null )
		{
			ReleaseInput();
			return;
		}
		
		m_spFirstTouchPosition = InputTouchProxy.instance.ConvertVirtualScreenToSprite( touch.virtualPosition );
		
		m_state = State.Drag;	
		
		m_dragTarget = DragTarget.Invalid;
		
		m_timer = 0;
		
		
		// The item id is used directly as the text index. An id out of range only logs a warning
		// and leaves the previous description text in place.
		int itemId = (int)paletteSingle.param.id;
		if ( itemId >= 0 && itemId < TextResourceManager.instance.GetCount( TextResourceManager.TextGroup.ITEM_PALETTE ) )
		{
			//IdにOffsetは必要ない
			m_parent.itemDetailString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.ITEM_PALETTE, itemId );
		}
		else
		{
		DebugUtil.LogWarningIxravio( "ItemIndex Error Index = " + itemId + " Max = " + TextResourceManager.instance.GetCount( TextResourceManager.TextGroup.ITEM_PALETTE ) );
		}
	}
	
	private void UpdateDrag()
	{
		
		bool isOn;
		var touch = InputTouchProxy.instance.GetTouchWithResource( 
			m_input,
			out isOn
			);
		
		
		m_timer += Time.deltaTime;
		
		
		
		// On release, the sprites return to rest, the icon becomes Idle again, the use-area colour
		// is reset, and the last drag target picks the action.
		if ( !isOn )
		{
		
			ReleaseInput();
			
			
			m_sprite.position = m_spSpriteFirstPosition;
			m_spriteCount.position = m_spCountFirstPosition;
			
			m_state = State.Idle;
			m_parent.useAreaColor = Color.white;
			
			switch ( m_dragTarget )
			{
			case DragTarget.Use :
				if ( paletteSingle.canUse )
				{
					m_parent.itemPalette.ItemUse( paletteSingle );
					m_parent.needErase = true;
				}
				break;
			case DragTarget.ItemIcon :
				if ( m_swapTarget != null )
				{
					SwapItem();
				}
				break;
			
			// A release within InputTouchProxy.pushTime counts as a tap and uses the item,
			// provided it can be used, wherever the finger ended.
			case DragTarget.Invalid : 
					
				if( m_timer <= InputTouchProxy.pushTime && paletteSingle.canUse )
				{
					m_parent.itemPalette.ItemUse( paletteSingle );
					m_parent.needErase = true;
				}
				break;
			}

			return;
		}
		
		Vector2 toucheSpPosition = 
			InputTouchProxy.instance.ConvertVirtualScreenToSprite( touch.virtualPosition );
		
		// For example, a touch that moves from (100,50) to (130,40) shifts both sprites by
		// (30,-10) from rest, with z lowered by 1.
		m_sprite.position = m_spSpriteFirstPosition + (Vector3)(toucheSpPosition - m_spFirstTouchPosition)+ new Vector3( 0,0,-1)  ;
		m_spriteCount.position = m_spCountFirstPosition + (Vector3)(toucheSpPosition - m_spFirstTouchPosition) + new Vector3( 0,0,-1) ;
		
		// The use area turns green for a usable item and red otherwise; a red drop ends with
		// DragTarget.Invalid.
		if ( m_parent.IsUseArea( toucheSpPosition ) )
		{
			if ( paletteSingle.canUse )
			{
				m_parent.useAreaColor = new Color( 0,1,0 );
				m_dragTarget = DragTarget.Use;
			}
			else
			{
				m_parent.useAreaColor = new Color( 1,0,0 );
				m_dragTarget = DragTarget.Invalid;	
			}
		}
		else
		{
			m_parent.useAreaColor = Color.white;
			m_dragTarget =  DragTarget.Invalid;
			// Outside every icon the result is null, which also differs from this, so the target
			// becomes ItemIcon with a null swap target and a release does nothing. Over its own
			// icon, the target stays Invalid.
			var collisionIconState = m_parent.IsItemPaletteSingleArea( toucheSpPosition );
			if( collisionIconState != this )
			{
				m_swapTarget = collisionIconState;
				m_dragTarget = DragTarget.ItemIcon;
			}			
		}
		
		
	}
	
	/// <summary>
	/// Each icon reads its slot by order, so after the palette swaps its entries, both icons must
	/// redraw to show their new items.
	/// </summary>
	private void SwapItem()
	{
		var palette = m_parent.itemPalette;
		int idx = m_paletteOrder;
		int toIdx = m_swapTarget.m_paletteOrder;
		
		palette.SwapItem( idx, toIdx );
		
		RefreshSprite();
		m_swapTarget.RefreshSprite();		
	}
	
	private enum State
	{
		Invalid,
		Idle,
		Drag
	}
	
	private enum DragTarget
	{
		Invalid,
		Use,
		ItemIcon,
	}
}
