/*
 * Static helpers shared by bosses and mobs. They check whether play is online, find a player by
 * comm number, test an XZ distance range, shake the local camera, unlink camera lock targets and
 * parent objects to model nodes. They also spread effects over nodes, forward item drops to a
 * generator, choose an initial position, and fire a weapon at a lock target only when it lies
 * inside the weapon's angle limits. Most helpers return quietly on null input. The
 * CheckAngleLimitBossFire overloads chain into the last one, with ACT1 and its parameters filled
 * in when the caller gives none.
 */
using UnityEngine;

/// <summary>
/// ボスとMOBの共通処理.
/// </summary>
public static class BossUtil
{
	/// <summary>
	/// ゲームサーバーにチェックインしている(通信プレイ中)か.
	/// </summary>
	public static bool isLobby( OnlineBehaviour _online )
	{
		// A null online object counts as offline, so callers can pass a reference that was never
		// set.
		return ( _online != null ) && _online.isConnectGameServer();
	}

	/// <summary>
	/// 通信番号のプレイヤーを取得. いなければ null (サーバのターゲットなしは -1).
	/// </summary>
	public static PlayerControl GetCommNoPlayer( int _comm_no )
	{
		// Negative numbers, such as the server's -1 for no target, return null before the byte
		// cast, which would otherwise turn -1 into 255.
		if( StageStatic.instance == null || _comm_no < 0 ){
			return null;
		}
		return StageStatic.instance.GetPlayer( (byte)_comm_no );
	}

	/// <summary>
	/// _base から _target までの(XZ平面の)距離が _min 以上 _max 未満か.
	/// </summary>
	public static bool IsDistTarget( float _min, float _max, Transform _base, Transform _target )
	{
		float dist = MathUtil.GetCircleDistance( _base.position, _target.position );
		// The range is half-open: with _min 2 and _max 5, a distance of 2 passes and a distance of
		// 5 fails.
		return ( _min <= dist ) && ( dist < _max );
	}

	/// <summary>
	/// ローカルプレイヤーのカメラを揺らす.
	/// </summary>
	public static void CameraShake( float _time )
	{
		if( StageStatic.instance == null ){
			return;
		}
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		if( player != null ){
			player.CameraShakeDefault( _time );
		}
	}

	/// <summary>
	/// オブジェクト配下のカメラロック対象をロック対象の一覧から外す.
	/// </summary>
	public static void EraseCameraLockObject( GameObject _obj )
	{
		if( _obj == null || StageStatic.instance == null ){
			return;
		}
		// GetComponentsInChildren is called without includeInactive, so only lock objects on
		// active objects are found. Each one found is passed to EraseFindAll on the stage's lock
		// collection.
		foreach( CameraLockObject lock_obj in _obj.GetComponentsInChildren<CameraLockObject>() ){
			StageStatic.instance.lockObjCollection.EraseFindAll( lock_obj );
		}
	}

	/// <summary>
	/// _obj を _parent の位置に合わせて子にする.
	/// </summary>
	public static void SetAttachGameObject( GameObject _obj, GameObject _parent )
	{
		if( _obj == null || _parent == null ){
			return;
		}
		AttachObject.SetParent( _obj.transform, _parent.transform );
	}

	/// <summary>
	/// _obj をモデルのノード _node_name の子にする.
	/// </summary>
	public static void SetAttachGameObject( GameObject _obj, CollectNode _node, string _node_name )
	{
		if( _node == null ){
			return;
		}
		// The node lookup result goes to the two-object overload, which does nothing if it is
		// null.
		SetAttachGameObject( _obj, _node.GetNode( _node_name ) );
	}

	/// <summary>
	/// ボスの武器の発射元をモデルのノードにする.
	/// </summary>
	public static void SetNodeOwner( PlayerWeapon _weapon, GameObject _owner )
	{
		if( _weapon != null && _owner != null ){
			_weapon.m_owner = _owner;
		}
	}

	/// <summary>
	/// ノード群にエフェクトを _count 個(ノードに均等に)付ける.
	/// </summary>
	public static void CreateEffect( Transform[] _nodes, GameObject _prefab, int _count, out GameObject[] _effects )
	{
		// The array is sized before the null checks, so callers always get a non-null array to
		// pass to DeleteEffect later. The array is empty for counts of zero or below.
		_effects = new GameObject[ Mathf.Max( _count, 0 ) ];
		if( _nodes == null || _nodes.Length == 0 || _prefab == null ){
			return;
		}
		for( int i = 0; i < _effects.Length; i++ ){
			// The index spreads effects evenly over the nodes. With 3 nodes and 6 effects, i 0 to
			// 5 maps to nodes 0,0,1,1,2,2. With 3 nodes and 2 effects, the two effects map to
			// nodes 0 and 1. The index stays below _nodes.Length because i is below
			// _effects.Length.
			Transform node = _nodes[ ( i * _nodes.Length ) / _effects.Length ];
			_effects[i] = PrefabCreate.Create( _prefab, node, true );
		}
	}

	/// <summary>
	/// CreateEffect で付けたエフェクトを消す.
	/// </summary>
	public static void DeleteEffect( GameObject[] _effects )
	{
		if( _effects == null ){
			return;
		}
		for( int i = 0; i < _effects.Length; i++ ){
			if( _effects[i] != null ){
				Object.Destroy( _effects[i] );
				// The slot is cleared, so a second DeleteEffect call on the same array skips it.
				_effects[i] = null;
			}
		}
	}

	/// <summary>
	/// アイテムを放出する.
	/// </summary>
	public static void ItemDrop( BossItemGenerator _generator, int _count, float _angle, float _drop_speed, float _interval )
	{
		if( _generator != null ){
			_generator.StartItemDrop( _count, _angle, _drop_speed, _interval );
		}
	}

	/// <summary>
	/// ダメージ量とプレイヤーに合わせてアイテムを放出する.
	/// </summary>
	public static void ItemDrop( BossItemGenerator _generator, int _count, float _angle, float _drop_speed, float _interval, int _damage, PlayerControl _player )
	{
		if( _generator != null ){
			_generator.StartItemDrop( _count, _angle, _drop_speed, _interval, _damage, _player );
		}
	}

	/// <summary>
	/// クリティカルで指定種類のアイテムを放出する.
	/// </summary>
	public static void CritItemDrop( BossItemGenerator _generator, int _count, float _angle, float _drop_speed, float _interval, int _damage, PlayerControl _player, int _item_type )
	{
		if( _generator != null ){
			_generator.StartCritItemDrop( _count, _angle, _drop_speed, _interval, _damage, _player, _item_type );
		}
	}

	/// <summary>
	/// 初期配置を決める. 通信中はサーバーが決めた番号, ローカルは乱数.
	/// </summary>
	/// <returns>決まったら true. 配置が無ければ 0 番で true.</returns>
	public static bool InitPosDecide( BossComm _comm, ref int _idx )
	{
		BossInitPosCollection init_pos = BossInitPosCollection.instance;
		if( init_pos == null || !init_pos.isEnable() ){
			// With no position set, or a disabled one, index 0 is reported as a success so the
			// caller can go on.
			_idx = 0;
			return true;
		}

		// The position count goes out through _comm whenever one is given, before the choice is
		// read.
		if( _comm != null ){ _comm.SendRequestInitPosCnt( init_pos.Length ); }
		// Online, the server's InitPosNo is used. Offline, Random.Range with int bounds gives 0 to
		// Length-1.
		int select = ( _comm != null && _comm.isLobby ) ? _comm.InitPosNo : Random.Range( 0, init_pos.Length );
		if( select < 0 ){
			// A negative server number means nothing has been chosen yet. The method returns false
			// and leaves _idx unchanged, so the caller can ask again on a later frame.
			return false;
		}
		// An out-of-range server number falls back to 0. For example, with 4 positions and a
		// select of 7, the result is 0.
		_idx = ( select >= init_pos.Length ) ? 0 : select;
		return true;
	}

	/// <summary>
	/// ロック対象が武器の角度制限の中なら狙って撃ち, 外なら _dir の方向へ撃つ.
	/// </summary>
	public static void CheckAngleLimitBossFire( Transform _base, Vector3 _dir, CameraLockObject _lock, PlayerWeapon _weapon )
	{
		CheckAngleLimitBossFire( _base, _dir, _lock, _weapon, false );
	}

	/// <summary>
	/// ロック対象が武器の角度制限の中なら狙って撃ち, 外なら _dir の方向へ撃つ.
	/// </summary>
	/// <param name="_oneshot">true なら1発だけ撃つ.</param>
	public static void CheckAngleLimitBossFire( Transform _base, Vector3 _dir, CameraLockObject _lock, PlayerWeapon _weapon, bool _oneshot )
	{
		if( _weapon == null ){
			return;
		}
		// This overload always uses the weapon's ACT1 action and its parameters.
		WeaponData.ActionType action_type = WeaponData.ActionType.ACT1;
		CheckAngleLimitBossFire( _base, _dir, _lock, _weapon, action_type, _weapon.GetWeaponParam( action_type ), _oneshot );
	}

	/// <summary>
	/// ロック対象が武器の角度制限(XZ, YZ)の中なら狙って撃ち, 外なら _dir の方向へ撃つ.
	/// </summary>
	public static void CheckAngleLimitBossFire( Transform _base, Vector3 _dir, CameraLockObject _lock, PlayerWeapon _weapon, WeaponData.ActionType _action_type, WeaponParam _param, bool _oneshot )
	{
		if( _weapon == null ){
			return;
		}

		CameraLockObject lock_obj = _lock;
		if( lock_obj != null && _base != null && _param != null ){
			Vector3 target = lock_obj.transform.position;
			// Absolute angles let one limit cover both sides of the base's facing.
			float xz = Mathf.Abs( MathUtil.GetTowardsAngleXZ( _base, target ) );
			float yz = Mathf.Abs( MathUtil.GetTowardsAngleYZ( _base, target ) );
			// A limit of zero or below turns off the check on that axis. For example, with an XZ
			// limit of 45 and a target at -60 degrees, over_xz is true.
			bool over_xz = ( _param.XZAngleLimit > 0.0f ) && ( xz > _param.XZAngleLimit );
			bool over_yz = ( _param.YZAngleLimit > 0.0f ) && ( yz > _param.YZAngleLimit );
			if( over_xz || over_yz ){
				// A target outside the limits is dropped, so the weapon fires unguided along dir.
				lock_obj = null;
			}
		}

		Vector3 dir = _dir;
		// A zero direction is replaced by the base's forward. If _base is null, the direction
		// stays zero.
		if( dir == Vector3.zero && _base != null ){
			dir = _base.forward;
		}

		if( _oneshot ){
			_weapon.BossFireOneshot( _action_type, lock_obj, dir );
		}
		else{
			_weapon.BossFire( _action_type, lock_obj, dir );
		}
	}
}
