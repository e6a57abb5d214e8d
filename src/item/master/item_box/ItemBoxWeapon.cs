#define DEBUG_ENABLE

using System.Collections;

/**
 * 武器ボックス
 */
public class ItemBoxWeapon
{
	public  const int   MAX_ITEM = 480;
	public  const int   MAX_ITEM_ALPHA = 24;

	private ItemBoxWeaponSingle[] m_item;


	// ================================
	// 生成・消去

	/**
	 * コンストラクタ
	 */
	public ItemBoxWeapon()
	{
		m_item = new ItemBoxWeaponSingle[ MAX_ITEM ];
		for( int i = 0; i < MAX_ITEM; ++i )
		{
			int containerNo;
			int containerLocalIndex;
			GetIndexToContainer( i, out containerNo, out containerLocalIndex );

			m_item[i] = new ItemBoxWeaponSingle( containerNo, containerLocalIndex );
		}

#if DEBUG_ENABLE
		ItemBoxWeaponSingle weapon1 = m_item[0];
		ItemBoxWeaponSingle weapon2 = m_item[1];
		ItemBoxWeaponSingle weapon3 = m_item[2];
		ItemBoxWeaponSingle weapon4 = m_item[3];
		ItemBoxWeaponSingle weapon5 = m_item[4];

		weapon1.idBody = 2;
		weapon2.idBody = 50;
		weapon3.idBody = 29;
		weapon4.idBody = 40;
		weapon5.idBody = 2;
#endif		
	}

	/**
	 * 空のシングルを得る
	 */
	public ItemBoxWeaponSingle GetEmptySingle()
	{
		for( int i = 0; i < MAX_ITEM_ALPHA; ++i )
		{
			var single = m_item[i];
			if( single.isEmpty )
			{
				return single;
			}
		}

		return null;
	}


	// ================================
	// 処理

	/**
	 * 列挙インターフェイス
	 */
	public IEnumerator GetEnumerator()
	{
		for( int i = 0; i < MAX_ITEM_ALPHA; ++i )
		{
			var single = m_item[i];
			yield return single;
		}
	}

	// ABCDでパーズ

	/**
	 * ABCDから配列のインデックスに変換する
	 */
	public static int GetABCDToIndex( int _pageABCD, int _page12345, int _index )
	{
		return ItemBox.GetABCDToIndex( _pageABCD, _page12345, _index );
	}


	/**
	 * コンテナ別インデックスから、配列のインデックスに変換する
	 */
	public static int GetContainerToIndex( int _containerNo, int _containerLocalIndex )
	{
		return ItemBox.GetContainerToIndex( _containerNo, _containerLocalIndex );
	}
	
	/**
	 * 配列のインデックスから、コンテナ別インデックスに変換する
	 */
	public static void GetIndexToContainer( int _index, out int _containerNo, out int _containerLocalIndex )
	{
		ItemBox.GetIndexToContainer( _index, out _containerNo, out _containerLocalIndex );
	}
	
	
	/**
	 * 配列のインデックスから、ABCDに変換する
	 */
	public static void GetIndexToABCD( int _index, out int _pageABCD, out int _page12345, out int _pageIndex )
	{
		ItemBox.GetIndexToABCD( _index, out _pageABCD, out _page12345, out _pageIndex );
	}


	// 配列のインデックスでとってくる
	public ItemBoxWeaponSingle Get( int _index )
	{
		if( _index < 0 || _index >= m_item.Length )
		{
			DebugUtil.LogError( "indexError index = " + _index );
		}
		return m_item[ _index ];
	}
	
	// 配列のインデックスで設定する
	public void Set( int _index, ItemBoxWeaponSingle _single )
	{
		m_item[ _index ] = _single;
	}
	

	// ABCDのページアンドインデックスで取る
	public ItemBoxWeaponSingle Get( int _pageABCD, int _page12345, int _pageIndex )
	{
		return Get( GetABCDToIndex( _pageABCD, _page12345, _pageIndex ) );
	}

	// ====================
	// そのベース搭乗の数を得る（兵器レベルを省く）
	public int FindCountBaseId( int _baseID )
	{
		int cnt = 0;
		for( int i = 0; i < MAX_ITEM_ALPHA; ++i )
		{
			var single = m_item[i];
			if( single.isEmpty )
			{
				continue;
			}
			if( single.idBody == _baseID )
			{
				cnt++;
			}
		}
		
		return cnt;
	}
	
	// ====================
	// スワップ
	
	
	// 入れ替え
	public void Swap( int _item1, int _item2, OnlineBehaviour _onlineBehaviour )
	{
		var work = m_item[ _item1 ];
		m_item[ _item1 ] = m_item[ _item2 ];
		m_item[ _item2 ] = work;
		
		ItemBoxWeaponSingle.Swap( m_item[ _item1], m_item[ _item2] );
		
		if( _onlineBehaviour != null )
		{
			int containerNo1;
			int containerLocalIndex1;
			GetIndexToContainer( _item1, out containerNo1, out containerLocalIndex1);
			int containerNo2;
			int containerLocalIndex2;
			GetIndexToContainer( _item2, out containerNo2, out containerLocalIndex2);
			_onlineBehaviour.Sort_item( containerLocalIndex1, containerNo1, containerLocalIndex2, containerNo2, 0u, false );
		}
	}

	
}
