/*
 * Fires the mortar PlayerWeapon for two attack numbers. Start loads the boss weapon and skill
 * parameters for id 111 and sets up the weapon with the DinoBomb1 entry. AttackInit reselects the
 * DinoBomb1 or DinoBomb2 entry as each attack starts, and AttackProc fires one shot per call.
 */
using UnityEngine;

/// <summary>
/// 迫撃砲
/// </summary>
public class boss05MortarAttack : BossAttackBase {

	/// <summary>攻撃パラメータインデックス</summary>
	public enum AttackParamIndex {
		DinoBomb1 = 0,		// 爆弾１
		DinoBomb2 ,			// 爆弾２
	}

	/// <summary>攻撃タイプ</summary>
	public enum AttackType {
		INVALID = 0, 
		Bomb1 , 
		Bomb2 ,
		MAX ,
	}

	public PlayerWeapon	m_bombFireWeapon = null;

	/// <summary>スタート</summary>
	private void Start() {
		if ( AttackData != null ) {
			// パラメータ読み込み
			AttackData.BossWepParam	 = BossWepParamCollection.instance.GetSimpleParam( 111 );
			AttackData.BossSkillParam = BossWepParamCollection.instance.GetSimpleBossSkillParam( 111 );
			
			InitPlayerWeapon( m_bombFireWeapon , (int)AttackParamIndex.DinoBomb1 );
		}
	}

	/// <summary>
	/// 攻撃番号ごとの攻撃処理
	/// </summary>
	protected override bool AttackProc( AttackTimer _attack_info ) {
		bool isEnd = false;
		int attackNo = _attack_info.AttackNo;

		// With no AttackData, nothing fires and false is returned.
		if ( AttackData != null ) {
			switch( attackNo ) {
				// Bomb1 fires and returns true, ending after one shot. Bomb2 fires but returns
				// false, so this method never ends it. Other numbers end without firing.
				case (int)AttackType.Bomb1:
					isEnd = true;
					BombFire( m_bombFireWeapon );
					break;
				case (int)AttackType.Bomb2:
					BombFire( m_bombFireWeapon );
					break;
				default:
					isEnd = true;
					break;
			}
		}

		return isEnd;
	}

	/// <summary>攻撃番号ごとの初期化</summary>
	protected override void AttackInit( AttackTimer _attack_info ) {
		// The lock target is cleared so shots use only the fire point direction.
		LockObject = null;

		if ( _attack_info.AttackNo == (int)AttackType.Bomb1 ) {
			InitPlayerWeapon( m_bombFireWeapon , (int)AttackParamIndex.DinoBomb1 );
		}
		else if ( _attack_info.AttackNo == (int)AttackType.Bomb2 ) {
			InitPlayerWeapon( m_bombFireWeapon , (int)AttackParamIndex.DinoBomb2 );
		}
	}

	protected override void AttackReset() {
		LockObject = null;
	}

	/// <summary>
	/// 爆弾を発射
	/// </summary>
	private void BombFire( PlayerWeapon _plw ) {
		if ( _plw != null ) {
			// Fires along the fire point's forward direction with a null target.
			Vector3 dirForward = _plw.firePoint.transform.forward;
			_plw.BossFire( WeaponData.ActionType.ACT1 , null , dirForward );
		}
	}
}
