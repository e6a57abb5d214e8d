using UnityEngine;

/*!
 * @brief メニュー　オブジェクトマネージャ
 */
public sealed class MenuObjectManager : MonoBehaviour
{
	//! @brief 優先度
	public const int PRIORITY_MAX = 64;

	//! @brief メニュー更新処理デリゲート
	public delegate void MenuUpdate();
	
    // 単一インスタンス	
    static MenuObjectManager s_instance;
	
	//! @brief 生成フラグ
	public static bool exist
	{ get{ return s_instance != null; } }
	
	// 固定フレーム更新
	static bool s_isFixUpdate = false;
	
	//! @brief 固定フレーム更新フラグ
	public static bool isFixUpdate
	{
		get{ return s_isFixUpdate; }
		set{ s_isFixUpdate = value; }
	}

    // デリゲート
	MenuUpdate[] m_update = new MenuUpdate[PRIORITY_MAX];

	//! @brief インスタンス取得
	public static MenuObjectManager instance
	{
		get
		{
            // 登録されていないなら
			if( s_instance == null )
			{
                // まず探してみる
				if( s_instance == null )
				{
					// An instance already placed in the scene is reused before a new one is
					// created.
					s_instance = FindObjectOfType( typeof(MenuObjectManager) ) as MenuObjectManager;
				}

                // それでも見つからなければ作る
				if( s_instance == null )
				{
                    // Created on demand when no instance exists, so callers never get null.
                    GameObject obj = new GameObject( "MenuObjectManager" );
					s_instance = obj.AddComponent( typeof(MenuObjectManager) ) as MenuObjectManager;
				}
			}
			
			return	s_instance;
		}
	}

	void Awake()
	{
	}
	
    //! @brief decount
	void OnDestroy()
	{
		// Only the registered instance clears the pointer, so destroying a duplicate leaves the
		// live one reachable.
		if( s_instance == this )
		{
			s_instance = null;
		}
	}
	
    //! @brief Add delegate
	//! @param Update Delegate
	//! @param priority 
	public void Add( MenuUpdate _update, int _priority )
	{
		// 範囲チェック
		if( _priority < 0 || _priority >= PRIORITY_MAX )
		{
			// Priorities outside 0 to PRIORITY_MAX-1 are logged and the delegate is not added.
			DebugUtil.LogError( "priority " + _priority + " は無効な優先度です" );
			return;
		}

        // 延ばしていく
		m_update[_priority] += _update;
	}

	//! @brief Erase delegate
	//! @param Update Delegate
	//! @param priority 
	public void Erase( MenuUpdate _update, int _priority )
	{
		// 範囲チェック
		if( _priority < 0 || _priority >= PRIORITY_MAX )
		{
			// An out-of-range priority is logged and nothing is removed.
			DebugUtil.LogError( "priority " + _priority + " は無効な優先度です" );
			return;
		}
		
        // 引いていく
		m_update[_priority] -= _update;
	}
	
	// 通常フレーム更新
	void Update()
	{
		// Update and FixedUpdate exclude each other through isFixUpdate, so registered delegates
		// run once per tick, in one loop only.
		if( !s_isFixUpdate )
		{
			UpdateImpl();
		}
	}
	
	// 固定フレーム更新
	void FixedUpdate()
	{
		if( s_isFixUpdate )
		{
			UpdateImpl();
		}
	}

	// 実際の更新処理
    void UpdateImpl()
    {
        // デリゲート呼び出し
        for( int i = 0; i < PRIORITY_MAX; ++i )
		{
            // Slots run in index order, 0 first and 63 last. A slot becomes null again once all of
            // its delegates are erased.
            if( m_update[i] != null )
			{
                m_update[i]();
            }
        }
	}
};
