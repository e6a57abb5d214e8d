/// <summary>
/// ミッション中のアイテムパレット（アイテムパッドに並ぶアイテム）
/// </summary>
public sealed class PlayerItemPalette
{
	private PlayerControl				m_player;
	private PlayerItemPaletteSingle[]	m_single;

	/// <summary>
	/// パレットの枠数
	/// </summary>
	public static int MAX
	{
		get	{ return PlayerDataItemPalette.PALETTE_MAX; }
	}

	public PlayerItemPalette( PlayerControl _player )
	{
		m_player = _player;

		// Each slot gets its own index at creation. SwapItem reorders the array but not those
		// indices, so a slot keeps consuming from its original PlayerData palette entry.
		m_single = new PlayerItemPaletteSingle[ MAX ];
		for( int i = 0;i < m_single.Length;++i )
		{
			m_single[ i ] = new PlayerItemPaletteSingle( i );
		}
	}

	/// <summary>
	/// 並び順の枠を取得する（範囲外はnull）
	/// </summary>
	public PlayerItemPaletteSingle GetItemSingle( int _order )
	{
		if( _order < 0 || _order >= m_single.Length )
		{
			return null;
		}

		return m_single[ _order ];
	}

	/// <summary>
	/// アイテム使用をプレイヤーに登録する（次の行動でアイテム使用アクションになる）
	/// </summary>
	public void ItemUse( PlayerItemPaletteSingle _single )
	{
		// Only registers the request with the player; nothing is consumed here, and slots failing
		// canUse are ignored.
		if( !_single.canUse )
		{
			return;
		}

		m_player.ItemUseRegist( _single );
	}

	/// <summary>
	/// パッドの並びを入れ替える
	/// </summary>
	public void SwapItem( int _order1, int _order2 )
	{
		// Both orders must lie within 0 to MAX-1, since this method does no range test like
		// GetItemSingle's.
		PlayerItemPaletteSingle single = m_single[ _order1 ];
		m_single[ _order1 ] = m_single[ _order2 ];
		m_single[ _order2 ] = single;
	}
}
