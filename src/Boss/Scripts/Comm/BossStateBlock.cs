using UnityEngine;

/// <summary>
/// ボスの行動ブロック(これから行うステートの並び).
/// ローカルでは行動選択機(BossActionDecide.AddActionBlock)が積み, 通信中はホストから届いた行動(CommRecv)が積まれる.
/// ボスのコントローラーは待機中に LatestBlock で次の行動を1つずつ取り出す.
/// </summary>
public class BossStateBlock : MonoBehaviour
{
	/// <summary>
	/// 行動ブロックの1要素.
	/// </summary>
	public class StateBlockInfo
	{
		public int StateNo;			//!< ステート番号.
		public int TargetNo;		//!< ターゲットの通信番号.
		public int WeaponGrpNo;		//!< 武器グループ(-1:指定なし).

		public StateBlockInfo( int _state_no, int _target_no, int _weapon_grp )
		{
			StateNo		= _state_no;
			TargetNo	= _target_no;
			WeaponGrpNo	= _weapon_grp;
		}
	}

	private FlexArray<StateBlockInfo> m_Block = new FlexArray<StateBlockInfo>();

	/// <summary>
	/// 積まれている行動が無い.
	/// </summary>
	public bool isEmpty
	{
		get { return m_Block.length == 0; }
	}

	/// <summary>
	/// 次に行う行動を取り出す. 無ければ null.
	/// </summary>
	public StateBlockInfo LatestBlock
	{
		get
		{
			if( m_Block.length == 0 ){
				return null;
			}
			StateBlockInfo info = m_Block[0];
			m_Block.EraseIndex( 0 );
			return info;
		}
	}

	/// <summary>
	/// 行動を積む.
	/// </summary>
	public void AddBlock( StateBlockInfo _info )
	{
		m_Block.PushBack( _info );
	}

	/// <summary>
	/// ホストが決めた行動を受け取る(BossComm から毎回の受信で呼ばれる).
	/// </summary>
	public void CommRecv( GameComm.ServerBossInfo _info )
	{
		if( _info.b_action_update && _info.action > 0 ){
			AddBlock( new StateBlockInfo( _info.action, _info.target_chk_in_no, -1 ) );
		}
	}
}
