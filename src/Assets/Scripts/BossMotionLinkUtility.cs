/*
 * Ties boss side effects (sounds, spawned effects, showing or hiding objects, moving objects and
 * camera shakes) to points in animation clips. BossMotionLinkUtility is the MonoBehaviour front
 * end. After Init supplies an Animation, each Add method builds a MotionConnectTimer for a clip
 * name and time, wraps it in a BossMotionLinkInfo, fits that entry with one LinkInfoExecuteBase
 * subclass, and stores it in a list. Every frame the component's Update walks the list; each entry
 * advances its own timer and hands the boolean result to its executor, which acts on true frames.
 * Entries can be switched by name with SetActive, and ListClear finishes and drops those not
 * flagged to be kept.
 */
using UnityEngine;

/// <summary>
/// 動きに連動したオブジェクトを管理するデータ
/// </summary>
public class BossMotionLinkInfo
{
    /// <summary>
    /// An entry pairs one timer with at most one executor; m_name is the key SetActive matches on,
    /// and several entries may share it.
    /// </summary>
    string              m_name = string.Empty;
    /// <summary>
    /// Set true by the constructor; while false, Update neither advances the timer nor runs the
    /// executor, so the timer stays where it was.
    /// </summary>
    bool                m_active;
    MotionConnectTimer  m_motion_timer;
    /// <summary>
    /// When true, ListClear keeps this entry; it is exposed inverted through isDeletable.
    /// </summary>
    bool                m_not_del;
    /// <summary>
    /// Stays null until an Init method runs; only the first Init call takes effect, since later
    /// ones return early once this is set, so an entry carries at most one kind of action.
    /// </summary>
    LinkInfoExecuteBase m_exe;

    /// <param name="_name">名前</param>
    /// <param name="_motion_timer">モーション監視タイマー</param>
    /// <param name="_not_del">消去しない判定か</param>
    public BossMotionLinkInfo(string _name, MotionConnectTimer _motion_timer, bool _not_del)
    {
        m_active = true;
        m_name = _name;

        m_motion_timer = _motion_timer;

        m_not_del = _not_del;

        m_exe = null;
    }

    /// <summary>
    /// Write-only switch; SetActive on the owning component flips it by name.
    /// </summary>
    public bool Active
    {
        set { m_active = value; }
    }
    public bool isDeletable
    {
        get { return !m_not_del; }
    }
    public string Name
    {
        get { return m_name; }
    }
    public bool MotionEnable
    {
        // Forwards the timer's own MotionEnable, which the repeating effect executor reads every
        // frame to decide whether its cycle keeps running.
        get { return m_motion_timer.MotionEnable; }
    }

    /// <summary>
    /// サウンドプレイデータをセットアップする
    /// </summary>
    /// <param name="_soundID">Sound I.d.</param>
    /// <param name="_play3D">3Dサウンドか.</param>
    /// <param name="_transform">3Dサウンドの場合の位置</param>
    public void InitSoundPlay(SoundID _soundID, bool _play3D, Transform _transform)
    {
        if (m_exe != null)
        {
            return;
        }

        m_exe = new LinkInfoSoundPlayExecute(this, _soundID, _play3D, _transform);
    }

    /// <summary>
    /// エフェクト生成をセットアップ
    /// </summary>
    /// <param name="_prefab">エフェクトプレハブ</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダム範囲.</param>
    /// <param name="_transform">位置.</param>
    /// <param name="_attach">自動削除</param>
    public void InitCreateTrgEffect(GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, bool _attach)
    {
        if (m_exe != null)
        {
            return;
        }

        m_exe = new LinkInfoCreateEffectExecute(this, _prefab, _cnt, _area, _transform, _attach, true);
    }
    /// <summary>
    /// リピートエフェクトセットアップ
    /// </summary>
    /// <param name="_prefab">エフェクトプレハブ</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダム範囲.</param>
    /// <param name="_transform">位置.</param>
    /// <param name="_attach">自動削除</param>
    /// <param name="_repeatTime">リピート時間</param>
    /// <param name="_delayTime">開始遅延時間</param>
    public void InitCreateRepeatEffect(GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, bool _attach, float _repeatTime, float _delayTime)
    {
        if (m_exe != null)
        {
            return;
        }

        // The repeat variant passes false for the trigger flag so Execute takes the timed path;
        // the downcast on the next line holds because m_exe was just given this concrete type.
        m_exe = new LinkInfoCreateEffectExecute(this, _prefab, _cnt, _area, _transform, _attach, false);
        ((LinkInfoCreateEffectExecute)m_exe).SetupRepeatParam(_repeatTime, _delayTime);
    }

    /// <summary>
    /// オブジェクト表示設定データセットアップ
    /// </summary>
    /// <param name="_dispObject">表示コントロール対象のオブジェクト</param>
    /// <param name="_setDisp">表示するかどうか</param>
    public void InitObjDisp(GameObject _dispObject, bool _setDisp)
    {
        if (m_exe != null)
        {
            return;
        }

        m_exe = new LinkInfoObjDispExecute(this, _dispObject, _setDisp);
    }

    /// <summary>
    /// オブジェクト移動
    /// </summary>
    /// <param name="_MoveObject">移動させたいオブジェクト</param>
    /// <param name="_Direction">移動方向</param>
    /// <param name="_speed">移動速度</param>
    /// <param name="_moveTime">移動時間</param>
    public void InitObjMove(GameObject _MoveObject, Vector3 _Direction, float _speed, float _moveTime)
    {
        if (m_exe != null)
        {
            return;
        }

        m_exe = new LinkInfoObjMoveExecute(this, _MoveObject, _Direction, _speed, _moveTime);
    }

    /// <summary>
    /// カメラシェイク
    /// </summary>
    /// <param name="_ShakeTime">シェイクしている時間</param>
    public void InitCameraShake(float _ShakeTime)
    {
        if (m_exe != null)
        {
            return;
        }

        m_exe = new LinkInfoCameraShakeExecute(this, _ShakeTime);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // A null timer or a deactivated entry skips the whole frame.
        if (!m_active || m_motion_timer == null)
        {
            return;
        }

        if (m_exe != null)
        {
            // The timer is advanced only here, so an entry with no executor never advances its
            // timer; its result is the per-frame signal executors treat as the moment to act.
            m_exe.Execute(m_motion_timer.Update());
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void Finish()
    {
        // Called by ListClear just before the entry is dropped; the base Finish is empty and none
        // of the executors in this file overrides it.
        if (m_exe != null)
        {
            m_exe.Finish();
        }
    }
}


/// <summary>
/// ExecuteBaseクラス
/// </summary>
public abstract class LinkInfoExecuteBase
{
    /// <summary>
    /// Back-reference to the owning entry, used by executors to read its MotionEnable while they
    /// run.
    /// </summary>
    BossMotionLinkInfo m_linkInfo;

    /// <param name="_linkInfo">リンクインフォ</param>
    public LinkInfoExecuteBase(BossMotionLinkInfo _linkInfo)
    {
        m_linkInfo = _linkInfo;
    }

    public BossMotionLinkInfo LinkInfo { get { return m_linkInfo; } }

    public bool MotionEnable { get { return m_linkInfo.MotionEnable; } }


    /// <summary>
    /// Called once per frame by the owning entry with the timer's latest result; each subclass
    /// decides what true and false mean for it.
    /// </summary>
    public abstract void Execute(bool _enable);

    public virtual void Finish()
    {

    }
}

/// <summary>
/// サウンド再生実行クラス
/// </summary>
public class LinkInfoSoundPlayExecute : LinkInfoExecuteBase
{
    SoundID m_soundID;
    Transform m_AttachTransform;
    bool m_play3D;

    /// <param name="_linkInfo">リンクインフォ</param>
    /// <param name="_soundID">サウンドID</param>
    /// <param name="_play3D">3Dサウンドか(falseの場合は2D)</param>
    /// <param name="_transform">3Dサウンドの場合の表示位置Transform</param>
    public LinkInfoSoundPlayExecute(BossMotionLinkInfo _linkInfo, SoundID _soundID, bool _play3D, Transform _transform) :
        base(_linkInfo)
    {
        m_soundID = _soundID;
        m_play3D = _play3D;
        m_AttachTransform = _transform;
    }

    /// <summary>
    /// 通常時の再生 再生時に単発で鳴らす
    /// </summary>
    /// <param name="_enable">true:モーションが開始した return false:以降はモーションタイマーで無効</param>
    public override void Execute(bool _enable)
    {
        // Plays once for each frame on which the timer reports true; false frames do nothing, so
        // nothing is stopped or repeated here.
        if (_enable)
        {
            if (m_play3D)
            {
                // With no transform the 3D sound is placed at the world origin; the component
                // normally substitutes its own transform before this point.
                Vector3 _pos = Vector3.zero;
                if (m_AttachTransform != null)
                {
                    _pos = m_AttachTransform.position;
                }

                SoundManager.instance.Play3D(m_soundID, _pos);
            }
            else
            {
                SoundManager.instance.Play(m_soundID);
            }
        }
    }
}

/// <summary>
/// エフェクト生成クラス
/// </summary>
public class LinkInfoCreateEffectExecute : LinkInfoExecuteBase
{
    GameObject m_effectPrefab;
    Transform m_AttachTransform;
    bool m_attach;
    /// <summary>
    /// Chooses single-shot mode (true) or timed repeat mode (false); fixed at construction.
    /// </summary>
    bool m_trg;

    int m_count = 1;                            // 生成数
    Vector3 m_randomArea = Vector3.zero;        // ランダム範囲

    // リピート用データ
    float m_RepeatTime = 1;                     // 生成間隔
    float m_DelayTime = 0;                      // 生成開始遅延時間
    bool m_enable = false;                      // 処理が有効か（モーション監視して動かすために使う）
    float m_timer = 0;                          // 生成を判断するタイマー

    /// <param name="_linkInfo">リンクインフォ</param>
    /// <param name="_prefab">生成オブジェクトのPrefab</param>
    /// <param name="_cnt">生成数</param>
    /// <param name="_area">生成範囲</param>
    /// <param name="_transform">生成物にセットするTransform</param>
    /// <param name="_attach">生成物に紐づけするかどうか(疑似的に引数に設定しているTransformもObjectとして扱う</param>
    /// <param name="_trg">タイマー無しの時true タイマー有りの時はfalse</param>
    public LinkInfoCreateEffectExecute(BossMotionLinkInfo _linkInfo, GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, bool _attach, bool _trg) :
        base(_linkInfo)
    {
        m_effectPrefab = _prefab;
        m_count = _cnt;
        m_randomArea = _area;
        m_AttachTransform = _transform;
        m_attach = _attach;
        m_trg = _trg;
    }
    /// <summary>
    /// 連続生成用データセットアップ
    /// </summary>
    /// <param name="_RepeatTime">リピート時間</param>
    /// <param name="_DelayTime">生成を開始するまでの時間</param>
    public void SetupRepeatParam(float _RepeatTime, float _DelayTime)
    {
        m_RepeatTime = _RepeatTime;
        m_DelayTime = _DelayTime;
        m_enable = false;
        m_timer = 0;
    }

    /// <summary>
    /// エフェクトの生成処理の実態
    /// </summary>
    /// <param name="_enable">このクラスの処理が開始したかどうか</param>
    public override void Execute(bool _enable)
    {
        if (m_trg)
        {
            TrigExecute(_enable);
        }
        else
        {
            RepeatExecute(_enable);
        }
    }

    /// <summary>
    /// エフェクトの単発生成処理の実態
    /// </summary>
    /// <param name="_enable">このクラスの処理が開始したかどうか</param>
    void TrigExecute(bool _enable)
    {
        // Trigger mode spawns a full batch on every true frame and ignores MotionEnable.
        if (_enable)
        {
            CreateEffect();
        }
    }

    /// <summary>
    /// エフェクトの連続生成処理の実態
    /// </summary>
    /// <param name="_enable">このクラスの処理が開始したかどうか</param>
    void RepeatExecute(bool _enable)
    {
        // A true signal (re)starts the cycle: the countdown resets to the delay even if a cycle
        // was already running.
        if (_enable)
        {
            m_timer = m_DelayTime;
            m_enable = true;
        }

        // Runs only while started and while the entry's motion stays enabled; once MotionEnable
        // goes false the cycle is cancelled until the next true signal. Example with delay 0.25,
        // repeat 1 and 0.1 s frames: the timer reads 0.15, 0.05, then -0.05, so the batch spawns
        // on the third frame and the timer restarts at 1.
        if (m_enable && MotionEnable)
        {
            m_timer -= Time.deltaTime;

            // Strict less-than means a timer sitting exactly at zero waits one more frame; at most
            // one batch is spawned per frame, so an interval shorter than the frame time still
            // yields one batch per frame.
            if (m_timer < 0)
            {
                m_timer = m_RepeatTime;
                CreateEffect();
            }
        }
        else
        {
            m_enable = false;
        }
    }

    /// <summary>
    /// エフェクトを生成する処理共通部分
    /// </summary>
    void CreateEffect()
    {
        // A null prefab makes every trigger do nothing.
        if (m_effectPrefab != null)
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;

            // Without a transform the batch is centred on the origin with no rotation; otherwise
            // position and rotation are read once and shared by the whole batch.
            if (m_AttachTransform != null)
            {
                pos = m_AttachTransform.position;
                rot = m_AttachTransform.rotation;
            }

            // 指定回数分生成する
            for (int i = 0; i < m_count; i++)
            {
                // Each instance gets its own offset; a count of zero or less spawns nothing.
                Vector3 random_pos = GetRandomAreaVec3(m_randomArea);

                // The offset is added along world axes and is not rotated by the transform; the
                // transform and attach flag are handed to PrefabCreate unchanged.
                PrefabCreate.Create(m_effectPrefab, pos + random_pos, rot, m_attach, m_AttachTransform);
            }
        }
    }

    /// 範囲取得
    /// 指定した範囲でランダムなVector3を返す
    /// <param name="_randomArea">範囲Vector3</param>
    static Vector3 GetRandomAreaVec3(Vector3 _randomArea)
    {
        // Each axis is drawn independently, so offsets fill a box, not a sphere. Example: area (1,
        // 0, -2) gives x in [-1, 1], y exactly 0 and z in [-2, 2].
        return new Vector3(GetRandomArea(_randomArea.x), GetRandomArea(_randomArea.y), GetRandomArea(_randomArea.z));
    }

    /// 範囲取得
    /// 指定した範囲でランダムなfloatを返す
    /// <param name="_num">範囲float</param>
    static float GetRandomArea(float _num)
    {
        // The sign of the input is discarded, so -2 and 2 give the same range; the float form of
        // UnityEngine.Random.Range can return either end.
        return UnityEngine.Random.Range(Mathf.Abs(_num) * -1, Mathf.Abs(_num));
    }
}

/// <summary>
/// オブジェクト表示非表示クラス
/// </summary>
public class LinkInfoObjDispExecute : LinkInfoExecuteBase
{
    GameObject m_DispObject;
    bool m_SetDisp = true;

    /// <param name="_linkInfo">リンクインフォ</param>
    /// <param name="_dispObject">表示コントロール対象のオブジェクト</param>
    /// <param name="_setDisp">表示するかどうか</param>
    public LinkInfoObjDispExecute(BossMotionLinkInfo _linkInfo, GameObject _dispObject, bool _setDisp) :
        base(_linkInfo)
    {
        m_DispObject = _dispObject;
        m_SetDisp = _setDisp;
    }

    public override void Execute(bool _enable)
    {
        // Acts only on true frames and sets the object to the configured state each time; nothing
        // here switches it back.
        if (!_enable || m_DispObject == null)
        {
            return;
        }

        UnityUtil.SetActiveRelativeGameObject(m_DispObject, m_SetDisp);
    }
}

/// <summary>
/// オブジェクト移動
/// </summary>
public class LinkInfoObjMoveExecute : LinkInfoExecuteBase
{
    GameObject m_MoveObject;
    /// <summary>
    /// The direction is in the object's local frame: every frame it is rotated by the object's
    /// current rotation before scaling.
    /// </summary>
    Vector3 m_Direction = Vector3.zero;
    float m_speed = 1;
    float m_moveTime;
    /// <summary>
    /// m_move is true while a run is in progress; m_end marks a finished run until the next trigger
    /// clears it.
    /// </summary>
    bool m_move;
    bool m_end;

    float m_timer;
    Transform m_moveTransform;
    CharacterController m_controller;

    /// <param name="_linkInfo">リンクインフォ</param>
    /// <param name="_MoveObject">移動させたいオブジェクト</param>
    /// <param name="_Direction">移動方向</param>
    /// <param name="_speed">移動速度</param>
    /// <param name="_moveTime">移動時間</param>
    public LinkInfoObjMoveExecute(BossMotionLinkInfo _linkInfo, GameObject _MoveObject, Vector3 _Direction, float _speed, float _moveTime) :
        base(_linkInfo)
    {
        m_MoveObject = _MoveObject;
        m_Direction = _Direction;
        m_speed = _speed;
        m_moveTime = _moveTime;

        // A null object leaves m_moveTransform and m_controller null; Execute then never moves
        // anything, because it checks the object first.
        if (m_MoveObject != null)
        {
            m_moveTransform = m_MoveObject.transform;
            m_controller = m_MoveObject.GetComponent<CharacterController>();
        }

        m_move = false;
        m_end = false;
    }

    public override void Execute(bool _enable)
    {

        // A trigger that arrives during a run is ignored, so the run is neither restarted nor
        // extended; after a run ends, the next trigger starts a new one.
        if (_enable && !m_move)
        {
            m_timer = 0;
            m_move = true;
            m_end = false;
        }

        if (!m_end && m_move && m_MoveObject != null)
        {
            // The lookup is retried on every moving frame while it is missing, so a
            // CharacterController added after construction is picked up.
            if (m_controller == null)
            {
                m_controller = m_MoveObject.GetComponent<CharacterController>();
            }

            // Example: direction (0, 0, 1), speed 2 and a 0.02 s frame give a step of 0.04 units
            // along the object's forward axis.
            Vector3 dir = m_moveTransform.rotation * m_Direction;
            dir *= (m_speed * Time.deltaTime);

            // Without a CharacterController the transform is moved directly in world space; with
            // one, Move is used so the controller's collision handling applies.
            if (m_controller == null)
            {
                m_moveTransform.Translate(dir, Space.World);
            }
            else
            {
                m_controller.Move(dir);
            }
            m_timer += Time.deltaTime;
            // Strict greater-than keeps moving until elapsed time passes the limit: with moveTime
            // 0.05 and 0.02 s frames the timer reads 0.02, 0.04, 0.06, so the object moves on
            // three frames. A moveTime of zero or less still moves for one frame.
            if (m_timer > m_moveTime)
            {
                m_move = false;
                m_end = true;
            }
        }
    }
}



/// <summary>
/// カメラシェイク
/// </summary>
public class LinkInfoCameraShakeExecute : LinkInfoExecuteBase
{
    float m_ShakeTime = 1.0f;

    /// <param name="_linkInfo">リンクインフォ</param>
    /// <param name="_ShakeTime">シェイクしている時間</param>
    public LinkInfoCameraShakeExecute(BossMotionLinkInfo _linkInfo, float _ShakeTime) :
        base(_linkInfo)
    {
        m_ShakeTime = _ShakeTime;
    }

    public override void Execute(bool _enable)
    {
        // Each true frame asks BossUtil for a shake of the stored length; nothing is tracked here.
        if (_enable)
        {
            BossUtil.CameraShake(m_ShakeTime);

        }
    }
}
/// <summary>
/// ボスのモーションと連動した音エフェクト
/// </summary>
public class BossMotionLinkUtility : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; while it is null every Add method returns without registering anything.
    /// </summary>
    Animation m_animation;
    /// <summary>
    /// Cached in Start and used as the default position source for sounds and effects; an Add call
    /// made before Start therefore passes null on, which those executors treat as the world origin.
    /// </summary>
    Transform m_Transform;


    /// <summary>
    /// Holds every registered entry; entries leave it only through ListClear.
    /// </summary>
    FlexArray<BossMotionLinkInfo> m_list = new FlexArray<BossMotionLinkInfo>();

    /// <summary>
    /// Must be called with a non-null Animation before any Add call, since every Add needs it to
    /// build the motion timer.
    /// </summary>
    public void Init(Animation _animation)
    {
        m_animation = _animation;
    }

    void Start()
    {
        m_Transform = transform;
    }

    void Update()
    {
        // Each entry takes one step per frame; null slots are skipped.
        foreach (BossMotionLinkInfo info in m_list)
        {
            if(info != null)
            {
                info.Update();
            }
        }
    }

    /// <summary>
    /// サウンド再生パラメータ追加
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_loop">ループチェック判定</param>
    /// <param name="_not_del">削除しない処理かどうか</param>
    /// <param name="_soundID">サウンドID</param>
    /// <param name="_play3D">3Dサウンドとして再生するか</param>
    /// <param name="_transform">位置情報として渡すトランスフォーム</param>
    public void AddSoundPlay(string _motion_string, float _motion_time, bool _loop, bool _not_del, SoundID _soundID, bool _play3D, Transform _transform, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        // Each entry gets its own timer, so several entries on the same clip and time still track
        // separately.
        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);

        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);
        // Sound and effect entries fall back to this component's transform; display, move and
        // shake entries take no transform.
        if (_transform == null)
        {
            _transform = m_Transform;
        }

        info.InitSoundPlay(_soundID, _play3D, _transform);
        m_list.PushBack(info);
    }
    /// <summary>
    /// サウンド再生パラメータ追加
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_watchinfo">ループチェック判定</param>
    /// <param name="_delinfo">削除しない処理かどうか</param>
    /// <param name="_soundID">サウンドID</param>
    /// <param name="_plinfo">3Dサウンドとして再生するか</param>
    /// <param name="_transform">位置情報として渡すトランスフォーム</param>
    /// <param name="_name">検索用名</param>
    public void AddSoundPlay(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, SoundID _soundID, LinkUtilInfo.PlayInfo _plinfo, Transform _transform, string _name = "")
    {
        // Enum overload: WatchLoop.YES maps to loop true, Deletable.NO maps to not_del true so the
        // entry survives ListClear, and PlayInfo.PL3D selects 3D playback.
        AddSoundPlay(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO),_soundID, (_plinfo == LinkUtilInfo.PlayInfo.PL3D), _transform, _name);
    }

    /// <summary>
    /// エフェクト再生パラメータ追加
    /// </summary>
    /// <param name="_motion_string">監視するモーションの名前.</param>
    /// <param name="_motion_time">モーションの判定を開始する時間.</param>
    /// <param name="_loop">ループするか.</param>
    /// <param name="_not_del">完了時に消去しないか.</param>
    /// <param name="_prefab">エフェクトのPrefab.</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダムに生成する範囲.</param>
    /// <param name="_transform">生成位置.</param>
    /// <param name="_attach">生成位置に追従するか.</param>
    /// <param name="_name">検索用の名前.</param>
    public void AddCreateTrgEffect(string _motion_string, float _motion_time, bool _loop, bool _not_del, GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, bool _attach, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);

        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);
        if (_transform == null)
        {
            _transform = m_Transform;
        }

        info.InitCreateTrgEffect(_prefab, _cnt, _area, _transform, _attach);
        m_list.PushBack(info);
    }

    /// <summary>
    /// エフェクト再生パラメータ追加
    /// </summary>
    /// <param name="_motion_string">監視するモーションの名前.</param>
    /// <param name="_motion_time">モーションの判定を開始する時間.</param>
    /// <param name="_watchinfo">ループするか.</param>
    /// <param name="_delinfo">完了時に消去しないか.</param>
    /// <param name="_prefab">エフェクトのPrefab.</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダムに生成する範囲.</param>
    /// <param name="_transform">生成位置.</param>
    /// <param name="_attach">生成位置に追従するか.</param>
    /// <param name="_name">検索用の名前.</param>
    public void AddCreateTrgEffect(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, LinkUtilInfo.Attach _attach, string _name = "")
    {
        // Same enum mapping as the sound overload, with Attach.YES mapping to attach true.
        AddCreateTrgEffect(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO), _prefab, _cnt, _area, _transform, (_attach == LinkUtilInfo.Attach.YES), _name);
    }

    /// <summary>
    /// エフェクト再生パラメータ追加(リピートする)
    /// </summary>
    /// <param name="_motion_string">監視するモーションの名前.</param>
    /// <param name="_motion_time">モーションの判定を開始する時間.</param>
    /// <param name="_loop">ループするか.</param>
    /// <param name="_not_del">完了時に消去しないか.</param>
    /// <param name="_prefab">エフェクトのPrefab.</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダムに生成する範囲.</param>
    /// <param name="_transform">生成位置.</param>
    /// <param name="_attach">生成位置に追従するか.</param>
    /// <param name="_repeatTime">リピートする時間</param>
    /// <param name="_delayTime">リピートをスタートするまでまつ時間</param>
    /// <param name="_name">検索用の名前.</param>
    public void AddCreateRepeatEffect(string _motion_string, float _motion_time, bool _loop, bool _not_del, GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, bool _attach, float _repeatTime, float _delayTime, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);

        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);

        if (_transform == null)
        {
            _transform = m_Transform;
        }

        // Repeat entries carry a spawn interval and a start delay on top of the trigger settings.
        info.InitCreateRepeatEffect(_prefab, _cnt, _area, _transform, _attach, _repeatTime, _delayTime);

        m_list.PushBack(info);
    }

    /// <summary>
    /// エフェクト再生パラメータ追加(リピートする)
    /// </summary>
    /// <param name="_motion_string">監視するモーションの名前.</param>
    /// <param name="_motion_time">モーションの判定を開始する時間.</param>
    /// <param name="_watchinfo">ループするか.</param>
    /// <param name="_delinfo">完了時に消去しないか.</param>
    /// <param name="_prefab">エフェクトのPrefab.</param>
    /// <param name="_cnt">生成数.</param>
    /// <param name="_area">ランダムに生成する範囲.</param>
    /// <param name="_transform">生成位置.</param>
    /// <param name="_attach">生成位置に追従するか.</param>
    /// <param name="_repeatTime">リピートする時間</param>
    /// <param name="_delayTime">リピートをスタートするまでまつ時間</param>
    /// <param name="_name">検索用の名前.</param>
    public void AddCreateRepeatEffect(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, GameObject _prefab, int _cnt, Vector3 _area, Transform _transform, LinkUtilInfo.Attach _attach, float _repeatTime, float _delayTime = 0f, string _name = "")
    {
        // The delay defaults to zero, which makes the first batch spawn on the trigger frame
        // itself.
        AddCreateRepeatEffect(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO), _prefab, _cnt, _area, _transform, (_attach == LinkUtilInfo.Attach.YES), _repeatTime, _delayTime, _name);
    }

    /// <summary>
    /// ボスのパーツ表示を変える
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_loop">ループチェック判定</param>
    /// <param name="_not_del">削除しない処理かどうか</param>
    /// <param name="_dispObject">表示コントロール対象のオブジェクト</param>
    /// <param name="_setDisp">表示するかどうか</param>
    /// <param name="_name">検索する名前</param>
    public void AddObjDisp(string _motion_string, float _motion_time, bool _loop, bool _not_del, GameObject _dispObject, bool _setDisp, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);
        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);
        info.InitObjDisp(_dispObject, _setDisp);
        m_list.PushBack(info);
    }

    /// <summary>
    /// ボスのパーツ表示を変える
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_watchinfo">ループチェック判定</param>
    /// <param name="_delinfo">削除しない処理かどうか</param>
    /// <param name="_dispObject">表示コントロール対象のオブジェクト</param>
    /// <param name="_setDisp">表示するかどうか</param>
    /// <param name="_name">検索する名前</param>
    public void AddObjDisp(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, GameObject _dispObject, LinkUtilInfo.Disp _setDisp, string _name = "")
    {
        // Disp.YES maps to showing the object and any other value to hiding it.
        AddObjDisp(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO), _dispObject, (_setDisp == LinkUtilInfo.Disp.YES), _name);
    }


    /// <summary>
    /// オブジェクトの移動パラメータ追加
    /// </summary>
    public void AddObjMove(string _motion_string, float _motion_time, bool _loop, bool _not_del, GameObject _MoveObject, Vector3 _Direction, float _speed, float _moveTime, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);
        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);
        info.InitObjMove(_MoveObject, _Direction, _speed, _moveTime);
        m_list.PushBack(info);
    }

    /// <summary>
    /// オブジェクトの移動パラメータ追加
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_watchinfo">ループチェック判定</param>
    /// <param name="_delinfo">削除しない処理かどうか</param>
    /// <param name="_MoveObject">移動させたいオブジェクト</param>
	/// <param name="_Direction">移動方向</param>
    /// <param name="_speed">移動速度</param>
    /// <param name="_moveTime">移動時間</param>
    /// <param name="_name">検索する名前</param>
    public void AddObjMove(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, GameObject _MoveObject, Vector3 _Direction, float _speed, float _moveTime, string _name = "")
    {
        AddObjMove(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO), _MoveObject, _Direction, _speed, _moveTime, _name);
    }




    /// <summary>
    /// カメラシェイクパラメータ追加
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_loop">ループチェック判定</param>
    /// <param name="_not_del">削除しない処理かどうか</param>
    /// <param name="_ShakeTime">シェイクしている時間</param>
    /// <param name="_name">検索する名前</param>
    public void AddCameraShake(string _motion_string, float _motion_time, bool _loop, bool _not_del, float _ShakeTime, string _name)
    {
        if (m_animation == null)
        {
            return;
        }

        MotionConnectTimer motiont_timer = CreateTimer(_motion_string, _motion_time, _loop);
        BossMotionLinkInfo info = new BossMotionLinkInfo(_name, motiont_timer, _not_del);
        info.InitCameraShake(_ShakeTime);
        m_list.PushBack(info);
    }

    /// <summary>
    /// カメラシェイクパラメータ追加
    /// </summary>
    /// <param name="_motion_string">モーション名</param>
    /// <param name="_motion_time">監視開始時間</param>
    /// <param name="_watchinfo">ループチェック判定</param>
    /// <param name="_delinfo">削除しない処理かどうか</param>
    /// <param name="_ShakeTime">シェイクしている時間</param>
    /// <param name="_name">検索する名前</param>
    public void AddCameraShake(string _motion_string, float _motion_time, LinkUtilInfo.WatchLoop _watchinfo, LinkUtilInfo.Deletable _delinfo, float _ShakeTime, string _name = "")
    {
        AddCameraShake(_motion_string, _motion_time, (_watchinfo == LinkUtilInfo.WatchLoop.YES), (_delinfo == LinkUtilInfo.Deletable.NO), _ShakeTime, _name);
    }



    /// <summary>
    /// 削除可能な情報を消す
    /// </summary>
    public void ListClear()
    {
        // Deletable entries are gathered first and removed in a second pass, so m_list is not
        // changed while it is being enumerated.
        FlexArray<BossMotionLinkInfo> _eraselist = new FlexArray<BossMotionLinkInfo>();
        foreach (BossMotionLinkInfo info in m_list)
        {
            if (info != null && info.isDeletable)
            {
                _eraselist.PushBack(info);
            }
        }

        foreach (BossMotionLinkInfo info in _eraselist)
        {
            // Finish runs on each entry before it is erased from m_list.
            info.Finish();
            m_list.EraseFindAll(info);
        }
    }

    /// <summary>
    /// リストの情報を探し、Activeを操作する
    /// </summary>
    /// <param name="_name">検索名</param>
    /// <param name="_b">true:アクティブ false:非アクティブ</param>
    public void SetActive(string _name, bool _b)
    {
        foreach (BossMotionLinkInfo info in m_list)
        {
            // Every entry with a matching name is changed, not just the first; entries added
            // through the enum overloads without a name all share the empty name and are switched
            // together.
            if (info != null && info.Name == _name)
            {
                info.Active = _b;
            }
        }
    }

    /// <summary>
    /// Builds a fresh timer bound to m_animation; every caller has already checked that m_animation
    /// is non-null.
    /// </summary>
    MotionConnectTimer CreateTimer(string _motion_string, float _motion_time, bool _loop)
    {
        MotionConnectTimer timer = new MotionConnectTimer();
        timer.Init(m_animation, _motion_string, _motion_time, _loop);
        return timer;
    }
}
