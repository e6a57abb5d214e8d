/*
 * Spawns and wires up one player in three stages, one per Update state, then destroys its own
 * GameObject. Init waits until the networked session reports enough members; a local player skips
 * this wait. Base instantiates the player base prefab, places its PlayerControl at this object's
 * pose and applies the tutorial weapons and boost. Controller waits briefly, then attaches either
 * the local-only prefab (input, camera, optional auto player) or the network CommController to
 * that same PlayerControl.
 */
using UnityEngine;

public sealed class PlayerInitializer : MonoBehaviour
{
    /// <summary>
    /// 初期化状態
    /// </summary>
    enum State
    {
        Init,
        Base,
        Controller,
    }

    // ダミーカメラ
    public Camera m_dummyCamera;
    /// <summary>
    /// Selects the local branch: there is no member wait, the dummy camera is disabled, and the
    /// local-only prefab is spawned instead of a CommController.
    /// </summary>
    public bool m_isLocal;
    public bool m_isTutorial;
    public bool m_tutorialBoostChange;
    public bool m_tutorialBoostFull;
    public int m_needMemberCount;
    public float m_tutorialBoostValue;
    public Object m_prefabPlayerBase;
    public Object m_prefabLocalOnly;
    public Object m_prefabCommController;
    // チュートリアルベース武器
    public PlayerWeaponSetting[] m_tutorialSetting = new PlayerWeaponSetting[4];

    /// <summary>
    /// In tutorial mode, element i is passed to SetWeaponSetting(i, ...), so the array's length
    /// decides how many slots are set.
    /// </summary>
    public PlayerWeaponSetting[] tutorialSetting
    {
        get
        {
            return m_tutorialSetting;
        }
    }

    // タイマー
    float m_timer;
    // プレイヤーコントロール
    PlayerControl m_player;
    // 基礎ゲームオブジェクト
    GameObject m_baseGameObject;
    // 初期化状態
    State m_state;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        switch( m_state )
        {
            case State.Init:
            UpdateInit();
            break;
        case State.Base:
            UpdateBase();
            break;
        case State.Controller:
            UpdateController();
            break;
        }
    }

    // 初期化待ち
    void UpdateInit()
    {
        if( m_isLocal )
        {
            m_state = State.Base;
            return;
        }

        // 指定人数が揃ったら
        GameComm.ServerMemberInfo info;
        // Stays in Init while GameComm is absent or MemberInfo fails, and retries every frame.
        if( GameComm.instance != null && GameComm.instance.MemberInfo( out info ) )
        {
            if( info.n_members >= m_needMemberCount )
            {
                m_state = State.Base;
            }
        }
    }
    // ベース
    void UpdateBase()
    {
        // Runs for exactly one frame because the state moves to Controller at the end, so the
        // prefab is instantiated once.
        m_baseGameObject = Instantiate( m_prefabPlayerBase ) as GameObject;
        DebugUtil.Log("==== PlayerInitialize Start ====");
        // プレイヤー情報初期化
        PlayerControl control = m_baseGameObject.GetComponentInChildren<PlayerControl>();
        PlayerWeaponManager weaponManager = m_baseGameObject.GetComponentInChildren<PlayerWeaponManager>();
		control.isLocalPlayer = m_isLocal;
        // The spawner's own transform is the spawn point; OnDrawGizmos marks it with a yellow cube
        // in the editor.
        control.transform.position = this.transform.position;
        control.transform.rotation = this.transform.rotation;
        m_player = control;

        if( weaponManager != null &&
            m_isTutorial )
        {
            for (int i = 0; i < m_tutorialSetting.Length; i++)
            {
                weaponManager.SetWeaponSetting(i, m_tutorialSetting[i]);
            }
            if (m_tutorialBoostChange)
            {
                new PlayerStatusChange(control, PlayerStatusChange.ChangeType.TUTORIAL_BOOST, m_tutorialBoostValue, -1.0f);
            }
            weaponManager.SetTutorialMode();
        }

        m_state = State.Controller;
    }

    // 操作系
    void UpdateController()
    {
        // 少し待つ
        m_timer += Time.deltaTime;
        // m_timer only advances in this state, so at least 0.1 seconds pass after spawning before
        // the controllers are attached.
        if( m_timer < 0.1f )
        {
            return;
        }

        // The boost meter is filled here, after the 0.1 second wait, rather than in UpdateBase.
        if( m_isTutorial &&
            m_tutorialBoostFull )
        {
            // ブーストメーターを全部溜めとく
            m_player.overBoost.HealRate(1.0f);
        }

        GameObject localOnly = null;
        GameObject commController = null;

        if( m_isLocal )
        {
            if( m_dummyCamera != null )
            {
                m_dummyCamera.enabled = false;
            }

            // ローカルプレイヤー制御
            DebugUtil.LogIxravio("==== LocalPlayerOnly Initialize Start ====");
            localOnly = Instantiate(m_prefabLocalOnly) as GameObject;
            GUIPlayerController localController = localOnly.GetComponentInChildren<GUIPlayerController>();
            CameraControl cameraControl = localOnly.GetComponentInChildren<CameraControl>();
            // The camera target is looked up on the spawned player base, not on the local-only
            // prefab.
            CameraTargetPlayer cameraTarget = m_baseGameObject.GetComponentInChildren<CameraTargetPlayer>();
            if( cameraControl == null )
            {
                DebugUtil.LogWarning("CameraControl is null");
            }
            // プレイヤーコントローラーに参照渡す
            localController.m_playerControl = m_player;
            // プレイヤーカメラに参照渡す
            localController.m_cameraControl = cameraControl;
            // カメラの注視点を渡す
            cameraControl.m_traceObj = cameraTarget.gameObject;
            cameraControl.m_tracePlayer = m_player;

            if( localOnly != null )
            {
                // An auto player is optional; when the local-only prefab contains one, it is
                // pointed at the same PlayerControl.
                TestAutoPlayer autoPlayer = localOnly.GetComponentInChildren<TestAutoPlayer>();
                if( autoPlayer != null )
                {
                    autoPlayer.m_playerInfo = m_player;
                }
            }
        }
        else
        {
            // Non-local players get a CommController bound to the PlayerControl instead of local
            // input and camera.
            commController = Instantiate(m_prefabCommController) as GameObject;
            CommController comm = commController.GetComponentInChildren<CommController>();
            comm.m_playerControl = m_player;
        }

        // 自分を削除
        Destroy( this.gameObject );
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(this.transform.position, new Vector3(1, 1, 1));

    }
}
