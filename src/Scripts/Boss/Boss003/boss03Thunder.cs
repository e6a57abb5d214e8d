/*
 * Drops a delayed strike on a target's ground position. Init places the object at the target's x
 * and z with y set to 0, spawns the optional warning effect and turns the collider off. Update
 * counts time and, once lockOnTime has passed, turns on the collider and Hit, spawns the strike
 * effect, removes the warning, plays the sound and can shake the camera. After a further lifeTime
 * it clears Hit and destroys itself. Update does nothing until Init has given it a weaponParam.
 */
using UnityEngine;

/// <summary>
/// ボス03(タイガー)の雷. boss03Attack がプレイヤー毎に生成する.
/// 足元に予兆(地面エフェクト)を出し, ロックオン時間後に落雷して当たり判定を出す. 寿命で消える.
/// </summary>
public class boss03Thunder : BossColliderHit
{
  private GameObject m_ThunderEffectPrefab;   // 落雷エフェクト
  private GameObject m_GroundEffect;          // 予兆エフェクト
  private Collider m_Collider;
  private float m_time;
  private bool m_strike;

  /// <summary>
  /// 落雷の初期化
  /// </summary>
  /// <param name="_param">雷の武器パラメータ</param>
  /// <param name="_target_pos">落とす位置(プレイヤー)</param>
  /// <param name="_thunder_effect">落雷エフェクト</param>
  /// <param name="_ground_effect">予兆エフェクト</param>
  public void Init( WeaponParam _param, Vector3 _target_pos, GameObject _thunder_effect, GameObject _ground_effect )
  {
    weaponParam = _param;
    Transform = transform;
    Hit = false;
    m_time = 0.0f;
    m_strike = false;

    // Height is forced to 0, so the strike and its warning land at ground level whatever the
    // target's altitude.
    var pos = new Vector3( _target_pos.x, 0.0f, _target_pos.z );
    Transform.position = pos;

    m_ThunderEffectPrefab = _thunder_effect;
    if ( _ground_effect != null )
    {
      m_GroundEffect = PrefabCreate.Create( _ground_effect, pos );
    }

    // 落雷まで当たり判定なし
    m_Collider = GetComponent< Collider >();
    if ( m_Collider != null )
    {
      m_Collider.enabled = false;
    }
  }

  private void Update()
  {
    if ( weaponParam == null )
    {
      return;
    }
    m_time += Time.deltaTime;

    // 落雷
    if ( !m_strike && m_time >= weaponParam.lockOnTime )
    {
      // m_strike makes this block run once. With lockOnTime 1.5 and lifeTime 0.5, the strike fires
      // on the first frame at or past 1.5 s, and the object goes on the first frame at or past 2.0
      // s.
      m_strike = true;
      Hit = true;
      if ( m_Collider != null )
      {
        m_Collider.enabled = true;
      }
      if ( m_ThunderEffectPrefab != null )
      {
        PrefabCreate.Create( m_ThunderEffectPrefab, Transform.position );
      }
      if ( m_GroundEffect != null )
      {
        Destroy( m_GroundEffect );
      }
      SoundManager.instance.Play3D( SoundID.SE_BS003_LIGHTNING, Transform.position );
      if ( weaponParam.isCameraShake )
      {
        BossUtil.CameraShake( weaponParam.CameraShakeTime );
      }
    }

    // 消滅
    if ( m_strike && m_time >= weaponParam.lockOnTime + weaponParam.lifeTime )
    {
      Hit = false;
      Destroy( gameObject );
    }
  }
}
