/*
 * Applies a used item's effect to a player chosen by communication number. The item ID picks the
 * action: healing life or the boost gauge, reviving, starting a timed or mission-long status
 * change, or refilling ammo through HealAmmo. After any branch, a use effect prefab is spawned
 * under the target's effect node.
 */
using UnityEngine;

/// <summary>
/// アイテムの効果を発動する
/// </summary>
public sealed class PlayerItem
{
	private PlayerControl m_player;

	public PlayerItem( PlayerControl _player )
	{
		m_player = _player;
	}

	/// <summary>
	/// アイテムの効果を発動する
	/// </summary>
	/// <param name="_param">アイテム</param>
	/// <param name="_target">効果を受けるプレイヤーの通信番号</param>
	public void Run( ItemParam _param, int _target )
	{
		// The owning player is the default target. Any other commNo is cast to byte and looked up
		// in the stage, and a failed lookup logs a warning and applies nothing.
		PlayerControl target = m_player;
		if( _target != m_player.commNo )
		{
			target = StageStatic.instance.GetPlayer( (byte)_target );
		}

		if( target == null )
		{
			DebugUtil.LogWarning( "アイテムの対象がいません commNo = " + _target );
			return;
		}

		DebugUtil.LogIxravio( "ItemRun " + _param.id + " target commNo = " + _target );

		switch( _param.id )
		{
		case ItemParam.ID.CONSUMABLES_HEAL_HP1:
		case ItemParam.ID.CONSUMABLES_HEAL_HP2:
		case ItemParam.ID.CONSUMABLES_HEAL_HP3:
		case ItemParam.ID.CONSUMABLES_HEAL_START_QUICK1:
		case ItemParam.ID.CONSUMABLES_HEAL_START_QUICK2:
			// Direct heals, revives and boost refills pass effectValue1 unchanged to the target's
			// own component.
			target.playerLife.HealRate( _param.effectValue1 );
			break;

		case ItemParam.ID.CONSUMABLES_HEAL_MAX_UP1:
		case ItemParam.ID.CONSUMABLES_HEAL_MAX_UP2:
		case ItemParam.ID.CONSUMABLES_HEAL_MAX_UP3:
		case ItemParam.ID.CONSUMABLES_HEAL_MAX_UP4:
			target.playerLife.HealMaxHp( _param.effectValue1 );
			break;

		case ItemParam.ID.AUTO_RASE_DEAD_SELF1:
		case ItemParam.ID.AUTO_RASE_DEAD_SELF2:
		case ItemParam.ID.AUTO_RASE_DEAD_SELF3:
		case ItemParam.ID.AUTO_RASE_DEAD_FRIEND1:
		case ItemParam.ID.AUTO_RASE_DEAD_FRIEND2:
		case ItemParam.ID.AUTO_RASE_DEAD_FRIEND3:
			target.Revive( _param.effectValue1 );
			break;

		case ItemParam.ID.CONSUMABLES_OVER_BOOST1:
		case ItemParam.ID.CONSUMABLES_OVER_BOOST2:
		case ItemParam.ID.CONSUMABLES_OVER_BOOST3:
			target.overBoost.HealRate( _param.effectValue1 );
			break;

		// 時間制限つきのステータス変化（effectValue2秒）
		case ItemParam.ID.CONSUMABLES_ATTACK_UP1:
		case ItemParam.ID.CONSUMABLES_ATTACK_UP2:
		case ItemParam.ID.CONSUMABLES_ATTACK_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.ATTACK_POWER, _param.effectValue1, _param.effectValue2 );
			break;

		case ItemParam.ID.CONSUMABLES_DEFENCE_UP1:
		case ItemParam.ID.CONSUMABLES_DEFENCE_UP2:
		case ItemParam.ID.CONSUMABLES_DEFENCE_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.DEFENCE_POWER, _param.effectValue1, _param.effectValue2 );
			break;

		case ItemParam.ID.CONSUMABLES_ITEM_ELEMENT_AREA1:
		case ItemParam.ID.CONSUMABLES_ITEM_ELEMENT_AREA2:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.ITEM_ELEMENT_AREA, _param.effectValue1, _param.effectValue2 );
			break;

		// 装備品はミッション中ずっと続く
		case ItemParam.ID.EQUIP_MAX_LIFE_UP1:
		case ItemParam.ID.EQUIP_MAX_LIFE_UP2:
		case ItemParam.ID.EQUIP_MAX_LIFE_UP3:
			// Equipment passes a duration of -1, unlike the effectValue2 seconds used by the
			// consumables above.
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.EQUIP_MAX_LIFE, _param.effectValue1, -1f );
			break;

		case ItemParam.ID.EQUIP_HEAL_UP1:
		case ItemParam.ID.EQUIP_HEAL_UP2:
		case ItemParam.ID.EQUIP_HEAL_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.EQUIP_HEAL, _param.effectValue1, -1f );
			break;

		case ItemParam.ID.EQUIP_RELOAD_UP1:
		case ItemParam.ID.EQUIP_RELOAD_UP2:
		case ItemParam.ID.EQUIP_RELOAD_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.EQUIP_RELOAD, _param.effectValue1, -1f );
			break;

		case ItemParam.ID.EQUIP_CRITICAL_HIT_UP1:
		case ItemParam.ID.EQUIP_CRITICAL_HIT_UP2:
		case ItemParam.ID.EQUIP_CRITICAL_HIT_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.EQUIP_CRITICAL_HIT, _param.effectValue1, -1f );
			break;

		case ItemParam.ID.EQUIP_OVER_BOOST_UP1:
		case ItemParam.ID.EQUIP_OVER_BOOST_UP2:
		case ItemParam.ID.EQUIP_OVER_BOOST_UP3:
			new PlayerStatusChange( target, PlayerStatusChange.ChangeType.EQUIP_OVER_BOOST, _param.effectValue1, -1f );
			break;

		// Ammo IDs are tested in the order B, C, then trap. effectValue1 is truncated to a whole
		// count, so 2.9 refills 2. An ID that matches none of them changes nothing but still shows
		// the use effect.
		default:
			// 弾薬（Bは特殊攻撃、Cは溜め攻撃、トラップ弾はトラップ武器）
			if( ItemParam.IsWeaponAmmoB( _param.id ) )
			{
				HealAmmo( target, WeaponData.ActionType.ACT2, (int)_param.effectValue1, false );
			}
			else if( ItemParam.IsWeaponAmmoC( _param.id ) )
			{
				HealAmmo( target, WeaponData.ActionType.ACT3, (int)_param.effectValue1, false );
			}
			else if( ItemParam.IsTrapAmmo( _param.id ) )
			{
				// Trap ammo shares ACT2 with B ammo; the trap flag check in HealAmmo keeps each
				// from refilling the other's weapons.
				HealAmmo( target, WeaponData.ActionType.ACT2, (int)_param.effectValue1, true );
			}
			break;
		}

		// 使用エフェクト
		Object prefab = target.itemUseEffectPrefab;
		// Cover-type items use the target's cover prefab, and a null prefab skips the effect.
		if( _param.effectType == ItemParam.EFFECT_TYPE_COVER )
		{
			prefab = target.itemUseCoverEffectPrefab;
		}

		if( prefab != null )
		{
			GameObject effect = Object.Instantiate( prefab ) as GameObject;
			AttachObject.SetParent( effect.transform, target.itemUseEffectNode );
		}
	}

	/// <summary>
	/// 持っている武器の弾を回復する
	/// </summary>
	private void HealAmmo( PlayerControl _target, WeaponData.ActionType _actionType, int _count, bool _trapOnly )
	{
		// Visits every weapon slot below weaponMax, skipping empty slots and weapons without the
		// action. It refills each remaining weapon whose trap flag equals _trapOnly, so one item
		// can refill several weapons.
		PlayerWeaponManager manager = _target.weaponManager;

		for( int i = 0;i < manager.weaponMax;++i )
		{
			PlayerWeapon weapon = manager.GetWeapon( i );
			if( weapon == null || !weapon.ExistWeapon( _actionType ) )
			{
				continue;
			}

			PlayerWeaponSingle single = weapon.GetWeaponSingle( _actionType );
			if( single.isTrapWeapon != _trapOnly )
			{
				continue;
			}

			single.HealAmmmo( _count );
		}
	}
}
