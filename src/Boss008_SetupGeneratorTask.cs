/*
 * Places a generator object near the boss. onInit sets the minimum move distance. When
 * MotionLinkUtil and the create position exist, it also registers a sound and a camera shake at
 * SE_TIME against the setup clip's name. Run runs the inherited aim-and-move phase, boosting aim
 * speed whenever auto aim reports it has finished, then plays the get-generator clip. At
 * CREATE_TIME into that clip, the prefab is spawned at the create position at height 0, turned to
 * face the player, and given the BossComm, and every listed existing generator is deactivated. The
 * task returns true when the clip stops. onFinish clears the links, stops auto move and aim, and
 * returns to the stay clip.
 */
using UnityEngine;

[AddComponentMenu("Script/BossState/Boss008_AttackTask")]
/*==============================================================================*/
///@brief	ボスのタスク
public class Boss008_SetupGeneratorTask : BossAimandMovingTask
{
	//-------------------------------------------------------
	public enum State
	{
		Setup_Mv,	// エアリア展開を開始し、角度調整、微小移動をする
		Setup_St,	// モーション開始
		Setup_Lp,	// 生成
		Setup_Ed,	// モーション終了
	}
	/// <summary>
	/// Both values are clip times in seconds. SE_TIME is registered against the setup clip's name,
	/// while CREATE_TIME is checked against the get-generator clip.
	/// </summary>
	private const float SE_TIME = 1.1f;
	private const float CREATE_TIME = 1.4f;

	/// <summary>
	/// Starts as Setup_Mv.
	/// </summary>
	private State m_State;

	private GameObject m_GeneratorPrefab;			// 配置機雷
	private GameObject m_CreatePos;					// 配置位置
	private Transform	m_PlayerTarget;	// ターゲット
	private BossComm m_BossComm;	// ボス情報
	/// <summary>
	/// Generators supplied from outside. On each spawn, every non-null entry is deactivated.
	/// </summary>
	private GameObject[] m_GeneratorObj;				// 配置機雷ポインタ

	public GameObject GenPrefab{set{
		m_GeneratorPrefab = value;
	}}

	public GameObject CreatePos{set{
		m_CreatePos = value;
	}}

	public Transform PlayerTarget{set{
		m_PlayerTarget = value;
	}}
	
	public BossComm BossComm{set{
		m_BossComm = value;
	}}
	
	public GameObject[] GeneratorObj{set{
		m_GeneratorObj = value;
	}}

	/*****************************************************************/

	public Boss008_SetupGeneratorTask(BossMotion _motion) : base(_motion) { }
	
	
    /*
     * \brief   初期化
     */
    public override void onInit()
    {
        // 基底実行
        base.onInit();

		// Set before the base aim-and-move phase runs in Run.
		autoMoving.MinDist = 5.0f;
		//-------------------------
		// モーションの間隔
		//-------------------------
		if(MotionLinkUtil!=null && m_CreatePos!=null)
		{
			//=============================
			// 予約コマンド
			//=============================
			string name = m_Motion.MotionStr((int)boss08Control.MotionTable.SETUP_GENERATOR);
			Transform _transform;
			
			// SEは先に設定して生成する
			{
				// The sound is positioned at the create node's transform.
				_transform = m_CreatePos.transform;
				
				SoundID _soundId = SoundID.SE_BS008_GENERATOR_GET;
				
				MotionLinkUtil.AddSoundPlay(
						name, SE_TIME , 
						LinkUtilInfo.WatchLoop.NO ,
						LinkUtilInfo.Deletable.YES ,
						_soundId , 
						LinkUtilInfo.PlayInfo.PL3D , 
						_transform, 
						string.Empty
				);		
			}

			// カメラシェイク
			MotionLinkUtil.AddCameraShake( name, SE_TIME,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				1.0f
			);
				
		}
	}
	
	/*
     * \brief   実行
     * \retval  true    処理終了
     * \retval  false   処理継続
     */
    public override bool Run()
    {
		switch(m_State)
		{
		case State.Setup_Mv:
			base.Run();

			// Recomputed on every call, so the boost follows IsAutoAimFinished instead of staying
			// on once set.
			autoAiming.BoostAimSpeed = autoAiming.IsAutoAimFinished;
			if(!isRunningAimMov)
			{
				m_State = State.Setup_St;
			}
            break;
		case State.Setup_St:
			m_Motion.SetAnimation((int)boss08Control.MotionTable.GET_GENERATOR, 0.30f);
			// Setup_St lasts a single call: the clip is set and the state moves on.
			m_State = State.Setup_Lp;
			break;
		case State.Setup_Lp:
			// 生成
			if( m_Motion.NowMotion.time >= CREATE_TIME )
			{
				GameObject _generator = null;
				// A copy of the position with y forced to 0, so the generator sits at world height
				// 0 whatever the create node's height. m_CreatePos must not be null here.
				Vector3 CreatePos = m_CreatePos.transform.position;
				CreatePos.y = 0;	// 高さを0に固定

				
				// With a target, the generator spawns with identity rotation and is then turned
				// about the world y axis by the XZ angle toward the player. Without a target, it
				// copies the create node's rotation.
				if(m_PlayerTarget!=null)
				{
					_generator = PrefabCreate.Create(m_GeneratorPrefab, CreatePos, Quaternion.identity);
					if(_generator!=null)
					{
						// 回転
						float angle = MathUtil.GetTowardsAngleXZ(_generator.transform, m_PlayerTarget.position );
						_generator.transform.Rotate( 0, angle, 0, Space.World );
					}
				}else{
					_generator = PrefabCreate.Create(m_GeneratorPrefab, CreatePos, m_CreatePos .transform.rotation);
				}
					
				// 情報を渡す
				if(_generator!=null)
				{
					// The component is optional; without it, the generator gets no BossComm.
					boss08GenCreate _createGen = _generator.GetComponent<boss08GenCreate>();
					if(_createGen!=null)
					{
						_createGen.BossComm = m_BossComm;
					}
				}
				// 既にいる場合は消える
				if( m_GeneratorObj != null )
				{
					// Deactivates every non-null listed entry. The new generator is held only in a
					// local variable, so it is not touched here.
					foreach( GameObject Gen in m_GeneratorObj )
					{
						if( Gen != null )Gen.active = false;
					}
				}
				
				// Moving to Setup_Ed on the same call makes the spawn happen once.
				m_State = State.Setup_Ed;
			}
			break;
		case State.Setup_Ed:
			//-----------------------------
			if(m_Motion.isPlaying==false)
			{
				return true;
			}
			break;
		}
		return false;	
	}
	
	/*
     * \brief   後処理
     */
    public override void onFinish()
    {
        // 基底実行
        base.onFinish();
		
		//-------------------------
		// モーションの間隔
		//-------------------------
		if(MotionLinkUtil!=null)
		{
			MotionLinkUtil.ListClear();
		}

		autoMoving.Enable = false;
		autoAiming.Enable = false;
		// The stay clip is set whenever the task finishes, including when it is cut short.
		m_Motion.SetAnimation((int)boss08Control.MotionTable.ST_STAY, 0.30f);
	}
}// Boss008_SetupGeneratorTask
