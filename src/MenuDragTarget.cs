/*
 * Keeps every live drop target in one shared static list, adding it in Awake and removing it in
 * OnDestroy, so other code can walk allDragTarget to find where a dragged button lands. DragCheck
 * answers whether a screen rect overlaps this target's area, and only while the target is visible.
 * The four DragEvent callbacks are only stored here for that other code to call.
 */
using UnityEngine;

/*!
 * @brief ドラッグターゲットクラス
 */
public sealed class MenuDragTarget : MonoBehaviour
{
    //! @brief リスト取得
    public static FlexArray<MenuDragTarget> allDragTarget
    {
        get
        {
            // The list is created on first access, so whichever target wakes first builds it.
            if( s_list == null )
            {
                s_list = new FlexArray<MenuDragTarget>();
            }
			return s_list;
        }
    }

    //! @brief ターゲットエリア
    public Rect m_dragAreaScreen;
    //! @brief ドラッグ有効フラグ
    public bool m_enableDrag = true;
    //! @brief ターゲットNo
    public int m_itemNo;
    //! @brief ドラッグターゲットリスト
    static FlexArray<MenuDragTarget> s_list;

    // ドラッグイベント
    DragEvent m_onDragEnter;
    /// <summary>
    /// These callbacks stay null until assigned, and nothing in this class invokes them.
    /// </summary>
    DragEvent m_onDrag;
    DragEvent m_onDragStay;
    DragEvent m_onDragLeave;

    // 可視フラグ
    public bool m_visible;

    //! @brief ドラッグ開始監視プロパティ
    public DragEvent onDragEnter
    {
        get { return m_onDragEnter; }
        set { m_onDragEnter = value; }
    }
    //! @brief ドラッグ監視プロパティ
    public DragEvent onDrag
    {
        get { return m_onDrag; }
        set { m_onDrag = value; }
    }
    //! @brief ドラッグ滞在監視プロパティ
    public DragEvent onDragStay
    {
        get { return m_onDragStay; }
        set { m_onDragStay = value; }
    }
    //! @brief ドラッグ離脱監視プロパティ
    public DragEvent onDragLeave
    {
        get { return m_onDragLeave; }
        set { m_onDragLeave = value; }
    }

    //! @brief 可視フラグプロパティ
    public bool visible
    {
        get { return m_visible; }
        set
        { 
            m_visible = value;
        }
    }
    //! @brief ドラッグエリアプロパティ
    public Rect dragArea
    {
        get { return m_dragAreaScreen; }
        set { m_dragAreaScreen = value; }
    }
    
    //! @brief 有効ドラッグフラグプロパティ
    public bool enableDrag
    {
        get { return m_enableDrag; }
        set { m_enableDrag = value; }
    }
    
    //! @brief アイテム番号プロパティ
    public int itemNo
    {
        get { return m_itemNo; }
        set { m_itemNo = value; }
    }

    //! @brief ドラッグチェック
	public bool DragCheck( Rect _rect )
	{
        // 可視フラグチェック
        if (!m_visible) return false;

		// The comparisons are strict, so touching edges count as overlap: an area with xMax 100
		// and a rect with xMin 100 passes this test.
		if( m_dragAreaScreen.xMin > _rect.xMax ||
			m_dragAreaScreen.xMax < _rect.xMin ||
			m_dragAreaScreen.yMin > _rect.yMax ||
			m_dragAreaScreen.yMax < _rect.yMin )
		{
			return false;
		}

		return true;
	}

    //! @brief ドラッグイベント
    public delegate void DragEvent(MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton);

    private void Awake()
    {
        // Goes through allDragTarget rather than s_list so that the list exists. Visibility is
        // then forced on, overriding any value set in the inspector.
        allDragTarget.PushBack(this);
        m_visible = true;
    }

    //! @brief エリア更新
    void UpdateArea(Rect _scDragArea)
    {

        m_dragAreaScreen = _scDragArea;
    }

    //! @brief 初期化
    public void Init(Rect _scDragArea)
    {
        UpdateArea(_scDragArea);
    }

    private void OnDestroy()
    {
        // Uses s_list directly, relying on the list made in Awake. Removing this entry keeps
        // destroyed targets out of allDragTarget.
        s_list.EraseFindAll(this);
    }

    public void Update()
    {
    }
};
