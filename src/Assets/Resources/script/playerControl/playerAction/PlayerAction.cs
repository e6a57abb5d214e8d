/*
 * Base class for one player action, such as an attack, reload, step or damage reaction. It holds
 * the action's kind, its animations, and a set of flags and overrides exposed through public
 * properties. Subclasses implement Start, Update and DownBreak, and call SetEnd to finish. All
 * flags start false, speed and direction start at zero, and the whole-body animation starts as
 * Invalid.
 */
using UnityEngine;

public abstract class PlayerAction {
	public enum Type {
		INVALID,            //無効値
		CHARGE_ATTACK,      //Charge
		DAMAGE,             //被ダメ
		DOWN,               //ダウン
		ITEM_USE,           //アイテム使用
		JUMP_LANDING,       //ジャンプ着地
		MISSION_END,        //ミッション終了
		OVER_BOOST_START,   //オーバーブースト開始
		RELOAD,             //リロード
		SNIPER_RIFLE,       //Sniper
		TRAP_SET,           //トラップ設置
		WEAPON_ATTACK,      //通常攻撃
		STEP,               //回避
		OVER_HEAT,          //オーバーヒート
		DEAD,               //撃破
		DOWN_TORNADE,       //竜巻ダウン
	}
	
	/// <summary>
	/// Only the player, type and whole-body animation are set here; the upper-body animation keeps
	/// its enum default.
	/// </summary>
	public PlayerAction( PlayerControl _player, Type _type ) {
		m_player = _player;
		m_type = _type;
		m_animationAllBody = PlayerAnimationControl.AnimationType.Invalid;
	}
	
	public PlayerControl player {
		get { return m_player; }
	}
	
	public Type type {
		get { return m_type; }
	}
	
	public bool isEnd {
		get { return m_end; }
	}
	
	public PlayerAnimationControl.AnimationType animationAllBody {
		get { return m_animationAllBody; }
		set { m_animationAllBody = value; }
	}
	
	public PlayerAnimationControl.AnimationUpper animationUpper {
		get { return m_animationUpper; }
		set { m_animationUpper = value; }
	}
	
	public bool isDown {
		get { return m_isDown; }
		set { m_isDown = value; }
	}
	
	public bool moveEnable {
		get { return m_moveEnable; }
		set { m_moveEnable = value; }
	}
	
	public bool autoRotateEnable {
		get { return m_autoRotateEnable; }
		set { m_autoRotateEnable = value; }
	}
	
	public bool needLock {
		get { return m_needLock; }
		set { m_needLock = value; }
	}
	
	public bool needLockExit {
		get { return m_needLockExit; }
		set { m_needLockExit = value; }
	}
	
	public bool needHoldLock {
		get { return m_needHoldLock; }
		set { m_needHoldLock = value; }
	}
	
	public bool disableForce {
		get { return m_disableForce; }
		set { m_disableForce = value; }
	}
	
	public bool enableAttackAct1 {
		get { return m_enableAttackAct1; }
		set { m_enableAttackAct1 = value; }
	}
	
	public bool enableAttackAct2 {
		get { return m_enableAttackAct2; }
		set { m_enableAttackAct2 = value; }
	}
	
	public bool enableAttackAct3 {
		get { return m_enableAttackAct3; }
		set { m_enableAttackAct3 = value; }
	}
	
	public bool enableWeaponChange {
		get { return m_enableWeaponChange; }
		set { m_enableWeaponChange = value; }
	}
	
	public bool enableOverBoostStart {
		get { return m_enableOverBoostStart; }
		set { m_enableOverBoostStart = value; }
	}
	
	public bool speedOverRide {
		get { return m_speedOverRide; }
		set { m_speedOverRide = value; }
	}
	
	public bool speedOverRideY {
		get { return m_speedOverRideY; }
		set { m_speedOverRideY = value; }
	}
	
	public bool enableRotationOverRide {
		get { return m_enableRotationOverRide; }
		set { m_enableRotationOverRide = value; }
	}
	
	/// <summary>
	/// The property is backed by m_direction, not by a field of the same name.
	/// </summary>
	public Vector3 overRideDirection {
		get { return m_direction; }
		set { m_direction = value; }
	}
	
	public Vector3 speed {
		get { return m_speed; }
		set { m_speed = value; }
	}
	
	public bool enableSuperArmor {
		get { return m_enableSuperArmor; }
		set { m_enableSuperArmor = value; }
	}

	/// <summary>
	/// Each subclass decides what its bool result means.
	/// </summary>
	public abstract bool Start();
	public abstract void Update();
	public abstract void DownBreak();
	
	/// <summary>
	/// This is one-way: nothing in the class clears the end flag, so isEnd stays true once set.
	/// </summary>
	protected void SetEnd() {
		m_end = true;
	}
	
	private PlayerControl m_player;
	private PlayerAnimationControl.AnimationType m_animationAllBody;
	private PlayerAnimationControl.AnimationUpper m_animationUpper;
	private Type m_type;
	private bool m_end;
	private bool m_moveEnable;
	private bool m_autoRotateEnable;
	private bool m_needLock;
	private bool m_needLockExit;
	private bool m_enableAttackAct1;
	private bool m_enableAttackAct2;
	private bool m_enableAttackAct3;
	private bool m_enableWeaponChange;
	private bool m_enableOverBoostStart;
	private bool m_enableRotationOverRide;
	private bool m_enableSuperArmor;
	private bool m_isDown;
	private bool m_needHoldLock;
	private bool m_disableForce;
	private Vector3 m_speed;
	private bool m_speedOverRide;
	private bool m_speedOverRideY;
	private Vector3 m_direction;
}
