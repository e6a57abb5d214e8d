/*
 * Scrollable touch list that shows a fixed number of text rows over a growing list of items. Awake
 * creates m_dispCount font objects from a prefab, stacked by m_interval. AddItem appends items,
 * and m_dispStartNo picks which item sits in the first row. Each Update, while the list is
 * visible, converts a touch in the scroll area into a new m_dispStartNo and refreshes the bar,
 * text and cursor. It also selects the first touched visible row that holds an item. Hiding the
 * list or destroying it releases the touch resources it holds.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
/** 
	@brief キャラメイク用リストボックス
	@par	アイテム項目を表示するようのUIクラス

*/
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------

public sealed class CharaMakeListBox : MonoBehaviour
{
	/// <summary>
	/// Invoked with the list itself whenever the selection changes through input or through
	/// selectIndex.
	/// </summary>
	public delegate void UpdateEvent(CharaMakeListBox _owner);
	enum State
	{
		Init = 0,
		Main,
	}
	/// <summary>
	/// The text shown in a row, plus the integer that AddItem stores with it.
	/// </summary>
	public struct Item
	{
		public string	text;
		public int		itemParam;
	}

	public UnityEngine.Vector3  m_positionTop;
	public UnityEngine.Vector3	m_textScale;
	public UnityEngine.Vector3  m_interval;
	public UnityEngine.Object   m_fontPrefab;

	public SpriteObject			m_scrollBar;
	public SpriteObject			m_selectSprite;
	public float				m_fontOffsetY;

	public Vector3				m_scrollAreaTop;
	public Vector3				m_scrollAreaBottom;

	public Vector3				m_listSelectFirst;
	public Vector3				m_listSelectLeftTop;
	public Vector2				m_listButtonRange;
	public float				m_listButtonInterval;

	/// <summary>
	/// Awake creates exactly this many rows, and AddItem, UpdateAllText and UpdateSelectInput index
	/// rows up to it. Changing it after Awake leaves it out of step with m_dispText.
	/// </summary>
	public int					m_dispCount = 5;
	public float				m_scrollTouchAddArea;


	private FlexArray< GameObject >	m_dispTextGameObject;
	private FlexArray< SystemFont >	m_dispText;
	private FlexArray< Item >		m_item;
	private float					m_scrollBarSizeOriginal;
	private Vector3					m_scrollPosTop;

	/// <summary>
	/// Index of the item shown in the first row. UpdateScrollBarInput keeps it between 0 and Length
	/// minus m_dispCount.
	/// </summary>
	private int						m_dispStartNo;
	/// <summary>
	/// Item index, not row index. Start sets it to -1 to mean no selection.
	/// </summary>
	private int						m_select;
	
	private UpdateEvent				m_onSelectChange = null;
	private bool					m_visible		= false;
	/// <summary>
	/// Rect touch registered over the scroll area. It is kept across frames until it turns invalid
	/// or the list is hidden.
	/// </summary>
	private InputTouchResource		m_touch			= null;
	private InputTouchResource      m_touchSelect	= null;
	
	//===========================================================================
	/// <summary>
	/// アイテム選択
	/// </summary>
	//===========================================================================
	public int selectIndex
	{
		get { return m_select; }
		// No range check, and the callback fires even if the value is unchanged, unlike
		// UpdateSelectInput, which fires only on a change.
		set 
		{
			m_select = value;
			UpdateSelectCursor();
			if(m_onSelectChange != null)
			{
				m_onSelectChange(this);
			}
		}
	}
	
	//===========================================================================
	/// <summary>
	/// 表示非表示
	/// </summary>
	//===========================================================================
	public bool visible
	{
		get { return m_visible; }
		set 
		{ 
			m_visible = value;
			if(m_scrollBar != null)
			{
				m_scrollBar.visible = value;
			}
			m_selectSprite.visible = value;

			foreach(SystemFont dispText in m_dispText)
			{
				dispText.enabled = value;
			}
			// Update returns early while hidden, so releasing here means a fresh touch rect is
			// registered once the list is shown again.
			if(!value)
			{
				ReleaseInput();
			}
		}
	}
	
	//===========================================================================
	/// <summary>
	/// 選択変更地のコールバック
	/// </summary>
	//===========================================================================
	public UpdateEvent onSelectChange
	{
		get { return m_onSelectChange; }
		set { m_onSelectChange = value; }
	}
	
	//===========================================================================
	/// <summary>
	/// 一度だけオブジェクトが生成される段階でのコールバック
	/// </summary>
	//===========================================================================
	void Awake()
	{
		// Rows must exist before AddItem is called, so they are built in Awake rather than Start.
		// m_visible is set directly without running the visible setter.
		Init(m_dispCount);
		m_visible = true;
	}
	
	//===========================================================================
	/// <summary>
	/// 一度だけ最初の更新タイミングでコールバック
	/// </summary>
	//===========================================================================
	void Start()
	{
		// The scroll top is moved left by half the bar's width, which gives the bar's left edge
		// for SetPositionLeftUp. The original height is kept so UpdateScrollBar only ever enlarges
		// the bar.
		m_select = -1;
		if(m_scrollBar != null)
		{
			m_scrollBarSizeOriginal = m_scrollBar.dispHeight;
			m_scrollPosTop = m_scrollBar.position;
			m_scrollPosTop.x -= m_scrollBar.dispWidth * 0.5f;
		}

		m_selectSprite.visible = false;
		if(m_selectSprite != null)
		{
			// Replaces whatever m_listSelectFirst held, so the cursor's first-row position comes
			// from the sprite's placement.
			m_listSelectFirst = m_selectSprite.position;
		}
	}

	//===========================================================================
	/// <summary>
	/// 消える
	/// </summary>
	//===========================================================================
	void OnDestroy()
	{
		ReleaseInput();
	}

	//===========================================================================
	//===========================================================================
	void ReleaseInput()
	{
		// Each field is nulled after release, so repeated calls, such as from the visible setter
		// and from OnDestroy, release nothing twice.
		if(m_touch != null)
		{
			m_touch.Release();
			m_touch = null;
		}
		if(m_touchSelect != null)
		{
			m_touchSelect.Release();
			m_touchSelect = null;
		}
	}
	
	//===========================================================================
	//===========================================================================
	private void Init(int _itemDispCount)
	{
		// Row 0 sits at m_positionTop, converted to sprite space and moved by m_fontOffsetY, and
		// each later row adds m_interval. Rows take this object's layer and become its children.
		m_dispText					= new FlexArray< SystemFont >( _itemDispCount );
		m_dispTextGameObject		= new FlexArray< GameObject >( _itemDispCount );
		m_item						= new FlexArray< Item >( _itemDispCount );
		
		Vector3 posFont = SpriteObject.ScreenPositionToSpritePosition( m_positionTop );
		posFont.y += m_fontOffsetY;
		for(int i=0; i<_itemDispCount; ++i)
		{
			GameObject fontGameObject   = Instantiate(m_fontPrefab) as GameObject;
			fontGameObject.name			= "listBoxFont";
			m_dispTextGameObject.PushBack( fontGameObject );

			SystemFont font				= fontGameObject.GetComponent< SystemFont >();
			m_dispText.PushBack( font );

			fontGameObject.layer		= this.gameObject.layer;
			font.position				= posFont;
			font.text					= string.Empty;
			font.positionTypeX			= SystemFont.PositionX.LEFT;
			font.positionTypeY			= SystemFont.PositionY.CENTER;
			posFont += m_interval;
			fontGameObject.transform.parent = this.transform;
		}
	}

	//===========================================================================
	/// <summary>
	/// 項目を追加
	/// </summary>
	//===========================================================================
	public void AddItem(string _text, int _itemParam)
	{
		Item item    = new Item();
		item.text    = _text;
		item.itemParam = _itemParam;

		// Only the first m_dispCount items are written straight into rows. With 5 rows, items 0 to
		// 4 fill rows 0 to 4, and item 5 is only stored until a scroll calls UpdateAllText.
		if(m_item.Length < m_dispCount)
		{
			m_dispText[m_item.Length].text = _text;
		}

		m_item.PushBack( item );
		UpdateScrollBar();
	}

	//===========================================================================
	/// <summary>
	/// スクロールバー
	/// </summary>
	//===========================================================================
	private void UpdateScrollBar()
	{
		// Does nothing with no bar or no items, and also when every item fits. With 3 items and 5
		// rows, the bar is left as it is.
		if(m_scrollBar == null || m_item.Length <= 0)
		{
			return;
		}

		float ratio = (float)m_dispCount / (float)m_item.Length;
		if(m_dispCount > m_item.Length)
		{
			return;
		}

		m_scrollBar.hide = false;
		float areaH = m_scrollAreaBottom.y - m_scrollAreaTop.y;
		// Bar height is the area's share shown. With 5 rows of 20 items the ratio is 0.25, and
		// with a start of 4 the step is 0.2, so the bar moves 20 percent of the area down from its
		// top.
		float barH	= areaH * ratio;
		float step	= (float)m_dispStartNo/(float)m_item.Length;

		float posY	= m_scrollPosTop.y - (areaH * step);

		// The bar is only resized when the computed height exceeds its original height, so it
		// never shrinks below its authored size.
		if(barH > m_scrollBarSizeOriginal)
		{
			m_scrollBar.SetPositionLeftUp(new Vector2(m_scrollPosTop.x, posY), new Vector2(m_scrollBar.dispWidth, barH));
		}
	}

	//===========================================================================
	//===========================================================================
	private void UpdateAllText()
	{
		for(int i=0; i<m_dispCount; ++i)
		{
			int index = m_dispStartNo + i;
			// Stops at the last item, so rows past the end keep whatever text they held before.
			if(index >= m_item.Length) break;
			{
				Item item = m_item[index];
				m_dispText[i].text = item.text;
			}
		}
	}

	//===========================================================================
	///  更新
	//============================================================================
	private void Update()
	{
		if(!m_visible)
		{
			return;
		}

		UpdateScrollBarInput();
		UpdateSelectInput();
	}

	//===========================================================================
	//===========================================================================
	private void UpdateScrollBarInput()
	{
		// Registration is retried every frame until it succeeds. The area is widened by
		// m_scrollTouchAddArea on both sides so touches beside the bar still count.
		if(m_touch == null)
		{
			// 登録
			Vector2 start = SpriteObject.ScreenPositionToSpritePosition( m_scrollAreaTop );
			Vector2 end = SpriteObject.ScreenPositionToSpritePosition( m_scrollAreaBottom );
			start.x -= m_scrollTouchAddArea;
			end.x	+= m_scrollTouchAddArea;
			start = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( start );
			end = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( end );

			Vector2 center = (start + end) * 0.5f;
			float width  = end.x - start.x;
			float height = start.y - end.y;
			m_touch = InputTouchProxy.instance.RegistRectTouchFinger(center, new Vector2(width, height), "charaMakeList");
		}
		
		if(m_touch == null)
		{
			return;
		}

		bool valid;
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(m_touch, out valid);
		// An invalid touch releases the resource, so a new one is registered next frame.
		if( valid == false )
		{
			m_touch.Release();
			m_touch = null;
			return;
		}
		float areaHeight = Mathf.Abs(m_scrollAreaTop.y - m_scrollAreaBottom.y);

		Vector2 virtualPos = touch.virtualPosition;
		Vector2 spritePos = InputTouchProxy.instance.ConvertVirtualScreenToSprite(virtualPos);
		Vector2 areaTop = SpriteObject.ScreenPositionToSpritePosition( m_scrollAreaTop );

		// Touches above the area top clamp to 0. Otherwise the distance below the top is turned
		// into a fraction of the area height.
		float offset = (spritePos.y - areaTop.y);
		if(offset > 0)
		{
			offset = 0;
		}

		float inside	= Mathf.Abs(offset);
		float step		= inside / areaHeight;

		// With 20 items and 5 rows, a touch halfway down gives 10. At 90 percent it gives 18,
		// which is clamped to 15. If there are fewer items than rows, the result goes negative and
		// is clamped to 0.
		int no = (int)(m_item.Length * step);
		if(no + m_dispCount > m_item.Length)
		{
			no = m_item.Length - m_dispCount;
		}
		if(no < 0)
		{
			no = 0;
		}

		int oldNo = m_dispStartNo;
		m_dispStartNo = no;

		// Bar, text and cursor are only refreshed when the first shown item actually changes.
		if( oldNo != m_dispStartNo )
		{
			// 表示更新
			UpdateScrollBar();
			UpdateAllText();
			UpdateSelectCursor();
		}
	}

	//===========================================================================
	//===========================================================================
	private void UpdateSelectCursor()
	{
		int dispMin = m_dispStartNo;
		int dispMax = m_dispStartNo + m_dispCount;

		// The cursor is hidden when the selection is outside the shown window, and also when it is
		// -1.
		if(m_select < dispMin || m_select >= dispMax)
		{
			m_selectSprite.hide = true;
			return;
		}
		m_selectSprite.hide = false;

		Vector3 pos  = m_listSelectFirst;
		// Each row down lowers the cursor by one interval. With a start of 3 and a selection of 5,
		// y drops by 2 times m_listButtonInterval, matching the row spacing used in
		// UpdateSelectInput.
		pos.y		+= (m_listButtonInterval * (m_dispStartNo - m_select));
		m_selectSprite.position = pos;
	}

	//===========================================================================
	/// <summary>
	/// セレクト更新
	/// </summary>
	//===========================================================================
	private void UpdateSelectInput()
	{

		// The rect for row 0 is centered half a button in from m_listSelectLeftTop, and each later
		// row is one m_listButtonInterval lower.
		Vector2 start = SpriteObject.ScreenPositionToSpritePosition( m_listSelectLeftTop );
		Vector2 half = m_listButtonRange * 0.5f;
		Vector2 virtualHalf = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( half );
		start.x += half.x;
		start.y -= half.y;

		int oldSelect = m_select;

		for( int i=0; i<m_dispCount; ++i)
		{
			Vector2 pos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( start );

			 // A rect is registered for every visible row each frame. A non-null result marks that
			 // row as touched, and it is released at once.
			 InputTouchResource touch = InputTouchProxy.instance.RegistRectTouchFinger(pos, virtualHalf, "charaMakeListButton");


			start.y -= m_listButtonInterval;

			if(touch == null)
			{
				continue;
			}

			int index = m_dispStartNo + i;
			// A touched row past the last item ends the scan without changing the selection.
			if(index < m_item.Length)
			{
				m_select = index;
			}
			touch.Release();
			break;
		}

		/// 変更ならコール
		if(m_select != oldSelect)
		{
			UpdateSelectCursor();
			if (m_onSelectChange != null)
			{
				m_onSelectChange(this);
			}
		}
	}

	//===========================================================================
	/// ジョブ選択始め
	//============================================================================
	void UpdateJobSelectStart()
	{
	}
	
	//===========================================================================
	/// ジョブ選択本処理
	//============================================================================
	void UpdateJobSelect()
	{
	}
}
