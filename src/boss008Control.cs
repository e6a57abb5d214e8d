//--------------------------------------
// BOSS008 制御
//
//--------------------------------------

using UnityEngine;

//------------------------------------------------------------------
// BOSS008制御クラス
//------------------------------------------------------------------
public class boss08Control : MonoBehaviour
{
	//---------------
	// enum
	//---------------
	public enum AIState
	{
		/// <summary>
		/// Each member's integer value is passed to m_StateCtrl.GetElement and matches the id of
		/// one ElementList entry (0 through 16). Online action numbers and stateForceLink values
		/// are cast straight to this enum. Reordering or inserting members therefore changes which
		/// element, task and remote action a number selects. Invalid (0) is the marker for "no
		/// running task": when Status is Invalid, SetupDefaultTask installs a fresh default task.
		/// </summary>
		Invalid = 0,			// 無効
		Idle,					// 構え
		Damage,					// ダメージ
		Down,					// ダウン
		Bind,					// 束縛
		Die,					// 死
		LastAttack_Die,			// ラストアタック(死亡攻撃)
		Run,					// 旋回亜空間魚雷発射
		BreastCannon,			// 胸部荷電砲
		BackMissile1,			// 背面魚雷A
		BackMissile2,			// 背面魚雷B
		NeedleAttack,			// 針攻撃
		FlashBomb,				// フラッシュボム
		SkillWait,				// 攻撃終了後待機
		SetupGenerator,			// ゲネレータ設置
		CollectGenerator,		// ゲネレータ回収
		CollectAfter,			// ゲネレータ回収完了後待機
	}

	// タスクが使うモーション番号(SetAnimation には boss08Motion.AnimeRequestState, MotionStr には boss08Motion.AnimeState)
	public enum MotionTable
	{
		/// <summary>
		/// Members are plain ints built from two different enums, as the header comment says.
		/// ST_STAY through GET_GENERATOR come from AnimeRequestState, and DIE_LP through
		/// SETUP_GENERATOR come from AnimeState. A caller must pass each one to the matching
		/// boss08Motion API, because a value from one enum means nothing in the other.
		/// </summary>
		ST_STAY				= (int)boss08Motion.AnimeRequestState.Idle,
		FLY_ST				= (int)boss08Motion.AnimeRequestState.Down_End,
		DIE_ST				= (int)boss08Motion.AnimeRequestState.Die_St,
		ATK_BEAM_ST			= (int)boss08Motion.AnimeRequestState.Shot_Cannon_Start,
		ATK_BEAM_LP			= (int)boss08Motion.AnimeRequestState.Shot_Cannon_Loop,
		ATK_BEAM_ED			= (int)boss08Motion.AnimeRequestState.Shot_Cannon_End,
		ATK_MISSILE_ST		= (int)boss08Motion.AnimeRequestState.Shot_Missile_Start,
		ATK_MISSILE_LP		= (int)boss08Motion.AnimeRequestState.Shot_Missile_Loop,
		ATK_MISSILE_ED		= (int)boss08Motion.AnimeRequestState.Shot_Missile_End,
		ATK_NEEDLE_ST		= (int)boss08Motion.AnimeRequestState.Attack_Needle_Start,
		ATK_NEEDLE_ING		= (int)boss08Motion.AnimeRequestState.Attack_Needle_Loop,
		ATK_NEEDLE_ED		= (int)boss08Motion.AnimeRequestState.Attack_Needle_End,
		PRELIGHT_PL_ST		= (int)boss08Motion.AnimeRequestState.Attack_FlashBomb_Chg_Start,
		PRELIGHT_PL_ED		= (int)boss08Motion.AnimeRequestState.Attack_FlashBomb_Start,
		PRELIGHT_PL_LP		= (int)boss08Motion.AnimeRequestState.Attack_FlashBomb_End,
		LAST_ATK			= (int)boss08Motion.AnimeRequestState.LastAttack_St,
		GET_GENERATOR		= (int)boss08Motion.AnimeRequestState.SetGenerator_St,
		DIE_LP				= (int)boss08Motion.AnimeState.Die_St,
		WAKEUP_LP			= (int)boss08Motion.AnimeState.Down_End,
		FLASH_BOMB_ED		= (int)boss08Motion.AnimeState.Attack_FlashBomb_Loop,
		SETUP_GENERATOR		= (int)boss08Motion.AnimeState.SetGenerator_St,
	}

	//---------------
	// const
	//---------------
	const float TRAP_DOWN_TIME = 3f;
	/// <summary>
	/// DamageProc counts DAMAGE and TRAP_BOMB hits while the flash bomb is charging. The hit that
	/// brings the count to this value starts a charge down of TRAP_DOWN_TIME and resets the count
	/// to 0. With 10, the tenth hit causes the down and the eleventh starts a new count.
	/// </summary>
	const int FLASH_BOMB_DOWN_CNT = 10;

	const float IDLE_DISTANCE = 3000f;					// 構え距離
	const float IDLE_ANGLE = 360f;						// 構え回転角度

	const float LOOK_DISTANCE = 3000f;					// 警戒距離
	const float LOOK_ANGLE = 360f;						// 警戒回転角度

	/// <summary>
	/// Each distance/angle/speed triple is copied in CreateNewStateTask into the task's SkillDist,
	/// SkillAngle and initialSpeed.
	/// </summary>
	const float CANNON_DISTANCE = 170f;					// 荷電砲距離
	const float CANNON_ANGLE = 10f;						// 荷電砲回転角度
	const float CANNON_SPEED = 50f;						// 荷電砲移動速度

	const float MISSILE_DISTANCE		= 200f;			// 亜空間魚雷距離
	const float MISSILE_ANGLE			= 20f;			// 亜空間魚雷回転角度
	const float MISSILE_SPEED			= 40f;			// 亜空間魚雷移動速度

	const float NEEDLE_DISTANCE			= 150f;			// 擲弾距離
	const float NEEDLE_ANGLE			= 20f;			// 擲弾回転角度
	const float NEEDLE_SPEED			= 40f;			// 擲弾移動速度

	const float FLASH_BOMB_DISTANCE		= 3000f;		// フラッシュボム距離
	const float FLASH_BOMB_ANGLE		= 360f;			// フラッシュボム回転角度
	const float FLASH_BOMB_SPEED		= 40f;			// フラッシュボム移動速度

	const float SETGEN_DISTANCE			= 10f;			// ゲネレータ設置距離
	const float SETGEN_ANGLE			= 360f;			// ゲネレータ設置回転角度
	const float SETGEN_SPEED			= 40f;			// ゲネレータ設置移動速度

	const int CANNON_NODE_COUNT			= 3;			// 荷電砲ノード対象数

	const int MISSILE_SHOT_COUNT		= 1;
	/// <summary>
	/// Start sizes fa_missile_shot_sec with this value and then fills indices 0 and 1 by hand, so
	/// the value must stay at least 2. It is also handed to missile tasks as ShotTimes, so both
	/// must agree.
	/// </summary>
	const int MISSILE_SHOT_TIMES		= 2;			// 亜空間魚雷では、2個撃つ
	/// <summary>
	/// Used as LoopPartLength for the back missile tasks and also for the flash bomb task.
	/// </summary>
	const float MISSILE_LOOP_LENGTH		= 1.45f;
	const float MISSILE_SHOOT_A_FRAME	= -0.03333333f;	// 亜空間魚雷はアニメーションの「-2」フレームあたりから撃ち始める
	const float MISSILE_SHOOT_B_FRAME	= 0.56666666f;	// 亜空間魚雷はアニメーションの「17」フレームあたりから撃ち始める

	/// <summary>
	/// Used as LoopPartLength for the breast cannon task and also for the CollectAfter task.
	/// </summary>
	const float BREAST_CANNON_LOOP_LENGTH = 0.58f;

	const float IDLE_COMMAND_REQ_INTERVAL	= 0.25f;	// 0.25秒間隔でコマンドを変更できる。(通信用)

	/// <summary>
	/// Offline, UpdateAction passes MIN/MAX to the int overload of Random.Range, which excludes the
	/// upper bound. The first form therefore rolls 0–2 and later forms roll 2–4. A roll that is not
	/// a valid index into m_GeneratorPrefab becomes 0. For example, in a later form with 4 prefabs,
	/// a roll of 4 is replaced by 0.
	/// </summary>
	const int FIRST_FORMATION_MIN_NO = 0;				// 第一形態時の陣形設定下限番号
	const int FIRST_FORMATION_MAX_NO = 3;
	const int MIDDLE_FORMATION_MIN_NO = 2;				// 第二形態時の陣形設定下限番号
	const int MIDDLE_FORMATION_MAX_NO = 5;

	const string MODEL_PATH = "Model/Boss/Boss008/boss008";			// モデルパス
	const string ROOT_EFFECT_PATH = "Effect/Boss/Boss008/";			// エフェクト関連のルートパス
	/// <summary>
	/// Loaded once in Awake through ResourceLoadUtil.Load and kept in the prefab fields for the
	/// tasks.
	/// </summary>
	const string BIND_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_paralyze";
	const string FINISH_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";
	const string FLASH_EFFECT01_PATH = "Effect/Boss/Boss008/efe_bs008_flash01";
	const string FLASH_EFFECT02_PATH = "Effect/Boss/Boss008/efe_bs008_flash02";
	const string FLASH_EFFECT03_PATH = "Effect/Boss/Boss008/efe_bs008_flash03";
	const string HOVERING_EFFECT_PATH = "Effect/Boss/Boss008/efe_bs008_hovering";
	const string NEEDLE_EFFECT_PATH = "Effect/Boss/Boss008/efe_bs008_needle";

	//---------------
	// property
	//---------------
	public	AIState				Status			{ get { return m_aiState; } private set { m_aiState = value; } }					///< 各状態
	public	bool				isIdle			{ get { return (AIState.Idle == Status); } }		///<
	/// <summary>
	/// Online bind and down requests from BossComm are applied only while this is true, so a boss
	/// already bound or dead ignores them.
	/// </summary>
	public	bool				isTrapEnable	{ get { return (Status != AIState.Bind && Status != AIState.Die); } }
	/// <summary>
	/// The getter consumes the value: it returns the stored number and resets it to -1. In
	/// CreateNewStateTask, only the first task built after a set receives the number. Later tasks
	/// get -1 until the setter is called again.
	/// </summary>
	public	int					WeaponGroupNo	{ private get { int val = m_WeaponGroupNo; m_WeaponGroupNo = -1; return(val); } set { m_WeaponGroupNo = value; } }
	/// <summary>
	/// 指定したステートへの遷移可否を取得、可能であれば遷移する。
	/// boss08ではステートの遷移情報をStateElementコレクションに保持するので、遷移可否をこのメソッドで問い合わせてね。
	/// </summary>
	/// <param name="_changeto">遷移したいステートステートの列挙値</param>
	/// <returns>遷移可能ならばYES</returns>
	public bool ChangeStatus(AIState _changeto)
	{
		// Transition rules live on the StateElement of the current Status. When Status is Invalid,
		// element 0 decides. On success, only the task bookkeeping moves here: the old task
		// becomes prevTask and currentTask becomes null. Update must then call onFinish on
		// prevTask and create the new task.
		StateElement curStatus = m_StateCtrl.GetElement((int)Status);
		// 現在のステートから_changeToの遷移が不可能であれば何もしない
		if (!curStatus.IsEnableChange(m_StateCtrl.GetElement((int)_changeto)))
		{
			return false;
		}
		
		// prevTask keeps the finished task alive long enough for Update to call onFinish and read
		// its TransParam for the next task.
		this.prevTask = this.currentTask;
		this.currentTask = null;
		this.Status = _changeto;
		return true;
	}

	public CollectNode					BossModelNodeCollect	{ get{ return m_BossModelNode; } }			// モデルのノード集合への参照
	public Transform					Target					{ get{ return m_Target; } }					// 移動＆回転の補助ターゲット
	public boss08Motion					Motion					{ get{ return m_Motion; } }					// モーション
	public BossTargetSelect				TargetSelect			{ get{ return m_targetSelect; } }			// ターゲット選択機構
	public BossAttackData				AttackData				{ get{ return m_bossAttackData; } }			// 武器パラメータデータ

	public	bool						isDead					{ get{ return(AIState.Die == m_aiState); } }	///< 死亡確認
	/// <summary>
	/// Falls back to LifeState.First when no BossStatus is assigned, so offline generator
	/// formations then come from the first-form range.
	/// </summary>
	public	BossStatus.LifeState		LifeState				{ get{ if(m_Status != null) return(m_Status.NowState); return(BossStatus.LifeState.First); } }
	/// <summary>
	/// Because this is false whenever m_BossComm is null, the online branches in Update and
	/// UpdateAction can dereference m_BossComm without a separate check.
	/// </summary>
	public	bool						isOnline				{ get{ return(m_BossComm != null ? m_BossComm.isLobby : false); } }
	public	float						InitY					{ get{ return(m_InitY); } }
	public	BossMove					BossMove				{ get{ return(m_BossMove); } }

	public	bool						IsFlashCharge			{ get { return(m_flashBomb_charge); } set { m_flashBomb_charge = value; } }


	// Property
	bool isOldStateAttack { get{ return(m_old_aiState != AIState.Idle && m_old_aiState != AIState.Run); } }
	bool						isGround				{ get{ return(m_MoveControl.isGround); } }												// 着地中？
	bool						isAttack				{ get{ return(m_Attack != null && m_Attack.isAttack); } }								// 攻撃中？

	float						MoveSpeed				{ get{ return(m_moveSpeed); } }														///< 移動速度
	float						RotSpeed				{ get{ return(m_rotSpeed); } }															///< 回転速度
	float						RunLimitTime			{ get{ return(m_RunLimitTime); } }													///< 待機する時間
	//---------------
	// variable
	//---------------
	public	float						m_moveSpeed			= 50f;						// 移動速度
	public	float						m_rotSpeed			= 90f;						// 回転速度
	public	float						m_RunLimitTime		= 10f;						// 待機する時間
	/// <summary>
	/// A percentage. Offline, a dead boss rolls Random.value*100 &lt; rate, so 30 gives roughly a
	/// 30% chance of LastAttack_Die. Online, the rate is sent every frame through
	/// SendRequestLastAttack and the result arrives as isLastAtk.
	/// </summary>
	public	float						m_LastAttackRate	= 30f;						// 最終攻撃行動確率

	public	CharacterController			m_CharacterController	= null;					// 移動情報ユーティリティ
	public	BossItemGenerator			m_ItemGenerater			= null;					// 落下アイテム抽選器
	public	BossTargetSelect			m_targetSelect			= null;					// ターゲット選択
	public	BossStatus					m_Status				= null;					// HPステータス
	public	boss08Attack				m_Attack				= null;					// 攻撃機構

	public	BossAttackData				m_bossAttackData		= null;					// ボス攻撃用武器パラメータコレクション
	/// <summary>
	/// Offline, UpdateAction calls DecideState and then returns m_run_nextState. In this class that
	/// field is written only by Start and SetNextState.
	/// </summary>
	public	boss08StateDecide			m_StateDecide			= null;					// ステート決定ユーティリティ
	public	BossComm					m_BossComm				= null;					// 通信ユーティリティ
	public	BossMotionLinkUtility		m_LinkUtil				= null;					// モーションリンクユーティリティ
	public	BossDamage					m_BossDamage			= null;					// ダメージ部位管理
	public	BossAttackHit				m_NeedleCollider		= null;					// 擲弾攻撃時の針コライダ
	public	GameObject					m_FinishEffectPrefab	= null;					// 死亡時の爆発エフェクトプレファブ
	public	GameObject					m_BossShadowPrefab		= null;					// ボスの影プレファブ
	/// <summary>
	/// Indexed by m_formationNo when a SetupGenerator task is built. UpdateAction resets
	/// out-of-range numbers to 0, so the array needs at least one entry.
	/// </summary>
	public	GameObject[]				m_GeneratorPrefab		= null;					// ゲネレータのプレファブ
	public	Transform					m_HoveringEffectPos		= null;					// ホバリング効果発生場所
	public	Transform					m_NeedleEffectPos		= null;					// 針攻撃魚雷モデルの効果配置場所

	public	GameObject					m_LockObject			= null;					// ミサイルがロックオンして狙う場所
	public	GameObject					m_ShotTarget			= null;					// 本体が狙われている場所
	/// <summary>
	/// BunbleInit attaches entries 0 and 1 to model nodes, so at least two entries are required.
	/// </summary>
	public	GameObject[]				m_NoEnter				= null;					// 範囲外通知樹

	//---------------
	// private variable
	//---------------
	private	int							m_target_no				= -1;						///< 通信でターゲットしているキャラ

	private	AIState						m_aiState				= AIState.Idle;				///< ステート
	private	AIState						m_old_aiState			= AIState.Idle;
	private	AIState						m_run_nextState;
	/// <summary>
	/// Recomputed every frame in Update from NowLife &lt;= 0. While it is true, UpdateAction
	/// requests a death state each frame, and ChangeStatus decides whether the request is accepted.
	/// </summary>
	private	bool						m_DieFlg;											///< 死亡フラグ

	private	GameObject					m_BossModel				= null;						///< モデルオブジェクト
	private	CollectNode					m_BossModelNode			= null;						///< モデルのノード集合
	private	GameObject					m_BindEffectPrefab		= null;						///< 捕縛時のエフェクトプレファブ
	private	GameObject[]				m_FlashBombEffectPrefab	= null;						///< フラッシュボム時のエフェクトプレファブ
	private	GameObject					m_HoveringEffectPrefab	= null;						///< ホバリングエフェクトのプレファブ
	private	GameObject					m_NeedleEffectPrefab	= null;						///< 針攻撃魚雷モデルプレファブ
	private	GameObject					m_NodeTop				= null;						///< モデルの上部ノード
	private	Transform[]					m_NodeChildlen			= null;

	private	bool						m_bind					= false;					///< 捕縛フラグ
	private	float						m_BindTime				= 0f;						///< 捕縛時間

	private	bool						m_down					= false;					///< 怯みフラグ
	private	float						m_DownTime				= 0f;						///< 怯む時間
	private	float						m_InitY					= 45f;						/// 初期のフロート位置

	private	Transform					m_Transform				= null;						///< Transformキャッシュ
	private	Transform					m_Target				= null;						///< 目標物
	private	BossMove					m_BossMove				= null;						///< 移動情報ユーティリティ
	private	BossMoveNode				m_MoveNode				= null;						///< 領域移動操作オブジェクト
	private	BossMoveControl				m_MoveControl			= null;						///< 移動操作ユーティリティ
	private	boss08Motion				m_Motion				= null;						///< モーション操作
	/// <summary>
	/// Set from BossStatus.IsChangeState each frame. When it is true, Update requests a 1-second
	/// down.
	/// </summary>
	private	bool						m_changeState			= false;					///< 状態変わりましたフラグ
	/// <summary>
	/// Online, this copies BossComm.isLastAtk each frame. Offline, UpdateAction rerolls it on every
	/// frame that the boss is dead.
	/// </summary>
	private	bool						m_LastAttack			= false;					///< ラストアタックフラグ
	/// <summary>
	/// Written from the received unique data. It is used for m_formationNo only when an online
	/// generator setup is chosen.
	/// </summary>
	private	int							m_comm_formation		= 0;						///< 通信で受信した陣形設定(現在)
	private	int							m_comm_gen_enable		= 0;						///< 通信で受信したゲネレータ設置指示(現在)
	private	int							m_WeaponGroupNo			= -1;						///< 使用する武器グループ番号

	private	AimingHelper				auto_aiming				= new AimingHelper();		///< 回転補助
	private	FrontMoveHelper				auto_moving				= new FrontMoveHelper();	///< 移動補助
	/// <summary>
	/// The same array object is handed to every back missile task as ShotTimesList. Changing an
	/// element affects all later missile tasks.
	/// </summary>
	private	float[]						fa_missile_shot_sec		= null;						///< 亜空間魚雷の発射タイミング
	/// <summary>
	/// A bare scene object created in Awake. Update moves it to the computed generator point and
	/// makes it the movement target.
	/// </summary>
	private	GameObject					m_GenSetTarget			= null;						///< ゲネレータ設置用ターゲット
	private	boss08Collection			m_boss08Collection		= null;						///< ボスの統括コレクション
	private	int							m_formationNo			= 0;						///< 使用する陣形番号
	/// <summary>
	/// Filled by reference from boss08Collection.isCollectGenerator. CreateNewStateTask and Update
	/// read it when CollectGenerator is chosen.
	/// </summary>
	private	boss08GenCreate				m_CollectGenerator		= null;						///< 回収対象のゲネレータ
	private	BossStateCtrl				m_StateCtrl				= null;						///< ステート行動管理
	private	GameObject[]				m_GeneratorObj			= null;						///< モデル上のゲネレータノード
	private	bool						m_flashBomb_charge		= false;					///< フラッシュボムチャージ中フラグ
	private	bool						m_charge_down			= false;					///< チャージダウンフラグ
	private	int							m_charge_dmg_cnt		= 0;						///< チャージ中の被ダメージ数
	private	GameObject					m_hoverEffectObj		= null;						///< ホバリングエフェクト
	private	Transform					m_EffectAttachObj		= null;						///< エフェクト貼付位置
	/// <summary>
	/// Until BunbleInit sets this, Update stops right after SetupDefaultTask. No actions are
	/// chosen, and motion and movement are not updated.
	/// </summary>
	private	bool						m_bundle_init			= false;					///< モデル結合済みフラグ
	
	/// <summary>
	/// A task is created by CreateNewStateTask, initialized with onInit, stepped by Run each frame
	/// and closed with onFinish. Its TransParam is read after onFinish to seed the next task.
	/// </summary>
	private	BossStateTask				currentTask				= null;						// 現在動作中のタスク
	private	BossStateTask				prevTask				= null;						// 直前に終了したタスク

	/// <summary>
	/// Entry ids 0–16 match the AIState values in order. The Attr value marks the group; Update
	/// tests isSkill on it to pick a target before a skill starts. Transition checks in
	/// ChangeStatus are made between these elements.
	/// </summary>
	private	StateElement[]				ElementList =										// ステート行動のクラス
	{
		new StateElement(0, StateElement.Attr.Move, 0, true),				// 構え
		new StateElement(1, StateElement.Attr.Move),						// 不定
		new StateElement(2, StateElement.Attr.Damage),						// 怯み
		new StateElement(3, StateElement.Attr.Damage),						// ダウン
		new StateElement(4, StateElement.Attr.Damage),						// 束縛
		new StateElement(5, StateElement.Attr.Damage, 16, false),			// 撃破(通常時)
		new StateElement(6, StateElement.Attr.Damage, 16, false),			// 撃破(ラストアタック)
		new StateElement(7, StateElement.Attr.Skill),						// 旋回
		new StateElement(8, StateElement.Attr.Skill),						// 荷電砲
		new StateElement(9, StateElement.Attr.Skill),						// 背面魚雷A
		new StateElement(10, StateElement.Attr.Skill),						// 背面魚雷B
		new StateElement(11, StateElement.Attr.Skill),						// 針攻撃(投擲)
		new StateElement(12, StateElement.Attr.Skill),						// フラッシュボム
		new StateElement(13, StateElement.Attr.Skill, 16, false),			// スキル行動前戻り
		new StateElement(14, StateElement.Attr.Skill),						// ゲネレータ設置
		new StateElement(15, StateElement.Attr.Skill),						// ゲネレータ回収
		new StateElement(16, StateElement.Attr.Skill, 16, false),			// ゲネレータ回収後戻り
	};

	//---------------
	// 実装
	//---------------

	// OnDestroy
	void OnDestroy()
	{
		// Releases what Start and Awake loaded: the model resources loaded in Start and the two
		// sound groups loaded in Awake.
		boss08chControl.UnLoadModelResource();
		boss08GenControl.UnLoadModelResource();

		SoundManager.instance.Release(SoundGroupID.BOSS000);
		SoundManager.instance.Release(SoundGroupID.BOSS008);


	}


	// Awake
	void Awake()
	{
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS008);


		// ステート行動クラスの初期化
		m_StateCtrl = new BossStateCtrl();
		// The state controller must exist before the first Update, because ChangeStatus and
		// CreateNewStateTask both look up elements through it.
		m_StateCtrl.ElementList = ElementList;

		// 移動座標はあらかじめ格納
		m_Transform							= transform;
		// Overwrites the 45 default with the actual spawn height, exposed as InitY.
		m_InitY								= m_Transform.position.y;

		// 動作制御用コンポーネント取得＆情報設定
		m_CharacterController				= GetComponent< CharacterController >();

		// 自機操作用情報取得
		m_MoveControl						= new BossMoveControl(m_CharacterController, m_Transform);
		m_MoveControl.Flying				= true;

		// 補助情報
		m_MoveControl.MoveHelper			= auto_moving;
		m_MoveControl.AimHelper				= auto_aiming;
		// Aiming starts off and stays off until a task enables it. Until then, Update leaves
		// m_MoveControl.Rotate as set.
		auto_aiming.Enable					= false;

		// 敵ゲネレータの設置用target
		m_GenSetTarget						= new GameObject("GeneratorTarget");
	
		// ダメージ処理のデリゲート(加工前ヒットパラメータ取得用)を追加する
		if (null != m_BossDamage)
		{
			// m_BossDamage is an inspector field and is already assigned when Awake runs. Without
			// it, DamageProc is never called and flash-bomb hits are not counted.
			m_BossDamage.DelegateProc = new BossDamage.DamageProc(DamageProc);
		}

		// ロード
		m_BindEffectPrefab		= ResourceLoadUtil.Load( BIND_EFFECT_PATH );
		// Three flash-bomb effect prefabs, handed together to the FlashBomb task.
		m_FlashBombEffectPrefab	= new GameObject[ 3 ];
		m_FlashBombEffectPrefab[0] = ResourceLoadUtil.Load( FLASH_EFFECT01_PATH );
		m_FlashBombEffectPrefab[1] = ResourceLoadUtil.Load( FLASH_EFFECT02_PATH );
		m_FlashBombEffectPrefab[2] = ResourceLoadUtil.Load( FLASH_EFFECT03_PATH );
		m_HoveringEffectPrefab	= ResourceLoadUtil.Load( HOVERING_EFFECT_PATH );
		m_NeedleEffectPrefab	= ResourceLoadUtil.Load( NEEDLE_EFFECT_PATH );
	}


	//---------------
	// InitBegin 用処理
	void Start()
	{
		boss08chControl.LoadResourceModel();
		boss08GenControl.LoadResourceModel();

		// ボスの移動ノード取得
		if (null != BossMoveNodeCollection.instance)
		{
			// If there is no node collection or no matching list, m_BossMove stays null.
			m_MoveNode					= BossMoveNodeCollection.instance.GetBossMoveNode( "BossMoveTargetList" );
		}
		if (null != m_MoveNode)
		{
			m_BossMove					= new BossMove( m_MoveNode );
		}

		if (null != m_BossShadowPrefab)
		{
			Object Instance = Object.Instantiate(m_BossShadowPrefab, Vector3.zero, Quaternion.identity);
			GameObject ShadowObject = Instance as GameObject;
			if (ShadowObject != null)
			{
				Shadow shadow = ShadowObject.GetComponent<Shadow>();
				if (shadow != null)
				{
					shadow.Init(m_BossModelNode.GetNode("nc_b_abd"), 0.6f, 1500f, new Vector3(3.0f, 1.0f, 3.0f));
				}
			}
		}

		// Missileステートのテーブル
		fa_missile_shot_sec = new float[ MISSILE_SHOT_TIMES ];
		// Shot timings for the two missile shots, shared by reference with every back missile
		// task.
		fa_missile_shot_sec[ 0 ] = MISSILE_SHOOT_A_FRAME;
		fa_missile_shot_sec[ 1 ] = MISSILE_SHOOT_B_FRAME;

		// 初回の移動方向、向き
		m_MoveControl.MoveVec	= Vector3.zero;
		m_MoveControl.Rotate	= m_Transform.rotation;

		// 初回の動作
		// 変数初期化
		m_aiState				= AIState.Idle;
		m_old_aiState			= AIState.Idle;
		m_run_nextState			= AIState.Idle;
		m_DieFlg				= false;

		//!通信初期化
		if (m_BossComm != null)
		{
			// Communication setup sends requests for bee information and for the first action,
			// which online UpdateAction waits for.
			m_BossComm.Init(gameObject);
			// ビーの情報を取ってくる
			m_BossComm.SendRequestBossBeeInfo();

			// 最初のアクション要求
			m_BossComm.SendRequestAction();
		}

		//!HP表示
		if (m_Status != null)
		{
			m_Status.DispGauge = true;
		}

		m_boss08Collection = boss08Collection.instance;
	}

	/// Update
	void Update()
	{
		// ボスの統括コレクションクラスがまだ無いようであれば探して取得。
		if (null == m_boss08Collection)
		{
			// The collection may not exist at Start, so lookup is retried every frame until it is
			// found.
			m_boss08Collection = boss08Collection.instance;
		}

		// オンラインフラグの更新
		if (m_Status != null)
		{
			m_Status.isLobby = isOnline;
		}

		// デフォルトタスクの更新
		SetupDefaultTask(null);

		// ボスアセットバンドル取得完了
		if (!m_bundle_init)
		{
			// SetupDefaultTask(null) above has already made sure a task exists, with Idle as the
			// fallback, even before the model is bound.
			return;
		}

		//-----------------
		// 行動状態更新
		//-----------------
		AIState action_state = UpdateAction();

		// デフォルト状態では実行できず、スキル行動等が選択された場合は
		// デフォルト移動／攻撃を停止する。
		BossStateTransParam payload = null;
		// Invalid is only logged. Any other state is offered to ChangeStatus, and it is rejected
		// when the current element forbids the transition.
		switch (action_state)
		{
		case AIState.Invalid:
			DebugUtil.LogWarningZalvolio("# 008BossCtrl:Invalid state returned.");
			break;
		default:
			if (ChangeStatus(action_state))
			{
				// The previous task is finished here, and its TransParam becomes the candidate
				// payload for the new task.
				if (null != prevTask)
				{
					this.prevTask.onFinish();
					payload = prevTask.TransParam;
					prevTask = null;
				}
				this.currentTask = CreateNewStateTask(action_state);
				if (null != this.currentTask)
				{
					// Skill tasks need a fresh target before onInit runs, so the target is chosen
					// online or offline first.
					if (this.currentTask.StateElement.isSkill)
					{
						// スキル行動を開始する場合は、ターゲット情報が重要
						if (!SetupTarget())
						{
							DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");
						}
					}
					// The payload is passed on only when it names this exact state as its
					// destination. Otherwise the new task starts without one.
					if (null != payload && payload.ToState == (int)action_state)
					{
						this.currentTask.TransParam = payload;
					}
					this.currentTask.onInit();
					// TransParam is visible only during onInit and is cleared right after it.
					this.currentTask.TransParam = null;

					// The set point lies on the horizontal line from the world origin through the
					// target, MISSILE_DISTANCE (200) beyond the target. For example, with the
					// target at (300,0,400), the offset is (-0.6,0,-0.8) and the point is
					// (180,0,240). Because y is cleared after normalizing, a target off the ground
					// plane gets a shorter horizontal step.
					if (action_state == AIState.SetupGenerator)
					{
						((Boss008_SetupGeneratorTask)this.currentTask).PlayerTarget = m_Target;

						// ゲネレータ設置地点にターゲットを設定
						Vector3 targetPojsition = Vector3.zero;
						if (null != m_Target)
						{
							Vector3 offset = (Vector3.zero - m_Target.position).normalized;
							offset.y = 0;
							targetPojsition = m_Target.position + offset * MISSILE_DISTANCE;
						}
						// With no target, the point stays at the world origin.
						m_GenSetTarget.transform.position = targetPojsition;
						SetTarget( m_GenSetTarget.transform );
					}
					else if (action_state == AIState.CollectGenerator)
					{
						// m_CollectGenerator was filled in the same frame by UpdateAction when it
						// returned CollectGenerator.
						SetTarget( m_CollectGenerator.transform );
					}
					else if (action_state == AIState.FlashBomb)
					{
						// Each flash bomb starts its damage count from zero, so
						// FLASH_BOMB_DOWN_CNT hits are needed within one charge.
						m_charge_dmg_cnt = 0;
					}
					else if (action_state == AIState.Die || action_state == AIState.LastAttack_Die)
					{
						//!死亡時、生成されたGeneratorを爆破させる
						if (!SetupTarget())
						{
							DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");
						}

						// 敵ゲネレータの強制撤去
						if (null != m_boss08Collection)
						{
							// On death, every generator still standing is force-broken.
							m_boss08Collection.AllGeneratorForceBreak();
						}
					}
				}
			}
			break;
		}

		// 行動選択更新
		if (null != this.currentTask)
		{
			// 現在動作しているタスクの実行
			if (this.currentTask.Run())
			{
				SetTarget( null );
				currentTask.onFinish();
				payload = currentTask.TransParam;
				currentTask = null;
				prevTask = null;
				// 終了した場合は、ステートを有効にして次のスキルへ推移する
				this.Status = boss08Control.AIState.Invalid;
			}
		}
		// デフォルトタスクの更新
		SetupDefaultTask(payload);


		// モーション更新
		m_Motion.UpdateMotion();

		//-----------------
		// 移動
		//-----------------

		// 回転補助
		if (auto_aiming.Enable)
		{
			Quaternion auto_direction = new Quaternion();

			// The aiming helper turns toward Target and overrides the rotation set by the task.
			auto_aiming.Run(Target, m_Transform, ref auto_direction);

			// 回転設定
			m_MoveControl.Rotate = auto_direction;
		}

		// 移動補助
		if (auto_moving.Enable)
		{
			// 毎フレーム初期化
			Vector3 auto_move = new Vector3(0, 0, 0);

			// The movement helper computes a fresh vector each frame from Target and the current
			// rotation, so the rotation set above is already used.
			auto_moving.Run(Target, m_Transform, m_MoveControl.Rotate, out auto_move);

			// 移動設定
			m_MoveControl.MoveVec = auto_move;
		}

		// 状態変更
		if (m_Status != null)
		{
			// Death and form-change flags are read here, after the action was chosen, so they
			// affect the next frame's UpdateAction.
			m_DieFlg	   = m_Status.NowLife <= 0;
			m_changeState  = m_Status.IsChangeState();
			if (m_changeState)
			{
				// A form change causes a 1-second down, using the same path as a damage down.
				StartDown( 1f );
			}
		}

		// Applies the rotation and move vector from the helpers or tasks this frame.
		m_MoveControl.UpdateMove();

		// 飛行エフェクト
		HoveringEffectPos();

		// ダメージ制御
		if (null != m_BossDamage)
		{
			if (m_BossDamage.isDown)
			{
				// A later StartDown or StartBind in the same frame overwrites the time set here,
				// so the last caller wins.
				StartDown( m_BossDamage.DownTime );
			}
			if (m_BossDamage.isBind)
			{
				StartBind( m_BossDamage.BindTime );
			}
		}

		// Online, the HP values from BossComm overwrite the local life every frame.
		if (isOnline)
		{
			// ボスHP表示制御
			if (m_Status != null)
			{
				m_Status.NowLife	= m_BossComm.HP;
				m_Status.TempLife	= m_BossComm.TMPHP;
				m_Status.SetupLife( m_BossComm.MHP );
			}


			// 拘束時間更新
			if (0f < m_BossComm.BindTime && isTrapEnable)
			{
				// Remote bind and down are honoured only through isTrapEnable, so they never
				// interrupt Bind or Die.
				StartBind( m_BossComm.BindTime );
			}

			// 怯み時間更新
			if (m_BossComm.isDown && isTrapEnable)
			{
				StartDown( TRAP_DOWN_TIME );
			}

			// 最終攻撃行動受信
			m_LastAttack = m_BossComm.isLastAtk;

			// 一意情報受信
			BossUnqBeeRecv un_rcv = m_BossComm.GetUnqBeeRecv();
			if (un_rcv != null)
			{
				// 陣形設定番号受信
				m_comm_formation = un_rcv.formation;

				// チャージダウン受信
				if (0 < un_rcv.charge_down && m_flashBomb_charge)
				{
					// A received charge down has effect only while the flash bomb is actually
					// charging.
					StartChargeDown( TRAP_DOWN_TIME );
				}

				// ゲネレータ設置番号受信
				m_comm_gen_enable = un_rcv.gen_enable;
			}

			// Position, distance and the last-attack rate are sent every online frame.
			m_BossComm.SendPosition(m_Transform.position);
			m_BossComm.SendDistance(m_Transform.position);
			m_BossComm.SendRequestLastAttack( m_LastAttackRate );
		}
	}


	/// ターゲット設定
	bool SetupTarget()
	{
		// Returns false and leaves m_Target unchanged when no player is found. Callers only log
		// the failure.
		Transform	target	= null;


		//-----------------
		// オンライン処理
		//-----------------
		if (isOnline)
		{
			// The remote TargetNo is cached so the log line is written only when it changes.
			if (m_BossComm != null && m_target_no != m_BossComm.TargetNo)
			{
				m_target_no = m_BossComm.TargetNo;
				DebugUtil.LogZalvolio("### Comm receive TargetNo=" + m_target_no);
			}

			PlayerControl target_player = BossUtil.GetCommNoPlayer( m_target_no );
			if (target_player != null) target = target_player.transform;
		}
		else
		{
			// Offline, the target comes from the state decider's chosen attack target.
			if (m_StateDecide.AttackTarget != null) target = m_StateDecide.AttackTarget.transform;
		}


		if (null != target)
		{
			SetTarget( target );
			return(true);
		}

		return(false);
	}

	/// デフォルトタスクの、構え(リバイバル開始)状態でのセットアップ
	private bool SetupDefaultTask(BossStateTransParam _transParam)
	{
		// Runs when no task is running, or when the last one ended and left Status Invalid. A
		// stateForceLink of 0 means SkillWait, and any other value is cast to AIState. Status is
		// then set directly, without the ChangeStatus transition check.
		if (AIState.Invalid == Status || null == currentTask)
		{
			AIState nextState = AIState.Idle;
			if (null != _transParam)
			{
				if (0 == _transParam.stateForceLink)
					nextState = AIState.SkillWait;
				else
					nextState = (AIState)_transParam.stateForceLink;
			}
			currentTask = CreateNewStateTask( nextState );
			if (null != currentTask)
			{
				if (null != _transParam)
				{
					currentTask.TransParam = _transParam;
				}
				currentTask.onInit();
				currentTask.TransParam = null;
				this.Status = nextState;
				return(true);
			}
		}
		return(false);
	}
	
	// 行動決定
	AIState UpdateAction()
	{
		// Priority runs from death, to bind, to down or charge down, to generator setup, to
		// generator collection, to the decided or received action. The bind and down flags are
		// cleared when read, so each request produces one transition attempt.
		if (m_DieFlg)
		{
			// 死亡の場合は、ラストアタック用の行動を決定
			if (!isOnline) {
				m_LastAttack = UnityEngine.Random.value * 100f < m_LastAttackRate;
			}
			return(m_LastAttack ? AIState.LastAttack_Die : AIState.Die);
		}
		else if (m_bind)
		{
			// Cleared even if ChangeStatus later rejects Bind, so a rejected bind is dropped.
			m_bind = false;
			return( AIState.Bind );
		}
		else if (m_down || m_charge_down)
		{
			m_charge_down = false;
			m_down        = false;
			return( AIState.Down );
		}

		// Online, an action is taken only when BossComm flags an update with a positive ActionNo.
		// Otherwise execution falls through to Idle at the end.
		if (isOnline)
		{
			// 通信から今回行動の取得
			if (m_BossComm.isActionUpdate && 0 < m_BossComm.ActionNo)
			{
				// ゲネレータ設置指示を受信していて、今回のアクションが"設置可能対象"である場合は設置を優先する
				if ((m_boss08Collection != null) && m_boss08Collection.isSetupGenerator() && m_comm_gen_enable > 0) {
					// オンラインの場合
					if (m_BossComm.isTarget)
					{
						// ターゲットの場合は受信の陣形設定を送信
						BossCommBee comm = m_BossComm.CommUnq as BossCommBee;
						if (comm != null) {
							comm.SendBeeFormationSetup();
						}
					}
					// 各クライアントのいずれかで陣形番号を使用する
					m_formationNo = m_comm_formation;
					// A received formation outside the prefab array becomes 0. For example, -1, or
					// 5 with 5 prefabs, both become 0.
					m_formationNo = (m_formationNo < 0 || m_formationNo >= m_GeneratorPrefab.Length) ? 0 : m_formationNo;
					return AIState.SetupGenerator;
				}
				else if ((m_boss08Collection != null) && m_boss08Collection.isCollectGenerator(ref m_CollectGenerator))
				{
					return AIState.CollectGenerator;
				}
				else
				{
					// The received number is used directly as the AIState, so its values must
					// match the enum order.
					return (AIState)m_BossComm.ActionNo;
				}

			}
		} else {

			// ゲネレータが設置可能かつ、ゲネレータの生成最大数まで達していなければ設置を優先する
			if ((m_boss08Collection != null) && m_boss08Collection.isSetupGenerator()) {
				// オフラインの場合は段階に合わせた陣形設定を利用する。
				int generator_form_begin;
				int generator_form_end;
				if (LifeState == BossStatus.LifeState.First) {
					generator_form_begin = FIRST_FORMATION_MIN_NO;		// 第一形態(3)
					generator_form_end = FIRST_FORMATION_MAX_NO;
				} else {
					generator_form_begin = MIDDLE_FORMATION_MIN_NO;		// 第二形態(6)
					generator_form_end = MIDDLE_FORMATION_MAX_NO;
				}
				// When the range is empty (end <= begin), formation 0 is used.
				m_formationNo = generator_form_end > generator_form_begin ? UnityEngine.Random.Range(generator_form_begin, generator_form_end) : 0;
				m_formationNo = (m_formationNo < 0 || m_formationNo >= m_GeneratorPrefab.Length) ? 0 : m_formationNo;
				return AIState.SetupGenerator;
			}
			else if ((m_boss08Collection != null) && m_boss08Collection.isCollectGenerator(ref m_CollectGenerator))
			{
				return AIState.CollectGenerator;
			}
			else
			{
				m_StateDecide.DecideState();
				return(m_run_nextState);
			}
		}

		// Reached online when no new action is flagged.
		return AIState.Idle;
	}

	//---------------
	// タスク生成
	public BossStateTask CreateNewStateTask(AIState _state)
	{
		// Builds and wires a task for the state. Any state without a case, currently Damage, falls
		// to the bare Idle task at the end, with no StateElement and no aiState.
		BossStateTask		task	= null;

		auto_moving.MaxSpeed		= m_moveSpeed;
		auto_aiming.AimingSpeed		= m_rotSpeed;

		switch (_state)
		{
		// Invalid and Idle both produce the Idle task with the Idle element.
		case AIState.Invalid:
		case AIState.Idle:
			task					= new Boss008_IdleTask(m_Motion);
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.Idle);
			break;
		case AIState.Damage:
			break;
		// DownTime is the value last written by StartDown or StartChargeDown.
		case AIState.Down:
			task					= new Boss008_DownTask(m_Motion);
			task.MotionLinkUtil		= m_LinkUtil;
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.MoveControl		= m_MoveControl;
			((Boss008_DownTask)task).DownTime			= m_DownTime;
			((Boss008_DownTask)task).BossObject			= this;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.Down);
			break;
		case AIState.Bind:
			task					= new Boss008_BindTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			((Boss008_BindTask)task).NodeChildlen		= m_NodeChildlen;
			((Boss008_BindTask)task).BindTime			= m_BindTime;
			((Boss008_BindTask)task).BindEffect			= m_BindEffectPrefab;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.Bind);
			break;
		case AIState.Die:
			task					= new Boss008_DieTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.MotionLinkUtil		= m_LinkUtil;
			task.CollectNode		= m_BossModelNode;
			task.MoveControl		= m_MoveControl;
			((Boss008_DieTask)task).FinishEffect		= m_FinishEffectPrefab;
			((Boss008_DieTask)task).BossObject			= this;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.Die);
			break;
		case AIState.LastAttack_Die:
			task					= new Boss008_LastAttackDieTask(m_Motion);
			task.MotionLinkUtil		= m_LinkUtil;
			task.CollectNode		= m_BossModelNode;
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.MoveControl		= m_MoveControl;
			task.BossAttack			= m_Attack;
			// Reading WeaponGroupNo consumes it, which resets it to -1.
			task.WeaponGroupNo		= WeaponGroupNo;
			((Boss008_LastAttackDieTask)task).BossObject	= this;
			((Boss008_LastAttackDieTask)task).FinishEffect	= m_FinishEffectPrefab;
			((Boss008_LastAttackDieTask)task).BossObject	= this;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.LastAttack_Die);
			break;
		case AIState.Run:
			task			= new Boss008_RunTask(m_Motion);
			task.StateElement	= this.m_StateCtrl.GetElement((int)AIState.Run);
			break;
		case AIState.BreastCannon:
			task					= new Boss008_BreastCannonTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.BossAttack			= m_Attack;
			task.SkillDist			= CANNON_DISTANCE;
			task.SkillAngle			= CANNON_ANGLE;
			task.WeaponGroupNo		= WeaponGroupNo;
			((BossAimandMovingTask)task).initialSpeed = CANNON_SPEED;
			task.LoopPartLength		= BREAST_CANNON_LOOP_LENGTH;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.BreastCannon);
			break;
		case AIState.BackMissile1:
		// Both missile states share one task type, and the StateElement is taken from whichever
		// state was requested.
		case AIState.BackMissile2:
			task					= new Boss008_BackMissileTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.BossAttack			= m_Attack;
			task.SkillDist			= MISSILE_DISTANCE;
			task.SkillAngle			= MISSILE_ANGLE;
			task.ShotTimes			= MISSILE_SHOT_TIMES;
			task.LoopPartLength		= MISSILE_LOOP_LENGTH;
			task.ShotTimesList		= fa_missile_shot_sec;
			task.WeaponGroupNo		= WeaponGroupNo;
			((BossAimandMovingTask)task).initialSpeed = MISSILE_SPEED;
			task.StateElement		= this.m_StateCtrl.GetElement((int)_state);
			break;
		case AIState.NeedleAttack:
			task					= new Boss008_NeedleAttackTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.BossAttack			= m_Attack;
			task.SkillDist			= NEEDLE_DISTANCE;
			task.SkillAngle			= NEEDLE_ANGLE;
			task.WeaponGroupNo		= WeaponGroupNo;
			((BossAimandMovingTask)task).initialSpeed = NEEDLE_SPEED;
			((Boss008_NeedleAttackTask)task).AttachTransform = m_Transform;
			((Boss008_NeedleAttackTask)task).NeedleCollider = m_NeedleCollider;
			((Boss008_NeedleAttackTask)task).NeedleEffect	= m_NeedleEffectPrefab;
			((Boss008_NeedleAttackTask)task).NeedleEffectPos	= m_NeedleEffectPos;
			// FlashBomb reads the same weapon parameter index.
			task.SkillWepParam		= AttackData.GetWeaponParam( 3 );
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.NeedleAttack);
			break;
		case AIState.FlashBomb:
			task					= new Boss008_FlashBombTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.MotionLinkUtil		= m_LinkUtil;
			task.CollectNode		= m_BossModelNode;
			task.BossAttack			= m_Attack;
			task.SkillDist			= FLASH_BOMB_DISTANCE;
			task.SkillAngle			= FLASH_BOMB_ANGLE;
			task.SkillWepParam		= AttackData.GetWeaponParam( 3 );
			task.LoopPartLength		= MISSILE_LOOP_LENGTH;
			task.WeaponGroupNo		= WeaponGroupNo;
			((BossAimandMovingTask)task).initialSpeed = FLASH_BOMB_SPEED;
			((Boss008_FlashBombTask)task).BossObject		= this;
			((Boss008_FlashBombTask)task).FlashBombEffectPrefab	= m_FlashBombEffectPrefab;
			task.StateElement		= m_StateCtrl.GetElement((int)AIState.FlashBomb);
			break;
		case AIState.SkillWait:
			task					= new Boss008_SkillWaitTask(m_Motion);
			task.autoMoving			= auto_moving;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.SkillWait);
			break;
		case AIState.SetupGenerator:
			task					= new Boss008_SetupGeneratorTask(m_Motion);
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.MotionLinkUtil		= m_LinkUtil;
			task.BossAttack			= m_Attack;
			task.SkillDist			= SETGEN_DISTANCE;
			task.SkillAngle			= SETGEN_ANGLE;
			((BossAimandMovingTask)task).initialSpeed = SETGEN_SPEED;
			((Boss008_SetupGeneratorTask)task).GenPrefab		= m_GeneratorPrefab[m_formationNo];
			((Boss008_SetupGeneratorTask)task).CreatePos		= this.gameObject;
			((Boss008_SetupGeneratorTask)task).BossComm			= m_BossComm;
			((Boss008_SetupGeneratorTask)task).GeneratorObj		= m_GeneratorObj;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.SetupGenerator);
			break;
		case AIState.CollectGenerator:
			task					= new Boss008_CollectGeneratorTask(m_Motion);
			task.MotionLinkUtil		= m_LinkUtil;
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.SkillDist			= SETGEN_DISTANCE;
			task.SkillAngle			= SETGEN_ANGLE;
			((BossAimandMovingTask)task).initialSpeed = SETGEN_SPEED;
			((Boss008_CollectGeneratorTask)task).GeneratorTarget = m_CollectGenerator;
			((Boss008_CollectGeneratorTask)task).BossComm		= m_BossComm;
			((Boss008_CollectGeneratorTask)task).GeneratorObj	= m_GeneratorObj;
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.CollectGenerator);
			break;
		case AIState.CollectAfter:
			task					= new Boss008_CollectAfterTask(m_Motion);
			task.MotionLinkUtil		= m_LinkUtil;
			task.autoAiming			= auto_aiming;
			task.autoMoving			= auto_moving;
			task.CollectNode		= m_BossModelNode;
			task.BossAttack			= m_Attack;
			task.WeaponGroupNo		= WeaponGroupNo;
			task.LoopPartLength		= BREAST_CANNON_LOOP_LENGTH;
			// CollectAfter picks its target while being built, rather than in Update's skill
			// check.
			SetupTarget();
			// Ranks 3–4 wait 10 s and attack while moving. Ranks 5–6 wait 5 s, turn for 1 s and
			// attack without moving. Any other rank waits 15 s without attacking.
			switch (BossWepParamCollection.BossRank)
			{
			case 3:
			case 4:
				((Boss008_CollectAfterTask)task).WaitTime	= 10.0f;
				((Boss008_CollectAfterTask)task).TurnTime	= 3.0f;
				((Boss008_CollectAfterTask)task).Attack		= true;
				((Boss008_CollectAfterTask)task).Move		= true;
				break;
			case 5:
			case 6:
				((Boss008_CollectAfterTask)task).WaitTime	= 5.0f;
				((Boss008_CollectAfterTask)task).TurnTime	= 1.0f;
				((Boss008_CollectAfterTask)task).Attack		= true;
				((Boss008_CollectAfterTask)task).Move		= false;
				break;
			default:	// RANKなし(1,2)
				((Boss008_CollectAfterTask)task).WaitTime	= 15.0f;
				((Boss008_CollectAfterTask)task).TurnTime	= 3.0f;
				((Boss008_CollectAfterTask)task).Attack		= false;
				((Boss008_CollectAfterTask)task).Move		= true;
				break;
			}
			task.StateElement		= this.m_StateCtrl.GetElement((int)AIState.CollectAfter);
			break;
		}

		if (null != task)
		{
			// aiState is stamped only on tasks built by a case above.
			task.aiState = (int)_state;
			return task;
		}

		return( new Boss008_IdleTask(m_Motion) );
	}
	
	//---------------
	// ステート遷移設定
	public void SetNextState(AIState _state)
	{
		// This setter is how an outside decider hands the next offline state to UpdateAction.
		m_run_nextState = _state;
	}

	//---------------
	// ターゲット設定
	public void SetTarget(Transform _target)
	{
		m_Target		= _target;
	}

	//---------------
	// 怯み時間開始
	void StartDown(float _time)
	{
		// A new call replaces any pending down time. Update clears the flag when the Down state is
		// requested.
		m_down				= true;
		m_DownTime			= _time;
	}

	//---------------
	// 拘束時間開始
	void StartBind(float _time)
	{
		m_bind				= true;
		m_BindTime			= _time;
	}

	//---------------
	// チャージボムダウン時間開始
	void StartChargeDown(float _time)
	{
		// Shares m_DownTime with StartDown, so the Down task uses whichever time was written last.
		m_charge_down		= true;
		m_DownTime			= _time;
	}

	// 飛行エフェクト生成
	public void CreateHoveringEffect()
	{
		// Creates at most one hovering effect, placed under m_HoveringEffectPos.
		if (null == m_hoverEffectObj)
		{
			m_hoverEffectObj = PrefabCreate.Create( m_HoveringEffectPrefab, m_HoveringEffectPos, false );
		}
	}

	// 飛行エフェクト削除
	public void DeleteHoveringEffect()
	{
		if (null != m_hoverEffectObj)
		{
			Destroy( m_hoverEffectObj );
		}
	}

	// 飛行エフェクト補正
	void HoveringEffectPos()
	{
		// Casts straight down up to 3000 units against layer 14 only and snaps the effect to the
		// hit point. On a miss, the effect stays where it was.
		if (null != m_hoverEffectObj && null != m_EffectAttachObj)
		{
			Vector3 Pos = m_EffectAttachObj.position;
			Vector3 Dir = -Vector3.up;
			RaycastHit Hit = new RaycastHit();
			bool Result = Physics.Raycast( Pos, Dir, out Hit, 3000f, ( 1 << 14 ) );
			if (Result) m_hoverEffectObj.transform.position = Hit.point;
		}
	}
	
	// ダメージ情報からチャージボム用カウントを更新
	void DamageProc(ShotHitInfo _info)
	{
		// Only DAMAGE and TRAP_BOMB hits count, and only while charging in the FlashBomb state.
		if (WeaponParam.DamageType.DAMAGE == _info.damageType || WeaponParam.DamageType.TRAP_BOMB == _info.damageType)
		{
			if (m_flashBomb_charge && Status == AIState.FlashBomb)
			{
				m_charge_dmg_cnt ++;
				if (m_charge_dmg_cnt >= FLASH_BOMB_DOWN_CNT)
				{
					m_charge_dmg_cnt = 0;
					StartChargeDown( TRAP_DOWN_TIME );
				}
			}
		}
	}
	
	// ステート待ち時間の設定
	private void SetIdleTime( BossWeponSkillParam _skill_param )
	{
		// Does nothing unless both the skill parameters and a running task exist.
		if (_skill_param != null && null != currentTask)
		{
			currentTask.AfterSkillWait = _skill_param.afterSkillWait;
		}
	}

	//---------------
	// このオブジェクトにボスのモデルとアニメーションを結合する
	void BunbleInit(GameObject _model_obj)
	{
		// The bind-once guard, together with the null argument check, makes repeat calls do
		// nothing.
		if (m_bundle_init || _model_obj == null) {
			return;
		}
		// 結合済み
		m_bundle_init = true;


		//-----------------
		// モデルのインスタンスを生成
		//-----------------
		m_BossModel = _model_obj;
		if (null == m_BossModel)
		{
			Debug.LogError("Boss Model is NULL!! Check Setting Prefab");
		}
		// The model is renamed after it is bound.
		m_BossModel.name = "boss008";
		m_BossModelNode		= new CollectNode(m_BossModel);

		// モデルに攻撃位置等を設置
		BossUtil.SetAttachGameObject( m_BossModel, gameObject );

		// Animation
		m_Motion = new boss08Motion( m_BossModel.GetComponent< Animation >() );


		// 初期状態を待機に設定
		m_Motion.SetAnimation( 1, 0.3f );

		// モーションリンクユーティリティ
		Animation anim = m_BossModel.GetComponent< Animation >();
		// The link utility is initialized with the model's Animation component.
		if (m_LinkUtil != null)
		{
			m_LinkUtil.Init( anim );
		}

		// Top Bind node
		m_NodeTop							= m_BossModelNode.GetNode("boss_node_top");
		// GetComponentsInChildren includes the top node itself. The whole array is handed to Bind
		// tasks.
		m_NodeChildlen						= m_NodeTop.GetComponentsInChildren<Transform>();

		// ロックオンマーカーの設定
		BossUtil.SetAttachGameObject( m_LockObject, m_BossModelNode.GetNode( "nc_b_abd" ) );
		// Lock-on and no-enter markers are attached to named model nodes, and m_NoEnter needs
		// entries 0 and 1.
		BossUtil.SetAttachGameObject( m_NoEnter[0], m_BossModelNode, "nc_b_body" );
		BossUtil.SetAttachGameObject( m_NoEnter[1], m_BossModelNode, "nc_b_gene" );
		BossUtil.SetAttachGameObject( m_ShotTarget, m_BossModelNode, "nc_b_body" );

		// ゲネレータのノードを取得する。直接抽出
		m_GeneratorObj						= new GameObject[5];
		// Five generator nodes are looked up by name and handed to the setup and collect tasks.
		m_GeneratorObj[0]					= m_BossModelNode.GetNode("b08_g01");
		m_GeneratorObj[1]					= m_BossModelNode.GetNode("b08_g02");
		m_GeneratorObj[2]					= m_BossModelNode.GetNode("b08_g03");
		m_GeneratorObj[3]					= m_BossModelNode.GetNode("b08_g04");
		m_GeneratorObj[4]					= m_BossModelNode.GetNode("b08_g05");

		// エフェクト貼付位置
		m_EffectAttachObj					= m_BossModelNode.GetNodeTransform( "nc_b_abd" );

		// ホバリングエフェクトの生成
		CreateHoveringEffect();
	}
}
