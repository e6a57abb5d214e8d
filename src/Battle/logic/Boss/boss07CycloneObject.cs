/*
 * Runs the boss's cyclone attacks. Awake loads every effect prefab and the pull-force prefab, and
 * Start creates the containers. The boss control then calls the public methods to spawn, fade and
 * end a ground effect, a tornado, rising objects and four effects on the boss model. Each frame,
 * Update moves the rising objects, finishes a pending tornado removal and shows the player blocker
 * only while a tornado exists. LateUpdate moves the attack colliders and the blocker onto the
 * tornado. LastAttackSetting switches the prefab set and the pull parameters between the normal
 * and the large version.
 */
using UnityEngine;
using System.Collections.Generic;

public class boss07CycloneObject : MonoBehaviour
{
	//------------------------------------------------------
	// セイクリッド・サイクロン演出関連クラス.
	//------------------------------------------------------
	#region セイクリッド・サイクロン演出関連クラス
	// エフェクトファイルをここで指定.
	const string	EFFECT_PREFAB_RESOURCE_PATH	= "Effect/Boss/Boss007/" ;
#endregion

	//------------------------------------------------------
	// 大空中線の演出管理クラス.
	//------------------------------------------------------
	#region 大空中線の演出管理クラス
	const int EFFECT_AIRLINE_MAX = 4 ;
	/// <summary>
	/// Only AirLineBoot reads this field, to get the boss's node list, so it must be assigned
	/// before that call.
	/// </summary>
	public boss07Control m_Control ;	// ボス制御.
	#endregion
	//------------------------------------------------------.

	//------------------------------------------------------
	// 画面上のオブジェクト参照.
	//------------------------------------------------------
	#region 画面上のオブジェクト参照
	
	public Transform		m_TrAtkColCyclone ;				// 攻撃判定用のコライダーの参照.
	public Transform		m_TrAtkColCycloneLarge ;		// 攻撃判定用のコライダーの参照.
	public GameObject		m_PlayerNoEnter ;				// プレイヤーが入れないようにするもの.
	/// <summary>
	/// TornadoBoot copies these two values into boss07CycloneForce. After LastAttackSetting(true)
	/// it copies the two Large values below instead.
	/// </summary>
	public float			m_CycloneParamForce ;			// サイクロンの引き込む力.
	public float			m_CycloneParamRadius ;			// サイクロンの半径の大きさ.
	public float			m_CycloneLargeParamForce ;		// 大きいサイクロンの引き込む力.
	public float			m_CycloneLargeParamRadius ;		// 大きいサイクロンの半径の大きさ.
	#endregion
	//------------------------------------------------------
	// エフェクト参照.
	//------------------------------------------------------
	GameObject			m_EffPrefabSpTornado ;			// セイクリッド・サイクロンのエフェクトPrefab
	GameObject			m_EffPrefabSpTornadoGround ;	// セイクリッド・サイクロンの地表エフェクトPrefab
	GameObject			m_EffPrefabLastAirLine ;		// セイクリッド・ラストの空中線エフェクト
	GameObject			m_EffPrefabLastTornado ;		// セイクリッド・ラストのサイクロンのエフェクトPrefab
	GameObject			m_EffPrefabLastTornadoGround ;	// セイクリッド・ラストのサイクロンの地表エフェクトPrefab
	GameObject			m_EffPrefabLastTornadoUnder ;	// セイクリッド・ラストのサイクロンの地下エフェクトPrefab
	GameObject			m_EffPrefabSpTornadoObj ;		// セイクリッド・サイクロンのオブジェクトエフェクトPrefab
	GameObject			m_EffPrefabSpTornadoRock ;		// セイクリッド・サイクロンの岩エフェクトPrefab
	
	/// <summary>
	/// Stays null if the resource fails to load; TornadoBoot then places no pull force at all.
	/// </summary>
	GameObject			m_PrefabCycloneForce ;			// サイクロンに引き込まれる力
	
	// 各エフェクトの参照.
	GameObject			m_EffTornadoGround ;		// サイクロンの地表.
	GameObject			m_EffTornado ;				// サイクロン.
	GameObject			m_EffTornadoUnder ;			// サイクロンの地下.
	GameObject			m_EffObject ;				// オブジェクト.
	/// <summary>
	/// Taken from the tornado so that TornadoEnd can stop its emission and TornadoExec can wait for
	/// its particle count to reach zero.
	/// </summary>
	ParticleSystem		m_EffTornadoParticleSys ;	// パーティクル情報.
	GameObject[]		m_EffAirLine ;				// 空中線.
	List<GameObject>	m_RiseObjectList ;			// 上昇オブジェクトリスト.
	/// <summary>
	/// TornadoEnd sets this flag. TornadoExec clears it when it removes the tornado, and
	/// TornadoBoot and Clear also reset it.
	/// </summary>
	bool				m_IsTornadoDelete ;			// サイクロンを削除するかどうか.
	
	/// <summary>
	/// TornadoGroundBoot and TornadoBoot read this flag when they create objects, so it must be set
	/// before those calls. Effects that already exist keep the version they were created with.
	/// </summary>
	bool	m_IsLastAttack ;					// ラストアタックかどうか.

	// サイクロンに引き込まれる力.
	GameObject	m_CycloneForce ;			// サイクロンに引き込まれる力.


	//==============================================================.
	//	ロード時.
	//==============================================================.
	void	Awake(){
		// エフェクト読み込み.
		m_EffPrefabSpTornado			= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado") as GameObject ;			// セイクリッド・サイクロンのエフェクトPrefab
		m_EffPrefabSpTornadoGround		= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_ground") as GameObject ;		// セイクリッド・サイクロンの地表エフェクトPrefab
		m_EffPrefabLastAirLine			= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_airline") as GameObject ;			// セイクリッド・ラストの空中線エフェクト
		m_EffPrefabLastTornado			= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_large") as GameObject ;		// セイクリッド・ラストのサイクロンのエフェクトPrefab
		m_EffPrefabLastTornadoGround	= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_large_ground") as GameObject ;// セイクリッド・ラストのサイクロンの地表エフェクトPrefab
		m_EffPrefabLastTornadoUnder		= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_large_under") as GameObject ;	// セイクリッド・ラストのサイクロンの地下エフェクトPrefab
		m_EffPrefabSpTornadoObj			= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_obj01") as GameObject ;		// セイクリッド・サイクロンのオブジェクトエフェクトPrefab
		m_EffPrefabSpTornadoRock		= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_tornado_rock01") as GameObject ;		// セイクリッド・サイクロンの岩エフェクトPrefab

		m_PrefabCycloneForce			= Resources.Load( EFFECT_PREFAB_RESOURCE_PATH + "boss007CycloneForce" ) as GameObject ;
	}

	//==============================================================.
	//	開始時.
	//==============================================================.
	void Start () {
		// These containers are created here and not in Awake, so RiseObjectAdd and AirLineBoot
		// need Start to have run first.
		m_RiseObjectList =  new List<GameObject>() ;
		m_EffAirLine = new GameObject[EFFECT_AIRLINE_MAX] ;
	}
	
	//==============================================================.
	//	更新時.
	//==============================================================.
	void Update () {
		RiseObjectExec() ;		// 上昇オブジェクトの実行.
		TornadoExec() ;			// サイクロンの実行.

		// プレイヤー侵入不可のオブジェクトの表示を反映.
		if ( m_PlayerNoEnter != null ){
			// TornadoExec destroys the tornado without nulling the field. Unity's == reports the
			// destroyed object as null from the next frame, so the blocker hides one frame after
			// the tornado goes.
			m_PlayerNoEnter.active = ( m_EffTornado != null ) ;
		}
	}
	//==============================================================.
	//	レイトアップデート.
	//==============================================================.
	void LateUpdate(){
		// LateUpdate runs after every Update, so the colliders and blocker follow wherever the
		// tornado effect moved this frame; the blocker's rotation is also reset to identity each
		// time.
		if ( m_EffTornado != null ){
			// 攻撃判定用のコライダーをサイクロンの座標までもってくる.
			if ( m_TrAtkColCyclone != null ){
				m_TrAtkColCyclone.position = m_EffTornado.transform.position ;
			}
			if ( m_TrAtkColCycloneLarge != null ){
				m_TrAtkColCycloneLarge.position = m_EffTornado.transform.position ;
			}
			if ( m_PlayerNoEnter != null ){
				m_PlayerNoEnter.transform.position = m_EffTornado.transform.position ;
				m_PlayerNoEnter.transform.rotation = Quaternion.identity ;
			}

		}
	}
	//==============================================================.
	//	削除時.
	//==============================================================.
	void OnDestroy(){
		// Calling Clear here removes every effect and the pull-force object this component
		// spawned, so they do not outlive it.
		Clear() ;
	}

	//==============================================================.
	//	最後の攻撃設定.
	//==============================================================.
	public void LastAttackSetting( bool _enable ){
		m_IsLastAttack = _enable ;
	}
	
	//==============================================================.
	//	消去.
	//==============================================================.
	public void Clear(){
		// 各エフェクトを削除.
		if ( m_EffTornadoGround != null ){
			GameObject.Destroy( m_EffTornadoGround ) ;
		}
		if ( m_EffTornado != null ){
			// The particle reference is dropped together with the tornado, so nothing later reads
			// a destroyed component.
			m_EffTornadoParticleSys = null ;
			GameObject.Destroy( m_EffTornado ) ;
		}
		if ( m_EffTornadoUnder != null ){
			GameObject.Destroy( m_EffTornadoUnder ) ;
		}
		
		// 上昇オブジェクトのエフェクト.
		if ( m_RiseObjectList != null ){
			foreach ( GameObject effect in m_RiseObjectList ){
				GameObject.Destroy( effect ) ;
			}
			m_RiseObjectList.Clear() ;
		}
		
		// 空中線のエフェクト.
		if ( m_EffAirLine != null ){
			for ( int i = 0 ; i < EFFECT_AIRLINE_MAX ; i ++ ){
				GameObject.Destroy( m_EffAirLine[ i ] ) ;
			}
		}

		// サイクロンに引き込まれる力.
		if ( m_CycloneForce != null ){
			GameObject.Destroy( m_CycloneForce ) ;
		}

		m_IsTornadoDelete = false ;
	}
	
	/// <summary>
	/// エフェクト起動（サイクロンの地表エフェクト）.
	/// </summary>
	/// <param name="_fadeTime">フェード時間.</param>
	public void TornadoGroundBoot( float _fadeTime ){

		// 以前のが残っていたら削除.
		if ( m_EffTornadoGround != null ){
			// Any ground effect still alive is replaced, including one that is still fading out
			// after TornadoGroundEnd.
			GameObject.Destroy( m_EffTornadoGround ) ;
		}
		
		// エフェクトを生成.
		GameObject efctPrefab = ( !m_IsLastAttack )? m_EffPrefabSpTornadoGround : m_EffPrefabLastTornadoGround ;	// 通常か最後かで参照するものを変更.
		m_EffTornadoGround = PrefabCreate.Create( efctPrefab , efctPrefab.transform , false ) ;
		
		
		// フェード
		ChildObjectAlpha_Fade	childFadeEffect = m_EffTornadoGround.AddComponent<ChildObjectAlpha_Fade>() ;
		if ( childFadeEffect != null ){
			// The fade gets _fadeTime with alphas 0 and 1, and m_StartAlpha is written to the
			// materials at once, so the new effect starts at that alpha and not fully visible.
			childFadeEffect.Start( _fadeTime , 0.0f , 1.0f ) ;
			UnityUtil.SetMaterialColorAlphaRelativeGameObject( m_EffTornadoGround , childFadeEffect.m_StartAlpha ) ;
		}
	}
	
	/// <summary>
	/// エフェクト終了（サイクロンの地表エフェクト）.
	/// </summary>
	/// <param name="_fadeTime">フェード時間.</param>
	public void TornadoGroundEnd( float _fadeTime ){
		if ( m_EffTornadoGround == null ){
			return ;
		}
		
		// フェード
		ChildObjectAlpha_Fade	childFadeEffect = m_EffTornadoGround.GetComponent<ChildObjectAlpha_Fade>() ;
		if ( childFadeEffect != null ){
			// This reuses the fade component that TornadoGroundBoot added, now running from 1 to
			// 0. If there is no such component, only the timer below is added.
			childFadeEffect.Start( _fadeTime , 1.0f , 0.0f ) ;
			UnityUtil.SetMaterialColorAlphaRelativeGameObject( m_EffTornadoGround , childFadeEffect.m_StartAlpha ) ;
		}
		
		// タイマーでエフェクト削除を設定.
		TimerDestroy	timerDest = m_EffTornadoGround.AddComponent<TimerDestroy>() ;
		if ( timerDest != null ){
			// The timer gets the same length as the fade. The field is not cleared, so a later
			// TornadoGroundBoot finds either the fading object or an already destroyed one.
			timerDest.m_destroyTime = _fadeTime ;
		}
	}
	
	/// <summary>
	/// エフェクト起動（サイクロンのエフェクト）.
	/// </summary>
	/// <param name="_fadeTime">フェード時間.</param>
	public void TornadoBoot( float _fadeTime ){
		
		// Clearing the flag first cancels a removal still pending from an earlier TornadoEnd,
		// because the old tornado is replaced just below.
		m_IsTornadoDelete = false ;
		
		// 以前のが残っていたら削除.
		if ( m_EffTornado != null ){
			m_EffTornadoParticleSys = null ;
			GameObject.Destroy( m_EffTornado ) ;
		}

		// エフェクトを生成.
		GameObject efctPrefab = ( !m_IsLastAttack )? m_EffPrefabSpTornado : m_EffPrefabLastTornado ;	// 通常か最後かで参照するものを変更.
		m_EffTornado = PrefabCreate.Create( efctPrefab , efctPrefab.transform , false ) ;
		// If the tornado prefab has no ParticleSystem, TornadoEnd cannot stop emission and
		// TornadoExec never removes the tornado. It then stays until Clear or the next
		// TornadoBoot.
		m_EffTornadoParticleSys = m_EffTornado.GetComponent<ParticleSystem>() ;


		// The colliders and blocker are moved here once, so they match the new tornado before the
		// first LateUpdate.
		if ( m_TrAtkColCyclone != null ){
			// エフェクトの位置を攻撃判定用のコライダー.
			m_TrAtkColCyclone.position = m_EffTornado.transform.position ;
		}
		if ( m_TrAtkColCycloneLarge != null ){
			m_TrAtkColCycloneLarge.position = m_EffTornado.transform.position ;
		}
		if ( m_PlayerNoEnter != null ){
			m_PlayerNoEnter.transform.position = m_EffTornado.transform.position ;
		}
		
		// ラスト攻撃の場合は地下のエフェクトもフェードで作る.
		if ( m_IsLastAttack ){
			if ( m_EffTornadoUnder != null ){
				GameObject.Destroy( m_EffTornadoUnder ) ;
			}
			// エフェクトを生成.
			m_EffTornadoUnder = PrefabCreate.Create( m_EffPrefabLastTornadoUnder , m_EffPrefabLastTornadoUnder.transform , false ) ;
			// フェード
			ChildObjectAlpha_Fade	childFadeEffect = m_EffTornadoUnder.AddComponent<ChildObjectAlpha_Fade>() ;
			if ( childFadeEffect != null ){
				childFadeEffect.Start( _fadeTime , 0.0f , 1.0f ) ;
				UnityUtil.SetMaterialColorAlphaRelativeGameObject( m_EffTornadoUnder , childFadeEffect.m_StartAlpha ) ;
			}
		}

		// サイクロンに引き込まれる力を設置.
		if ( m_CycloneForce != null ){
			GameObject.Destroy( m_CycloneForce ) ;
		}
		if ( m_PrefabCycloneForce != null ){
			// Each boot creates a fresh pull-force object. Destroying the old one first lets its
			// OnDestroy send a zero force if the player was inside it.
			m_CycloneForce = PrefabCreate.Create( m_PrefabCycloneForce , m_PrefabCycloneForce.transform , false ) ;

			boss07CycloneForce	cycloneForce = m_CycloneForce.GetComponent<boss07CycloneForce>() ;
			if ( cycloneForce != null ){
				if ( m_IsLastAttack ){
					cycloneForce.m_Force			= m_CycloneLargeParamForce ;
					cycloneForce.ColliderRadius		= m_CycloneLargeParamRadius ;
				}else{
					cycloneForce.m_Force			= m_CycloneParamForce ;
					cycloneForce.ColliderRadius		= m_CycloneParamRadius ;
				}
			}
		}
	}
	
	/// <summary>
	/// エフェクト終了（サイクロンのエフェクト）.
	/// </summary>
	public void TornadoEnd(){
		if ( m_EffTornado == null ){
			return ;
		}
		
		// 削除するものに設定.
		m_IsTornadoDelete = true ;
		
		// サイクロンのエミットを止める.
		if ( m_EffTornadoParticleSys != null ){
			m_EffTornadoParticleSys.enableEmission = false ;
		}

		// サイクロンに引き込まれる力を削除.
		if ( m_CycloneForce != null ){
			// The pull stops at once, ahead of the visual effect. Nulling the field keeps Clear
			// and TornadoBoot from destroying it a second time.
			GameObject.Destroy( m_CycloneForce ) ;
			m_CycloneForce	= null ;
		}
	}
	
	/// <summary>
	/// 上昇するオブジェクトを追加します.
	/// </summary>
	public void RiseObjectAdd( float _angleY ){
		
		Quaternion	angle = Quaternion.identity ;
		// Only the Y angle is set, so _angleY picks the heading around the vertical;
		// RiseObjectExec then spins the object from that heading.
		angle.eulerAngles = new Vector3( 0.0f , _angleY , 0.0f ) ;
		
		// オブジェクト追加.
		GameObject effect = PrefabCreate.Create( m_EffPrefabSpTornadoObj , Vector3.zero , angle , false , null ) ;

		// アルファフェード見せ.
		ChildObjectAlpha_Fade	childFadeEffect = effect.AddComponent<ChildObjectAlpha_Fade>() ;
		childFadeEffect.m_StartAlpha	= 0.0f ;	// α 0 から開始.
		childFadeEffect.m_EndAlpha		= 1.0f ;	// α 1 に変更.
		childFadeEffect.m_FadeTime		= 0.1f ;	// 0.1 秒でフェード.
		UnityUtil.SetMaterialColorAlphaRelativeGameObject( effect , childFadeEffect.m_StartAlpha ) ;	// 開始時のαを反映.
		
		// タイマーでエフェクト削除を設定.
		TimerDestroy	timerDest = effect.AddComponent<TimerDestroy>() ;
		// Over these 2.2 seconds RiseObjectExec lifts the object 150 × 2.2 = 330 units and turns
		// it through −330 degrees about Y.
		timerDest.m_destroyTime = 2.2f ;
		
		// リストに追加.
		m_RiseObjectList.Add( effect ) ;
	}
	
	/// <summary>
	/// 空中線の起動.
	/// </summary>
	public void AirLineBoot(){
		
		// すでに何かあったら削除.
		if ( m_EffAirLine != null ){
			for ( int i = 0 ; i < EFFECT_AIRLINE_MAX ; i ++ ){
				GameObject.Destroy( m_EffAirLine[ i ] ) ;
			}
		}

		// ボスのノードリストを取得する.
		CollectNode	collNode = m_Control.BossModelNode ;
		
		// The four node lookups fill an array with a literal size of 4, and the loop reads it up
		// to EFFECT_AIRLINE_MAX, so the constant and these entries must stay equal in number.
		GameObject[]	nodeAirLines = new GameObject[ 4 ] ;
		nodeAirLines[0] = collNode.GetNode( "nc_b_haneL_2" ) ;
		nodeAirLines[1] = collNode.GetNode( "nc_b_haneR_2" ) ;
		nodeAirLines[2] = collNode.GetNode( "nc_b_wakiL_3" ) ;
		nodeAirLines[3] = collNode.GetNode( "nc_b_wakiR_3" ) ;
		
		for ( int i = 0 ; i < EFFECT_AIRLINE_MAX ; i ++ ){
			// エフェクトをアタッチ.
			m_EffAirLine[ i ] = PrefabCreate.Create( m_EffPrefabLastAirLine , nodeAirLines[ i ].transform , true ) ;
		}
	}
	/// <summary>
	/// 空中線の終了.
	/// </summary>
	public void AirLineEnd(){
		
		// 削除.
		if ( m_EffAirLine != null ){
			for ( int i = 0 ; i < EFFECT_AIRLINE_MAX ; i ++ ){
				GameObject.Destroy( m_EffAirLine[ i ] ) ;
			}
		}
	}
	
	
	//==============================================================.
	//	サイクロンの実行.
	//==============================================================.
	void TornadoExec(){
		
		if ( m_EffTornado == null ){
			return ;
		}
		
		// All three conditions must hold: a pending end, a cached particle system and no live
		// particles. For example, after TornadoEnd, particles with a 1.5 s lifetime keep the
		// tornado for about 1.5 s more.
		if ( m_IsTornadoDelete == true  &&
			 m_EffTornadoParticleSys != null  &&
			 m_EffTornadoParticleSys.particleCount <= 0 ){
			
			m_IsTornadoDelete = false ;
			m_EffTornadoParticleSys = null ;
			GameObject.Destroy( m_EffTornado ) ;
			GameObject.Destroy( m_EffTornadoUnder ) ;
		}
	}
	
	//==============================================================.
	//	上昇オブジェクトの実行.
	//==============================================================.
	void RiseObjectExec(){

		// 削除済み要素の除去.
		for ( int i = m_RiseObjectList.Count - 1 ; i >= 0 ; i --  ){
			if ( m_RiseObjectList[ i ] == null ){
				m_RiseObjectList.RemoveAt( i ) ;
			}
		}

		foreach ( GameObject rock in m_RiseObjectList ){
			Transform	transRock = rock.transform ;
			// Each second an object rises 150 units and turns −150 degrees about Y; at 60 frames
			// per second that is 2.5 units and −2.5 degrees per frame.
			transRock.position += new Vector3( 0.0f , 150.0f , 0.0f ) * Time.deltaTime ;

			Vector3	angles = transRock.eulerAngles ;
			angles.y += -150.0f*Time.deltaTime ;
			transRock.eulerAngles = angles ;
		}
	}
}
