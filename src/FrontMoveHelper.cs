/*
 * Computes a per-frame movement vector along a direction turned by the owner's rotation, with a
 * speed that rises, falls or stays flat over time between a minimum and a maximum. Run first
 * measures the distance from owner to target to set the finished flag and the enable state, then
 * changes speed by accel times deltaTime, clamps it and returns the offset in _posout. Run moves
 * nothing itself, and returns true only when movement is disabled.
 */
using UnityEngine;

/// <summary>
/// 前進(進行)移動のヘルパ
/// 
/// 端へ向かって移動するヘルパー
/// </summary>
public class FrontMoveHelper
{
	//--- 定数と定義 ---//
	public enum TAccelType{
		Increase = 0,	// 加速して行く
		Decrease,		// 徐々に速度を落とす。
		Flat,			// まっすぐ
	}
	
	public	static	readonly	float		DEFAULT_ACCEL				= 10.0f;
	public	static	readonly	float		DEFAULT_SPEED_MAX			= 1000.0f;

	//--- 変数 ---//
	private static float[] a_accel_tbl;		// 加速度テーブル
	private bool b_enable;					// ヘルパーの有効/無効 無効のとき動かさない
	private float f_speed = 0.0f;			// 現在スピード
	private float f_accel = DEFAULT_ACCEL;	// 加速度
	private float f_speed_max = DEFAULT_SPEED_MAX;	// 最大スピード
	private float f_speed_min = 0.0f;		// 最低スピード
	private TAccelType accel_type;			// 加速パターン
	private bool b_auto_move_finished;		// 目標地点に移動完了したかどうか
	private float f_min_dist = 0.0f;			// 移動停止する判定距離(cm)
	private float f_limit_dist = -1.0f;		// 追跡中止する判定距離(cm)
	private Vector3 v_last_move = Vector3.zero;	// 最後の移動
	private Vector3	v_move_dir = Vector3.forward;	// 移動向き
	//--- Gets/Sets ---//
	public bool Enable{	// 動作の有効／無効設定
		set{ b_enable = value; }
		get{ return b_enable; }
	}
	public TAccelType AccelType{	// 加速パターン
		set{ accel_type = value; }
		get{ return accel_type; }
	}
	public float LimitDistance{
		set{ f_limit_dist = value; }
		get{ return f_limit_dist; }
	}
	public float Speed {	// スピード
		set{ f_speed = value; }
		get { return f_speed; }
	}
	public float Accel {	// 加速度
		set{ f_accel = Mathf.Abs( value ); }
		get { return f_accel; }
	}
	public float MaxSpeed{	// 最大スピード
		set{ f_speed_max = value; }
		get { return f_speed_max; }
	}
	public float MinSpeed{	// 最低スピード
		set{ f_speed_min = value; }
		get { return f_speed_min; }
	}

	public bool IsAutoMoveFinished{	// AutoMove完了検知
		get{ return b_auto_move_finished; }
	}
	public float MinDist{	// 自動移動終了距離（ｃｍ）
		set{ f_min_dist = Mathf.Abs( value ); }
		get { return f_min_dist; }
	}

	public Vector3 MoveDir{	// 移動方向ベクトル
		set{ v_move_dir = value; }
		get { return v_move_dir; }
	}

	// Use this for initialization
	public void Init(){
		Enable = true;
		b_auto_move_finished = false;
		f_speed = 0.0f;
		v_move_dir = Vector3.forward;
	}
	/// <summary>
	/// Restores the speed settings but, unlike Init, leaves Enable, MinDist, LimitDistance and
	/// MoveDir untouched.
	/// </summary>
	public void Reset(){
		f_speed = 0.0f;
		f_accel = DEFAULT_ACCEL;
		f_speed_max = DEFAULT_SPEED_MAX;
		f_speed_min = 0.0f;
		accel_type = TAccelType.Increase;
	}

	public bool Run( Transform _target, Transform _owner, Quaternion _owner_quat, out Vector3 _posout )
	{
		// ターゲットまでの距離によって自動で加速/減速を行う
		if( _target != null )
		{
			float dist = MathUtil.GetCircleDistance( _owner.position, _target.position );
			// With a target, finished means closer than LimitDistance and Enable is recomputed on
			// every call, overriding whatever the caller set; with no target, Enable keeps its
			// last value and the move counts as finished.
			if( dist < LimitDistance ){
				b_auto_move_finished = true;
			}else{
				b_auto_move_finished = false;
			}
			if( dist < f_min_dist ){
				Enable = false;
			}else{
				Enable = true;
			}
		}else{
			b_auto_move_finished = true;
		}
		
		if( Enable == false ) {
			_posout = Vector3.zero;
			return true;
		}
		// 加速/減速 テーブルの初期化（postiveが加速）
		if( null == a_accel_tbl ){
			a_accel_tbl = new float[(int)TAccelType.Flat + 1];
			a_accel_tbl[ (int)TAccelType.Increase ] = 1.0f;
			a_accel_tbl[ (int)TAccelType.Decrease ] = -1.0f;
			a_accel_tbl[ (int)TAccelType.Flat ] = 0.0f;
		}

		// 加速/減速 の判定
		if( f_speed < f_speed_max && AccelType == TAccelType.Increase || f_speed_min < f_speed && AccelType == TAccelType.Decrease )
		{
			f_speed += ( a_accel_tbl[ (int)AccelType ] * f_accel * Time.deltaTime );
		}
		
		// 最大速度、必ず止まる速度を強制的に収める
		if( f_speed_max < f_speed ){
			f_speed = f_speed_max;
		}
		if( f_speed < f_speed_min ){
			f_speed = f_speed_min;
		}
		
		// 向いている方向にのみ加速させるベクトルとする
		Vector3 vDir = _owner_quat * v_move_dir;
		vDir.Normalize ();
		
		// The result is speed along the direction, not yet scaled by deltaTime.
		_posout = vDir * f_speed;
		
		v_last_move = _posout;

		return false;
	}
	
	public override string ToString(){
		return "FrontMoveHelper: Enable:" + Enable + " speed=" + f_speed.ToString( "F5" ) + " accel=" + f_accel + " AccelType:" + AccelType + " vMove:" + v_last_move;
	}
};
