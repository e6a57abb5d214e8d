/*
 * Fires the boss's attacks through PlayerWeapon objects and one attack collider. Start pins the
 * needle collider to a model node and finds the six cannon nodes and the missile node. It then
 * sets up each weapon with its default parameters and calls AttackEnd. When an attack begins,
 * AttackInit locks the control's target and re-initialises the weapons for that attack from its
 * weapon group. AttackProc then dispatches on AttackNo to one fire routine and returns whether the
 * attack is over. The final attack never reports an end from here and can rotate its target while
 * online. AttackReset turns off the colliders and drops the lock.
 */
using UnityEngine;

public class boss08Attack : BossAttackBase
{
	/// <summary>
	/// 攻撃タイプ
	/// </summary>
	public enum AttackType
	{
		/// <summary>
		/// AttackProc compares these values with AttackTimer.AttackNo. INVALID, MAX and any unknown
		/// number fall to the default case, which ends the attack at once.
		/// </summary>
		INVALID = 0,
		BREAST_CANNON = 1,	// 胸キャノン
		NEEDLE_ATTACK = 2,	// 針攻撃
		BACK_MISSILE_1 = 3,	// 背中ミサイル1
		BACK_MISSILE_2 = 4,	// 背中ミサイル2
		FLASH_BOMB = 5,		// フラッシュボム
		FINAL_ATTACK = 6,	// 全方位弾
		MAX,
	};

	/// <summary>
	/// 攻撃用コライダーID.
	/// </summary>
	public enum AtkColIndex {
		/// <summary>
		/// Index into m_attackColider.
		/// </summary>
		NeedleAttack = 0,
	}

	/// <summary>
	/// 武器のグループNo.
	/// </summary>
	public enum WeaponGroupNo
	{
		INVALID = -1,
		/// <summary>
		/// The first four groups reuse the AttackParamIndex values. FlashBomb is given 4 directly.
		/// </summary>
		BreastCannon = AttackParamIndex.BreastCannon,
		BackMissile1 = AttackParamIndex.BackMissile1,
		BackMissile2 = AttackParamIndex.BackMissile2,
		NeedleAttack1 = AttackParamIndex.NeedleAttack1,
		FlashBomb = 4,
	}

	/// <summary>
	/// Parameter slot passed as the last argument to InitPlayerWeapon, GetGroupWeaponParam,
	/// GetGroupSkillWeaponParam and GetParam.
	/// </summary>
	public enum AttackParamIndex {
		BreastCannon = 0,
		BackMissile1,
		BackMissile2,
		NeedleAttack1,
		FinalAttack,
		FlashBomb,
	}

	// 攻撃コライダー.
	public BossAttackHitCollection m_attackColider;
	// 武器.
	public PlayerWeapon m_BackMissileWeapon1;
	public PlayerWeapon m_BackMissileWeapon2;
	public PlayerWeapon m_CannonWeapon1;
	public PlayerWeapon m_CannonWeapon2;
	public PlayerWeapon m_CannonWeapon3;
	public PlayerWeapon m_CannonWeapon4;
	public PlayerWeapon m_CannonWeapon5;
	public PlayerWeapon m_CannonWeapon6;
	public PlayerWeapon m_FinalWeapon1;
	public PlayerWeapon m_FinalWeapon2;
	public PlayerWeapon m_FinalWeapon3;
	public PlayerWeapon m_FinalWeapon4;
	public PlayerWeapon m_FinalWeapon5;
	public PlayerWeapon m_FinalWeapon6;
	public boss08Control m_control;

	/// <summary>
	/// m_cannon_node and m_final_node hold the same six nodes in different orders. For example,
	/// m_CannonWeapon1 sits on nl_cannon06 while m_FinalWeapon1 sits on nl_cannon01.
	/// </summary>
	GameObject[] m_cannon_node = new GameObject[6];
	GameObject m_missile_node;
	GameObject[] m_final_node = new GameObject[6];
	float m_change_time;
	int m_FinalTargetNo;


	// Use this for initialization
	void Start()
	{
		if (m_control != null)
		{
			// The attack data is taken from the control so that GetParam and the group lookups
			// read the same table.
			AttackData = m_control.AttackData;
		}
		CollectNode node = m_control.BossModelNodeCollect;
		// 攻撃判定の設定.
		if (m_attackColider != null)
		{
			GameObject node_gene = node.GetNode("nc_b_gene" );
			if (m_attackColider[(int)AtkColIndex.NeedleAttack]!=null)
			{
				// Attaches the needle collider's object to the "nc_b_gene" node so that it follows
				// that part of the model.
				BossUtil.SetAttachGameObject(m_attackColider[(int)AtkColIndex.NeedleAttack].gameObject, node_gene );
			}
		}

		m_cannon_node[0] = node.GetNode("nl_cannon06");
		m_cannon_node[1] = node.GetNode("nl_cannon05");
		m_cannon_node[2] = node.GetNode("nl_cannon01");
		m_cannon_node[3] = node.GetNode("nl_cannon02");
		m_cannon_node[4] = node.GetNode("nl_cannon03");
		m_cannon_node[5] = node.GetNode("nl_cannon04");
		m_missile_node = node.GetNode("nl_missile");
		m_final_node[0] = node.GetNode("nl_cannon01");
		m_final_node[1] = node.GetNode("nl_cannon02");
		m_final_node[2] = node.GetNode("nl_cannon03");
		m_final_node[3] = node.GetNode("nl_cannon04");
		m_final_node[4] = node.GetNode("nl_cannon05");
		m_final_node[5] = node.GetNode("nl_cannon06");


		// 武器の初期化.
		InitPlayerWeapon(m_CannonWeapon1, (int)AttackParamIndex.BreastCannon, m_cannon_node[0]);
		// Default setup from the BreastCannon slot. AttackInit sets the same weapon again from the
		// group parameter when a breast cannon attack starts.
		InitPlayerWeapon(m_CannonWeapon2, (int)AttackParamIndex.BreastCannon, m_cannon_node[1]);
		InitPlayerWeapon(m_CannonWeapon3, (int)AttackParamIndex.BreastCannon, m_cannon_node[2]);
		InitPlayerWeapon(m_CannonWeapon4, (int)AttackParamIndex.BreastCannon, m_cannon_node[3]);
		InitPlayerWeapon(m_CannonWeapon5, (int)AttackParamIndex.BreastCannon, m_cannon_node[4]);
		InitPlayerWeapon(m_CannonWeapon6, (int)AttackParamIndex.BreastCannon, m_cannon_node[5]);
		InitPlayerWeapon(m_BackMissileWeapon1, (int)AttackParamIndex.BackMissile1, m_missile_node);
		// Both missile weapons share the one missile node.
		InitPlayerWeapon(m_BackMissileWeapon2, (int)AttackParamIndex.BackMissile2, m_missile_node);
		InitPlayerWeapon(m_FinalWeapon1, (int)AttackParamIndex.FinalAttack, m_final_node[0]);
		InitPlayerWeapon(m_FinalWeapon2, (int)AttackParamIndex.FinalAttack, m_final_node[1]);
		InitPlayerWeapon(m_FinalWeapon3, (int)AttackParamIndex.FinalAttack, m_final_node[2]);
		InitPlayerWeapon(m_FinalWeapon4, (int)AttackParamIndex.FinalAttack, m_final_node[3]);
		InitPlayerWeapon(m_FinalWeapon5, (int)AttackParamIndex.FinalAttack, m_final_node[4]);
		InitPlayerWeapon(m_FinalWeapon6, (int)AttackParamIndex.FinalAttack, m_final_node[5]);

		AttackEnd();
	}

	// 攻撃の処理.
	protected override bool AttackProc(AttackTimer _attack_info)
	{
		// isEnd is true in every case except FINAL_ATTACK. If AttackData is null, nothing fires
		// and false is returned.
		bool isEnd = false;

		int attackType = _attack_info.AttackNo;

		if (AttackData != null)
		{
			switch (attackType)
			{
			case (int)AttackType.BREAST_CANNON:
				isEnd = true;
				// Each of the six cannons fires separately. BreastCannon also sets the idle time
				// once per call, so six times per volley.
				BreastCannon(_attack_info, m_CannonWeapon1);
				BreastCannon(_attack_info, m_CannonWeapon2);
				BreastCannon(_attack_info, m_CannonWeapon3);
				BreastCannon(_attack_info, m_CannonWeapon4);
				BreastCannon(_attack_info, m_CannonWeapon5);
				BreastCannon(_attack_info, m_CannonWeapon6);
				break;
			case (int)AttackType.NEEDLE_ATTACK:
				isEnd = true;
				NeedleAttack(_attack_info);
				break;
			case (int)AttackType.BACK_MISSILE_1:
				isEnd = true;
				BackMissile(_attack_info, m_BackMissileWeapon1);
				break;
			case (int)AttackType.BACK_MISSILE_2:
				isEnd = true;
				BackMissile(_attack_info, m_BackMissileWeapon2);
				break;
			case (int)AttackType.FLASH_BOMB:
				isEnd = true;
				FlashBomb(_attack_info);
				break;
			case (int)AttackType.FINAL_ATTACK:
				FinalCannon(_attack_info, m_FinalWeapon1);
				FinalCannon(_attack_info, m_FinalWeapon2);
				FinalCannon(_attack_info, m_FinalWeapon3);
				FinalCannon(_attack_info, m_FinalWeapon4);
				FinalCannon(_attack_info, m_FinalWeapon5);
				FinalCannon(_attack_info, m_FinalWeapon6);
				// Runs after every final-attack volley so the target can rotate while the attack
				// continues.
				ChangeTarget();
				break;
			default:
				isEnd = true;
				break;
			}
		}

		return isEnd;
	}

	protected override void AttackInit(AttackTimer _attack_info)
	{
		// Each attack starts by locking the control's current target. The fire routines use it as
		// LockObject.
		GetLockObject(m_control.Target);

		if (_attack_info.AttackNo == (int)AttackType.BREAST_CANNON)
		{
			// All six cannons share one WeaponParam from this attack's weapon group.
			WeaponParam wep_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.BreastCannon );
			InitPlayerWeapon(m_CannonWeapon1, wep_param, m_cannon_node[0]);
			InitPlayerWeapon(m_CannonWeapon2, wep_param, m_cannon_node[1]);
			InitPlayerWeapon(m_CannonWeapon3, wep_param, m_cannon_node[2]);
			InitPlayerWeapon(m_CannonWeapon4, wep_param, m_cannon_node[3]);
			InitPlayerWeapon(m_CannonWeapon5, wep_param, m_cannon_node[4]);
			InitPlayerWeapon(m_CannonWeapon6, wep_param, m_cannon_node[5]);
		}
		else if (_attack_info.AttackNo == (int)AttackType.BACK_MISSILE_1)
		{
			WeaponParam wep_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.BackMissile1 );
			InitPlayerWeapon(m_BackMissileWeapon1, wep_param, m_missile_node);
		}
		else if (_attack_info.AttackNo == (int)AttackType.BACK_MISSILE_2)
		{
			WeaponParam wep_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.BackMissile2 );
			InitPlayerWeapon(m_BackMissileWeapon2, wep_param, m_missile_node);
		}
		else if (_attack_info.AttackNo == (int)AttackType.FINAL_ATTACK)
		{
			if( m_control.Target != null )
			{
				PlayerControl plcon = m_control.Target.GetComponent<PlayerControl>();
				if( plcon != null )
				{
					// Stores 255 minus the player's commNo; for example, commNo 2 gives 253.
					// ChangeRotateTarget later reads and updates it by ref.
					m_FinalTargetNo = 255 - plcon.commNo;
				}
			}
		}
	}


	// 胸キャノンの攻撃
	private void BreastCannon(AttackTimer _attack_info, PlayerWeapon _plw)
	{
		// w_param is left at 0, the BreastCannon slot, for attack numbers other than the three
		// below. BackMissile calls this method, so missile attacks read their own slots.
		int w_param = 0;
		switch(_attack_info.AttackNo)
		{
		case (int)AttackType.BREAST_CANNON:
			w_param = (int)AttackParamIndex.BreastCannon;
			break;
		case (int)AttackType.BACK_MISSILE_1:
			w_param = (int)AttackParamIndex.BackMissile1;
			break;
		case (int)AttackType.BACK_MISSILE_2:
			w_param = (int)AttackParamIndex.BackMissile2;
			break;
		}


		// 技用設定.
		BossWeponSkillParam skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, w_param);
		if (m_control != null)
		{
			// Idle time is set from the skill parameter even when nothing is fired below.
			SetIdleTime(m_control.gameObject, skill_param);
		}

		// A missing weapon or no locked target skips only the shot.
		if (_plw != null && LockObject != null)
		{
			Vector3 euler = _plw.firePoint.rotation.eulerAngles;
			// The bullet rotation is rebuilt from the fire point's current Euler angles, so
			// bullets leave along the cannon's facing.
			Quaternion angle = Quaternion.Euler(euler.x, euler.y, euler.z);
			_plw.BulletRotate = angle;
			// One shot of ACT1 at the locked object with no offset.
			_plw.BossFireOneshot(WeaponData.ActionType.ACT1, LockObject, Vector3.zero);
		}
	}

	// 針攻撃
	private void NeedleAttack(AttackTimer _attack_info)
	{
		// 武器設定.
		WeaponParam wep_param = GetGroupWeaponParam(_attack_info.WeaponGroupNo,0, (int)AttackParamIndex.NeedleAttack1 );

		// 技用設定.
		BossWeponSkillParam skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.NeedleAttack1);
		if(m_control!=null)
		{
			SetIdleTime(m_control.gameObject, skill_param);
		}
		
		// 攻撃判定の設定.
		m_attackColider.ActiveAttackColider((int)AtkColIndex.NeedleAttack, wep_param);
	}

	// 背中ミサイル
	private void BackMissile(AttackTimer _attack_info, PlayerWeapon _plw)
	{
		BreastCannon(_attack_info, _plw);
	}

	// フラッシュボム
	private void FlashBomb(AttackTimer _attack_info)
	{
		// 武器設定.
		WeaponParam wep_param = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.FlashBomb);

		// 技用設定.
		BossWeponSkillParam skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, (int)AttackParamIndex.FlashBomb);
		if(m_control!=null)
		{
			SetIdleTime(m_control.gameObject, skill_param);
		}
		
		// プレイヤーの生存数分出す.
		foreach (PlayerControl player in StageStatic.instance.playerCollection)
		{
			if (wep_param != null && wep_param.bulletPrefab != null)
			{
				GameObject obj = Instantiate(wep_param.bulletPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				if(obj==null)
				{
					break;
				}
				boss08FlashBomb comp = obj.GetComponent<boss08FlashBomb>();
				if (comp == null)
				{
					Destroy(obj);
					break;
				}
				comp.Init(wep_param, player.transform);
			}
		}
	}

	// 全方位弾
	private void FinalCannon(AttackTimer _attack_info, PlayerWeapon _plw)
	{
		if (_plw != null)
		{
			Vector3 eular = _plw.firePoint.rotation.eulerAngles;
			Vector3 forward = _plw.firePoint.forward;
			Quaternion angle = Quaternion.Euler(eular.x, eular.y, eular.z);
			_plw.BulletRotate = angle;
			// Firing is left to BossUtil.CheckAngleLimitBossFire, given the fire point's forward
			// direction and the locked object.
			BossUtil.CheckAngleLimitBossFire(_plw.firePoint.transform, forward, LockObject, _plw, false);
		}
	}

	void ChangeTarget()
	{
		// Only online does this run. m_change_time starts at 0, so the first call changes target
		// at once. After that it changes every FinalAttack attackInterval; for example, an
		// interval of 2 gives a change every 2 seconds of final attack.
		if( m_control.isOnline )
		{
			m_change_time -= Time.deltaTime;
			if (m_change_time <= 0.0f)
			{
				WeaponParam wep_param = GetParam((int)AttackParamIndex.FinalAttack);
				m_change_time = wep_param.attackInterval;
				ChangeRotateTarget(ref m_FinalTargetNo);
			}
		}
	}

	protected override void AttackReset()
	{
		// Turns off every attack collider and clears the lock, so the next AttackInit must lock a
		// target again.
		m_attackColider.AllDeactivate();
		LockObject = null;
	}

}
