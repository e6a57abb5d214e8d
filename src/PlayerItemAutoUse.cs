/// <summary>
/// アイテムパレットにある自動使用アイテム・装備品
/// 装備品はミッション開始時に一度効果を出し、自己蘇生アイテムは死んでから autoReviveTime 経つと使われる
/// </summary>
public sealed class PlayerItemAutoUse
{
	/// <summary>
	/// 返答待ちのパケットがない
	/// </summary>
	private const short INVALID_PACKET_ID = -1;

	private PlayerControl			m_player;
	private PlayerItemPaletteSingle	m_single;
	private short					m_packetID = INVALID_PACKET_ID;
	private bool					m_equipRun;
	private float					m_deadTimer;

	public PlayerItemAutoUse( PlayerControl _player, PlayerItemPaletteSingle _single )
	{
		m_player = _player;
		m_single = _single;
	}

	/// <summary>
	/// 使用の返答を待っているパケットの番号
	/// </summary>
	public short packetID
	{
		get	{ return m_packetID; }
	}

	/// <summary>
	/// 毎フレーム使う時かどうかを見る
	/// </summary>
	public void Run()
	{
		ItemParam param = m_single.param;
		// Empty slots and slots with no count left do nothing, so an equipment effect is also
		// skipped when its count is zero.
		if( param == null || m_single.count <= 0 )
		{
			return;
		}

		if( param.type == ItemParam.Type.EQUIP )
		{
			// m_equipRun makes the equipment effect fire once per instance, on the owner, without
			// consuming the item.
			if( !m_equipRun )
			{
				m_equipRun = true;
				m_player.playerItem.Run( param, m_player.commNo );
			}
			return;
		}

		if( param.isAutoItemRaseDeadSelf )
		{
			RunRaseDeadSelf( param );
		}
	}

	/// <summary>
	/// 使用の返答を受け取った（有効なら消費する）
	/// </summary>
	public void ReceiveAutoItemReturn( bool _valid )
	{
		// The pending packet is cleared whether or not the reply allows use, and only a valid
		// reply consumes one.
		m_packetID = INVALID_PACKET_ID;

		if( _valid )
		{
			m_single.Use();
		}
	}

	private void RunRaseDeadSelf( ItemParam _param )
	{
		// The timer restarts whenever the player is remote, alive or above zero life, so it
		// measures continuous death. Example: autoReviveTime 5 at deltaTime 0.1 fires after 50
		// frames, then revives and consumes at once.
		if( !m_player.isLocalPlayer || !m_player.isDead || m_player.hitPoint > 0f )
		{
			m_deadTimer = 0f;
			return;
		}

		m_deadTimer += m_player.deltaTime;
		if( m_deadTimer < m_player.autoReviveTime )
		{
			return;
		}

		m_deadTimer = 0f;

		m_player.playerItem.Run( _param, m_player.commNo );
		m_single.Use();
	}
}
