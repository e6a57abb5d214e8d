/*
 * Builds and drives a player's weapons. PlayerWeaponModel loads a main weapon model from
 * Resources, finds joint nodes under its grip, and hangs an A-part attachment plus B and C part
 * models on them. It keeps the renderers so visibility and layers can be switched later.
 * PlayerWeaponManager holds up to four slots in parallel arrays of weapons, models and settings.
 * Its Init fills the settings from character data and then runs UpdateInit, which initialises each
 * equipped slot and switches the state to Main. After that, LoadWeaponModel builds each slot's
 * model and UpdateWeapon runs switching, reloading and firing every frame.
 */
#define DEBUG_ENABLE

using UnityEngine;
using System;

public sealed class PlayerWeaponModel : MonoBehaviour
{
	const string ROOT_DIR = "Weapon";
	const string MAIN_PARTS_DIR = "Main";
	const string PARTS_B_DIR = "parts_b";
	const string PARTS_C_DIR = "parts_c";

	/// <summary>
	/// Child paths resolved with Transform.Find from the instantiated main model; the fire point
	/// and the A-part joint name the same node.
	/// </summary>
	const string WEAPON_ROOT_NODE = "wepon_grip";
	const string WEAPON_MAIN_FIRE_POINT = WEAPON_ROOT_NODE + "/" + "wepon_muzzle";
	const string PARTS_A_JOINT_IN_WEAPON = WEAPON_ROOT_NODE + "/" + "wepon_muzzle";
	const string PARTS_B_JOINT_IN_WEAPON = WEAPON_ROOT_NODE + "/" + "parts_b";
	const string PARTS_C_JOINT_IN_WEAPON = WEAPON_ROOT_NODE + "/" + "parts_c";

	/// <summary>
	/// Node looked up in each B or C part model as the point that gets attached to the weapon
	/// joint.
	/// </summary>
	const string PARTS_JOINT_IN_PARTS = "wepon_join";

	const string PARTS_A_MUZZLE_POINT = "wepon_join/w_p_muzzle";

	/// <summary>
	/// Instance of the main model; it is destroyed and replaced on each Init that finds equipment.
	/// </summary>
	public GameObject					m_weaponModelRoot;
	PlayerWeaponAttachment				m_attachMent;
	MeshRenderer						m_weaponMesh;
	MeshRenderer						m_partsBMesh;
	MeshRenderer						m_partsCMesh;
	Transform							m_firePoint;

	GameObject							m_mainRoot;
	/// <summary>
	/// Joint objects for the B and C parts, recorded so SetLayer can give them their own layers.
	/// </summary>
	GameObject							m_birstRoot;
	GameObject							m_chargeRoot;

	public Transform firePoint
	{
		get{ return m_firePoint; }
	}

	public MeshRenderer mainParts
	{
		get{ return m_weaponMesh; }
	}

	/// <summary>
	/// Applies one layer per root through UnityUtil; roots still null (before Init, or when a joint
	/// was not found) are skipped.
	/// </summary>
	public void SetLayer( int _mainNo, int _birstNo, int _chargeNo )
	{
		if ( m_mainRoot != null )
		{
			UnityUtil.SetLayerRelativeGameObject( m_mainRoot, _mainNo );
		}

		if ( m_birstRoot != null )
		{
			UnityUtil.SetLayerRelativeGameObject( m_birstRoot, _birstNo );
		}

		if ( m_chargeRoot != null )
		{
			UnityUtil.SetLayerRelativeGameObject( m_chargeRoot, _chargeNo );
		}
	}

	/// <summary>
	/// Write-only; it toggles the three stored renderers and forwards the flag to the attachment,
	/// and does not touch the model root itself.
	/// </summary>
	public bool visible
	{
		set{
			if ( m_weaponMesh != null )
			{
				m_weaponMesh.renderer.enabled = value;
			}

			if ( m_partsBMesh != null )
			{
				m_partsBMesh.renderer.enabled = value;
			}

			if ( m_partsCMesh != null )
			{
				m_partsCMesh.renderer.enabled = value;
			}

			if ( m_attachMent != null )
			{
				m_attachMent.UpdateEnable(value);
			}
		}
	}

	/// <summary>
	/// Sets the layer only on the GameObjects that hold the stored renderers, unlike SetLayer,
	/// which is handed whole joint roots.
	/// </summary>
	public int drawLayer
	{
		set{
			if ( m_weaponMesh != null )
			{
				m_weaponMesh.gameObject.layer = value;
			}

			if ( m_partsBMesh != null )
			{
				m_partsBMesh.gameObject.layer = value;
			}

			if ( m_partsCMesh != null )
			{
				m_partsCMesh.gameObject.layer = value;
			}

			if ( m_attachMent != null )
			{
				m_attachMent.drawLayer = value;
			}
		}
	}

	/// <summary>
	/// Used when a slot has no equipment: the renderer components are destroyed and their
	/// references cleared, while the model root and attachment component stay.
	/// </summary>
	void DestroyModel()
	{
		if ( m_attachMent != null )
		{
			m_attachMent.DestroyModel();
		}

		if ( m_weaponMesh != null )
		{
			Destroy( m_weaponMesh );
			m_weaponMesh = null;
		}
		
		if ( m_partsBMesh != null )
		{
			Destroy( m_partsBMesh );
			m_partsBMesh = null;
		}

		if ( m_partsCMesh != null )
		{
			Destroy( m_partsCMesh );
			m_partsCMesh = null;
		}	
	}

	/// <summary>
	/// The A id picks the body and the A part through the ACT1 record; the B and C ids are read
	/// through ACT2 and ACT3 in the part loaders. An empty body file name counts as nothing
	/// equipped and only clears the renderers.
	/// </summary>
	public void Init( Transform _parent, int _noAttackA, int _noAttackB, int _noAttackC )
	{
		WeaponParam weaponParam = WeaponParamCollection.instance.GetData( _noAttackA, WeaponData.ActionType.ACT1 );

		//装備がないとき。
		if ( weaponParam.fileName == string.Empty )
		{
			DestroyModel();
			return;
		}

		//アタッチメントモデル破壊
		if ( m_attachMent != null )
		{
			Destroy( m_attachMent );
			m_attachMent = null;
		}

		if ( m_weaponMesh != null )
		{
			Destroy( m_weaponMesh );
			m_weaponMesh = null;
		}

		if ( m_partsBMesh != null )
		{
			Destroy( m_partsBMesh );
			m_partsBMesh = null;
		}

		if ( m_partsCMesh != null )
		{
			Destroy( m_partsCMesh );
			m_partsCMesh = null;
		}

		if ( m_weaponModelRoot != null )
		{
			Destroy( m_weaponModelRoot );
			m_weaponModelRoot = null;
		}

		// For a file name of gun01 this gives Weapon/Main/gun01.
		string WEAPON_A_FILE = ROOT_DIR + "/" + MAIN_PARTS_DIR + "/" + weaponParam.fileName;

		DebugUtil.LogIxravio( "weaponLoad " + WEAPON_A_FILE );
		UnityEngine.Object weaponAssetA = Resources.Load( WEAPON_A_FILE );
		// A missing asset is only logged; the code still goes on to Instantiate.
		if ( weaponAssetA == null )
		{
			DebugUtil.LogError( WEAPON_A_FILE + "が読み込めません" );
		}

		GameObject weaponInstance = Instantiate( weaponAssetA ) as GameObject;
		
		m_weaponModelRoot = weaponInstance;

		// The model is parented under this object with its rotation reset; its local position is
		// left as instantiated.
		weaponInstance.transform.parent = this.gameObject.transform;

		weaponInstance.transform.localRotation = Quaternion.identity;

		//本体側を得る
		Transform mainWeapon = weaponInstance.transform.Find( WEAPON_ROOT_NODE );
		// Defaults to the instance root and is swapped for the grip when found; this is the node
		// later moved under _parent.
		Transform mainRootNode = weaponInstance.transform;
		Transform partsAJointInWeapon = weaponInstance.transform.Find( PARTS_A_JOINT_IN_WEAPON );
		Transform partsBJointInWeapon = weaponInstance.transform.Find( PARTS_B_JOINT_IN_WEAPON );
		Transform partsCJointInWeapon = weaponInstance.transform.Find( PARTS_C_JOINT_IN_WEAPON );

		// Null when the node is missing; LoadWeaponModel then keeps the weapon's existing fire
		// point.
		m_firePoint = weaponInstance.transform.Find( WEAPON_MAIN_FIRE_POINT );

		// The earlier teardown leaves this reference null on every path that reaches here, so a
		// new attachment component is added.
		if ( m_attachMent == null )
		{
			m_attachMent = gameObject.AddComponent< PlayerWeaponAttachment >();
		}

		//本体がない
		if ( mainWeapon != null )
		{
			mainRootNode = mainWeapon;
		}
		else
		{
			DebugUtil.Log( "武器からgripが発見できません " + weaponParam.fileName );
		}

		// First MeshRenderer found on the instance or its children; visible, drawLayer and the
		// mesh getters use it.
		m_weaponMesh = weaponInstance.GetComponentInChildren< MeshRenderer >();
		
		//Aパーツ
		if ( partsAJointInWeapon != null )
		{
			if ( m_attachMent != null )
			{
				DebugUtil.LogIxravio( "AParts Path = " + weaponParam.partsAFileName );
				m_attachMent.LoadModel( partsAJointInWeapon, weaponParam.partsAFileName );
				m_attachMent.UpdateEnable( true );
			}
		}
		else
		{
			DebugUtil.Log( "wepon_grip/wepon_muzzle not found" );
		}

		//Bパーツ
		if ( partsBJointInWeapon != null )
		{
			// The joint is kept as the B root for SetLayer even when the B id is zero and no part
			// is loaded.
			m_birstRoot = partsBJointInWeapon.gameObject;
			LoadPlayerWeaponPartsB( partsBJointInWeapon, _noAttackB );
		}
		else
		{
			DebugUtil.LogWarning( "武器からwepon_grip/parts_bが発見できません" );
		}

		//Cパーツ
		if ( partsCJointInWeapon != null )
		{
			m_chargeRoot = partsCJointInWeapon.gameObject;
			LoadPlayerWeaponPartsC( partsCJointInWeapon, _noAttackC );
		}
		else
		{
			DebugUtil.LogWarning( "武器からwepon_grip/parts_cが発見できません" );
		}

		// The main layer root is the grip, or the model root if there is no grip. With a parent
		// given, the grip is attached to _parent, and the parent object becomes the main layer
		// root.
		m_mainRoot = mainRootNode.gameObject;

		//親を指定。
		if ( _parent != null )
		{
			AttachObject.SetParent( mainRootNode, _parent );
			m_mainRoot = _parent.gameObject;
		}
	}

	//-------------------------------------
	void LoadPlayerWeaponPartsB( Transform _partsB, int _partsNo )
	{
		//Bパーツがないなら何もしない。
		if ( _partsNo <= 0 )
		{
			// An id of zero or below means no B part, so m_partsBMesh stays null after Init.
			DebugUtil.LogIxravio( "Bパーツ不要" );
			return;
		}

		// The ACT2 record for the B id supplies the part's file name.
		WeaponParam weaponParam = WeaponParamCollection.instance.GetData( _partsNo, WeaponData.ActionType.ACT2 );

		string path = ROOT_DIR + "/" + PARTS_B_DIR + "/" + weaponParam.fileName;
		
		DebugUtil.LogIxravio( "Load B Parts " + path );

		m_partsBMesh = LoadModelImpl( _partsB, path, PARTS_JOINT_IN_PARTS );
	}

	void LoadPlayerWeaponPartsC( Transform _partsC, int _partsNo )
	{
		// Same rule as the B part: ids of zero or below load nothing; otherwise the ACT3 record
		// names a file under parts_c.
		if ( _partsNo <= 0 )
		{
			return;
		}

		WeaponParam weaponParam = WeaponParamCollection.instance.GetData( _partsNo, WeaponData.ActionType.ACT3 );

		string path = ROOT_DIR + "/" + PARTS_C_DIR + "/" + weaponParam.fileName;

		DebugUtil.LogIxravio( "Load C Parts " + path + " (no = " + _partsNo );

		m_partsCMesh = LoadModelImpl( _partsC, path, PARTS_JOINT_IN_PARTS );
	}

	/// <summary>
	/// Instantiates the asset and picks its join node, or its root when the join node is absent. It
	/// takes the first MeshRenderer and hands the join node to AttachObject.SetParent under
	/// _parent. Finally it deactivates and destroys the instantiated root and returns the renderer.
	/// </summary>
	MeshRenderer LoadModelImpl( Transform _parent, string _path, string _rootNode )
	{
		UnityEngine.Object asset = Resources.Load( _path );
		if ( asset == null )
		{
			// Only logged; a null asset still goes on to Instantiate.
			DebugUtil.LogError( _path + " Load Failed" );
		}

		UnityEngine.Object instance = Instantiate( asset );

		GameObject instanceObject = instance as GameObject;

		if ( instanceObject == null )
		{
			DebugUtil.LogError( _path + " はGameObjectではありません + " );
		}

		// Missing join nodes fall back to the instance root and are logged.
		Transform joinPoint = instanceObject.transform.Find( _rootNode );

		Transform jointCalc = instanceObject.transform;
		
		//Joinノードがあったらそれを入れておく。
		if ( joinPoint != null )
		{
			jointCalc = joinPoint;
		}
		else
		{
			DebugUtil.Log( _path + "から" + _rootNode + "が発見できません" );
		}

		MeshRenderer mesh = instanceObject.GetComponentInChildren< MeshRenderer >();

		AttachObject.SetParent( jointCalc, _parent );

		instanceObject.active = false;

		GameObject.Destroy( instanceObject );

        return mesh;
    }

    // Use this for initialization
    void Start() {

    }

	/// <summary>
	/// World-space centre of the main renderer's bounds; it needs Init to have found a renderer.
	/// </summary>
	public Vector3 GetMainWeaponMeshCenter()
	{
		return m_weaponMesh.bounds.center;
	}

	/// <summary>
	/// World position of the main renderer's transform, under the same condition as the bounds
	/// centre.
	/// </summary>
	public Vector3 GetMainWeaponMeshPosition()
	{
		return m_weaponMesh.transform.position;
	}
}

public sealed class PlayerWeaponManager : MonoBehaviour
{
	/// <summary>
	/// Size of the three parallel arrays; index i in each refers to the same slot.
	/// </summary>
	public const int WEAPON_MAX = 4;

	/// <summary>
	/// Init lasts until UpdateInit completes; UpdateWeapon retries it every frame while in Init.
	/// </summary>
	private enum State
	{
		Init = 0,
		Main = 1
	}
	
	public PlayerWeapon[] m_weapon = new PlayerWeapon[ WEAPON_MAX ];
	public PlayerWeaponModel[] m_weaponModel = new PlayerWeaponModel[ WEAPON_MAX ];
	public PlayerWeaponSetting[] m_weaponSetting = new PlayerWeaponSetting[ WEAPON_MAX ];

	PlayerControl			m_playerControl;
	/// <summary>
	/// Index into m_weapon; the setter and UpdateWeapon keep it below weaponMax.
	/// </summary>
	int						m_activeWeapon;
	Transform				m_firePoint;
	/// <summary>
	/// Cleared in Start and whenever the camera lock is not active.
	/// </summary>
	bool					m_weaponLock;

	bool					m_isTutorial = false;

	State					m_state = State.Init;

	public PlayerControl player { get { return m_playerControl; } }
	public bool enableWeaponLock { get { return m_weaponLock; } }

	/// <summary>
	/// Write-only; pushes the same value to every slot's weapon.
	/// </summary>
	public PlayerOverBoost overBoost { set { foreach( PlayerWeapon weapon in m_weapon ){ weapon.overBoost = value; } } }
	
    /// <summary>
    /// Counts settings with a non-zero body id. Init packs equipped weapons from index 0, so after
    /// Init the count is also the number of usable leading slots, e.g. two weapons give 2 and
    /// indices 0 and 1.
    /// </summary>
    public int weaponMax
	{
		get
		{
			int v = 0;
			foreach( PlayerWeaponSetting setting in m_weaponSetting )
			{
				if( 0 != setting.uniqueNo[0] ){ v++; }
			}

			return v;
		}
	}

	public bool needReloadAlert
	{
		get
		{
			if( activeWeapon != null )
			{
				return activeWeapon.needReloadAlert;
			}

			return false;
		}
	}

	/// <summary>
	/// Indexes without a check and relies on m_activeWeapon already being in range.
	/// </summary>
	public PlayerWeapon activeWeapon
	{
		get{
			return m_weapon[ m_activeWeapon ];
		}
	}

	/// <summary>
	/// Bounded by weaponMax, so slots past the equipped count return null.
	/// </summary>
	public PlayerWeapon GetWeapon( int _index )
	{
		if( _index < 0 || _index >= weaponMax ){ return null; }
		return m_weapon[_index];
	}
	
	public int activeWeaponIndex
	{
		get{ return m_activeWeapon; }
		set{
			// Logged for remote players before validation, so rejected values are logged too.
			if (!player.isLocalPlayer)
			{
				DebugUtil.LogIxravio("CommPlayer WeaponChange " + value.ToString());
			}

			// Out-of-range or empty slots are ignored and the previous index is kept.
			if (value < 0 || value >= weaponMax)
			{
				return;
			}

			if (m_weapon[value] == null)
			{
				return;
			}

			m_activeWeapon = value;
		}
	}

	/// <summary>
	/// Taken from the active weapon's ACT1 action; Invalid when there is no active weapon.
	/// </summary>
	public PlayerAnimationControl.AnimationUpper attackUpperMotion
	{
		get
		{
			PlayerWeapon weapon = activeWeapon;
			if ( weapon == null ){ return PlayerAnimationControl.AnimationUpper.Invalid; }

			PlayerWeaponSingle lweapon = weapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
			return lweapon.attackUpperMotion;
		}
	}

	/// <summary>
	/// Indices outside the array are ignored without notice.
	/// </summary>
	public void SetWeaponSetting( int _i, PlayerWeaponSetting _setting )
	{
		if ( m_weaponSetting == null ){ return; }
		if ( _i < 0 || _i >= m_weaponSetting.Length ){ return; }
		m_weaponSetting[ _i ] = _setting;
	}

	public void SetTutorialMode()
	{
		m_isTutorial = true;
	}

	// Use this for initialization
	public void Start()
	{
		m_activeWeapon = 0;

		m_weaponLock = false;

		UpdateWeaponParam();
	}

	/// <summary>
	/// Binds the player and drops back to Init. Unless in tutorial mode, when PlayerData exists it
	/// reloads the slot settings: the local player uses its active character, others use the
	/// mission status looked up by commNo. Then it initialises each weapon and runs UpdateInit.
	/// </summary>
	public void Init( PlayerControl _player )
	{
		m_playerControl = _player;
		m_state = State.Init;

		if(	PlayerData.exist && !m_isTutorial )
		{
			CharacterData charaData = null;

			if( _player.isLocalPlayer )
			{
				// プレイヤーの時はデータから持ってくる。
				charaData = PlayerData.instance.ActiveCharacterData;
			}
			else
			{
				// 通信プレイヤーの装備は、プレイヤーキー、なければCPUキーから持ってくる
				charaData = MissionPlayerStatus.instance.GetStatus(_player.commNo);
			}

			

			// Write index that packs equipped weapons, e.g. equipment in slots 0 and 2 is stored
			// in settings 0 and 1.
			int idx = 0;
			
			if( charaData != null )
			{
				// 装備武器データをクリアしておく
				for(int i = 0;i < WEAPON_MAX;++i)
				{
					m_weaponSetting[i].uniqueNo[0] = 0;
				}

				// 武器データ取得
				for( int i = 0; i < WEAPON_MAX; i++ )
				{
					ItemBoxWeaponSingle weapon = charaData.GetWeaponSlot( i );
					if ( weapon == null ) continue;
					if( weapon.isEmpty ) continue;

					DebugUtil.LogIxravio
					(
						"commNO = " + _player.commNo + "装備設定を反映 body = " + weapon.idBody + ", Sub = " + weapon.idPartsB + " Charge = " + weapon.idPartsC
					);
					m_weaponSetting[idx].uniqueNo[0] = weapon.idBody;
					m_weaponSetting[idx].uniqueNo[1] = weapon.idPartsB;
					m_weaponSetting[idx].uniqueNo[2] = weapon.idPartsC;
					m_weaponSetting[idx].itemBoxWeapon = weapon;

					idx++;
				}
			}
		}

		// Runs whether or not settings were reloaded above.
		foreach( PlayerWeapon weapon in m_weapon )
		{
			if ( weapon != null )
			{
				weapon.Init( _player.cameraLock, _player );
			}
		}


		UpdateInit();
	}

	/// <summary>
	/// For each counted slot, links the model to the weapon and builds it from the three ids; the
	/// weapon's fire point is replaced only when the model found one.
	/// </summary>
	public void LoadWeaponModel( Transform _parent )
	{
		for( int i = 0; i < weaponMax; i++ )
		{
			m_weapon[i].modelDraw = m_weaponModel[i];

			m_weaponModel[ i ].Init( _parent
			, m_weaponSetting[ i ].uniqueNo[ 0 ]
			, m_weaponSetting[ i ].uniqueNo[ 1 ]
			, m_weaponSetting[ i ].uniqueNo[ 2 ] );

			if ( m_weaponModel[ i ].firePoint != null )
			{
				m_weapon[ i ].firePoint = m_weaponModel[ i ].firePoint;
			}
		}
	}

	//-------------------------------------------
	//武器ごとのパラメータ更新
	//-------------------------------------------
	void UpdateWeaponParam()
	{
		if ( m_playerControl == null || activeWeapon == null ){ return; }

	}

	public void DebugDraw()
	{
		var weapon = activeWeapon;

		if( weapon == null || m_state == State.Init ){ return; }

		if( m_playerControl.isLocalPlayer )
		{
			GUI.Label( new Rect( 100.0f, 150.0f, 200.0f, 128.0f ), "Weapon:" + weapon.data.name );
		}

	}

	/// <summary>
	/// Per-frame order: finish init, handle a weapon switch, handle reload or the ACT2/ACT3
	/// actions, tick no-fire, update each slot's active flag, then fire ACT1 or handle lock and
	/// auto-reload, then no-lock fire.
	/// </summary>
	public void UpdateWeapon( PlayerControl.PlayerControlInfo _controlInfo, float _deltaTime )
	{
		if ( m_state == State.Init )
		{
			UpdateInit();
		}

		if( m_state == State.Init ) return;

		//------------------------
		//武器切り替え処理
		//------------------------
		if ( m_playerControl.enableWeaponChange && m_activeWeapon != _controlInfo.weaponChange )
		{
			// アクティブだった武器から降りる
			if ( _controlInfo.weaponChange < weaponMax )
			{
				// The switch is taken when the requested index is below weaponMax; the sound plays
				// only for the local player and only when the index really changes.
				int	leaveWeapon = m_activeWeapon;

				m_activeWeapon = _controlInfo.weaponChange;

				// 武器を切り替えたらSE
				if( leaveWeapon != m_activeWeapon && m_playerControl.isLocalPlayer )
				{ 
					SoundManager.instance.Play( SoundID.SE_BATTLE_WEAPON_SELECT );
				}
			}
		}
		if( activeWeapon == null ){ return; }
		//------------------------
		//攻撃アクション
		//------------------------
		bool forceReload = true;

		// Reload input takes priority and skips ACT2 and ACT3 for this frame. The forceReload flag
		// starts true and turns false when ACT2 or ACT3 fires, or when ACT1 needs a forced reload
		// or is not useful. ACT1 fires only while it stays true.
		if( _controlInfo.reload )
		{
			//リロード
			activeWeapon.ReloadStart();
		}
		else
		{
			//------------------
			//特殊アクション
			//------------------
			if ( _controlInfo.attackTrig2 && m_playerControl.enableAttackAct2 )
			{
				activeWeapon.Fire( WeaponData.ActionType.ACT2, _deltaTime );
				forceReload = false;
			}

			if ( _controlInfo.attackTrig3 && m_playerControl.enableAttackAct3 )
			{
				activeWeapon.Fire( WeaponData.ActionType.ACT3, _deltaTime );
				forceReload = false;
			}
		}

		// Without an active camera lock, the lock flag is cleared and the weapon's no-fire update
		// runs.
		if ( !m_playerControl.cameraLock.isLockActive )
		{
			m_weaponLock = false;
			activeWeapon.UpdateNoFire( _deltaTime );
		}
		
		//武器のアクティブダウン
		foreach( PlayerWeapon weapon in m_weapon )
		{
			// Every slot is updated, with true only for the active weapon.
			if( weapon != activeWeapon ) 
			{
				weapon.UpdateActive( false );
			}
			else
			{
				weapon.UpdateActive( true );
			}
		}

		UpdateWeaponParam();

		PlayerWeaponSingle lweapon = activeWeapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		
		if ( lweapon.needForceReload || !lweapon.isUseful ) 
		{
			forceReload = false;
		}
		
		if ( _controlInfo.attackTrig && forceReload)
		{
			//------------------
			//通常攻撃
			//------------------
			if ( m_playerControl.enableAttackAct1 )
			{
				activeWeapon.Fire( WeaponData.ActionType.ACT1, _deltaTime );
			}
		}
		else
		{
			// ロックされているかどうか？
			if ( !m_playerControl.needHoldLock && !_controlInfo.attackTrig )
			{
				// The lock is released when holding is not required and the trigger is up.
				m_playerControl.cameraLock.ExitLock();
			}

			//自動リロードの始動
				if( lweapon.magazineAmmo <= 0 && lweapon.spareAmmo > 0 )
				{
				// Auto-reload starts only with an empty magazine, spare ammo above zero, and the
				// weapon asking for it.
				if( lweapon.needAutoReloadStart || lweapon.needForceReload )
				{
					activeWeapon.ReloadStart();
				}
			}
		}

		// Checked on its own, whatever happened with the other triggers this frame.
		if ( _controlInfo.attackNoLockTrig )
		{
			activeWeapon.FireNoLock();
		}
	}

	//-------------------------------------
	void UpdateInit()
	{
		// Without the collection, the state stays Init, so UpdateWeapon retries next frame.
		if ( WeaponParamCollection.instance == null )
		{
			Debug.LogError( "WeaponParamCollectionが見つかりません" );
			return;
		}

		for ( int i = 0; i < WEAPON_MAX; i++ )
		{
			if ( m_weapon[ i ] == null ) {
				continue;
			}

			//-------------------------------
			//未装備チェック。
			//中身がなければスキップ。
			if ( m_weaponSetting[ i ].uniqueNo[ 0 ] == 0 )
			{
				// Slots whose body id is zero are left uninitialised.
				DebugUtil.LogIxravio( "Weapon[" + i + "] Skip..." );
				continue;
			}

			//データからWeaponを初期化
			m_weapon[ i ].InitParam( m_weaponSetting[ i ] );

			//改造値をセット。
			for ( int n = 0; n < 3; n++ )
			{
				// n runs over the first three ActionType values; reinforcement values are applied
				// only to actions the weapon has.
				if ( m_weapon[ i ].ExistWeapon( (WeaponData.ActionType)n ) )
				{
					PlayerWeaponSingle weapon = m_weapon[ i ].GetWeaponSingle( (WeaponData.ActionType)n );

					weapon.InitPlayerReinforce( m_weaponSetting[ i ].itemBoxWeapon );
				}
			}
		}

		// Main is set even when every slot was skipped.
		m_state = State.Main;
	}
}
