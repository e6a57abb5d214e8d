/*
 * Resets a Blacktime record to zeros and empty strings, and decides which phases and operations
 * are open based on mission completion. OperationOpenManager reads operations from
 * OperationDataCollection and missions from MissionList.instance, and asks the
 * MissionTargetManager given at construction whether each mission is complete. A phase above 1
 * opens when every mission in the highest operation group of the previous phase is complete.
 * Within a phase, group 0 opens with the phase, and each later group needs the group before it
 * cleared.
 */
using UnityEngine;

public class OnlineStruct
{
    // ブラックタイム初期化
    public static void Clear_blacktime(ref Blacktime m_blacktime)
    {
        // Each field is written through the ref parameter, so the caller's own variable is
        // cleared.
        m_blacktime.Recipeno = 0; // レシピ番号
        m_blacktime.Comp_time = string.Empty; // クライアントサーバー合致時間
        m_blacktime.Current_time = string.Empty; // クライアント時間
        m_blacktime.Diffrence_time = 0; // 合致時間とクライアント時間の差分時間
        m_blacktime.Comp_arms.id_A = 0; // A班使用アーム種類[お助けマン黒]
        m_blacktime.Comp_arms.id_B = 0; // B班使用アーム種類[お助けマン青]
        m_blacktime.Comp_arms.id_C = 0; // C班使用アーム種類[お助けマン橙]
        m_blacktime.Comp_arms.power_A = 0; // A班合計威力[お助けマン黒]
        m_blacktime.Comp_arms.chambers_A = 0; // A班合計装弾数[お助けマン黒]
        m_blacktime.Comp_arms.rapid_A = 0; // A班合計連射[お助けマン黒]
        m_blacktime.Comp_arms.power_B = 0; // B班合計威力[お助けマン青]
        m_blacktime.Comp_arms.chambers_B = 0; // B班合計装弾数[お助けマン青]
        m_blacktime.Comp_arms.rapid_B = 0; // B班合計連射[お助けマン青]
        m_blacktime.Comp_arms.power_C = 0; // C班合計威力[お助けマン橙]
        m_blacktime.Comp_arms.chambers_C = 0; // C班合計装弾数[お助けマン橙]
        m_blacktime.Comp_arms.rapid_C = 0; // C班合計連射[お助けマン橙]
    }
}

/// <summary>
/// オペレーションの開放を管理する
/// </summary>
public sealed class OperationOpenManager
{
    /// <summary>
    /// Holds the highest open phase found by the last Sync; it stays 0 until Sync runs.
    /// </summary>
    private int m_phase;
    private MissionTargetManager m_missionManager;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="_missionManager">ミッション情報</param>
    public OperationOpenManager( MissionTargetManager _missionManager )
    {
        m_missionManager = _missionManager;
    }

    public void Sync()
    {
        m_phase = 1; // フェーズ1は常に表示
        // Each phase is tested on its own, so the result is the highest open phase even when a
        // lower phase is closed.
        for ( int phase = 1; phase <= 3; phase++ )
        {
            if ( IsOpenPhase( phase ) )
            {
                m_phase = phase;
            }
        }
    }

    // フェーズを表示するか判定
    public bool IsOpenPhase( int _phase )
    {
        if ( _phase == 1 )
        {
            // フェーズ1は常に表示
            return true;
        }

        // 一つ前のフェーズのオペレーションの中で最大のもの
        OperationData lastOperation = new OperationData();
        int lastOperationGroup = -1;
        for ( int i = 0; i < OperationDataCollection.GetCount(); i++ )
        {
            OperationData operation = OperationDataCollection.Get( i );
            if ( operation.phase != _phase - 1 )
            {
                continue;
            }
            // Because the comparison is >=, the last operation in the table that has the top group
            // number is kept; only its phase and group are used afterwards.
            if ( operation.operationGroup >= lastOperationGroup )
            {
                lastOperation = operation;
                lastOperationGroup = operation.operationGroup;
            }
        }

        return IsOperationGroupAllClear( lastOperation.phase, lastOperation.operationGroup );
    }

    public static int GetMaxOperationGroupNo( int _phase )
    {
        // The method returns -1 when the phase has no operations.
        int result = -1;

        for ( int i = 0; i < OperationDataCollection.GetCount(); i++ )
        {
            OperationData operation = OperationDataCollection.Get( i );
            if ( operation.phase != _phase )
            {
                continue;
            }

            if ( operation.operationGroup > result )
            {
                result = operation.operationGroup;
            }
        }

        return result;
    }

    // オペレーションが表示されているか判定（オペレーションに属する全てのミッションがクリアしたならtrue）
    public bool IsOperationGroupAllClear( int _phase, int _operationGroup )
    {
        // The result is true when no mission belongs to the group. Each mission's operation is
        // found by a linear scan, so the cost is the mission count times the operation count.
        for ( int i = 0; i < MissionList.instance.missionCount; i++ )
        {
            MissionList.MissionInfo missionInfo = MissionList.instance.GetMissionInfo( i );
            if ( missionInfo.phase != _phase )
            {
                continue;
            }

            if ( GetOperaitonByMission( missionInfo ).operationGroup != _operationGroup )
            {
                continue;
            }

            if ( !m_missionManager.IsCompleteMission( missionInfo ) )
            {
                return false;
            }
        }

        return true;
    }

    public static OperationData GetOperaitonByMission( MissionList.MissionInfo _missionInfo )
    {
        for ( int i = 0; i < OperationDataCollection.GetCount(); i++ )
        {
            OperationData operation = OperationDataCollection.Get( i );

            // Matching uses phase and operationNo rather than operationGroup, and the first match
            // in the table is returned.
            if ( CheckMissionInOperation( operation, _missionInfo ) )
            {
                return operation;
            }
        }

        // For an unmatched mission, an error is logged and a fresh OperationData is returned; the
        // caller then compares that object's group.
        DebugUtil.LogError( "未知のミッション" );

        return new OperationData();
    }

    public static void GetOpenFactorPhaseGroup( OperationData _operation, out int _phase, out int _operationGroup )
    {
        // For example, phase 2 group 0 yields phase 1 and its highest group, while phase 2 group 3
        // yields phase 2 group 2. This is the same rule that IsOpenPhase and IsOpenOperation
        // apply.
        if ( _operation.operationGroup == 0 )
        {
            // 一つ前のフェーズの最後のオペレーション群
            _phase = _operation.phase - 1;
            _operationGroup = GetMaxOperationGroupNo( _phase );
            return;
        }

        _phase = _operation.phase;
        _operationGroup = _operation.operationGroup - 1;

    }

    // オペレーションにミッションが所属しているか判定
    public static bool CheckMissionInOperation( OperationData _operation, MissionList.MissionInfo _mission)
    {
        if (_mission.phase != _operation.phase || _mission.operationNo != _operation.operationNo)
        {
            return false;
        }

        return true;
    }

    // オペレーションのミッションが全てクリアしているか判定
    public bool IsOperationMissionAllClear( OperationData _operation, MissionTargetManager _missionManager )
    {
        // Unlike IsOperationGroupAllClear, this matches missions by operationNo and checks them
        // against the manager passed in, not the stored one.
        for ( int i = 0; i < MissionList.instance.missionCount; i++ )
        {
            MissionList.MissionInfo missionInfo = MissionList.instance.GetMissionInfo( i );
            if ( !CheckMissionInOperation( _operation, missionInfo) )
            {
                continue;
            }

            if ( !_missionManager.IsCompleteMission( missionInfo ) )
            {
                return false;
            }
        }

        return true;
    }

    public bool IsOpenOperation(OperationData _operation)
    {
        if ( !IsOpenPhase( _operation.phase ) )
        {
            return false;
        }

        // For example, once phase 2 is open, its group 0 opens at once, while group 2 needs every
        // mission of phase 2 group 1 to be complete.
        if ( _operation.operationGroup == 0 )
        {
            return true;
        }
        else
        {
            return IsOperationGroupAllClear( _operation.phase, _operation.operationGroup - 1 );
        }
    }

    // フェーズ
    public int phase
    {
        get
        {
            return m_phase;
        }
    }
}
