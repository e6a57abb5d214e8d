/*
 * Setup values for one mob kind, used both by the spawner for placing a wave and by each mob for
 * moving and attacking. Field defaults apply to inspector-made instances, the row constructor
 * fills every field from one MobRespawnParamList, and Copy moves over the mob-side values. Times
 * are counted in seconds against Time.deltaTime, and angles are degrees.
 */
using UnityEngine;

[System.Serializable]
//=============================== 雑魚共通セットアップ用データ
public class MobSetupInfo
{
    // プレハブ
    public GameObject MobPrefab = null;

    // 座標
    public float InitY = 0f;                // 角度初期値
    public float WideY = 0f;                // 角度の広さ(生成数が奇数でも偶数でも、生成数で均等に割る)
    /// <summary>
    /// Half-width of the random change added to MoveSpeed in EnemyLoopAvoidMob.Init.
    /// </summary>
    public float MovSpeedRange = 0f;

    // 出現
    public float AppearTime = 30f;          // 第一波出現時間
    public int CreateCnt = 1;               // 同時生成数

    // パラメータ
    public int Life = 1000;

    // 移動
    public float MoveSpeed = 50f;
    public float RotSpeed = 90f;

    // 消滅時間
    public float LiveTime = 20f;

    // 追っていく距離
    public float AttackDistance = 50f;

    // 周回関連
    public float AroundMoveTime = 3f;
    public float AroundStopTime = 1f;
    public float AccelTime = 2f;
    public float BrakeTime = 2f;
    public float AttackWaitTime = 1f;

    // 攻撃パターン
    public EnemyLoopAvoidMobAttack.AttackType AttackType = EnemyLoopAvoidMobAttack.AttackType.BULLET1;

    
    // デビルレイ関連
    public float IdleTime = 3f;         // 生成後、徘徊時間
    public float CreateTime = 10f;      // 作成予定時間
    public float AfterAddAngle = 5f;    // 向きの補正値


    public MobSetupInfo()
    {

    }

    public MobSetupInfo(MobRespawnParamList _param)
    {
        AppearTime      = _param.appear_time;
        // Needs MobRespawnParamCollection.instance to be set already.
        MobPrefab       = MobRespawnParamCollection.instance.GetMobPrefab(_param.mob_prefab);
        CreateCnt       = _param.create_cnt;
        InitY           = _param.init_Yangle;
        WideY           = _param.wide_Yangle;
        Life            = _param.life;
        MoveSpeed       = _param.move_speed;
        RotSpeed        = _param.rot_speed;
        LiveTime        = _param.live_time;
        AttackDistance  = _param.attack_dist;
        AroundMoveTime  = _param.around_move_time;
        AroundStopTime  = _param.around_stop_time;
        AccelTime       = _param.accel_time;
        BrakeTime       = _param.brake_time;
        AttackWaitTime  = _param.attack_wait_time;
        MovSpeedRange   = _param.speed_range;
        // The number is cast as is; values other than 1 to 3 fire nothing in AttackProc.
        AttackType      = (EnemyLoopAvoidMobAttack.AttackType)_param.attack_type;

        // デビルレイ関連
        IdleTime        = _param.idle_time;
        CreateTime      = _param.create_time;
        AfterAddAngle   = _param.after_add_angle;
    }

    /// <summary>
    /// Copies every field except the spawn-side ones (MobPrefab, InitY, WideY, AppearTime,
    /// CreateCnt), which are read only by the spawner.
    /// </summary>
    public void Copy(MobSetupInfo _src)
    {
        Life            = _src.Life;
        MoveSpeed       = _src.MoveSpeed;
        RotSpeed        = _src.RotSpeed;
        LiveTime        = _src.LiveTime;
        AttackDistance  = _src.AttackDistance;
        AroundMoveTime  = _src.AroundMoveTime;
        AroundStopTime  = _src.AroundStopTime;
        AccelTime       = _src.AccelTime;
        BrakeTime       = _src.BrakeTime;
        AttackWaitTime  = _src.AttackWaitTime;
        MovSpeedRange   = _src.MovSpeedRange;
        AttackType      = _src.AttackType;

        // デビルレイ関連
        IdleTime        = _src.IdleTime;
        CreateTime      = _src.CreateTime;
        AfterAddAngle   = _src.AfterAddAngle;
    }
}
