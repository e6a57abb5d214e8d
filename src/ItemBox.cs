/*
 * Stores items in a fixed array of 480 slot objects and converts slot indices to and from two
 * layouts: letter page, numbered page and position, or container number and position, with 24
 * positions each. The constructor builds each slot with its container coordinates and seeds three
 * starting items. Search helpers look slots up by item ID, and Swap exchanges two slots' contents,
 * then reports the move to an OnlineBehaviour when one is given.
 */
using UnityEngine;
using System.Collections;

//--------------------------------------------------------------------
//	アイテムボックス
//--------------------------------------------------------------------
[System.Serializable]
public class ItemBox
{
	// パレットに登録できる数
	public const int ITEM_MAX_PALETTE	= 9;
	
	// 各アイテムは１枠^ので何個まで持てるか
	public const int ITEM_MAX_BOX_SINGLE = 99;
	
	// 何個までアイテムボックスに持てるか
	public const	int MAX_ITEM = 480;
	
	// 英字の個数
	public const int MAX_ITEM_ALPHA = 24; 
	
	// アイテム所持データ
	public ItemBoxSingle[]	m_item;

	// Use this for initialization
	public ItemBox ()
	{
		// 480 is exactly 4 letter pages × 5 numbered pages × 24 positions.
		m_item = new ItemBoxSingle[MAX_ITEM];
		
		for( int i = 0; i < MAX_ITEM; i++ ){
			int containerNo,containerIndex;
			// Each slot gets its container number and position; for example, index 30 becomes
			// container 1, position 6.
			GetIndexToContainer( i,out containerNo,out containerIndex );
			m_item[i] = new ItemBoxSingle(containerNo,containerIndex);
		}
		
		m_item[0].id	= (int)ItemParam.ID.ARMOR_RABBIT_HAT;
		m_item[0].count	= 1;
		m_item[1].id	= (int)ItemParam.ID.CONSUMABLES_HEAL_HP1;
		m_item[1].count	= 75;
		m_item[2].id	= (int)ItemParam.ID.WEAPON_FIST;
		m_item[2].count	= 3;

        
	}
	
	/**
	 * ItemBoxから１枠のアイテムを取得する
	 * {param} index 取得する枠のID
	 * */
	public ItemBoxSingle Get(int _index)
	{
		return m_item[_index];
	}
	
	public ItemBoxSingle Get(int _pageABCD, int _page12345,int _index)
	{
		return Get( GetABCDToIndex(_pageABCD,_page12345,_index) );
	}
	

	
	/**
	 *	A,B,C,Dと1,2,3,4,5で分けたページをDSで保存された連番の単体ページ通し番号を返す
	 *	@param	_pageABCD[in]		ページABCD
	 *	@param	_page12345[in]		ページ12345
	 * */
	public static int GetABCDToDBContainer( int _pageABCD, int _page12345 )
	{
		// The numbered page is the major term here: page B (1) with page 3 (2) gives 2 * 4 + 1 =
		// 9.
		return _page12345 * (int)ItemBoxPageABCD.MAX + _pageABCD;
	}
	
	public static int GetContainerToIndex( int _containerNo, int _containerLocalIndex )
	{
		// This is the inverse of GetIndexToContainer: container 7, position 7 gives 7 * 24 + 7 =
		// 175.
		return _containerNo * MAX_ITEM_ALPHA + _containerLocalIndex;
	}
	
	public static void GetIndexToContainer( int _index, out int _containerNo, out int _containerLocalIndex )
	{
		_containerNo          	= _index / MAX_ITEM_ALPHA;
		_containerLocalIndex   	= _index % MAX_ITEM_ALPHA;
	}
	
	public static int GetABCDToIndex( int _pageABCD, int _page12345, int _index )
	{
		// One letter page spans 5 * 24 = 120 slots, so page B (1), page 3 (2), position 7 gives
		// 120 + 48 + 7 = 175.
		int ABCD_PAGE_INDEX_MAX	= (int)ItemBoxPage12345.MAX * MAX_ITEM_ALPHA;
		
		return	_pageABCD 		* ABCD_PAGE_INDEX_MAX +
				_page12345		* MAX_ITEM_ALPHA +
				_index;
	}
	
	public static void GetIndexToABCD( int _index, out int _pageABCD, out int _page12345, out int _pageIndex )
{
		int ABCD_PAGE_INDEX_MAX	= (int)ItemBoxPage12345.MAX * MAX_ITEM_ALPHA;
		
		// This is the inverse of GetABCDToIndex: 175 gives letter page 1 and remainder 55, then
		// numbered page 55 / 24 = 2 and position 55 - 48 = 7.
		_pageABCD		= _index / ABCD_PAGE_INDEX_MAX;
		_index			= _index - _pageABCD * ABCD_PAGE_INDEX_MAX;
		
		_page12345		= _index / MAX_ITEM_ALPHA;
		_pageIndex		= _index - _page12345 * (int)MAX_ITEM_ALPHA;
	}
	
	
	/**
	 * ボックスの中の空いている枠を取得する
	 * 
	 * */
	public ItemBoxSingle GetEmptySingle()
	{
		// Scans only the first 24 slots and returns the first empty one, or null if all of them
		// are occupied.
		for( int i = 0; i < MAX_ITEM_ALPHA; i++ ){
			ItemBoxSingle itemBoxS = m_item[i];
			if( itemBoxS.isEmpty ){
				return itemBoxS;
			}
		}
		return null;
	}
	
	/**
	 *	アイテムボックスにアイテム_idを格納できるか
	 * 	同じIDを持つアイテムもしくはスペースが余っているかをもとに判断する
	 * 
	 *	@param	_id[in]	調べるアイテムのID
	 *	@return	格納できればtrue	*/
	 

	
	public bool EnablePutItem( ItemParam.ID _id )
	{
		// True when a stack of _id still has room; otherwise true when one of the first 24 slots
		// is empty.
		if( GetItemSingleIndex(_id) >= 0 )		return true;
		if( GetEmptySingle() != null )			return true;
		return false;
	}
	
	
	/**
	 * for(int ... のように列挙できます。
	 * forで使用するIEnumerble型にあわせた返答をします
	 * */
	public IEnumerator GetEnumerator()
	{
		// Lets callers use foreach over an ItemBox, yielding all 480 slots in index order, empty
		// ones included.
		foreach( ItemBoxSingle _single in m_item ){
			yield return _single;
		}
	}

	/**
	 * 所持しているアイテムIDの枠目を返します
	 * @param	_id アイテムのID
	 */
	 
	public int GetItemSingleIndex(ItemParam.ID _id)
	{
		for(int i = 0; i < MAX_ITEM_ALPHA; i++ ){
			// Full stacks are skipped because a match needs room left; the result is -1 when none
			// of the first 24 slots qualify.
			if((m_item[i].id == (int)_id) && (m_item[i].remainCount > 0) ){
				return (i);
			}
		}
		return -1;
	}
	
	/**
	 * 入るスペースがある_idの番号を返す
	 * 
	 * @param		_id	アイテムID
	 * @return		_idを格納できるm_item[]の要素 or null
	 */
	public ItemBoxSingle GetItemSingleSpace(ItemParam.ID _id)
	{
		foreach( ItemBoxSingle itemSingle in m_item ){
			if( itemSingle.id == (int)_id && itemSingle.enableAddItem ){
				return itemSingle;
			}
		}
		return null;
	}
	
	public int GetItemCount(ItemParam.ID _id)
	{
		int count = 0;
		
		// Sums every slot holding the ID, so a split stack of 99 and 20 reports 119.
		foreach( ItemBoxSingle itemSingle in m_item )
		{
			if( itemSingle.id == (int)_id ){
				count += itemSingle.count;
			}
		}
		
		return count;
	}
	
	
	/**
	 * アイテムボックス内で_item1と_item2のアイテムを入れ替える
	 * @param	_item1	
	 * @param	_item2
	 */
	public void Swap( int _item1, int _item2, OnlineBehaviour _onlineBehaviour )
	{
		if ( _item1 == _item2 )	return;
		
		DebugUtil.LogIxravio( "Swap " + _item1 + ", " + _item2 );
		ItemBoxSingle work = new ItemBoxSingle(-1,-1);
		
		// Contents move through a scratch slot via CopyFrom, so each slot object stays at its
		// array position.
		work.CopyFrom( m_item[_item1] );
		
		m_item[_item1].CopyFrom( m_item[_item2] );
		m_item[_item2].CopyFrom( work );

	
		// The handler is told only after the local swap; with a null handler the swap stays local.
		if( _onlineBehaviour != null ){
			int fromContainerNo,fromContainerIndex;
			int toContainerNo,toContainerIndex;
			GetIndexToContainer(_item1,out fromContainerNo, out toContainerIndex );
			GetIndexToContainer(_item2,out toContainerNo, out fromContainerIndex );
			
			if( _onlineBehaviour != null ){
				_onlineBehaviour.Sort_item(
					toContainerIndex,
					fromContainerNo,
					fromContainerIndex,
					toContainerNo,
					0,
					true
				);
			}
		}
	}
	

	/**
	 *	ドロップボックスのページ 
	 * */
	public enum ItemBoxPageABCD
	{
		PAGE_A	= 0,
		PAGE_B,
		PAGE_C,
		PAGE_D,
	/// <summary>
	/// MAX is 4, the letter-page count that GetABCDToDBContainer uses as a multiplier.
	/// </summary>
	MAX,
	}
	
	/**
	 *	ドロップボックスのページ 
	 * */
	public enum ItemBoxPage12345
	{
		PAGE_1		= 0,
		PAGE_2,
		PAGE_3,
		PAGE_4,
		PAGE_5,
		
	/// <summary>
	/// MAX is 5, the number of numbered pages under each letter page, and it sizes one letter page
	/// in the index maths.
	/// </summary>
	MAX,
	};
	

}
