/*
 * Manages a weapon set of up to three action slots, each pairing a WeaponParam with a
 * PlayerWeaponSingle component added to this GameObject and indexed by action type. Init supplies
 * the lock-on system and player control, and one of the InitParam overloads fills the slots before
 * any firing or query. Fire sends charge-type weapons through a PlayerActionChargeAttack started
 * on the player control, and other weapons straight to the slot's Fire. FireChargeAttack later
 * releases the charge using m_attack3Charge. Model loading builds the main weapon, attachment and
 * parts_b meshes from Resources, and UpdateActive toggles their visibility. Traps registered
 * through AddTrap are triggered together by TrapRunImpl.
 */
using UnityEngine;

public sealed class PlayerWeapon : MonoBehaviour
{
    public enum WeaponMotionType
    {
        Invalid,
        AttackStart,
        AttackLoop,
        AttackEnd,
    }

    public enum State
    {
        Active,
        Reload
    }


    /// <summary>
    /// This is only the starting capacity of the trap array.
    /// </summary>
    private const int TRAP_ALLOC_DEFAULT    = 4;

    private const string ROOT_DIR           = "Weapon";
    private const string MAIN_PARTS_DIR     = "Main";
    private const string PARTS_B_DIR        = "parts_b";
    private const string WEAPON_ROOT_NODE   = "wepon_grip";
    /// <summary>
    /// The muzzle node serves as both the main fire point and the place where the parts A
    /// attachment is mounted.
    /// </summary>
    private const string WEAPON_MAIN_FIRE_POINT = "wepon_grip/wepon_muzzle";
    private const string PARTS_A_JOINT_IN_WEAPON = "wepon_grip/wepon_muzzle";
    private const string PARTS_B_JOINT_IN_WEAPON = "wepon_grip/parts_b";
    private const string PARTS_JOINT_IN_PARTS = "wepon_join";
    private const string PARTS_A_MUZZLE_POINT   = "wepon_join/w_p_muzzle";

    /// <summary>
    /// These thresholds apply to the charge ratio m_attack3Charge / chargeFullTime and select the
    /// multi-lock phase: below 0.25 there is none, below 0.5 area 0, below 0.99 area 1, and
    /// otherwise area 2.
    /// </summary>
    private const float MULTILOCK_PHASE_1       = 0.25f;
    private const float MULTILOCK_PHASE_2       = 0.50f;
    private const float MULTILOCK_PHASE_3       = 0.99f;

    public GameObject                                       m_owner;

    private PlayerWeaponAttachment                          m_attachMent;
    private PlayerWeaponModel                               m_modelDraw;
    private MeshRenderer                                    m_weaponMesh;
    private MeshRenderer                                    m_partsBMesh;
    private AudioSource                                     m_soundEffect; // テスト

    /// <summary>
    /// An empty area, returned while the charge is below the first phase.
    /// </summary>
    private WeaponMultiLockArea                             m_multiLockChargeZero;

    private PlayerWeaponSingle[]                            m_weaponSingle;
    private WeaponParam[]                                   m_weaponParam;

    // 弾数管理に必要
    private PlayerControl                           m_playerControl;
    private PlayerLockOn                            m_lockOnSystem;
    /// <summary>
    /// Every fire path sets this back to 0; FireNoLock returns early while it is positive and
    /// otherwise sets it to 0.15.
    /// </summary>
    private float                                   m_noLockAttackTimer = 0;

    private WeaponData                              m_data;
    private Transform                               m_firePoint;
    private PlayerOverBoost                         m_overBoost;

    private FlexArray<Trap>                         m_trap;      // 配置型トラップ管理用

    //--------------------------------------------------------
    // 溜めチャージショット 用
    private float                                   m_attack3Charge = 0;
    private Quaternion                              m_bulletRotate = Quaternion.identity;
    //--------------------------------------------------------
    public WeaponData data { get { return m_data; } }
    public PlayerOverBoost overBoost
    {
        get { return m_overBoost; }
        set { m_overBoost = value; }
    }

    public PlayerWeaponModel modelDraw
    {
        set { m_modelDraw = value; }
    }

    /// <summary>
    /// Falls back to the owner's transform while no model or attachment has supplied a muzzle.
    /// </summary>
    public Transform firePoint
    {
        get
        {
            if (m_firePoint != null) { return m_firePoint; }
            return m_owner.transform;
        }
        set { m_firePoint = value; }
    }

    public bool needReloadAlert
    {
        get
        {
            // The reload alert reflects only the ACT1 slot.
            PlayerWeaponSingle single = m_weaponSingle[(int)WeaponData.ActionType.ACT1];

            if (single != null)
            {
                return single.needReloadAlert;
            }

            return false;
        }
    }

    /// <summary>
    /// Setter only; the value is pushed to every non-null slot.
    /// </summary>
    public bool isFixUpdate
	{
		set {
			foreach(PlayerWeaponSingle obj in m_weaponSingle){
				if(obj != null){
					obj.isFixUpdate = value;
				}
			}
		}
	}

    public AudioSource testSoundEffect
    {
        get { return m_soundEffect; }
    }

    public PlayerLockOn lockon
    {
        get { return m_lockOnSystem; }
    }

    public PlayerControl playerControl
    {
        get { return m_playerControl; }
    }

    public int actveTrapCount
    {
        get { return m_trap.Length; }
    }

    /// <summary>
    /// The slot arrays have length 3 and are indexed by the action type cast to int; a slot left
    /// empty by InitParam returns null.
    /// </summary>
    public WeaponParam GetWeaponParam(WeaponData.ActionType _actionType)
    {
        return m_weaponParam[(int)_actionType];
    }

    public bool ExistWeapon( WeaponData.ActionType _actionType )
    {
        return ( m_weaponParam[(int)_actionType] != null );
    }

    public PlayerWeaponSingle GetWeaponSingle(WeaponData.ActionType _actionType)
    {
        return m_weaponSingle[(int)_actionType];
    }

    public Quaternion BulletRotate
    {
        get { return m_bulletRotate; }
        set { m_bulletRotate = value; }
    }

    public float attack3Charge
    {
        get { return m_attack3Charge; }
        set { m_attack3Charge = value; }
    }

    // 広範囲ロックオン：第１段の溜めを開始しているかどうか
    public bool EnableMultiLockChargeFirstPhase(WeaponData.ActionType _actionType)
    {
        PlayerWeaponSingle single = GetWeaponSingle(_actionType);
        float rate = m_attack3Charge / single.chargeFullTime;

        if (rate < MULTILOCK_PHASE_1)
        {
            return false;
        }

        return true;
    }

    // 広範囲ロックオン用　溜め度合いによってロックオン範囲が変更される
    public WeaponMultiLockArea GetMultiLockArea(WeaponData.ActionType _actionType)
    {
        WeaponParam param = GetWeaponParam(_actionType);

        PlayerWeaponSingle single = GetWeaponSingle(_actionType);
        float rate = m_attack3Charge / single.chargeFullTime;

        if (rate < MULTILOCK_PHASE_1)
        {
            return m_multiLockChargeZero;
        }
        else if (rate < MULTILOCK_PHASE_2)
        {
            return param.GetMultiLockArea(0);
        }
        else if (rate < MULTILOCK_PHASE_3)
        {
            return param.GetMultiLockArea(1);
        }
        else
        {
            return param.GetMultiLockArea(2);
        }
    }

    public void Init( PlayerLockOn _lockOnSystem , PlayerControl _player )
    {
        m_lockOnSystem = _lockOnSystem;
        m_playerControl = _player;
    }


    /// <summary>
    /// Fills every action slot from the weapon data; the arrays are sized 3, so ACT_MAX must not
    /// exceed 3. Each call adds new PlayerWeaponSingle components and does not remove the earlier
    /// ones.
    /// </summary>
    public void InitParam( WeaponData _data )
    {
        m_data = _data;

        m_weaponSingle = new PlayerWeaponSingle[3];
        m_weaponParam = new WeaponParam[3];

        for (int i = 0; i < (int)WeaponData.ActionType.ACT_MAX; ++i)
        {
            WeaponParam param = m_data.GetParam((WeaponData.ActionType)i);
            m_weaponParam[i] = param;
            m_weaponSingle[i] = gameObject.AddComponent<PlayerWeaponSingle>();
            m_weaponSingle[i].Init(this, (WeaponData.ActionType)i, param);
        }
    }

    /// <summary>
    /// Sets up only the ACT1 slot and clears m_data. The slot is reinitialised on first use or when
    /// the new param's uniqueNo differs from the current one; a null param is ignored.
    /// </summary>
    public void InitParam( WeaponParam _param )
    {
        if (_param == null) { return; }

        bool init = false;
        m_data = null;

        if (m_weaponSingle == null)
        {
            init = true;
            m_weaponSingle = new PlayerWeaponSingle[3];
            m_weaponSingle[0] = gameObject.AddComponent<PlayerWeaponSingle>();
        }
        if (m_weaponParam == null)
        {
            init = true;
            m_weaponParam = new WeaponParam[3];
        }

        if ( init || m_weaponParam[0].uniqueNo != _param.uniqueNo )
        {
            m_weaponParam[0] = _param;
            m_weaponSingle[0].Init(this, WeaponData.ActionType.ACT1, _param);
        }
    }

    /// <summary>
    /// Each slot looks up its param by unique number; numbers at or below INVALID_WEAPON_NO leave
    /// the slot empty.
    /// </summary>
    public void InitParam(PlayerWeaponSetting _setting)
    {
        m_data = null;

        m_weaponSingle = new PlayerWeaponSingle[3];
        m_weaponParam = new WeaponParam[3];

        for (int i = 0; i < (int)WeaponData.ActionType.ACT_MAX; ++i)
        {
            WeaponParam param = null;

            if (_setting.uniqueNo[i] <= PlayerWeaponSetting.INVALID_WEAPON_NO)
            {
                param = null;
            }
            else
            {
                param = WeaponParamCollection.instance.GetData(_setting.uniqueNo[i], (WeaponData.ActionType)i);
            }

            // トラップ系なら最初の設定を継承する（未設定エラー対策）
            if ( (param == null) && (m_weaponParam[0] != null) && ( m_weaponParam[0].weaponType == WeaponParam.WeaponType.TRAP_SET ) )
            {
                param = m_weaponParam[0];
            }    
            
            m_weaponParam[i] = param;
            m_weaponSingle[i] = gameObject.AddComponent<PlayerWeaponSingle>();
            m_weaponSingle[i].Init(this, (WeaponData.ActionType)i, param);
        }
    }

    public void AddTrap(Trap _trap)
    {
        m_trap.PushBack(_trap);
    }

    /// <summary>
    /// Matches by reference and removes only the first match.
    /// </summary>
    public void EraseTrap(Trap _trap)
    {
        for (int i = 0; i < m_trap.Length; ++i) {
            if (ReferenceEquals(_trap, m_trap[i])) {
                m_trap.EraseIndex(i);
                break;
            }
        }        
    }

    /// <summary>
    /// All registered non-null traps are triggered, but they stay registered. The slot is told
    /// afterwards, and it is not told at all when no traps exist.
    /// </summary>
    public void TrapRunImpl(WeaponData.ActionType _actionType)
    {
        if (m_trap.Length == 0) { return; }

        PlayerWeaponSingle single = GetWeaponSingle(_actionType);
		DebugUtil.Log("TrapRun Count = " + m_trap.Length);
        foreach (Trap t in m_trap)
        {
            if(t != null)
            {
                t.TrapRun();
            }
        }

		single.OnTrapRun();
    }

    void Awake()
    {
        // The trap list is created here, so the trap methods can only be used once Awake has run.
        m_trap = new FlexArray<Trap>(TRAP_ALLOC_DEFAULT);

        m_attachMent = base.GetComponentInChildren<PlayerWeaponAttachment>();
    }

    public void Start()
    {
        m_multiLockChargeZero = new WeaponMultiLockArea();
        m_soundEffect = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Loads the main model named by the ACT1 param from Weapon/Main, and does nothing when that
    /// file name is empty. The fire point is first the model's muzzle, and is then replaced by the
    /// attachment's muzzle if the attachment loads one. The grip node, or the whole instance if no
    /// grip exists, is passed to AttachObject.SetParent, and the instantiated root is then
    /// deactivated.
    /// </summary>
    public void LoadPlayerWeaponModel(Transform _parent)
    {

        string filePath;
        WeaponParam weaponParam = GetWeaponSingle(WeaponData.ActionType.ACT1).weaponParam;

        if (weaponParam.fileName == string.Empty)
        {
            return;
        }

        filePath = ROOT_DIR + "/" + MAIN_PARTS_DIR + "/" + weaponParam.fileName;

        Object obj       = Resources.Load(filePath);
        GameObject wepon = Instantiate(obj) as GameObject;


        Transform gripTrans               = wepon.transform.Find(WEAPON_ROOT_NODE);
        Transform weponTrans              = wepon.transform;
        Transform weaponMuzzleTrans       = wepon.transform.Find(WEAPON_MAIN_FIRE_POINT);
        Transform attackJointTrans        = wepon.transform.Find(PARTS_B_JOINT_IN_WEAPON);

        m_firePoint       = wepon.transform.Find(WEAPON_MAIN_FIRE_POINT);
        //  装着用の場所を撃つ位置に
        //  change fire position mounting position
        PlayerWeaponAttachment attachment = GetComponentInChildren<PlayerWeaponAttachment>();

        if (gripTrans != null)
        {
            weponTrans = gripTrans;
        }
        else
        {
            DebugUtil.Log("武器からgripが発見できません " + weaponParam.fileName);
        }

        // This first MeshRenderer under the instance is what UpdateActive toggles for the main
        // weapon.
        m_weaponMesh = wepon.GetComponentInChildren<MeshRenderer>();

        if ( weaponMuzzleTrans != null )
        {
            if (attachment != null)
            {
                attachment.LoadModel(weaponMuzzleTrans);

                if (attachment.firePoint != null)
                {
                    m_firePoint = attachment.firePoint;
                }
            }
        }
        else
        {
            DebugUtil.Log(WEAPON_MAIN_FIRE_POINT + " not found");  
        }

        // The parts_b joint receives the ACT2 slot's model.
        if (attackJointTrans != null)
        {
            LoadPlayerWeaponParts(attackJointTrans);
        }
        else
        {
            DebugUtil.Log("武器から" + WEAPON_MAIN_FIRE_POINT + "が発見できません");  
        }

        AttachObject.SetParent(weponTrans, _parent);

        wepon.SetActive(false);
    }

    /// <summary>
    /// The model path is Weapon/parts_b plus the ACT2 param's file name; nothing loads when the
    /// ACT2 slot has no param.
    /// </summary>
    public void LoadPlayerWeaponParts(Transform _partsB )
    {
        WeaponParam weaponParam = GetWeaponSingle(WeaponData.ActionType.ACT2).weaponParam;

        if (weaponParam != null)
        {
            string filePath = ROOT_DIR + "/" + PARTS_B_DIR + "/" + weaponParam.fileName;
            m_partsBMesh = LoadModelImpl(_partsB, filePath, PARTS_JOINT_IN_PARTS );
        }
    }


    /// <summary>
    /// Returns the first MeshRenderer of the loaded model. A failed load is logged as an error, but
    /// execution continues into Instantiate.
    /// </summary>
    MeshRenderer LoadModelImpl( Transform _parent , string _path , string _rootNode)
    {
        Object prefab = Resources.Load(_path);
        if (!prefab)
        {
            DebugUtil.LogError(_path + " Load Failed");
        }
        GameObject modelObj = Instantiate(prefab) as GameObject;

        Transform nodeTrans = modelObj.transform.Find(_rootNode);
        Transform applyTrans  = modelObj.transform;

        if (nodeTrans != null)
        {
            applyTrans = nodeTrans;
        }
        else
        {
            DebugUtil.Log( _path + "から" + _rootNode + "が発見できません");
        }

        MeshRenderer result = modelObj.GetComponentInChildren<MeshRenderer>();

        AttachObject.SetParent(applyTrans, _parent);

        modelObj.SetActive(false);

        return result;
    }

    /// <summary>
    /// Each visible piece is switched independently, and any piece that was never loaded is
    /// skipped.
    /// </summary>
    public void UpdateActive(bool _active)
    {
        if (m_modelDraw != null)
        {
            m_modelDraw.visible = _active;
        }

        if (m_weaponMesh != null)
        {  
            m_weaponMesh.enabled = _active;
        }

        if (m_partsBMesh != null)
        {
            m_partsBMesh.enabled = _active;
        }

        if (m_attachMent != null)
        {
            m_attachMent.UpdateEnable(_active);
        }
    }    

    public void Update()
    {

    }

    /// <summary>
    /// A reload starts only while grounded when player control is present, only if the ACT1
    /// magazine is not full, and only if the player can start an action. The result is whatever
    /// StartPlayerAction returns.
    /// </summary>
    public bool ReloadStart()
    {
		if(playerControl!=null)
		{
			if(!playerControl.isGround){
				return false;
			}
		}
		
        PlayerWeaponSingle single = GetWeaponSingle(WeaponData.ActionType.ACT1);

        if (single.magazineAmmo < single.magazineAmmoMax
            && m_playerControl.canStartPlayerAction)
        {
            PlayerActionReload action = new PlayerActionReload( m_playerControl, this, single );

            return m_playerControl.StartPlayerAction(action);
        }
        return false;
    }

    public void Fire( WeaponData.ActionType _actionType , float _deltaTime )
    {
        CameraLockObject lockObject = m_lockOnSystem.lockObject;
        Vector3 position = firePoint.transform.position;
        m_noLockAttackTimer = 0;

        WeaponParam param = GetWeaponParam(_actionType);

        // An empty slot makes the call a no-op.
        if (param == null) { return; }

        switch (param.weaponType)
        {
            case WeaponParam.WeaponType.CHARGE_MISSILE:
            case WeaponParam.WeaponType.CHARGE_SPREAD:
            case WeaponParam.WeaponType.CHARGE_LASER:
                // Charge weapons only begin a charge action here; the shot itself comes later from
                // FireChargeAttack.
                if (GetWeaponSingle(_actionType).canFire)
                {
                    ChargeAttackImpl(_actionType);
                }
                break;

            default:
                {
                    // Without player control the direction stays zero.
                    Vector3 direction = Vector3.zero;
                    if (m_playerControl != null){
                        direction = m_playerControl.attachTransform.forward;
                    }
                    FireImpl(_actionType, position, direction, lockObject);
                }
                break;
        }
    }

    public void UpdateNoFire(float _delta){}

    /// <summary>
    /// ボス攻撃
    /// </summary>
    /// <param name="_direction"></param>
    /// <param name="_lockObject"></param>
    public void BossFire(WeaponData.ActionType _actionType , CameraLockObject _lockObject , Vector3 _direction )
    {
        Vector3 position = firePoint.transform.position;
        // The passed action type is overwritten, so boss fire always uses the ACT1 slot.
        _actionType = WeaponData.ActionType.ACT1;

        m_noLockAttackTimer = 0;
        FireImpl(_actionType, position, _direction, _lockObject);
    }

    public void BossNoFire( WeaponData.ActionType _actionType )
    {
        PlayerWeaponSingle single = m_weaponSingle[(int)_actionType];
        single.BossNoFire();
    }

    /// <summary>
    /// Fires a single bullet through the slot's FireBullet rather than its Fire.
    /// </summary>
    public void BossFireOneshot(WeaponData.ActionType _actionType, CameraLockObject _lockObject, Vector3 _direction)
    {
        m_noLockAttackTimer = 0;

        PlayerWeaponSingle single = m_weaponSingle[(int)_actionType];
        single.FireBullet(firePoint.transform.position, _direction, _lockObject);
    }

    public void OnTrapSetSuccess(WeaponData.ActionType _actionType)
    {
        PlayerWeaponSingle single = m_weaponSingle[(int)_actionType];
        single.OnTrapSetSuccess();
    }

    void ChargeAttackImpl( WeaponData.ActionType _actionType )
    {
        // If the player cannot start an action, the charge request is dropped.
        if (m_playerControl.canStartPlayerAction)
        {
            PlayerActionChargeAttack action = new PlayerActionChargeAttack(m_playerControl, this, _actionType);
            m_playerControl.StartPlayerAction(action);
        }
    }

    public void FireNoLock()
    {
        const float WAIT_TIME   = 0.15f;

        // タップ時のロックされてなくてもでるショット
        if (m_noLockAttackTimer > 0.0f) { return; }
        m_noLockAttackTimer = WAIT_TIME;
    }

    public void FireChargeAttack(WeaponData.ActionType _actionType, bool _stepAfterCritical)
    {
        // チャージ発射
        Vector3 position = firePoint.transform.position;
        Vector3 direction = m_playerControl.attachTransform.forward;

        PlayerWeaponSingle single = GetWeaponSingle(_actionType);

        CameraLockObject cameraLockObj = m_lockOnSystem.lockObject;

        // CHARGE_MISSILE fires one charged shot at every non-null lock slot. CHARGE_SPREAD fires
        // once at the main lock target, and only after phase 1 is reached. Other types fire
        // nothing, but the charge is still reset.
        switch (single.weaponParam.weaponType)
        {
            case WeaponParam.WeaponType.CHARGE_MISSILE:
                {
                    for (int i = 0; i < m_lockOnSystem.lockCollectionCapacity; ++i)
                    {
                        CameraLockObject obj = m_lockOnSystem.GetLockObject( i );
                        if (obj != null)
                        {
                            single.FireCharge(position, direction, obj, _stepAfterCritical);
                        }
                    }
                }
                break;

            case WeaponParam.WeaponType.CHARGE_SPREAD:
                {
                    if (EnableMultiLockChargeFirstPhase(_actionType))
                    {
                        single.FireCharge(position, direction, cameraLockObj, _stepAfterCritical);
                    }
                }
                break;
        }

        m_attack3Charge = 0;
    }

    void FireImpl(WeaponData.ActionType _actionType , Vector3 _startPosition , Vector3 _direction , CameraLockObject _lockObject)
    {
        PlayerWeaponSingle single = m_weaponSingle[(int)_actionType];
        single.Fire(_startPosition, _direction, _lockObject);
    }
}
