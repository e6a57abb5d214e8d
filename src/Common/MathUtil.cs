/*
 * Static float helpers for game motion. They step a value or an angle toward a target by a capped
 * amount and wrap angles into the range -180 to 180 degrees. They also measure direction and
 * distance on the flat XZ plane and scale a speed by how far a time lies between two bounds.
 * AngleLerp uses AngleClamp both to choose the turn direction and to wrap its result.
 */
using UnityEngine;

public sealed class MathUtil
{
    #region LerpCalc
    /// <summary>
    /// 数値の丸め込み処理
    /// </summary>
    public static float ValueLerp(float _now, float _end, float _changeMax)
    {
        // Moves _now toward _end by _changeMax and never overshoots. Example: now 10, end 3, step
        // 4 gives 6; the next call gives 3, because 2 is snapped to the end.
        if (_now == _end)
        {
            return _end;
        }

        if (_now > _end)
        {
            _now -= _changeMax;
            if (_now <= _end)
            {
                return _end;
            }
        }
        else
        {
            _now += _changeMax;
            if (_now >= _end)
            {
                return _end;
            }
        }

        return _now;
    }

    public static float AngleLerp(float _now, float _end, float _changeMax)
    {
        // dist is the raw difference and is not wrapped, so the result snaps to _end only when the
        // plain difference is within one step. The wrapped frame picks the shorter way round.
        // Example: now 170, end -170, step 5: frame is AngleClamp(-340) = 20, so the result is
        // 175. Later 180 wraps to -180, and then -175 and -170 follow.
        float dist = Mathf.Abs(_end - _now);
        float frame = MathUtil.AngleClamp(_end - _now);

        if (dist <= _changeMax)
        {
            return _end;
        }

        if (frame < 0)
        {
            // 角度を減らす処理
            _changeMax = -_changeMax;
        }

        return MathUtil.AngleClamp(_now + _changeMax);
    }
    #endregion

    #region AngleCalc
    /// <summary>
    /// 角度の正規化
    /// -180~180バージョン
    /// </summary>
    /// <returns>正規化された角度</returns>
    public static float AngleClamp(float _angle)
    {
        // 180 itself maps to -180 and -180 maps to 180, while values strictly between pass through
        // unchanged. Example: 540 becomes 180 after the loop, then -180; 190 becomes -170.
        if (_angle >= 180.0f)
        {
            while (_angle >= 360.0f)
            {
                _angle -= 360.0f;
            }
            if (_angle >= 180.0f)
            {
                _angle = -360.0f + _angle;
            }
        }
		else
		if (_angle <= -180.0f)
        {
            while (_angle <= -360.0f)
            {
                _angle += 360.0f;
            }
            if (_angle <= -180.0f)
            {
                _angle = 360.0f + _angle;
            }
        }
        return _angle;
    }

    /// <summary>
    /// 角度の正規化
    /// Vecter3バージョン
    /// </summary>
    /// <returns>正規化された角度</returns>
    public static Vector3 AngleClamp(Vector3 _angle)
    {
        // Each axis is wrapped on its own with the float overload.
        _angle.x = AngleClamp(_angle.x);
        _angle.y = AngleClamp(_angle.y);
        _angle.z = AngleClamp(_angle.z);

        return _angle;
    }
    #endregion

    #region CircleRotateCalc
    /// <summary>
    /// 円コライダかカプセルコライダの回転値
    /// </summary>
    /// <param name="_from">キャラクタ位置</param>
    /// <param name="_to">ターゲット位置</param>
    public static Quaternion GetTargetCircleRotate(Vector3 _from, Vector3 _to)
    {
        Vector3 direction = (_to - _from);
        // The height difference is dropped, so the rotation only turns about the vertical axis.
        direction.y = 0.0f;
        Quaternion quaternion = Quaternion.LookRotation(direction);
        return quaternion;
    }
    #endregion

    #region ToTargetAngle_Method
    /// <summary>
    /// ターゲット方向の角度取得XZ座標
    /// </summary>
    public static float GetTowardsAngleXZ(Transform _baseTransform, Vector3 _targetPos)
    {
        // The target is moved into the base's local space, so Atan2(x, z) is 0 straight ahead, 90
        // to the local right and -90 to the left.
        Vector3 targetPos = _baseTransform.InverseTransformPoint(_targetPos);
        float angle = Mathf.Atan2(targetPos.x, targetPos.z) * Mathf.Rad2Deg;
        return angle;
    }

    /// <summary>
    /// ターゲット方向の角度取得YZ座標
    /// </summary>
    public static float GetTowardsAngleYZ(Transform _baseTransform, Vector3 _targetPos)
    {
        Vector3 targetPos = _baseTransform.InverseTransformPoint(_targetPos);
        // Same method in the local YZ plane: positive toward local up, 0 along local forward.
        float angle = Mathf.Atan2(targetPos.y, targetPos.z) * Mathf.Rad2Deg;
        return angle;
    }
    #endregion

    #region CircleDistance
    /// <summary>
    /// XZ平面上の2点間の距離
    /// </summary>
    public static float GetCircleDistance(Vector3 _a, Vector3 _b)
    {
        Vector3 diff = _a - _b;
        // The height difference is ignored; for example, (3, 5, 4) and (0, 0, 0) are 5 apart.
        diff.y = 0.0f;
        return diff.magnitude;
    }
    #endregion

    #region SpeedLerp
    /// <summary>
    /// 速度の補正をするLerp計算
    /// 3秒前に移動した場合比例して速度も落ちる。
    /// </summary>
    /// <param name="_speed">メインの速度</param>
    /// <param name="_time">使用時間</param>
    /// <param name="_min_time">補正開始時間</param>
    /// <param name="_max_time">最大使用時間</param>
    /// <returns>補正された速度</returns>
    public static float GetSpeedLerpCalc(float _speed, float _time, float _min_time, float _max_time)
    {
        // InverseLerp clamps to 0..1. Example: speed 10, min 1, max 3: time 2 gives 5, time 1 or
        // less gives 0, and time 3 or more gives 10.
        return _speed * Mathf.InverseLerp(_min_time, _max_time, _time);
    }

    public static float GetSpeedLerpCalc(float _speed, float _time, float _max_time)
    {
        // The ramp starts at time 0, so the speed grows in proportion from 0 up to _max_time.
        return GetSpeedLerpCalc(_speed, _time, 0, _max_time);
    }
    #endregion
}
