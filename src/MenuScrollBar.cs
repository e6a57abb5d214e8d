/*
 * Turns a vertical drag button into a scroll value from 0 to 1. Awake finds the ScrollButton and
 * SpriteScrollBar children, Start subscribes to the button's drag events, and scrollRate converts
 * between the button's position inside its dragMoveArea and a rate. Each move during a drag is
 * forwarded through onScrollMove. When the drag ends, the button is put back at its last recorded
 * position with the Z it had at Start.
 */
using UnityEngine;

/*!
 * @brief スクロールバークラス
 */
public sealed class MenuScrollBar : MonoBehaviour
{
    //! @brief スクロールバーイベントデリゲート
	public delegate void ScrollEvent( MenuScrollBar _scrollBar );

    // エリア変更イベント
	ScrollEvent m_scrollMove;
	
	//! @brief スクロールバーメインスプライト
	SpriteObject m_spriteScrollBar;
	//! @brief スクロール対象ボタン
	MenuDragButton m_dragButton;
	//! @brief ドラッグ時のドラッグボタン位置
	Vector2			m_vsDragPosition;
	//! @brief ドラッグボタンのスプライト位置
	Vector3			m_dragSpritePosition;
	//! @brief スプライト初期Ｚ位置
	float			m_spritePositionZ;

	//! @brief スクロール変更コールバック監視
	public ScrollEvent onScrollMove
	{
		get{ return m_scrollMove; }
		set{ m_scrollMove = value; }
	}

	public bool visible
	{
		set
		{
			m_dragButton.visible = value;
			m_spriteScrollBar.visible = value;
		}
	}

	//! @brief スクロール率プロパティ
	public float scrollRate
	{
		// Measures how far the button sits past the area's start in screen space: with yMin 100,
		// height 200 and the button at screen y 150, rate is 50 / 200 = 0.25. A zero-height area
		// returns 0.5.
		get
		{
            //! ドラッグ可能エリアをとってくる
			Rect	dragMoveArea = m_dragButton.dragMoveArea;

			// ドラッグボタン位置を求める
            Vector3 dragButtoPos = m_dragButton.spritePosition;
            Vector3 scrollBarPos = SpriteObject.SpritePositionToScreenPosition( dragButtoPos );

			// ドラッグ領域始点を求める
			Vector3 beginPosition = new Vector3( dragMoveArea.xMin, dragMoveArea.yMin, 0.0f );

			float areaLength = dragMoveArea.height;
			float moveLength = scrollBarPos.y - beginPosition.y;

			float rate              = 0.5f;
            // ドラッグ可能な範囲があるとき
			if( areaLength != 0.0f )
			{
				rate = moveLength / areaLength;
				rate = Mathf.Clamp( rate, 0.0f, 1.0f );
			}

			return rate;
		}
		// The area start is converted from screen space to sprite space, but the height is added
		// unconverted: with rate 0.5 and height 200, the button lands 100 past that converted
		// start.
		set
		{
			float rate = Mathf.Clamp( value, 0.0f, 1.0f );

			// ドラッグ可能エリアを取ってくる
			Rect dragArea = m_dragButton.dragMoveArea;

			// ドラッグ領域の幅
			float areaLength = dragArea.height;

            // ドラッグ領域始点を求める
			Vector3	inScreenBeginPos = new Vector3( dragArea.xMin, dragArea.yMin, m_dragButton.sprite.position.z );
			Vector3 inBeginPosition  = SpriteObject.ScreenPositionToSpritePosition( inScreenBeginPos );

			// ドラッグボタンスプライト位置を更新
			Vector3 setpos      = m_dragButton.spritePosition;
			setpos.y            = inBeginPosition.y + areaLength * rate;
			// Recording the position as well keeps OnScrollEnd from restoring an older drag
			// position.
			m_dragButton.spritePosition = setpos;

            // 同時にドラッグボタンスプライトの位置もセットしておく
			m_dragSpritePosition = setpos;
		}
	}

	/// <summary>
	/// Both children must exist under these names, or the GetComponent calls fail on a null
	/// transform.
	/// </summary>
	void Awake()
	{
		// ボタンスプライトを取得
		m_dragButton = transform.FindChild("ScrollButton").GetComponent< MenuDragButton >();
		// バースプライトを取得
		m_spriteScrollBar = transform.FindChild("SpriteScrollBar").GetComponent< SpriteObject >();
	}

	//! @brief 初期化
	void Start()
	{
        // ドラックイベント更新検知デリゲートの更新
		m_dragButton.onDragStart		+= OnScrollStart;
		m_dragButton.onDragging			+= OnScrollMove;
		m_dragButton.onDragEnd			+= OnScrollEnd;

		// Captured once here, and OnScrollEnd restores this Z after every drag.
		m_spritePositionZ = m_dragButton.spritePosition.z;
	}

	//! @brief 更新
	void Update()
	{
	}
	
	// スクロール開始
	void OnScrollStart( MenuDragButton _dragButton )
	{
		m_dragSpritePosition = _dragButton.spritePosition;
	}
	
	// スクロールムーブ
	void OnScrollMove( MenuDragButton _dragButton )
	{
		m_dragSpritePosition = _dragButton.spritePosition;
		
		if( onScrollMove != null )
		{
			onScrollMove( this );
		}
	}
	
	// スクロールエンド
	void OnScrollEnd( MenuDragButton _dragButton )
	{
		m_dragSpritePosition.z = m_spritePositionZ;
		_dragButton.spritePosition = m_dragSpritePosition;
	}
};
