/*
 * Runs a player's charge attack as a four-state machine that Update steps once per frame. While
 * the attack trigger is held, Main builds up a charge, caps it at the weapon's full charge time
 * and publishes it to the weapon's attack3Charge. Missile weapons also add multi-locks at timed
 * intervals. On release, laser weapons enter ChargeLaser, which spawns a fire-point effect and a
 * laser aimed at the lock target, then drains the charge. Other weapons fire at once. Both paths
 * then time the knock-back and end motions in FireAfter and FireEnd before Clear removes the
 * effect, stops the laser and zeroes the charge.
 */
using System;

using UnityEngine;

public sealed class PlayerActionChargeAttack : PlayerAction
{
	private const float LASER_ERASE_TIME = 0.3f;

	private PlayerWeapon m_weapon;

	private PlayerWeaponSingle m_single;

	private WeaponParam m_param;

	private WeaponData.ActionType m_actionType;

	/// <summary>
	/// Holds the charge amount in Main, then elapsed seconds in FireAfter and FireEnd, and is reset
	/// to 0 at each of those transitions.
	/// </summary>
	private float m_timer;

	/// <summary>
	/// Unscaled seconds since the last multi-lock was added.
	/// </summary>
	private float m_lockTimer;

	/// <summary>
	/// Set only for CHARGE_SPREAD; for other types it stays 0, so FireAfter moves on to FireEnd on
	/// its first update.
	/// </summary>
	private float m_attackMotionTime;

	private float m_attackEndMotionTime;

	private PlayerActionChargeAttack.State m_state;

	private bool m_stepAfterCritical;

	private float m_chargeTimer;

	private ShotBullet m_laserBullet;

	private GameObject m_firePointEffect;

	private Transform m_firePointEffectTransform;

	private float m_eraseTimer;

	/// <summary>
	/// Starting laser duration and the charge level at release, kept so that UpdateChargeLaser can
	/// scale the charge down in proportion.
	/// </summary>
	private float m_firstChargeTime;

	private float m_firstWeaponChargeTime;

	public PlayerActionChargeAttack(PlayerControl _player, PlayerWeapon _weapon, WeaponData.ActionType _actionType) : base(_player, PlayerAction.Type.CHARGE_ATTACK)
	{
		this.m_weapon = _weapon;
		this.m_actionType = _actionType;
		this.m_single = this.m_weapon.GetWeaponSingle(_actionType);
		this.m_param = this.m_weapon.GetWeaponParam(this.m_actionType);
		this.needLock = true;
		this.autoRotateEnable = true;
		this.animationUpper = PlayerAnimationControl.AnimationUpper.AttackWait;
		this.moveEnable = true;
		this.needHoldLock = true;
		this.enableAttackAct2 = false;
		this.m_stepAfterCritical = _player.enableStepAfterCritical;
		_player.ClearStepAfterAttackTimer();
		switch (this.m_param.weaponType)
		{
		case WeaponParam.WeaponType.CHARGE_SPREAD:
			this.animationUpper = PlayerAnimationControl.AnimationUpper.AttackWait;
			this.m_attackMotionTime = _player.animationControl.GetMotionAllBodyTime(PlayerAnimationControl.AnimationType.AttackNkockBack);
			break;
		}
		this.m_attackEndMotionTime = _player.animationControl.GetMotionAllBodyTime(PlayerAnimationControl.AnimationType.AttackEnd);
		// Starts at zero; for spread weapons, Main sets it to the area's fireCount on each held
		// frame.
		this.m_weapon.GetWeaponSingle(this.m_actionType).multiSpreadFireCount = 0;
	}

	public override bool Start()
	{
		return true;
	}

	private void LockClear()
	{
	}

	public override void Update()
	{
		switch (this.m_state)
		{
		case PlayerActionChargeAttack.State.Main:
			this.UpdateMain();
			break;
		case PlayerActionChargeAttack.State.FireAfter:
			this.UpdateFireAfter();
			break;
		case PlayerActionChargeAttack.State.FireEnd:
			this.UpdateFireEnd();
			break;
		case PlayerActionChargeAttack.State.ChargeLaser:
			this.UpdateChargeLaser();
			break;
		}
	}

	private void StartChargeLaser()
	{
		this.m_state = PlayerActionChargeAttack.State.ChargeLaser;
		this.needHoldLock = true;
		this.enableSuperArmor = true;
		this.speedOverRide = true;
		this.speed = Vector3.zero;
		this.moveEnable = false;
		this.animationUpper = PlayerAnimationControl.AnimationUpper.Attack;
		this.m_firePointEffect = (UnityEngine.Object.Instantiate(this.player.chargeLaserStartEffectPrefab) as GameObject);
		AttachObject.SetParent(this.m_firePointEffect.transform, this.m_weapon.firePoint);
		this.m_firePointEffectTransform = this.m_firePointEffect.transform;
		PlayerLockOn cameraLock = this.player.cameraLock;
		CameraLockObject lockObject = cameraLock.lockObject;
		// Default aim is the player's forward direction, flattened to the horizontal.
		Vector3 vector = this.player.attachTransform.forward;
		vector.y = 0f;
		if (lockObject != null)
		{
			Transform attachTransform = lockObject.attachTransform;
			// With a lock target, aim horizontally toward it, then tilt up or down by its pitch,
			// capped at chargeLaserMaxAngle; for example, a target 45 degrees up with a 30-degree
			// cap gives a 30-degree tilt.
			Vector3 rhs = attachTransform.position - this.m_weapon.firePoint.position;
			vector = rhs;
			vector.y = 0f;
			float num = Vector3.Angle(vector, rhs);
			float chargeLaserMaxAngle = this.player.chargeLaserMaxAngle;
			if (num != 0f)
			{
				Vector3 axis = Vector3.Cross(vector, rhs);
				// A zero cross product gives no rotation axis, so the flat direction is kept.
				if (axis != Vector3.zero)
				{
					if (num >= chargeLaserMaxAngle)
					{
						num = chargeLaserMaxAngle;
					}
					Quaternion rotation = Quaternion.AngleAxis(num, axis);
					vector = rotation * vector;
				}
			}
		}
		WeaponMultiLockArea multiLockArea = this.m_weapon.GetMultiLockArea(this.m_actionType);
		this.m_chargeTimer = multiLockArea.attackTime;
		this.m_firstChargeTime = this.m_chargeTimer;
		// With an attackTime of 0, no laser is fired and UpdateChargeLaser ends the state on its
		// next update.
		if (this.m_chargeTimer > 0f)
		{
			this.m_single.chargeLifeTime = multiLockArea.attackTime;
			this.m_single.FireBullet(this.m_weapon.firePoint.position, vector.normalized, null);
			this.m_laserBullet = this.m_single.lastFireBullet;
		}
	}

	/// <summary>
	/// Despite its name, this enters FireAfter, the knock-back phase; FireEnd comes after it.
	/// </summary>
	private void StartFireEnd()
	{
		this.m_state = PlayerActionChargeAttack.State.FireAfter;
		this.LockClear();
		this.m_timer = 0f;
		// Walk-capable weapons play only an upper-body animation and keep movement; others play a
		// whole-body animation and lock movement.
		if (this.m_single.canAttackWalk)
		{
			this.animationUpper = PlayerAnimationControl.AnimationUpper.AttackNkockBack;
		}
		else
		{
			this.animationUpper = PlayerAnimationControl.AnimationUpper.Invalid;
			this.animationAllBody = PlayerAnimationControl.AnimationType.AttackNkockBack;
			this.moveEnable = false;
		}
	}

	private void UpdateMain()
	{
		PlayerControl.PlayerControlInfo controlInfo = this.player.controlInfo;
		if (this.player.needMissionEndAction)
		{
			base.SetEnd();
			return;
		}
		// A false attackTrig ends the charge and fires.
		if (!controlInfo.attackTrig)
		{
			if (this.m_param.weaponType == WeaponParam.WeaponType.CHARGE_LASER)
			{
				this.StartChargeLaser();
				return;
			}
			this.m_weapon.FireChargeAttack(this.m_actionType, this.m_stepAfterCritical);
			this.StartFireEnd();
			return;
		}
		else
		{
			if (this.m_weapon.EnableMultiLockChargeFirstPhase(this.m_actionType))
			{
				this.player.cameraLock.attackEnable = true;
			}
			// Charge grows by the scaled frame time; for example, with deltaTime 0.02 and a rate
			// of 1.5 it gains 0.03 per frame.
			this.m_timer += this.player.deltaTime * this.player.weaponChargeRateBC;
			this.m_lockTimer += this.player.deltaTime;
			switch (this.m_param.weaponType)
			{
			case WeaponParam.WeaponType.CHARGE_MISSILE:
				if (this.m_weapon.EnableMultiLockChargeFirstPhase(this.m_actionType))
				{
					WeaponMultiLockArea multiLockArea = this.m_weapon.GetMultiLockArea(this.m_actionType);
					// Adds one lock every lockOnTime seconds until the camera lock holds
					// multiLockCount targets.
					if (this.m_lockTimer >= this.m_param.lockOnTime && this.player.cameraLock.lockCollectionCapacity < multiLockArea.multiLockCount)
					{
						PlayerLockOn lockon = this.m_weapon.lockon;
						lockon.AddMultiLock();
						this.m_lockTimer = 0f;
					}
				}
				break;
			case WeaponParam.WeaponType.CHARGE_SPREAD:
			{
				WeaponMultiLockArea multiLockArea2 = this.m_weapon.GetMultiLockArea(this.m_actionType);
				this.m_weapon.GetWeaponSingle(this.m_actionType).multiSpreadFireCount = multiLockArea2.fireCount;
				break;
			}
			}
			if (this.m_timer >= this.m_single.chargeFullTime)
			{
				this.m_timer = this.m_single.chargeFullTime;
			}
			this.m_weapon.attack3Charge = this.m_timer;
			this.m_firstWeaponChargeTime = this.m_timer;
			return;
		}
	}

	private void UpdateChargeLaser()
	{
		this.m_chargeTimer -= this.player.deltaTime;
		float num = this.m_chargeTimer;
		// Charge falls linearly with the remaining time; for example, a first time of 2 s with
		// charge 1 gives 0.75 when 1.5 s remain.
		if (this.m_firstChargeTime != 0f)
		{
			float num2 = num / this.m_firstChargeTime;
			this.m_weapon.attack3Charge = this.m_firstWeaponChargeTime * num2;
		}
		// In the last 0.3 s the effect shrinks in x and y; for example, 0.15 s left gives a scale
		// of 0.5.
		if (this.m_firePointEffect != null && num <= 0.3f)
		{
			float num3 = num / 0.3f;
			num3 = Mathf.Clamp(num3, 0f, 1f);
			this.m_firePointEffectTransform.localScale = new Vector3(num3, num3, 1f);
		}
		if (this.m_chargeTimer <= 0f)
		{
			this.StartFireEnd();
		}
	}

	private void UpdateFireAfter()
	{
		this.m_timer += this.player.deltaTime;
		this.m_eraseTimer += this.player.deltaTime;
		if (this.m_timer >= this.m_attackMotionTime)
		{
			if (this.m_single.canAttackWalk)
			{
				this.animationUpper = PlayerAnimationControl.AnimationUpper.AttackEnd;
			}
			else
			{
				this.animationAllBody = PlayerAnimationControl.AnimationType.AttackEnd;
			}
			this.m_state = PlayerActionChargeAttack.State.FireEnd;
			this.m_timer = 0f;
		}
	}

	private void UpdateFireEnd()
	{
		this.m_timer += this.player.deltaTime;
		// Ends the action once the end motion has fully played.
		if (this.m_timer >= this.m_attackEndMotionTime)
		{
			this.Clear();
			base.SetEnd();
		}
	}

	/// <summary>
	/// Ends the action at once from any state, with the same cleanup as a normal finish.
	/// </summary>
	public override void DownBreak()
	{
		this.Clear();
		base.SetEnd();
	}

	private void Clear()
	{
		if (this.m_firePointEffect != null)
		{
			UnityEngine.Object.Destroy(this.m_firePointEffect.gameObject);
			this.m_firePointEffect = null;
		}
		if (this.m_laserBullet != null)
		{
			this.m_laserBullet.StopRequest();
		}
		this.m_weapon.attack3Charge = 0f;
		this.LockClear();
	}

	/// <summary>
	/// Normal flow is Main, optionally ChargeLaser, then FireAfter, then FireEnd.
	/// </summary>
	private enum State
	{
		Main,
		FireAfter,
		FireEnd,
		ChargeLaser
	}
}
