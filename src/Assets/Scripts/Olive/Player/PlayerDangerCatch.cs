/*
 * Tracks danger objects that enter the player's trigger and, each frame, turns them into four edge
 * flags (top, left, bottom, right) that other code reads through the needDangerAlert properties.
 * Init must supply the PlayerControl first; until then Update does nothing and OnTriggerEnter adds
 * nothing. OnTriggerEnter adds a DangerObject only when it treats the player's current lock target
 * as its target, and OnTriggerExit removes it again. Update drops destroyed entries and clears the
 * flags. It then sets one flag for each active object that is far enough away and lies outside the
 * main camera's view, by the side of the screen it lies toward.
 */
using UnityEngine;

public sealed class PlayerDangerCatch : MonoBehaviour {

    // DangerObjectタグ
    const string DANGER_OBJECT_TAG = "DangerObject";
    // DangerObjectの動的確保数
    const int DANGER_LIST_ALLOC = 16;

    // 検知する距離(二乗)
    [HideInInspector]
    public float m_minDistance;
    // プレイヤーの状態
    PlayerControl m_playerControl;
    // 危険度オブジェクトリスト
    FlexArray<DangerObject> m_dangerList;
    /// <summary>
    /// These flags are rebuilt from false in every Update that gets past the PlayerControl null
    /// check, so they describe the current frame only.
    /// </summary>
    bool m_alertTop;
    bool m_alertLeft;
    bool m_alertBottom;
    bool m_alertRight;

    // プレイヤー上方に危険有？
    public bool needDangerAlertTop
    {
        get
        {
            return m_alertTop;
        }
    }

    // プレイヤー左方に危険有？
    public bool needDangerAlertLeft
    {
        get
        {
            return m_alertLeft;
        }
    }

    // プレイヤー下方に危険有？
    public bool needDangerAlertBottom
    {
        get
        {
            return m_alertBottom;
        }
    }

    // プレイヤー右方危険有？
    public bool needDangerAlertRight
    {
        get
        {
            return m_alertRight;
        }
    }

    // Start is called once before any Update functions are called.
    void Start()
    {
        m_dangerList = new FlexArray<DangerObject>(DANGER_LIST_ALLOC);
    }

    public void Init(PlayerControl _player)
    {
        m_playerControl = _player;
    }

    // Update is called once per frame
    void Update()
    {
        if( m_playerControl == null )
        {
            return;
        }

        // 死亡版クリア
        bool clear = false;
        // Each pass removes only the last null slot it saw and repeats until a pass finds none.
        // For example, nulls at 1 and 3 take three passes: erase 3, erase 1, then a clean pass.
        do
        {
            int length = m_dangerList.Length;
            int eraseIndex = -1;
            clear = true;
            for( int i = 0; i<length; i++ )
            {
                DangerObject dangerObject = m_dangerList[i];
                if( dangerObject == null )
                {
                    eraseIndex = i;
                    clear = false;
                }
            }
            if( eraseIndex >= 0 )
            {
                m_dangerList.EraseIndex(eraseIndex);
            }
        } while( !clear );

        // クリア
        m_alertTop = false;
        m_alertLeft = false;
        m_alertBottom = false;
        m_alertRight = false;
        Camera mainCamera = Camera.mainCamera;
        Vector3 playerPos = m_playerControl.attachTransform.position;
        // With no main camera the flags stay cleared for this frame.
        if( mainCamera == null )
        {
            return;
        }
        Vector3 mainCameraForward = mainCamera.transform.forward;

        // ダメージ判定更新
        foreach( DangerObject danger in m_dangerList )
        {
            // 非アクティブ
            if( !danger.gameObject.active )
            {
                continue;
            }

            // 弾だったら移動方向とプレイヤーの向いている方向で内積取って逆向きならはじく
            // （前に通り過ぎたとかそういうの）
            if( danger.bullet != null )
            {
                Vector3 bulletMove = danger.bullet.move;

                // A bullet whose move points against the camera's forward direction (negative dot
                // product) raises no alert.
                if( Vector3.Dot(bulletMove, mainCameraForward ) < 0.0f )
                {
                    continue;
                }
            }

            // 距離チェック
            float distance;
            Vector3 dangerPos = danger.attachTransform.position - playerPos;
            distance = dangerPos.sqrMagnitude;
            // m_minDistance is squared here to match sqrMagnitude, so objects within that many
            // units of the player are ignored.
            if( distance <= m_minDistance*m_minDistance )
            {
                continue;
            }

            // 画面内を映しているカメラを取得
            Vector3 viewPos;
            Vector3 dir;
            viewPos = mainCamera.WorldToViewportPoint(danger.attachTransform.position);
            // This is the offset from the screen centre in viewport units, flattened to 2D and
            // normalized only when it is non-zero.
            dir = viewPos - new Vector3( 0.5f, 0.5f, 0.0f );
            dir.z = 0.0f;
            if( dir != Vector3.zero )
            {
                dir = dir.normalized;
            }

            // カメラの視界内だったら
            if( !( viewPos.x >= 1.0f   || viewPos.x <= 0.0f   ||
                   viewPos.y >= 1.0f   || viewPos.y <= 0.0f   ||
                   viewPos.z <= -1.0f ) )
            {
                // An object strictly inside the viewport rectangle with z above -1 counts as on
                // screen and needs no alert.
                continue;
            }

            // A z at or below zero means the object is behind the camera, which is reported as
            // bottom whatever its screen offset.
            if( viewPos.z <= 0.0f )
            {
                m_alertBottom = true;
            }
            else
            {
                // 上判定甘く
                if( dir.y >= 0.45f )
                {
                    // Top wins whenever the normalized y is at least 0.45, which is within about
                    // 63 degrees of straight up. For example, viewport (1.2, 0.9) gives dir (0.87,
                    // 0.50), so top is set rather than right.
                    m_alertTop = true;
                }
                else if( dir.x > 0.0f )
                {
                    m_alertRight = true;
                }
                else
                {
                    m_alertLeft = true;
                }
            }
        }
    }

    void OnTriggerEnter( Collider other )
    {
        // DangerObjectタグだったら
        if( other.gameObject.tag != DANGER_OBJECT_TAG || m_playerControl == null )
        {
            return;
        }

        // DangerObjectスクリプト取得
        DangerObject dangerObj = other.gameObject.GetComponent<DangerObject>();
        if( dangerObj == null )
        {
            return;
        }

        // ロックオンしているオブジェクトがオーナーだったらリストに追加
        if( dangerObj.IsTarget( m_playerControl.myLockTarget ) )
        {
            // Entries leave the list on trigger exit or are dropped by Update once destroyed.
            m_dangerList.PushBack(dangerObj);
        }
    }

    void OnTriggerExit( Collider other )
    {
        // DangerObjectの取得
        DangerObject dangerObj = other.gameObject.GetComponent<DangerObject>();
        if( dangerObj == null )
        {
            return;
        }

        // リストから削除
        m_dangerList.EraseFindFirst(dangerObj);
    }
}
