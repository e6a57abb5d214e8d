//**************************************************
#define DEBUG_ENABLE
//**************************************************

using UnityEngine;


/// <summary>
/// Client通信情報送信.
/// </summary>
public class SendGameInfo : MonoBehaviour {

	// 送信バッファサイズ.
	const int SEND_BUFFER_SIZE = 255;

	// 無効なプレイヤー距離.
	const float INVALID_PLAYER_DISTANCE = -1f;

	// 無効な最終攻撃割合.
	const float INVALID_LASTATTACK_RATE = -1f;

	// BOSS行動要求コード.
	// ('ACTR')
	const uint ACTION_REQ_CODE = 0x41435452U;

	// 送信インターバル[秒].
	public const float SEND_INTERVAL_SEC = 0.15f;

	// エリア情報最大.
	public const int AREA_INFO_MAX = 9;

	//--------------------------------------------------
	OnlineBehaviour	online_behaviour;	// 通信クラス.
	/// <summary>
	/// These fields and n_damage and n_lifedamage collect what the game reports between two sends.
	/// Update copies them into one packet and then clears most of them, so each packet carries only
	/// the last interval's reports.
	/// </summary>
	Vector3			boss_pos = Vector3.zero;	// BOSS位置.
	bool			b_is_target_me;		// ターゲットが自分
	bool			b_pos_updated;		// BOSS位置更新済み.
	bool			b_request_action;	// BOSS行動要求.
	/// <summary>
	/// -1 means no distance was reported in this interval. Update puts it back to -1 after every
	/// send, so a distance is never repeated in a later packet.
	/// </summary>
	float			distance2player = INVALID_PLAYER_DISTANCE;	// BOSSとプレイヤー距離.
	float			lastAttack_rate = INVALID_LASTATTACK_RATE;	// BOSS最終攻撃割合.
	bool			b_send_bind;		// バインド情報送信
	float			bindTime;			// バインド時間
	bool			b_send_down;		// ダウン情報送信
	int				initpos_cnt;		// イニシャルポジション番号
	int				n_damage;			// BOSSへのダメージ
	int				n_lifedamage;		// BOSSへのライフダメージ

	int				local_com_no;		// ローカルプレイヤー番号
	/// <summary>
	/// The high byte holds local_com_no and the low 24 bits count packets. With com number 2 the
	/// first packet has id 0x02000000, the next 0x02000001.
	/// </summary>
	int				send_data_id;		// 送信データID
	PlayerControl	player_ctrl;		// ローカルプレイヤー

	/// <summary>
	/// Every send shares this array. Each Update writes a new packet from its start, and the length
	/// passed to setUDPSendData is cast to byte, which a 255-byte buffer keeps in range.
	/// </summary>
	byte[]			a_buffer	= new byte[SEND_BUFFER_SIZE];	// 送信バッファ.

	/// <summary>
	/// The area arrays are set to -1 only in ResetInfo and are not cleared after a send. Each
	/// packet therefore repeats, for every area, the last value given to SetAreaInfo.
	/// </summary>
	int[]			area_plcnt	= new int[AREA_INFO_MAX];		// エリア内プレイヤー数
	float[]			area_dist	= new float[AREA_INFO_MAX];		// エリア内移動距離

	/// <summary>
	/// The most recent Set*Info call in the interval chooses this value, and it is reset to INVALID
	/// after each send, so a boss-specific block follows only in intervals where one was set. The
	/// _pre copy is used only to log type changes.
	/// </summary>
	GameConst.BossType	boss_unique_info_id;		// BOSS固有送信情報ID
	GameConst.BossType	boss_unique_info_id_pre;	// 前回のBOSS固有送信情報ID

	MissionResult.Result	m_result;				// ミッション結果
	float					m_missionTime;			// ミッションタイム
	//--------------------------------------------------

	/// <summary>
	/// Client情報.
	/// </summary>
	public class BossClientInfo
	{
		public int command;								// 0:string 1:int
		public int id;									// ID
		public int damage;								// ダメージ
		public int lifedamage;							// ライフダメージ
		public Vector3 position;								// BOSS位置
		public int action;								// 行動要求
		public float dist2player;							// BOSSとプレイヤーの距離
		public float player_hp;							// プレイヤーの体力
		public float lastAttackRate;						// BOSSの最終攻撃の残り割合
		public int boss_unique_id;						// BOSS固有送信情報ID
		public int missionResult;						// ミッション結果
		public float bindTime;							// バインド時間
		public int isdown;								// ダウン状態
		public int initpos_cnt;							// イニシャルポジション番号
		public float missionTime;						// ミッション時間
		public int[] area_plcnt = new int[AREA_INFO_MAX];		// エリア内プレイヤー数
		public float[] area_dist = new float[AREA_INFO_MAX];	// エリア内移動距離

		/// <summary>
		/// player_hp stays -2 when Update finds no local player, so such a packet does not report
		/// zero HP.
		/// </summary>
		public BossClientInfo()
		{
			// ダメージ0の時に異常判定しているので初期値は
			// 不正なデータにしておく
			this.player_hp = -2;
			this.boss_unique_id = 0;
		}

		/// <summary>
		/// シリアライズ
		/// </summary>
		public void CommSerialize(CommPacketUtil.CommSerializer _serialize)
		{
			// メッセージ番号
			command = 1;
			// Fields are written in this fixed order, so the reading side must read them in the
			// same order. command is forced to 1 on every call before it is written.
			_serialize.SerializeInt32(ref command);

			// BOSSのデータID
			_serialize.SerializeInt32(ref id);

			// BOSSが受けた総ダメージ
			_serialize.SerializeInt32(ref damage);

			// BOSSが受けた総ダメージ 一段階目のみ
			_serialize.SerializeInt32(ref lifedamage);

			// ボスの位置(Bossから送らない場合はdistance=0.0を送る)
			_serialize.SerializeVector3(ref position);
			
			// ボス行動要求
			_serialize.SerializeInt32(ref action);

			// BOSSとプレイヤーの距離 -1が無効値.
			_serialize.SerializeFloat(ref dist2player);

			// プレイヤーのHP -1:DEAD -2:未送信
			_serialize.SerializeFloat(ref player_hp);

			// BOSSの最終攻撃の残り割合 -1:未送信
			_serialize.SerializeFloat(ref lastAttackRate);

			// ボス固有送信情報ID
			_serialize.SerializeInt32(ref boss_unique_id);

			// ミッション結果
			_serialize.SerializeInt32(ref missionResult);

			// バインド時間
			_serialize.SerializeFloat(ref bindTime);

			// 現在ダウン中か
			_serialize.SerializeInt32(ref isdown);

			// 各エリア内のプレイヤー数変化
			for (int ix = 0; ix < AREA_INFO_MAX; ix++) {
				// Always nine entries per array, fixed by AREA_INFO_MAX, so the packet length does
				// not depend on how many areas were set.
				_serialize.SerializeInt32(ref area_plcnt[ix]);
			}

			// 各エリア内のプレイヤー距離
			for (int ix = 0; ix < AREA_INFO_MAX; ix++) {
				_serialize.SerializeFloat(ref area_dist[ix]);
			}

			// イニシャルポジション番号
			_serialize.SerializeInt32(ref initpos_cnt);
		}
	}

/// <summary>
/// Assigned in Start, so GetInstance returns null until Start of this component has run.
/// </summary>
static SendGameInfo st_send_game_info = null;
	
public static SendGameInfo GetInstance() { return st_send_game_info; }

/// <summary>
/// The result and time are never cleared after a send, so every packet after this call carries them
/// until SetResult is called again.
/// </summary>
public void	SetResult(MissionResult.Result _result, float _time)
{
	m_result = _result;
	m_missionTime = _time;

	DebugUtil.LogIxravio("SendGameInfo 結果を設定 " + _result);
}

// =============================================

void Start () {

	GameObject com_object = GameObject.Find("COMMObject");

	// 起動
	if(null!=com_object){
		online_behaviour = com_object.GetComponent<OnlineBehaviour>();
		if(null!=online_behaviour){
			
			Debug.Log("SendGameInfo Start CommNo = "+online_behaviour.isLobby());
			
			local_com_no
				= online_behaviour.isLobby();
			
			send_data_id = local_com_no<<24;
		}
		// An isLobby() value of 0 drops the connection reference, and from then on Update returns
		// at once.
		if(0==online_behaviour.isLobby()){
			online_behaviour = null;
		}
		
	}

	st_send_game_info = this;

	// Zero makes the first Update that has a connection send immediately.
	f_send_interval = 0.0f;

	m_result = MissionResult.Result.Invalid;
}

/// <summary>
/// Awake runs before Start, so the area arrays hold -1 and the boss type is INVALID before any
/// setter call or send.
/// </summary>
void Awake()
{
	ResetInfo();
}

float f_send_interval;

void Update () 
{
	// 通信クラスが無ければ何もしない
	if(null==online_behaviour){
		return;
	}

	// Between sends only the attack manager is updated. On a send frame it is skipped and the
	// packet is built instead.
	f_send_interval -= Time.deltaTime;
	if(0.0f < f_send_interval){

		PlayerAttackSendCommManager.instance.Update( online_behaviour );
		return;
	}

	// The interval is reset to its full value rather than keeping the overshoot, so sends fall on
	// frame boundaries no less than 0.15 s apart.
	f_send_interval = SEND_INTERVAL_SEC;

	// プレイヤーキャラクター登録.
	if(null == player_ctrl){
		// The local player is looked up lazily, and the lookup is retried on every send while none
		// is found.
		player_ctrl = LocalPlayerCtrl();
	}

	//--------------------------------------------------
	// シリアライズ
	CommPacketUtil.CommWriter	writer = new CommPacketUtil.CommWriter(this.a_buffer);
	// The writer starts at offset 0 of a_buffer and overwrites the previous packet.
	CommPacketUtil.CommSerializer	serialize = new CommPacketUtil.CommSerializer(writer);
	//--------------------------------------------------

	//--------------------------------------------------
	BossClientInfo info = new BossClientInfo();

	//--------------------------------------------------

	if(n_damage < 0){
		n_damage = 0;
	}
	
	if(n_lifedamage < 0){
		n_lifedamage = 0;
	}
	
	//--------------------------------------------------
	info.id					= this.send_data_id;
	info.damage				= this.n_damage;
	info.lifedamage			= this.n_lifedamage;

	// ミッション結果
	info.missionResult		= (int)m_result;
	info.missionTime		= m_missionTime;

	// The boss position goes out only when this client is the target and SetBossPosition was
	// called this interval; otherwise a zero vector is sent.
	if (this.IsTargetMe() && this.b_pos_updated ){	// ターゲットが自分の場合のみ
		info.position = this.boss_pos;
	}
	else {
		info.position = Vector3.zero;
	}

	// BOSS行動要求
	if(b_request_action)
	{
		// Without a request, action keeps its default 0.
		info.action = unchecked((int)SendGameInfo.ACTION_REQ_CODE);
	}

	info.dist2player		= this.distance2player;

	// プレイヤーの体力.
	if(null!=player_ctrl){
		// -1 marks a dead player. With no local player, player_hp keeps the constructor's -2.
		if(player_ctrl.isDead){
			info.player_hp = -1.0f;
		}
		else {
			info.player_hp = player_ctrl.hitPoint;
		}
	}

	// BOSSの最終攻撃の残り割合.
	info.lastAttackRate		= this.lastAttack_rate;

	// ボス固有送信情報ID.
	info.boss_unique_id = (int)boss_unique_info_id;

	// バインド情報
	if(b_send_bind)
	{
		info.bindTime = bindTime;
		Debug.Log("#### Send BindTime="+info.bindTime );
	}

	// 現在ダウン中か
	if(b_send_down)
	{
		info.isdown = 1;
		Debug.Log("#### Send Down");
	}
	else {
		info.isdown = 0;
	}

	// 各エリア内のプレイヤー数変化
	for (int ix = 0; ix < AREA_INFO_MAX; ix++) { 
		info.area_plcnt[ix] = this.area_plcnt[ix];
	}

	// 各エリア内のプレイヤー距離
	for (int ix = 0; ix < AREA_INFO_MAX; ix++) { 
		info.area_dist[ix] = this.area_dist[ix];
	}

	// イニシャルポジション番号
	info.initpos_cnt = this.initpos_cnt;

	// The common fields are written first and the boss-specific block is appended right after.
	// boss_unique_id in the common part tells which block follows; INVALID or an unlisted type
	// appends nothing.
	info.CommSerialize( serialize );

	// ボス固有送信情報ID.
	switch(this.boss_unique_info_id){
	case GameConst.BossType.GORILLA:
		boss_info_gorrila.CommSerialize( serialize );
		break;
	case GameConst.BossType.WORM:
		boss_info_worm.CommSerialize( serialize );
		break;
	case GameConst.BossType.TIGER:
		boss_info_tiger.CommSerialize( serialize );
		break;
	case GameConst.BossType.DINOSAUR:
		boss_info_dino.CommSerialize( serialize );
		break;
	case GameConst.BossType.EAGLE:
		boss_info_eagle.CommSerialize( serialize );
		break;
	case GameConst.BossType.BEE:
		boss_info_bee.CommSerialize( serialize );
		break;
	}

	if(info.missionResult != 0)
	{
		DebugUtil.LogIxravio("send result = " + info.missionResult);
	}


	// シリアライズ情報送信.
	online_behaviour.setUDPSendData(
		 (byte)writer.size
		,ref a_buffer
		,1
		);
	
	// The packet has just been handed to setUDPSendData with its byte length. This check only logs
	// the size when the boss type differs from the previous packet's.
	if(this.boss_unique_info_id != boss_unique_info_id_pre){
		boss_unique_info_id_pre = this.boss_unique_info_id;
		
		DebugUtil.LogQualenix("## Send client info SIZE=" + writer.size + " BOSS=" + boss_unique_info_id_pre);
	}

	//--------------------------------------------------
	if(0 < n_damage || 0 < n_lifedamage){
		// Positive damage is also queued as a separate attack record tagged with the same
		// send_data_id. The attack manager updates these records on the frames between sends.
		PlayerAttackSendComm attackComm = new PlayerAttackSendComm(
				send_data_id,
				n_damage,
				n_lifedamage
		);

		PlayerAttackSendCommManager.instance.Add(attackComm);
	}

	//--------------------------------------------------
	n_damage				= 0;
	n_lifedamage			= 0;
	b_pos_updated			= false;
	b_request_action		= false;
	distance2player			= INVALID_PLAYER_DISTANCE;
	lastAttack_rate			= INVALID_LASTATTACK_RATE;
	b_send_bind				= false;
	b_send_down				= false;
	bindTime				= 0.0f;

	//--------------------------------------------------
	boss_unique_info_id		= GameConst.BossType.INVALID;

	// The counter grows by one per packet. After 16,777,216 packets the increment carries into the
	// player-number byte.
	send_data_id++;
}

public void SetBossDamage(int _damage)
{
	// Damage adds up across calls until the next send clears it. Calls of 30 and 20 in one
	// interval send 50.
	this.n_damage += _damage;
}

public void SetBossLifeDamage(int _damage)
{
	this.n_lifedamage += _damage;
}

public void SetBossPosition(Vector3 _pos)
{
	// The flag makes the position eligible for the next packet only; Update clears it after that
	// send.
	b_pos_updated = true;
	boss_pos = _pos;
}

public void SetActionRequest()
{
	b_request_action = true;
}

public void SetBossDistance2Player(float _dist)
{
	distance2player = _dist;
}

public void SetBossLastAttack(float _rate)
{
	lastAttack_rate = _rate;
}

public void SetBossBind(float _time)
{
	b_send_bind = true;
	bindTime = _time;
}
public void SetBossDown()
{
	b_send_down = true;
}

public void SetAreaInfo(int _no, int _plcnt, float _dist)
{
	// Indices outside 0..8 are ignored.
	if (0 <= _no && _no < AREA_INFO_MAX) { 
		area_plcnt[_no] = _plcnt;
		area_dist[_no] = _dist;
	}
}
public void SetInitPosCnt(int _cnt)
{
	initpos_cnt = _cnt;
}


// 情報初期化.
void ResetInfo()
{
	// Called only from Awake here. Unlike the end of Update, it also resets the target flag, the
	// boss position, the area arrays and initpos_cnt.
	n_damage			= 0;
	n_lifedamage		= 0;
	boss_pos			= Vector3.zero;
	b_is_target_me		= false;
	b_pos_updated		= false;
	distance2player		= INVALID_PLAYER_DISTANCE;
	b_send_bind			= false;
	bindTime			= 0.0f;
	//--------------------------------------------------
	boss_unique_info_id	= GameConst.BossType.INVALID;

	for (int ix = 0; ix < AREA_INFO_MAX; ix++) { 
		area_plcnt[ix] = -1;
		area_dist[ix] = -1.0f;
	}
	initpos_cnt = 0;
}

public void SetIsTargetMe(bool _b)
{
	b_is_target_me = _b;
}

public bool IsTargetMe()
{
	return b_is_target_me;
}

/// <summary>
/// ローカルプレイヤー取得.
/// </summary>
/// <returns>ローカルプレイヤー. 見つからなければnull.</returns>
public static PlayerControl LocalPlayerCtrl()
{
	// Returns the first non-null entry of the stage's player collection whose isLocalPlayer is
	// set, or null when none matches.
	StageStatic staticRef = StageStatic.instance;
	
	foreach(PlayerControl player in staticRef.playerCollection)
	{
		if(null == player){ continue; }
		
		if(player.isLocalPlayer){
			return player;
		}
	}

	return null;
}

//--------------------------------------------------
BossSendInfo_Gorilla boss_info_gorrila;
/// <summary>
/// Each Set*Info method marks its boss type for the next packet, creates its holder on first use
/// and copies the given data into it. If two types are set in one interval, only the last one's
/// block is sent.
/// </summary>
public void SetGorillaInfo( ref BossSendInfo_Gorilla _info )
{
	this.boss_unique_info_id = GameConst.BossType.GORILLA;

	if(null == this.boss_info_gorrila){
		boss_info_gorrila = new BossSendInfo_Gorilla();
	}

	this.boss_info_gorrila.Copy( ref _info );
}

//--------------------------------------------------
BossSendInfo_Worm	boss_info_worm;
public void SetWormInfo( ref BossSendInfo_Worm _info )
{
	this.boss_unique_info_id = GameConst.BossType.WORM;
	
	if(null == this.boss_info_worm){
		boss_info_worm = new BossSendInfo_Worm();
	}
	
	this.boss_info_worm.Copy( ref _info );
}

//--------------------------------------------------
BossSendInfo_Tiger	boss_info_tiger;
public void SetTigerInfo( ref BossSendInfo_Tiger _info )
{
	this.boss_unique_info_id = GameConst.BossType.TIGER;

	if(null == this.boss_info_tiger){
		boss_info_tiger = new BossSendInfo_Tiger();
	}
	
	this.boss_info_tiger.Copy( ref _info );
}

//--------------------------------------------------
BossSendInfo_Bee	boss_info_bee;
public void SetBeeInfo( ref BossSendInfo_Bee _info )
{
	this.boss_unique_info_id = GameConst.BossType.BEE;
	
	if(null == this.boss_info_bee){
		boss_info_bee = new BossSendInfo_Bee();
	}
	
	this.boss_info_bee.Copy( ref _info );
}

//--------------------------------------------------
BossSendInfo_Dino	boss_info_dino;
public void SetDinoInfo( ref BossSendInfo_Dino _info )
{
	this.boss_unique_info_id = GameConst.BossType.DINOSAUR;
	
	if(null == this.boss_info_dino){
		boss_info_dino = new BossSendInfo_Dino();
	}
	
	this.boss_info_dino.Copy( ref _info );
}

//--------------------------------------------------
BossSendInfo_Eagle	boss_info_eagle;
public void SetEagleInfo( ref BossSendInfo_Eagle _info )
{
	this.boss_unique_info_id = GameConst.BossType.EAGLE;
	
	if(null == this.boss_info_eagle){
		boss_info_eagle = new BossSendInfo_Eagle();
	}
	
	this.boss_info_eagle.Copy( ref _info );
}

}
