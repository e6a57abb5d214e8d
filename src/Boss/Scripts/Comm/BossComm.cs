/*
 * Bridges a boss to the online session. Each lobby Update pulls the server's boss record (life,
 * target, action, bind, down, start position) into fields that other boss code reads through the
 * properties. It then pushes this client's outgoing data: request flags set by the Send and
 * Request methods, area info, and per-boss extras. The extras go through one IBossCommUnq
 * subclass, which the first SendRequestBoss*Info call creates and which GetComm and Update then
 * feed every frame. Init must be given the boss body before Pos or AttachTransform are read.
 * BossCreateLockObj spawns and removes a single camera lock-on target under its own object.
 */
using UnityEngine;

public class BossComm : MonoBehaviour {

    public BossStateBlock m_stateBlock;

	SendGameInfo m_send_game_info;

	OnlineBehaviour m_onlineBehaviour;
    /// <summary>
    /// Stays -1 until GetComm copies the server's target check-in number from an updated record.
    /// </summary>
    int             m_target_no = -1;
    bool            m_isTarget;
    /// <summary>
    /// While set, Update resends the action request every REQUEST_INTERVAL seconds, and
    /// m_actreq_timer counts down to the next send.
    /// </summary>
    bool            m_action_req;
    float           m_actreq_timer;
    int             m_comm_action;
    /// <summary>
    /// Mirrors the latest record's b_action_update, so it is true only on frames whose record
    /// carried a new action number.
    /// </summary>
    bool            b_is_action_update;
    bool            m_lastatk_req;
    float           m_lastatk_rate;
    bool            m_lastatk;
    float           m_bindTime;
    bool            m_downflg;
    bool            m_initpos_req;
    int             m_initpos_cnt;
    int             m_initpos_no = -1;

	Transform         m_AttachTransform;

	Vector3           m_Debug_commpos = Vector3.zero;
	PlayerControl     m_commplayer;

	IBossCommUnq      m_commUnq;

    BossAreaNodeCollection m_areaNodeCollection;

    /// <summary>
    /// -1 means no server value yet. GetComm overwrites these only with hp &gt;= 0, mhp &gt; 0 and
    /// cur_life_max &gt; 0, so out-of-range server values keep the last accepted one.
    /// </summary>
    int m_nowLife = -1;
    int m_maxLife = -1;
    int m_tmpLife = -1;

    /// <summary>
    /// Seconds between repeated action requests while one is pending.
    /// </summary>
    float REQUEST_INTERVAL = 2.0f;
		
		// _parentはRigidBodyコンポーネントを持っているオブジェクトを想定
		public void Init( GameObject _parent )
		{
			// Pos, the area distances and the Tiger bush distances are all measured from this
			// stored transform.
			m_AttachTransform = _parent.transform;

			// ローカルゲームでここに来ることはないらしいが一応のためにNULLチェック
			if( m_send_game_info == null ){
				m_send_game_info = SendGameInfo.GetInstance();
			}
		}	
		public int HP  { get{ return m_nowLife; } }
		public int MHP { get{ return m_maxLife; } }
        public int TMPHP { get{ return m_tmpLife; } }
		public int  TargetNo    { get{ return m_target_no; } }
        public int  ActionNo    { get{ return m_comm_action; } }
		public bool isTarget    { get{ return m_isTarget; } }
        public bool isLastAtk   { get{ return m_lastatk; } }
        public float BindTime   { get{ return m_bindTime; } }
        public bool isDown      { get{ return m_downflg; } }
        public int  InitPosNo   { get{ return m_initpos_no; } }
        public bool isActionUpdate { get{ return b_is_action_update; } }

		public bool isLobby { 
			get{
				// 野良プレイで呼ばれることが怖いのでSendGameInfoも見る
				return BossUtil.isLobby( m_onlineBehaviour )&&( m_send_game_info != null );
			} 
		}

		/// <summary>
		/// In a lobby, returns the integer from OnlineBehaviour.isLobby() as this client's
		/// communication number; otherwise returns 0. The player lookup and every per-boss send
		/// buffer use this number.
		/// </summary>
		public int CommNo{
			get{
				if( isLobby ){ return m_onlineBehaviour.isLobby(); }
				return 0;
			}
		}

		public Vector3 Pos {get{return m_AttachTransform.position;} }

		public Vector3   DebugCommPos {get{return m_Debug_commpos;}}

		public IBossCommUnq CommUnq {get{ return m_commUnq;} }

		public SendGameInfo  SendInfo { get{ return m_send_game_info;} }

		public PlayerControl CommPlayer {get{return m_commplayer;}}

		public Transform   AttachTransform {get{return m_AttachTransform;} }

        private void Start()
		{
			// The OnlineBehaviour is found by scene object name; if no such object exists,
			// m_onlineBehaviour stays null.
			GameObject obj = GameObject.Find("COMMObject");
			if(obj!=null){
				m_onlineBehaviour = obj.GetComponent<OnlineBehaviour>();
			}

			if( m_send_game_info == null ){
				m_send_game_info = SendGameInfo.GetInstance();
			}
			// 最初のUpdateからサーバーのライフを持つ(コントローラーがこれより先に読んでも-1で死なないように)
			if( isLobby ){ GetComm(); }
		}

        void Update()
        {
            // These lookups retry every frame, which covers singletons that appear only after
            // Start.
            if (m_send_game_info == null)
            {
                m_send_game_info = SendGameInfo.GetInstance();
            }

            // 誰の受け取りなのか取得できていなければ取得を試みる
            if (m_commplayer == null)
            {
                // Retried each frame until a player matches CommNo. SendDistance and every
                // per-boss SendBossUnqInfo do nothing while this is null.
                m_commplayer = BossUtil.GetCommNoPlayer(CommNo);
            }

            if (m_areaNodeCollection == null)
            {
                m_areaNodeCollection = BossAreaNodeCollection.instance;
            }

			if( isLobby ){
				// BOSSのコミュニケーション情報を最新に持っておく
				GetComm();

				if(m_isTarget && m_action_req ){			//ターゲットになってないなら行動リクエストも送らない
					// SendRequestAction zeroes the timer, so the first request goes out on the
					// next lobby Update and then once every 2 s. At 60 fps that is roughly once
					// per 120 frames.
					m_actreq_timer -= Time.deltaTime;
					if(m_actreq_timer<=0.0f){
						m_actreq_timer = REQUEST_INTERVAL;
						m_send_game_info.SetActionRequest();
					}
				}
				if(m_isTarget && m_lastatk_req )             //ターゲットになってないなら最後の攻撃リクエストも送らない
				{
					// Unlike the action request, this is not throttled: it is sent on every frame
					// while both the flag and the target state hold.
					m_send_game_info.SetBossLastAttack( m_lastatk_rate );
				}
				if( m_initpos_req ){
					// Sent every frame once requested, whether or not this client is the target.
					m_send_game_info.SetInitPosCnt( m_initpos_cnt );
				}
                if (m_isTarget&&m_areaNodeCollection!=null)
                {
                    BossAreaNode[] areaNode = m_areaNodeCollection.AreaNodeArray;

                    // Reports the first nine area nodes: for each one, its player count and the
                    // circular distance from the boss body to the node.
                    for(int i=0;i<9;i++ )
                    {
                        int playerCnt   = areaNode[i].PlayerCnt;
                        float dist      = MathUtil.GetCircleDistance(m_AttachTransform.position, areaNode[i].AreaTransform.position);

                        m_send_game_info.SetAreaInfo( i , playerCnt , dist );
                    }

                }
				// Runs after GetComm, so the per-boss handler has already received this frame's
				// server data before it sends.
				if( m_commUnq != null ){
					m_commUnq.SendBossUnqInfo();
				}
			}
        }	

		/// <summary>
		/// Copies the record's fields only when b_updated is set. The action number is handled
		/// separately: it updates whenever b_action_update is set, even in a record without
		/// b_updated.
		/// </summary>
		void GetComm()
		{
			if( GameComm.instance != null ){
				GameComm.ServerBossInfo info = null;
				if( GameComm.instance.BossInfo(out info) ){
					if( info.b_updated ){
						m_isTarget = info.b_is_target_me;
						if( m_target_no != info.target_chk_in_no ){
							m_target_no = info.target_chk_in_no;
						}
						// 0 is accepted, so a defeated boss reads HP 0; negative values leave the
						// previous life unchanged.
						if( info.hp >= 0 ){
							m_nowLife = info.hp;
						}
						if( info.mhp > 0 ){
							m_maxLife = info.mhp;
						}
						if( info.cur_life_max > 0 )
						{
							m_tmpLife = info.cur_life_max;
						}
						m_Debug_commpos = info.position;
						// The server sends integers, and any positive value counts as true.
						m_lastatk = (info.LastAttack > 0) ? true : false;
						m_bindTime = info.bindTime;
						m_downflg = (info.downflg > 0) ? true : false;
                        m_initpos_no = info.initposNo;
						if( m_commUnq != null ){
							m_commUnq.RecvBossUnqInfo( info.boss_unq_info );
						}
						// The state block receives the whole record after the fields above have
						// been refreshed.
						if( m_stateBlock != null )m_stateBlock.CommRecv(info);
					}
					if( info.b_action_update ){
						m_comm_action = info.action;
					}
					b_is_action_update = info.b_action_update;
				}
			}
		}

        public void SendPosition( Vector3 _pos )
        {
            // Only the current target client reports the boss position.
            if (m_isTarget && m_send_game_info != null )
            {
                m_send_game_info.SetBossPosition(_pos);
            }
        }

		public void SendDistance( Vector3 _pos )
		{
			// Needs the local player, so nothing is sent until Update has found one for CommNo.
			if(isLobby && (m_send_game_info!=null) && (m_commplayer != null ) ){
				float dist = MathUtil.GetCircleDistance( _pos , m_commplayer.transform.position );
				m_send_game_info.SetBossDistance2Player( dist );
			}
		}

        /// <summary>
        /// Each flag zeroes its own part. For example, with _enable_atk_power false,
        /// SetBossDamage(0) is still sent next to the life-max damage. Nothing is sent without a
        /// SendGameInfo.
        /// </summary>
        public void SendBossDamage(ShotHitInfo _info ,bool _enable_atk_power = true , bool _enable_life_max_dmg = true )
        {
            if( m_send_game_info != null ){
				int atk_pow = 0;
				int lif_mdm = 0; 
				if( _enable_atk_power )
					atk_pow = _info.attackPower;
				if( _enable_life_max_dmg )
					lif_mdm = _info.lifeMaxDamage;
				m_send_game_info.SetBossDamage( atk_pow );
				m_send_game_info.SetBossLifeDamage( lif_mdm );
            }
            return;
        }

        public void SendBossBind( ShotHitInfo _info ) {
            if( m_send_game_info != null ){
                m_send_game_info.SetBossBind( _info.trapBindTime );
            }
        }

        public void SendBossDown() {
            if( m_send_game_info != null ){
                m_send_game_info.SetBossDown();
            }
        }

		public void SendRequestAction()
		{
			// While a request is pending, repeated calls leave the timer alone and do not speed up
			// the resend. The first call sets ActionNo to 0 until the server sends a new action,
			// and zeroes the timer so the request goes out immediately.
			if( !m_action_req ){
				m_action_req = true;
				m_comm_action = 0;
				m_actreq_timer = 0.0f;
			}
		}

		/// <summary>
		/// Stops the periodic resend in Update; the next SendRequestAction starts a fresh cycle.
		/// </summary>
		public void ClearRequestAction()
		{
			m_action_req = false;
		}

		/// <summary>
		/// Only stores the flag and rate; Update does the sending while this client is the target.
		/// </summary>
		public void SendRequestLastAttack( float _rate )
		{
			m_lastatk_req = true;
			m_lastatk_rate = _rate;
		}

		public void SendRequestInitPosCnt( int _cnt )
		{
			m_initpos_req = true;
			m_initpos_cnt = _cnt;
		}

        public void SetPosSync(bool _b)
        {
        }

		/// <summary>
		/// Only the first SendRequestBoss*Info call of any kind creates a handler. Later calls are
		/// ignored, even for a different boss type.
		/// </summary>
		public void SendRequestBossGorillaInfo()
		{
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommGorilla(this);
		}
		/// <summary>
		/// Because of the as cast, this returns null when no handler exists, nothing has been
		/// received yet, or the handler belongs to another boss type.
		/// </summary>
		public BossUnqGorillaRecv GetUnqGorillaRecv()
		{
			BossUnqGorillaRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqGorillaRecv;
			}
			return unq;
		}

		public void SendRequestBossWormInfo()
		{
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommWorm(this);
		}
		public BossUnqWormRecv GetUnqWormRecv()
		{
			BossUnqWormRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqWormRecv;
			}
			return unq;
		}

		public void SendRequestBossTigerInfo()
		{
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommTiger(this);
		}
		public BossUnqTigerRecv GetUnqTigerRecv()
		{
			BossUnqTigerRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqTigerRecv;
			}
			return unq;
		}

		public void SendRequestBossBeeInfo()
		{
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommBee(this);
		}
		public BossUnqBeeRecv GetUnqBeeRecv()
		{
			BossUnqBeeRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqBeeRecv;
			}
			return unq;
		}

		public void SendRequestBossDinoInfo(){
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommDino(this);
		}
		public BossUnqDinoRecv GetUnqDinoRecv() {
			BossUnqDinoRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqDinoRecv;
			}
			return unq;
		}

		public void SendRequestBossEagleInfo(){
			if( m_commUnq != null ) return;
			
			m_commUnq = new BossCommEagle(this);
		}
		public BossUnqEagleRecv GetUnqEagleRecv() {
			BossUnqEagleRecv unq = null;
			if( m_commUnq != null ){
				unq = m_commUnq.GetBossUnqRecv() as BossUnqEagleRecv;
			}
			return unq;
		}

}

#region Unq
/// <summary>
/// Base for the per-boss extension. BossComm.Update calls SendBossUnqInfo once per lobby frame, and
/// GetComm passes boss_unq_info to RecvBossUnqInfo for each updated record.
/// </summary>
public abstract class IBossCommUnq{

	BossComm m_BossComm;

	public IBossCommUnq(BossComm _boss_comm)
	{
		m_BossComm = _boss_comm;
	}
	public BossComm bossComm{
		get{
			return m_BossComm;
		}
	}

	public abstract void SendBossUnqInfo();
	public abstract void RecvBossUnqInfo( IBossUnqRecvElem _recv_info );
	public abstract IBossUnqRecvElem GetBossUnqRecv();
}

public class BossCommGorilla : IBossCommUnq{

	BossSendInfo_Gorilla m_BossSend;
	BossUnqGorillaRecv   m_BossRecv;

	public BossCommGorilla(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Gorilla();
	}

	/// <summary>
	/// Fills the buffer with every gimmick's damage, its distance to the local player and its alive
	/// state (host is false when there is no GameComm). It hands the buffer to SendGameInfo and
	/// then resets it. Values set by SendGimmickEnd or SendGimmickDrop in between go out with the
	/// next call.
	/// </summary>
	public override void SendBossUnqInfo()
	{
		if(m_BossSend==null) return;
		if(bossComm.CommPlayer == null)return;
		if( boss01MapGimmickManager.instance == null )return;

		bool host = false;
		if( GameComm.instance != null ){
			host = GameComm.instance.IsHost();
		}
		m_BossSend.comm_id = bossComm.CommNo;
		PlayerControl player = bossComm.CommPlayer;
		foreach( var gm in boss01MapGimmickManager.instance.GimmickArray ){
			m_BossSend.SetGimmickDamage( gm.No , gm.Damage );
			float dist = MathUtil.GetCircleDistance( gm.transform.position , player.transform.position );
			m_BossSend.SetGimmickDistance2Player( gm.No , dist );
			m_BossSend.SetGimmickAlive( gm.No , host , gm.isEnd );
		}
		bossComm.SendInfo.SetGorillaInfo( ref m_BossSend );
		m_BossSend.Reset();
	}

	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqGorillaRecv;
		if( m_BossRecv != null ){
			int no = 0;
			// Life values are matched to gimmicks by position: the nth entry of GimmickArray gets
			// a_gimmick_hp[n].
			foreach( var gm in boss01MapGimmickManager.instance.GimmickArray ){
				gm.Life = m_BossRecv.a_gimmick_hp[no];
				no++;
			}
		}
	}
	
	public override IBossUnqRecvElem GetBossUnqRecv()
	{
		return m_BossRecv;
	}

	public void SendGimmickEnd()
	{
		if( m_BossSend != null ){
			m_BossSend.SetGimmickEnd();
		}
	}
	public void SendGimmickDrop()
	{
		if( m_BossSend != null ){
			m_BossSend.SetGimmickDrop();
		}
	}
}

public class BossCommWorm : IBossCommUnq{

	BossSendInfo_Worm m_BossSend;
	BossUnqWormRecv   m_BossRecv;

	public BossCommWorm(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Worm();
	}

	public override void SendBossUnqInfo()
	{

		if(m_BossSend==null) return;
		if(bossComm.CommPlayer == null ) return;
		
		m_BossSend.comm_id = bossComm.CommNo;
		// Marks a combined attack when any bullet-hit object belongs to the local player; the
		// first match is enough.
		foreach(var hitkeep in boss02chCollection.instance.boss02chBulletHitObjAll ){
			if( hitkeep.AttachPlayer.commNo == bossComm.CommNo ){
				m_BossSend.combi_attackNo = bossComm.CommNo;
				break;
			}
		}
		bossComm.SendInfo.SetWormInfo( ref m_BossSend );
		m_BossSend.Reset();
	}

	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqWormRecv;
	}

	public override IBossUnqRecvElem GetBossUnqRecv()
	{
		return m_BossRecv;
	}

	/// <summary>
	/// This setter and the child distance, damage, alive and search-wait setters below only write
	/// into the buffer; SendBossUnqInfo sends them.
	/// </summary>
	public void SendWormChildPosition( int _no , Vector3 _pos )
	{
		if( m_BossSend != null ){
			m_BossSend.SetChildPos( _no , _pos );
		}
	}

	public void SendWormChildDistance( int _no , Vector3 _pos )
	{
		if( bossComm.CommPlayer != null ){
			float dist = MathUtil.GetCircleDistance( _pos , bossComm.CommPlayer.transform.position );
			m_BossSend.SetChildDistance2Player(_no , dist );
		}
	}

	public void SendWormChildDamage( int _no , ShotHitInfo _info )
	{
		if( m_BossSend != null ){
			m_BossSend.SetChildDamage( _no , _info.attackPower );
		}
	}

	public void SendWormChildAlive( int _no , bool _host ){
		
		if( m_BossSend != null ){
			m_BossSend.SetChildIsAlive( _no , _host );
		}
		
	}

	public void SendWormSeachWait( int _no , bool _host , int _wait ){
		
		if( m_BossSend != null ){
			m_BossSend.SetChildSeachWait( _no , _host , _wait );
		}
	}
}

public class BossCommTiger : IBossCommUnq{

	BossSendInfo_Tiger m_BossSend;
	BossUnqTigerRecv   m_BossRecv;

	public BossCommTiger(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Tiger();
	}

	public override void SendBossUnqInfo()
	{
		if(m_BossSend==null) return;
		if(bossComm.CommPlayer == null)return;
		
		m_BossSend.comm_id = bossComm.CommNo;
		// Bush distances are measured from the boss body and sent only by the target client; each
		// node's position in NodeArray gives its index.
		if( bossComm.isTarget && BossMoveNodeCollection.instance != null ){
			int no = 0;
			foreach( var node in BossMoveNodeCollection.instance.NodeArray ){
				float dis = MathUtil.GetCircleDistance( node.transform.position , bossComm.AttachTransform.position );
				m_BossSend.SetBushDistance( no , dis );
				no++;
			}
		}
		bossComm.SendInfo.SetTigerInfo( ref m_BossSend );
		m_BossSend.Reset();
	}

	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqTigerRecv;
	}

	public override IBossUnqRecvElem GetBossUnqRecv()	// 非通信側では受信した情報が引き出せる
	{
		return m_BossRecv;
	}
}

public class BossCommBee : IBossCommUnq{

	BossSendInfo_Bee m_BossSend;
	BossUnqBeeRecv   m_BossRecv;

	public BossCommBee(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Bee();
	}

	public override void SendBossUnqInfo()
	{
		if(m_BossSend==null) return;
		
		if(bossComm.CommPlayer == null ) return;
		
		m_BossSend.comm_id = bossComm.CommNo;
		bossComm.SendInfo.SetBeeInfo( ref m_BossSend );
		m_BossSend.Reset();
	}

	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqBeeRecv;
	}

	public override IBossUnqRecvElem GetBossUnqRecv()
	{
		return m_BossRecv;
	}

	/// <summary>
	/// These setters only queue generator and formation data, which goes out with the next
	/// SendBossUnqInfo.
	/// </summary>
	public void SendBeeGeneratorDamage( int _no , ShotHitInfo _info )
	{
		if( m_BossSend != null ){
			m_BossSend.SetGeneratorDamage( _no , _info.attackPower );
		}
	}

	public void SendBeeGeneratorAlive( int _no , bool _host )
	{
		if( m_BossSend != null ){
			m_BossSend.SetGeneratorIsAlive( _no, _host );
		}
	}
	
	public void SendBeeFormationSetup()
	{
		if( m_BossSend != null ){
			m_BossSend.SetBeeFormationSetup();
		}
	}
}

public class BossCommDino : IBossCommUnq{
	
	BossSendInfo_Dino m_BossSend;
	BossUnqDinoRecv   m_BossRecv;
	
	public BossCommDino(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Dino();
	}
	
	public override void SendBossUnqInfo()
	{
		if(m_BossSend==null) return;
		
		if(bossComm.CommPlayer == null ) return;
		
		m_BossSend.comm_id = bossComm.CommNo;
		if( boss05Collection.instance != null ){
			foreach( var gimmick in boss05Collection.instance.GimmickArray ){
				if( gimmick != null ){
					m_BossSend.SetGimmickDamage( gimmick.No , gimmick.Damage );
				}
			}
		}
		bossComm.SendInfo.SetDinoInfo( ref m_BossSend );
		m_BossSend.Reset();
	}
	
	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqDinoRecv;
		if(( m_BossRecv != null ) && ( boss05Collection.instance != null )){
			int idx = 0;
			// Gimmick info is looked up by position in GimmickArray. A gimmick whose index yields
			// no info is not updated.
			foreach( boss05GimmickControl gimmick in boss05Collection.instance.GimmickArray ){
				BossUnqDinoRecv.DinoGimmickRecvInfo info = null;
				if( m_BossRecv.GimmickInfo( idx , out info ) ){
					gimmick.SetRecvInfo( info );
				}
				idx++;
			}
		}
	}
	
	public override IBossUnqRecvElem GetBossUnqRecv()
	{
		return m_BossRecv;
	}

	public void SendTrapHit(){
		if( m_BossSend != null ){
			m_BossSend.SetTrapHit();
		}
	}
}

public class BossCommEagle : IBossCommUnq{
	
	BossSendInfo_Eagle m_BossSend;
	BossUnqEagleRecv   m_BossRecv;
	
	public BossCommEagle(BossComm _boss_comm) : base( _boss_comm )
	{
		m_BossSend = new BossSendInfo_Eagle();
	}
	
	public override void SendBossUnqInfo()
	{
		if(m_BossSend==null) return;
		
		if(bossComm.CommPlayer == null ) return;
		
		m_BossSend.comm_id = bossComm.CommNo;
		bossComm.SendInfo.SetEagleInfo( ref m_BossSend );
		m_BossSend.Reset();
	}
	
	public override void RecvBossUnqInfo( IBossUnqRecvElem _recv_info )
	{
		m_BossRecv = _recv_info as BossUnqEagleRecv;
	}
	
	public override IBossUnqRecvElem GetBossUnqRecv()
	{
		return m_BossRecv;
	}
	
	/// <summary>
	/// These setters queue eagle attack values into the buffer for the next SendBossUnqInfo.
	/// </summary>
	public void SetBlastRotY( float _rotY ) {
		if( m_BossSend != null ){
			m_BossSend.SetBlastRotY(_rotY);
		}
	}

	public void SetCycloneFall( bool _flag ) {
		if( m_BossSend != null ){
			m_BossSend.SetCycloneFall(_flag);
		}
	}

	public void SetCycloneExecCount( int _count ) {
		if( m_BossSend != null ){
			m_BossSend.SetCycloneExecCount(_count);
		}
	}

}
#endregion






public class BossCreateLockObj : MonoBehaviour
{
    public GameObject m_LockObjectPrefab;

    private GameObject m_lockObject;
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    /// <summary>
    /// Creates one lock-on object under this transform and marks it as an enemy. While that object
    /// exists, further calls do nothing.
    /// </summary>
    public void Create(bool _enableAutoLock, bool _stepAfterLockTarget)
    {
        if (m_lockObject == null)
        {
            m_lockObject = PrefabCreate.Create(m_LockObjectPrefab, m_Transform, true);
			CameraLockObject lockObject = m_lockObject.GetComponent<CameraLockObject>();
			if(lockObject != null){
				lockObject.m_type = CameraLockObject.Type.Enemy;
				lockObject.m_enableAutoLock = _enableAutoLock;
				lockObject.m_stepAfterLockTarget = _stepAfterLockTarget;
			}
        }
    }

    public void Delete()
    {
        // Removes the object from the camera lock list before destroying it. Unity's overloaded
        // equality treats a destroyed object as null, so a later Create can make a new one.
        if (m_lockObject != null)
        {
            BossUtil.EraseCameraLockObject(m_lockObject);
            GameObject.Destroy(m_lockObject);
        }
    }
}
