/*
 * Keeps six quick-use item stacks as value-type ID and count pairs and moves items between them
 * and an ItemBox. MaxUsefulCount sizes the array and bounds every search. Moves from the box cap a
 * palette stack at 9, while moves back fill box stacks that have room before using an empty box
 * slot. Moves and swaps are passed to an OnlineBehaviour through Sort_item.
 */
using UnityEngine;

//--------------------------------------------------------------------
// プレイヤーが持つアイテムパレットの情報をいれるデータクラス
//--------------------------------------------------------------------
public sealed class PlayerDataItemPalette
{
	/// <summary>
	/// This is a struct, so Get returns a copy; changes must be written back with Set or through
	/// m_item directly.
	/// </summary>
	public struct PaletteSingle
	{
		public ItemParam.ID	id;		// id
		public int count;	// どれだけあるか
		
		public bool isEmpty {get{ return id == (ItemParam.ID)0 || count <= 0;} }
	};
	private PaletteSingle[] m_item;
	public const int PALETTE_MAX = GameConst.PLAYER_PALETTE_COUNT;	// パレットの数
	

	// Constructor
	public PlayerDataItemPalette ()
	{
		// The array is sized by MaxUsefulCount (6), not PALETTE_MAX, so indices 6 and above throw
		// in Get, Set and AddItem.
		m_item = new PaletteSingle[MaxUsefulCount()];
		
		PaletteSingle work;
			work		= new PaletteSingle();
			work.id	= ItemParam.ID.CONSUMABLES_HEAL_HP1;
			work.count 	= 5;
		m_item[0]	= work;
			work		= new PaletteSingle();
			work.id	= ItemParam.ID.CONSUMABLES_HEAL_HP3;
			work.count 	= 1;
		m_item[1]	= work;
	}
	
	
	/**
	 * ミッション中、パレット内のアイテムを使用した際に呼ばれる
	 */
	public void UseItemOnMission( int _index )
	{
		if( _index < 0 || _index >= MaxUsefulCount() ){
			DebugUtil.LogWarning( "index " + _index + " は無効なインデックスです" );
			return;
		}
		// The returned byte is compared with the local count only to log a mismatch; m_item is
		// left unchanged here.
		byte remainingCount		= OnlineBehaviour.Instance().Use_item_bag( _index );
		if( remainingCount != m_item[_index].count )
		{
			DebugUtil.LogWarning( "itemCountWarning Use_item_bag() return " + remainingCount + ", ItemPalette = " + m_item[_index].count );
		}
	}
	
	
	
	public PaletteSingle Get(int _index)
	{
		return m_item[_index];
	}
	
	public void Set(int _index,PaletteSingle _single)
	{
		m_item[_index] = _single;
	}
	
	public bool Exist(ItemParam.ID _id)
	{
		for( int i = 0; i < MaxUsefulCount(); i++ ){
			// Matches by ID alone, so a slot with count 0 that keeps its ID is still found;
			// ExistIndex below behaves the same way.
			if( m_item[i].id == _id ){
				return true;
			}
		}
		return false;
	}
	
	public int ExistIndex(ItemParam.ID _id)
	{
		for( int i = 0; i < MaxUsefulCount(); i++ ){
			if( m_item[i].id == _id ){
				return i;
			}
		}
		return -1;
	}

	public int GetEmptyIndex()
	{
		for( int i = 0; i < MaxUsefulCount(); i++ ){
			if( m_item[i].isEmpty ){
				return i;
			}
		}
		return -1;
	}
	
	public void AddItem(int _index,ItemParam.ID _id, int _count)
	{
		m_item[_index].id = _id;
		m_item[_index].count = _count;
	}
	
	public static bool CanTakeBag( ItemParam _param )
	{
		// Armor and materials are refused; every other type may go into the palette.
		switch( _param.type )
		{
		case ItemParam.Type.ARMOR:
		case ItemParam.Type.MATERIAL:
			return false;
		default:
			return true;
		}
	}
	
	/**
	 * ボックスからパレットにアイテムを移動する
	 * @param	_index
	 * @param	_box
	 */
	 public void MoveFromItemBox(int _index, ItemBox _box, OnlineBehaviour _onlineBehaviour)
	{
		ItemBoxSingle box		= _box.Get(_index);
		// This local limit shadows the class constant, so a palette stack is filled to at most 9.
		int PALETTE_MAX		= 9;
		
		int containerLocalIndex,containerNo;
		ItemBox.GetIndexToContainer( _index,out containerNo, out containerLocalIndex );
		
		
		if( !CanTakeBag( box.itemParam ) )
		{
			DebugUtil.LogWarning( box.itemParam.id + " を入れることはできません" );
			return;
		}
		
		//　パレット内に同じアイテムがあれば移動していく
		if (Exist((ItemParam.ID)box.id))
		{
			int paletteLocalNo			= ExistIndex((ItemParam.ID)box.id);		// すでにパレット中のどこに格納されているのか
			PaletteSingle paletteItem	= Get(paletteLocalNo);					// パレット内のインターフェースを取得
			int addCount	= PALETTE_MAX - paletteItem.count;		// パレットに追加できる数 = 9(パレットの最大値) - すでに持っている数
			
			// Example: the palette holds 6 and the box holds 10, so addCount is 3; the box drops
			// to 7 and the palette reaches 9. This branch calls _onlineBehaviour without a null
			// check, so it must be non-null here.
			if( paletteItem.count < PALETTE_MAX ){
				if( addCount > box.count ){
					addCount = box.count;
				}
				
				// サーバーに変更情報を送る
				_onlineBehaviour.Sort_item(
					containerLocalIndex,
					containerNo,
					paletteLocalNo,
					-1,
					(uint)addCount,
					true
				);
				
				// box is the stored slot object, so this updates the ItemBox; the palette is
				// written through m_item because paletteItem is a copy.
				box.count = box.count - addCount;						// ボックスからへらした
				m_item[paletteLocalNo].count = paletteItem.count + addCount;	//  パレットへの移動
				
				DebugUtil.LogIxravio( addCount + " 個のアイテムを取り出し (PaletteLocalNo= " + paletteLocalNo );
			}
		}
		else
		{
			// 空いている場所に格納する
			int emptyIndex      = GetEmptyIndex();
			int moveToNumber	= box.count;
			
			// With no empty palette slot, nothing moves and nothing is reported.
			if( emptyIndex < 0 ){
				return;
			}
			
			// Example: a box stack of 75 moves 9, leaving 66 in the box.
			if( moveToNumber > PALETTE_MAX ){
				moveToNumber = PALETTE_MAX;
			}

			box.count 				= box.count - moveToNumber;
			AddItem(emptyIndex,(ItemParam.ID)box.id, moveToNumber);
			
			if( _onlineBehaviour != null ){
				_onlineBehaviour.Sort_item(
					containerLocalIndex,
					containerNo,
					emptyIndex,
					-1,
					(uint)moveToNumber,
					true
				);
			}
			
			DebugUtil.LogIxravio("新規のバッグ枠に " + moveToNumber + " 個のアイテムを取り出し");
			
		}
	}
	
	
	/**
	 * パレットからItemBoxへ移動する(格納しきれなかった分はパレットに残る
	 * 
	 * _index:	パレット内のIndex
	 * return	倉庫に送れたアイテムの個数
	 */
	public int MoveToItemBox(int _index, ItemBox _box, OnlineBehaviour _onlineBehaviour)
	{
		// This holds the full palette count; the final return subtracts what remains, giving the
		// amount actually sent.
		int result				=	m_item[_index].count;					// パレットから最終的に送れた個数
		
		// 送ろうとしているアイテムと同じアイテムがIndexの枠にないかチェック
		while(true)
		{		
			// A box stack filled on an earlier pass has no room left and is skipped, so each pass
			// either finishes or moves on to another stack.
			int localIndex	= _box.GetItemSingleIndex( m_item[_index].id );
			if( localIndex < 0 ){
				break;
			}
			
			ItemBoxSingle item	= _box.Get(localIndex);
			
			int localNo,containerNo;
			ItemBox.GetIndexToContainer( localIndex,out containerNo, out localNo );
	
			// If this stack has room for everything, the palette slot is cleared and the full
			// count is returned.
			if( item.remainCount >= m_item[_index].count ){
				// 倉庫の既存の枠内で送りきれる時
				DebugUtil.LogIxravio( "SortItem( " + _index + ", -1,  LocalIndex = " + localNo + " containerNo = " + containerNo + "Count = " + m_item[_index].count );
				DebugUtil.LogIxravio( "倉庫の既存の枠[" + localIndex + "]に " + m_item[_index].count.ToString() + "個格納しました" );
				
				item.count = item.count + m_item[_index].count;
				
				_onlineBehaviour.Sort_item(
					_index,
					-1,
					localNo,
					containerNo,
					(uint)m_item[_index].count,
					true
				);
				
				m_item[_index].count 	= 0;
				m_item[_index].id		= ItemParam.ID.INVALID;
				
				return result;
			}else{
				DebugUtil.LogIxravio( "倉庫の既存の枠[" + localIndex + "]に " + item.remainCount + "個格納しました" );
				// Example: the palette holds 9 and the stack has room for 4, so 4 move and 5 stay
				// for another pass.
				_onlineBehaviour.Sort_item(
					_index,
					-1,
					localNo,
					containerNo,
					(uint)item.remainCount,
					true
				);
				DebugUtil.LogIxravio( "SortItem( LocalIndex = " + localNo + " containerNo = " + containerNo + "Count = " + item.remainCount );
				// 最大まで格納して、ループ継続
				m_item[_index].count 	-= item.remainCount;
				// The palette count was reduced first using remainCount; running this line first
				// would make that value 0 and leave the palette count unchanged.
				item.count	+= item.remainCount;
			}
			
		}
		if( m_item[_index].count <= 0 ){
			DebugUtil.LogIxravio( "既存の枠だけですべて埋まりました" );
			return result;
		}
		
		
		// 空いている枠に入れる
		for( int i = 0; i < ItemBox.MAX_ITEM_ALPHA; i++ ){
			// The rest goes whole into the first empty slot among the box's first 24; if none is
			// free, it stays in the palette.
			ItemBoxSingle item = _box.Get(i);
			if( item.isEmpty ){
			int localNo,containerNo;

			ItemBox.GetIndexToContainer( i,out containerNo, out localNo );
				DebugUtil.LogIxravio( "新規の枠に " + m_item[_index].count.ToString() + "個格納しました" );
	
				item.id         = (int)m_item[_index].id;
				item.count      = m_item[_index].count;
				
				m_item[_index].count  = 0;
				m_item[_index].id     = ItemParam.ID.INVALID;
				
				if( _onlineBehaviour != null ){
					_onlineBehaviour.Sort_item(
						_index,
						-1,
						localNo,
						containerNo,
						(uint)0,
						true
					);
				}
				break;
			}
		}
		// Example: 9 in the palette, 4 merged and no empty box slot returns 9 - 5 = 4.
		return result -  m_item[_index].count;
	}
	
	
	/**
	 * パレット内でのアイテムの移動
	 * @param	_index1
	 * @param	_index2
	 */
	public void Swap(int _index1, int _index2, OnlineBehaviour _onlineBehaviour)
	{
		// Swaps the struct values and reports the pair with -1 in both container positions; a null
		// handler keeps the swap local.
		if (_index1 != _index2)
		{
			PaletteSingle item	= m_item[_index1];
			m_item[_index1]		= m_item[_index2];
			m_item[_index2]		= item;
			
			if( _onlineBehaviour != null ){
				_onlineBehaviour.Sort_item(
					_index1, -1, _index2, -1, 0, true
				);
				
				DebugUtil.LogIxravio( "SortPaletteItem " + _index1 + ", " + _index2 );
			}
		}
	}
	
	/**
	 * 使用可能なバッグの個数を返す
	 */
	public int MaxUsefulCount()
	{
		// Fixed at 6, this sets the array size and every loop bound in this class.
		return 6;
	}
}
