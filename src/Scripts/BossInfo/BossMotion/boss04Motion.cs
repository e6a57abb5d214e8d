/*
 * Holds the animation tables for boss 004 and maps its animation states to clip names.
 * AnimeRequestState lists the values other code asks for, such as Run_St in the roll tasks.
 * AnimeState lists every playable state, including loop and end states that are reached only
 * through the connection tables. The constructor passes both enum value lists and three tables to
 * the base class's InitMotionInfoParam, then calls ResetState. GetMotionString turns an AnimeState
 * value into a clip name.
 */
using UnityEngine;
using System;

/*************************************************************/
/// <summary>
/// ボス004用アニメーションクラス
/// </summary>
/*************************************************************/
public class boss04Motion : BossMotion
{
    /// <summary>
    /// Every playable state; its integer values are what the tables below and GetMotionString use.
    /// </summary>
    public enum AnimeState
    {
        Invalid = 0,

        Idle,
        Stick_Idle,
        Stick_Jump_St,
        Stick_Jump_Ed,

        Run_St,
        Run_Front,
        Run_Back,

        Down_St,
        Down_Lp,
        Down_Ed,

        Bind_St,
        Bind_Lp,
        Bind_Ed,

        Die_St,
        Die_End,

        Rise_St,
        Rise_Lp01,
        Rise_Tp,
        Rise_Lp02,
        Rise_Ed,

        Breath_St,
        Breath_Lp01,
        Breath_Tp,
        Breath_Lp02,
        Breath_Ed,

        Laser_St,

        TailStamp,

        LastAttack_WakeUp,

        Turn_L,
        Turn_R,
    }

    /// <summary>
    /// States that can be requested; Max is one past the last real value, so it equals 23.
    /// </summary>
    public enum AnimeRequestState
    {
        Invalid = 0,

        Idle,
        Stick_Idle,
        Stick_Jump_St,

        Run_St,
        Run_Front,
        Run_Back,

        Down_St,
        Down_Ed,

        Bind_St,
        Bind_Ed,

        Die_St,

        Rise_St,
        Rise_Down,
        Rise_Ed,

        Breath_St,
        Breath_Fire,
        Breath_Ed,

        Laser_St,

        TailStamp,

        LastAttack_WakeUp,

        Turn_L,
        Turn_R,

        Max,
    }

    /// <summary>
    /// Listed in the same order as AnimeRequestState, so position n holds the AnimeState for
    /// request value n. For example, Rise_Down (13) maps to Rise_Tp and Breath_Fire (16) maps to
    /// Breath_Tp. Keep the two lists aligned when adding a request.
    /// </summary>
    private int[] _trans_req_state =
        new int[]{
            (int)AnimeState.Invalid,
            (int)AnimeState.Idle,
            (int)AnimeState.Stick_Idle,
            (int)AnimeState.Stick_Jump_St,
            (int)AnimeState.Run_St,
            (int)AnimeState.Run_Front,
            (int)AnimeState.Run_Back,
            (int)AnimeState.Down_St,
            (int)AnimeState.Down_Ed,
            (int)AnimeState.Bind_St,
            (int)AnimeState.Bind_Ed,
            (int)AnimeState.Die_St,
            (int)AnimeState.Rise_St,
            (int)AnimeState.Rise_Tp,
            (int)AnimeState.Rise_Ed,
            (int)AnimeState.Breath_St,
            (int)AnimeState.Breath_Tp,
            (int)AnimeState.Breath_Ed,
            (int)AnimeState.Laser_St,
            (int)AnimeState.TailStamp,
            (int)AnimeState.LastAttack_WakeUp,
            (int)AnimeState.Turn_L,
            (int)AnimeState.Turn_R,
        };

    /// <summary>
    /// Each row pairs a state with the state it connects to. Run_St goes to Run_Front, and the turn
    /// rows and the breath-end row go back to Idle.
    /// </summary>
    private int[,] _loop_connect = {
        {(int)AnimeState.Run_St, (int)AnimeState.Run_Front },
        {(int)AnimeState.Down_St, (int)AnimeState.Down_Lp },
        {(int)AnimeState.Bind_St, (int)AnimeState.Bind_Lp },
        {(int)AnimeState.Rise_St, (int)AnimeState.Rise_Lp01 },
        {(int)AnimeState.Rise_Tp, (int)AnimeState.Rise_Lp02 },
        {(int)AnimeState.Turn_L, (int)AnimeState.Idle },
        {(int)AnimeState.Turn_R, (int)AnimeState.Idle },
        {(int)AnimeState.Die_St, (int)AnimeState.Die_End },
        {(int)AnimeState.Breath_Ed, (int)AnimeState.Idle },
        {(int)AnimeState.Stick_Jump_Ed, (int)AnimeState.Stick_Idle },
        {(int)AnimeState.Laser_St, (int)AnimeState.Stick_Idle },
    };

    /// <summary>
    /// A second table of state pairs, kept separate from the loop-connect rows. Breath_St and
    /// Breath_Tp lead to their loop states, and Stick_Jump_St leads to Stick_Jump_Ed.
    /// </summary>
    private int[,] _normal_connect = {
        {(int)AnimeState.Breath_St, (int)AnimeState.Breath_Lp01 },
        {(int)AnimeState.Breath_Tp, (int)AnimeState.Breath_Lp02 },
        {(int)AnimeState.Stick_Jump_St, (int)AnimeState.Stick_Jump_Ed },
    };

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="_animation">アニメーションコンポーネント</param>
    public boss04Motion(Animation _animation) : base(_animation)
    {
        // Enum.GetValues returns arrays typed as the enums; the casts to int[] work because both
        // enums use int as their underlying type.
        System.Array _enums = Enum.GetValues(typeof(AnimeRequestState));
        System.Array _anime_state_enums = Enum.GetValues(typeof(AnimeState));

        InitMotionInfoParam(
            (int[])_enums,
            (int[])_anime_state_enums,
            _trans_req_state,
            _loop_connect,
            _normal_connect);

        // Called only after the tables have been passed to InitMotionInfoParam.
        ResetState();
    }

    /// <summary>
    /// モーション名取得
    /// </summary>
    /// <param name="_anime_state"></param>
    /// <returns></returns>
    protected override string GetMotionString(int _anime_state)
    {
        // Every AnimeState value has a case below, so this default is returned only for numbers
        // outside the enum.
        string _anime_name = "bs004_ftw";

        switch ((AnimeState)_anime_state)
        {
            // Invalid shares the idle clip.
            case AnimeState.Invalid:
            case AnimeState.Idle:
                _anime_name = "bs004_ftw";
                break;
            case AnimeState.Stick_Idle:
                _anime_name = "bs004_stick_ftw";
                break;
            case AnimeState.Stick_Jump_St:
                _anime_name = "bs004_stick_junp_st";
                break;
            case AnimeState.Stick_Jump_Ed:
                _anime_name = "bs004_stick_junp_ed";
                break;
            case AnimeState.Run_St:
                _anime_name = "bs004_move_st";
                break;
            case AnimeState.Run_Front:
                _anime_name = "bs004_move_front";
                break;
            case AnimeState.Run_Back:
                _anime_name = "bs004_move_back";
                break;
            case AnimeState.Down_St:
                _anime_name = "bs004_down_st";
                break;
            case AnimeState.Down_Lp:
                _anime_name = "bs004_down_lp";
                break;
            case AnimeState.Down_Ed:
                _anime_name = "bs004_down_ed";
                break;
            // The bind states reuse the down clips.
            case AnimeState.Bind_St:
                _anime_name = "bs004_down_st";
                break;
            case AnimeState.Bind_Lp:
                _anime_name = "bs004_down_lp";
                break;
            case AnimeState.Bind_Ed:
                _anime_name = "bs004_down_ed";
                break;
            case AnimeState.Die_St:
                _anime_name = "bs004_dead_st";
                break;
            case AnimeState.Die_End:
                _anime_name = "bs004_dead_lp";
                break;
            case AnimeState.Rise_St:
                _anime_name = "bs004_rise_st";
                break;
            case AnimeState.Rise_Lp01:
                _anime_name = "bs004_rise_lp01";
                break;
            case AnimeState.Rise_Tp:
                _anime_name = "bs004_rise_tp";
                break;
            case AnimeState.Rise_Lp02:
                _anime_name = "bs004_rise_lp02";
                break;
            // Rise_Ed plays the down loop clip rather than a rise clip.
            case AnimeState.Rise_Ed:
                _anime_name = "bs004_down_lp";
                break;
            case AnimeState.Breath_St:
                _anime_name = "bs004_atk_breath_st";
                break;
            case AnimeState.Breath_Lp01:
                _anime_name = "bs004_atk_breath_lp01";
                break;
            case AnimeState.Breath_Tp:
                _anime_name = "bs004_atk_breath_tp";
                break;
            case AnimeState.Breath_Lp02:
                _anime_name = "bs004_atk_breath_lp02";
                break;
            case AnimeState.Breath_Ed:
                _anime_name = "bs004_atk_breath_ed";
                break;
            case AnimeState.Laser_St:
                _anime_name = "bs004_atk_laser_st";
                break;

            case AnimeState.TailStamp:
                _anime_name = "bs004_atk_stamp";
                break;

            // The last-attack wake-up plays the dead end clip.
            case AnimeState.LastAttack_WakeUp:
                _anime_name = "bs004_dead_ed";
                break;

            case AnimeState.Turn_L:
                _anime_name = "bs004_lift";
                break;
            case AnimeState.Turn_R:
                _anime_name = "bs004_right";
                break;
        }

        return _anime_name;
    }
}
