/// <summary>
/// ミッション中のアイテムパレットの一枠
/// </summary>
public sealed class PlayerItemPaletteSingle
{
	private int			m_index;	// PlayerDataのアイテムパレットの番号
	private ItemParam	m_param;
	private int			m_count;

	public PlayerItemPaletteSingle( int _index )
	{
		m_index = _index;
	}

	/// <summary>
	/// 入っているアイテム（なければnull）
	/// </summary>
	public ItemParam param
	{
		get	{ return m_param; }
	}

	/// <summary>
	/// 残り個数
	/// </summary>
	public int count
	{
		get	{ return m_count; }
	}

	/// <summary>
	/// パッドから使えるか（消費アイテムが残っている）
	/// </summary>
	public bool canUse
	{
		get
		{
			// Equipment and other non-consumable types report false even when stocked, so ItemUse
			// ignores them.
			return m_param != null &&
				m_count > 0 &&
				m_param.type == ItemParam.Type.CONSUMABLES;
		}
	}

	public void SetItemParam( ItemParam _param, int _count )
	{
		m_param = _param;
		m_count = _count;
	}

	/// <summary>
	/// 一つ消費する（サーバーのアイテムバッグからも減らす）
	/// </summary>
	public void Use()
	{
		// Lowers the local count and, when PlayerData exists, the mission palette entry at
		// m_index, which stays fixed when slots are swapped.
		m_count--;

		if( PlayerData.exist )
		{
			PlayerData.instance.ActiveCharacterData.itemPalette.UseItemOnMission( m_index );
		}
	}
}
