/*
 * Builds legacy Animation clip names from the active weapon's motion header plus a name for each
 * animation type, and cross-fades to them. Actions set animationType or animationUpper.
 * UpdateAnimation prefers the upper-body clip when one is set and replays only when the clip name
 * changes or a different action object is current. GetMotionAllBodyTime returns clip lengths that
 * actions use as timers, so those lengths depend on the weapon active when they are read.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのアニメーション制御
/// 武器のモーション種別の頭文字(aslt など)とアニメーション種別の名前を繋げた名前のクリップを、
/// アバターのレガシーAnimationで再生する
/// </summary>
public sealed class PlayerAnimationControl
{
	/// <summary>
	/// 全身アニメーションの種類
	/// </summary>
	public enum AnimationType
	{
		Invalid,
		Idle,
		Walk,
		WalkLock,
		AttackWait,
		AttackStart,
		Attack,
		AttackEnd,
		AttackNkockBack,
		StepRightStart,
		StepRightEnd,
		StepLeftStart,
		StepLeftEnd,
		StepBackStart,
		StepBackEnd,
		StepLoop,
		StepRightCancelAttackStart,
		StepRightCancelAttackEnd,
		StepLeftCancelAttackStart,
		StepLeftCancelAttackEnd,
		StepBackCancelAttackStart,
		StepBackCancelAttackEnd,
		TrapSetStart,
		TrapSetLoop,
		TrapSetEnd,
		Damage,
		DamageShort,
		Down,
		DownLoop,
		DownTornade,
		WakeUp,
		Dead,
		ItemUse,
		Reload,
		OverBoostStart,
		OverHeat,
		MissionSuccess,
		MissionFailed,
	}

	/// <summary>
	/// 上半身アニメーションの種類
	/// </summary>
	public enum AnimationUpper
	{
		Invalid,
		AttackWait,
		AttackStart,
		Attack,
		AttackEnd,
		AttackNkockBack,
		Reload,
	}

	/// <summary>
	/// Example names: a sniper weapon with Attack gives "snip_attack", and an assault weapon with
	/// the upper-body Reload gives "aslt_up_reload".
	/// </summary>
	private const string NAME_HEADER_ASSAULT	= "aslt";
	private const string NAME_HEADER_SNIPER		= "snip";
	private const string NAME_HEADER_BAZOOKA	= "bzk";
	private const string NAME_HEADER_TRAP		= "trap";
	private const string NAME_UPPER				= "up_";

	/// <summary>
	/// Every clip switch uses this same 0.1 s cross-fade.
	/// </summary>
	private const float CROSS_FADE_TIME			= 0.1f;

	private PlayerControl	m_player;
	private Animation		m_animation;
	private AnimationType	m_animationType		= AnimationType.Idle;
	private AnimationUpper	m_animationUpper	= AnimationUpper.Invalid;
	/// <summary>
	/// The empty name never matches a clip, so the first UpdateAnimation always plays.
	/// </summary>
	private string			m_playName			= string.Empty;
	/// <summary>
	/// This is the action that triggered the last play. It is compared by reference to detect a new
	/// action that uses the same clip.
	/// </summary>
	private PlayerAction	m_playAction;

	/// <summary>
	/// アバターを生成してプレイヤーのアニメーションを初期化する
	/// </summary>
	/// <param name="_player">プレイヤー</param>
	/// <param name="_avatarPrefab">PlayerAvatarとAnimationを持つアバターのプレハブ</param>
	/// <param name="_baseModelPrefab">アバターのパーツを持つベースモデル</param>
	public PlayerAnimationControl( PlayerControl _player, Object _avatarPrefab, Object _baseModelPrefab )
	{
		m_player = _player;

		// ベースモデルは全プレイヤーで共有する
		PlayerAnimationStore store = PlayerAnimationStore.instance;
		// The first caller's base model prefab is kept, and later callers' prefabs are ignored.
		if( store.baseModel == null )
		{
			store.baseModel = _baseModelPrefab;
		}

		GameObject avatar = Object.Instantiate( _avatarPrefab ) as GameObject;
		_player.InitAnimation( avatar );

		// This field is read from the player right after InitAnimation, so that call supplies the
		// Animation component used here.
		m_animation = _player.attachAnimation;
	}

	/// <summary>
	/// 全身アニメーションの種類
	/// </summary>
	public AnimationType animationType
	{
		get	{ return m_animationType; }
		set	{ m_animationType = value; }
	}

	/// <summary>
	/// 上半身アニメーションの種類
	/// </summary>
	public AnimationUpper animationUpper
	{
		get	{ return m_animationUpper; }
		set	{ m_animationUpper = value; }
	}

	/// <summary>
	/// 攻撃時の射撃角度を上半身にかけるかどうか
	/// </summary>
	public bool enableAttackMoveAngle
	{
		get
		{
			// Any upper-body clip except Reload turns on the firing angle. Otherwise, only the
			// whole-body attack types do.
			if( m_animationUpper != AnimationUpper.Invalid && m_animationUpper != AnimationUpper.Reload )
			{
				return true;
			}

			switch( m_animationType )
			{
			case AnimationType.AttackWait:
			case AnimationType.AttackStart:
			case AnimationType.Attack:
			case AnimationType.AttackEnd:
			case AnimationType.AttackNkockBack:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 武器のモーション種別からアニメーション名の頭文字を取得する
	/// </summary>
	public static string GetAnimationNameHeader( WeaponParam _param )
	{
		if( _param == null )
		{
			// With no parameters, the assault header is used.
			return NAME_HEADER_ASSAULT;
		}

		switch( _param.playerMotionType )
		{
		case WeaponParam.PlayerMotionType.MOTION_SNIPER:
			return NAME_HEADER_SNIPER;
		case WeaponParam.PlayerMotionType.MOTION_BAZOOKA:
			return NAME_HEADER_BAZOOKA;
		case WeaponParam.PlayerMotionType.MOTION_TRAP:
			return NAME_HEADER_TRAP;
		default:
			return NAME_HEADER_ASSAULT;
		}
	}

	/// <summary>
	/// 全身アニメーションのクリップ名を取得する
	/// </summary>
	public static string GetAnimationAllBodyName( AnimationType _type, string _header )
	{
		return _header + "_" + GetAllBodyName( _type );
	}

	/// <summary>
	/// 全身アニメーションの長さ（秒）を取得する
	/// </summary>
	public float GetMotionAllBodyTime( AnimationType _type )
	{
		// A missing clip gives 0, so actions that time themselves with it finish on their first
		// update.
		AnimationState state = m_animation[ GetAnimationAllBodyName( _type, nameHeader ) ];
		if( state == null )
		{
			return 0f;
		}

		return state.length;
	}

	/// <summary>
	/// 全身アニメーションの再生速度を変える
	/// </summary>
	public void SetAnimationAllBodySpeed( AnimationType _type, float _speed )
	{
		AnimationState state = m_animation[ GetAnimationAllBodyName( _type, nameHeader ) ];
		if( state != null )
		{
			// Only the state under the current weapon's header is changed. The same type under
			// another header keeps its speed.
			state.speed = _speed;
		}
	}

	/// <summary>
	/// 指定されているアニメーションを再生する
	/// 上半身アニメーションの指定があればそちらを優先する
	/// </summary>
	public void UpdateAnimation()
	{
		string header = nameHeader;
		string name;
		bool loop;

		if( m_animationUpper != AnimationUpper.Invalid )
		{
			// Upper-body names add "up_" after the header, for example "bzk_up_attack".
			name = header + "_" + NAME_UPPER + GetUpperName( m_animationUpper );
			// Only the upper-body AttackWait and Attack clips loop. The others hold their last
			// frame.
			loop = ( m_animationUpper == AnimationUpper.AttackWait || m_animationUpper == AnimationUpper.Attack );
		}
		else
		{
			name = GetAnimationAllBodyName( m_animationType, header );
			loop = IsLoop( m_animationType );
		}

		// 別のクリップか、新しいアクションが始まった時に再生し直す
		PlayerAction action = m_player.action;
		// The same clip with the same action does nothing. A null action with an unchanged name
		// also never replays.
		if( name == m_playName && ( action == null || action == m_playAction ) )
		{
			return;
		}

		AnimationState state = m_animation[ name ];
		if( state != null )
		{
			// The wrap mode is set on every play, so a clip shared by different types still gets
			// the right mode.
			state.wrapMode = loop ? WrapMode.Loop : WrapMode.ClampForever;
			if( name == m_playName )
			{
				// The clip is rewound so that a new action using the same clip starts from its
				// beginning.
				state.time = 0f;
			}
		}

		m_animation.CrossFade( name, CROSS_FADE_TIME );

		m_playName = name;
		m_playAction = action;
	}

	/// <summary>
	/// 現在の武器のアニメーション名の頭文字
	/// </summary>
	private string nameHeader
	{
		get
		{
			PlayerWeapon weapon = m_player.weaponManager.activeWeapon;
			if( weapon == null )
			{
				// With no active weapon, the assault header is used.
				return NAME_HEADER_ASSAULT;
			}

			// The header always comes from the weapon's ACT1 parameters.
			return GetAnimationNameHeader( weapon.GetWeaponParam( WeaponData.ActionType.ACT1 ) );
		}
	}

	private static bool IsLoop( AnimationType _type )
	{
		switch( _type )
		{
		case AnimationType.Idle:
		case AnimationType.Walk:
		case AnimationType.WalkLock:
		case AnimationType.AttackWait:
		case AnimationType.StepLoop:
		case AnimationType.TrapSetLoop:
		case AnimationType.DownLoop:
		case AnimationType.OverHeat:
			return true;
		}

		return false;
	}

	private static string GetAllBodyName( AnimationType _type )
	{
		switch( _type )
		{
		case AnimationType.Idle:						return "footwork";
		case AnimationType.Walk:						return "run";
		case AnimationType.WalkLock:					return "walk";
		case AnimationType.AttackWait:					return "attack_wait";
		case AnimationType.AttackStart:					return "attack_start";
		case AnimationType.Attack:						return "attack";
		case AnimationType.AttackEnd:					return "attack_end";
		case AnimationType.AttackNkockBack:				return "attack_knockback";
		case AnimationType.StepRightStart:				return "step_r_start";
		case AnimationType.StepRightEnd:				return "step_r_end";
		case AnimationType.StepLeftStart:				return "step_l_start";
		case AnimationType.StepLeftEnd:					return "step_l_end";
		case AnimationType.StepBackStart:				return "step_b_start";
		case AnimationType.StepBackEnd:					return "step_b_end";
		case AnimationType.StepLoop:					return "step_loop";
		case AnimationType.StepRightCancelAttackStart:	return "step_r_attack_start";
		case AnimationType.StepRightCancelAttackEnd:	return "step_r_attack_end";
		case AnimationType.StepLeftCancelAttackStart:	return "step_l_attack_start";
		case AnimationType.StepLeftCancelAttackEnd:		return "step_l_attack_end";
		case AnimationType.StepBackCancelAttackStart:	return "step_b_attack_start";
		case AnimationType.StepBackCancelAttackEnd:		return "step_b_attack_end";
		case AnimationType.TrapSetStart:				return "trap_set_start";
		case AnimationType.TrapSetLoop:					return "trap_set_loop";
		case AnimationType.TrapSetEnd:					return "trap_set_end";
		case AnimationType.Damage:						return "damage";
		case AnimationType.DamageShort:					return "damage_short";
		case AnimationType.Down:						return "down";
		case AnimationType.DownLoop:					return "down_loop";
		case AnimationType.DownTornade:					return "down_tornado";
		case AnimationType.WakeUp:						return "wakeup";
		case AnimationType.Dead:						return "dead";
		case AnimationType.ItemUse:						return "item";
		case AnimationType.Reload:						return "reload";
		case AnimationType.OverBoostStart:				return "over_boost";
		case AnimationType.OverHeat:					return "over_heat";
		case AnimationType.MissionSuccess:				return "win";
		case AnimationType.MissionFailed:				return "lose";
		// Invalid and any unlisted type fall back to the Idle clip name.
		default:										return "footwork";
		}
	}

	private static string GetUpperName( AnimationUpper _upper )
	{
		switch( _upper )
		{
		case AnimationUpper.AttackWait:			return "attack_wait";
		case AnimationUpper.AttackStart:		return "attack_start";
		case AnimationUpper.Attack:				return "attack";
		case AnimationUpper.AttackEnd:			return "attack_end";
		case AnimationUpper.AttackNkockBack:	return "attack_knockback";
		case AnimationUpper.Reload:				return "reload";
		// Invalid falls back to the AttackWait upper-body clip.
		default:								return "attack_wait";
		}
	}
}
