/*
 * Manages one muzzle-flash instance per component. Init instantiates the weapon's fireEffect
 * prefab, first destroying any earlier instance, then caches the prefab's child emitters,
 * animations, mesh renderers, scale and color components and hides the meshes. StartEffect, called
 * for each shot, restarts the animations and the scale and color components, places the instance
 * at the muzzle, switches emitters on and shows the meshes. For the two rifle types, Update hides
 * the meshes again after a short frame countdown while the emitters keep going. isActiveEmit lets
 * a caller turn emission on or off separately from visibility.
 */
using UnityEngine;
using System;

//============================================================================

/// <summary>
/// ShotMuzzleFlash:マズルフラッシュ管理クラス
/// </summary>
public sealed class ShotMuzzleFlash : MonoBehaviour
{
    //--------------------------------------------
    // 定数値

    /// <summary>
    /// DISP_COUNT:Meshを見えなくするまでのフレーム数. 
    /// 通常のようにdestroyしないのは、ParticleEmitterの残エミッションが続くようにしているから
    /// </summary>
    private const int DISP_COUNT = 2;

    //--------------------------------------------
    // メンバー変数

    /// <summary>
    /// m_muzzleFlash:マズルフラッシュのゲームオブジェクト
    /// </summary>
    private GameObject m_muzzleFlash;

    /// <summary>
    /// m_muzzleFlashEmitter:ParticleEmitter
    /// </summary>
    public ParticleEmitter[] m_muzzleFlashEmitter;

    /// <summary>
    /// m_muzzleFlashAnimation:アニメーション
    /// </summary>
    public Animation[] m_muzzleFlashAnimation;

    /// <summary>
    /// m_muzzleFlashMesh:マズルフラッシュのメッシュ
    /// </summary>
    public MeshRenderer[] m_muzzleFlashMesh;

    /// <summary>
    /// m_muzzleFlashObjectScale:オブジェクトの拡縮
    /// </summary>
    private ObjectScale[] m_muzzleFlashObjectScale;

    /// <summary>
    /// m_muzzleFlashColorMoveNoLoop:マテリアルの色変化移動
    /// </summary>
    private ColorMove_Noloop[] m_muzzleFlashColorMoveNoLoop;

    /// <summary>
    /// MuzzleType:マズルフラッシュタイプ
    /// </summary>
    private enum MuzzleType
    {
        /// <summary>
        /// The order matters: Init casts the weapon's muzzleEffectType straight into this enum, so
        /// a stored 1 selects ALST_RIFLE and a stored 3 selects BAZOOKA.
        /// </summary>
        INVALID = 0,
        ALST_RIFLE,         // アサルトライフル
        ASLT_RIFLE_BEAM,    // アサルトライフルビーム
        BAZOOKA,            // バズーカ
        BAZOOKA_BEAM,       // バズーカビーム
    }

    /// <summary>
    /// m_muzzleType:初期化時に設定されるマズルフラッシュタイプ
    /// </summary>
    private MuzzleType m_muzzleType = MuzzleType.INVALID;

    /// <summary>
    /// m_eraseCount:メッシュを見えなくするまでのカウント
    /// </summary>
    private int m_eraseCount = 0;

    //============================================================================
    /// <summary>
    /// Start:初期化
    /// </summary>
    void Start()
    {
    }

    //============================================================================
    /// <summary>
    /// isActiveEmit:ParticleEmitter のプロパティ
    /// </summary>
    public bool isActiveEmit
    {
        set
        {
            // Only affects the cached emitters; mesh visibility is left as it is.
            if( m_muzzleFlashEmitter != null )
            {
                foreach( var emitter in m_muzzleFlashEmitter )
                {
                    emitter.emit = value;
                }
            }
        }
    }

    //============================================================================
    /// <summary>
    /// SetVisible:表示設定
    /// </summary>
    private void SetVisible( bool _visible )
    {
        if( m_muzzleFlashMesh != null )
        {
            foreach( var mesh in m_muzzleFlashMesh )
            {
                mesh.enabled = _visible;
            }
        }
    }

    //============================================================================
    /// <summary>
    /// StartEffect:エフェクトを開始する
    ///             マズルフラッシュのエフェクトモーションの起動です。
    /// </summary>
    /// <param name="_parent">親にするもの</param>
    public void StartEffect( Transform _parent )
    {
        // Each shot restarts the countdown. With DISP_COUNT 2, a rifle's Update goes 2→1, leaving
        // the meshes shown, then 1→0, hiding them, so a flash is visible for two Updates.
        m_eraseCount = DISP_COUNT;

        // アニメーション起動
        if( m_muzzleFlashAnimation != null )
        {
            foreach( var anim in m_muzzleFlashAnimation )
            {
                anim.Play();
            }
        }
        // オブジェクトのサイズ
        if( m_muzzleFlashObjectScale != null )
        {
            foreach( var scale in m_muzzleFlashObjectScale )
            {
                scale.Restart();
            }
        }
        // マテリアル色変化
        if( m_muzzleFlashColorMoveNoLoop != null )
        {
            foreach( var move in m_muzzleFlashColorMoveNoLoop )
            {
                move.Restart();
            }
        }
        // ParticleEmitter開始
        if( m_muzzleFlash != null )
        {
            // The root is moved to the muzzle only inside this branch, when an instance and an
            // emitter array both exist.
            if( m_muzzleFlashEmitter != null )
            {
                m_muzzleFlash.transform.position = _parent.position;
                foreach( var emitter in m_muzzleFlashEmitter )
                {
                    emitter.emit = true;
                }
            }
        }
        // 表示する
        SetVisible( true );
        if( m_muzzleFlashMesh != null )
        {
            foreach( var mesh in m_muzzleFlashMesh )
            {
                // Each mesh gets both the muzzle position and the muzzle rotation, so meshes line
                // up with the barrel no matter where they sit under the root.
                Transform parent = mesh.transform;
                parent.position = _parent.position;
                parent.rotation = _parent.rotation;
            }
        }
    }

    //============================================================================
    /// <summary>
    /// Init:エフェクトを生成する
    /// </summary>
    /// <param name="_param">武器データ</param>
    public void Init( WeaponParam _param )
    {
        // Re-initialising discards the old instance and clears every cached array, so later calls
        // do not reach components of the destroyed object.
        if( m_muzzleFlash != null )
        {
            Destroy( m_muzzleFlash );
            m_muzzleFlashEmitter = null;
            m_muzzleFlashAnimation = null;
            m_muzzleFlashMesh = null;
            m_muzzleFlashObjectScale = null;
            m_muzzleFlashColorMoveNoLoop = null;
        }
        // Without a fireEffect, Init stops here and m_muzzleType keeps its earlier value; the
        // later loops are then skipped because the cached arrays are null.
        if( _param.fireEffect == null )
        {
            return;
        }

        // The cast has no range check. A value with no matching case in Update is never counted
        // down, so its meshes stay visible after StartEffect.
        m_muzzleType = (MuzzleType)_param.muzzleEffectType;

        // Spawned at the world origin with no parent; StartEffect moves it to the muzzle on each
        // shot.
        UnityEngine.Object obj = GameObject.Instantiate( _param.fireEffect, Vector3.zero, Quaternion.identity );
        if( obj == null )
        {
            return;
        }
        m_muzzleFlash = obj as GameObject;

        if( m_muzzleFlash == null )
        {
            return;
        }

        m_muzzleFlashEmitter = m_muzzleFlash.GetComponentsInChildren<ParticleEmitter>();
        m_muzzleFlashAnimation = m_muzzleFlash.GetComponentsInChildren<Animation>();
        m_muzzleFlashMesh = m_muzzleFlash.GetComponentsInChildren<MeshRenderer>();
        m_muzzleFlashObjectScale = m_muzzleFlash.GetComponentsInChildren<ObjectScale>();
        m_muzzleFlashColorMoveNoLoop = m_muzzleFlash.GetComponentsInChildren<ColorMove_Noloop>();

        // 最初は表示させない
        var meshRenderer = m_muzzleFlash.GetComponentsInChildren<MeshRenderer>();
        // Hides the same renderers as m_muzzleFlashMesh, so the flash stays invisible until the
        // first StartEffect.
        if( meshRenderer != null )
        {
            foreach( var meshCollider in meshRenderer )
            {
                meshCollider.enabled = false;
            }
        }

        if( m_muzzleFlashEmitter == null )
        {
            DebugUtil.Log( "ParticleEmitterがありません" );
        }

        if( m_muzzleFlashEmitter == null &&
            m_muzzleFlashAnimation == null )
        {
            DebugUtil.Log( "マズルフラッシュがありません" );
        }
    }

    //============================================================================
    /// <summary>
    /// Update:毎フレーム更新
    /// </summary>
    void Update()
    {
        // Only the rifle types are hidden automatically; bazooka types and INVALID keep their
        // meshes shown once started.
        switch( m_muzzleType )
        {
        // 表示時間は短いほうがかっこいいので演出して非表示にする
        case MuzzleType.ALST_RIFLE:
        case MuzzleType.ASLT_RIFLE_BEAM:
            m_eraseCount--;
            if( m_eraseCount <= 0 )
            {
                SetVisible( false );
                // Clamping at 0 keeps the counter from drifting further negative on every idle
                // frame.
                m_eraseCount = 0;
            }
            break;
        }
    }
}
