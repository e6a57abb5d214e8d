/*
 * Shows four player stats, each as a current value and a bracketed base value, in TextMeshes that
 * Awake finds by child name. Init fills the text and, when a required status is given, turns any
 * stat below its requirement red. Start moves every child sprite and text once by the difference
 * between m_screenPosition and the default layout position of (72, 80), and dispZ and visible act
 * on all the text at once.
 */
using UnityEngine;

public sealed class GUIMyRoomPlayerStatusView: MonoBehaviour
{
        // 参照クラス GUIPlayerStatusView

        const float DEFAULT_POS_X = 72.0f;              // もともと固定だった大元の位置
        const float DEFAULT_POS_Y = 80.0f;
        /// <summary>
        /// Awake looks up only the first four names in its list, so "FontOverBoost" is never read.
        /// </summary>
        const int PARAMETER_MAX = 4;                    // 表示するステータスの数

        public SpriteManager m_texture;                         // テクスチャ
        public SpriteObject m_base;                             // テクスチャの背景貼り付けスプライトオブジェクト
        public Material m_fontMaterialRed;              // 条件を満たさない項目
        public Material m_fontMaterialWhite;            // 初期設定値 or 条件を満たしている項目

        //============================位置設定はコードで上書きしてる

        // 最大HP、HP回復力、リロード力、会心率、オーバーブースト（MeshはAwakeで設定）
        TextMesh[] m_font;
        TextMesh[] m_fontCurrentStatus;             // 最終ステータス値
        TextMesh[] m_fontBaseStatus;                // 基礎ステータス値
        // 攻撃力
        TextMesh m_fontAttackPower;

        /// <summary>
        /// Read only in Start, so later changes do not move the view.
        /// </summary>
        public Vector2 m_screenPosition = new Vector2( 72, 80 );        // 画面上の左上の位置

        // 表示Z位相
        public float dispZ
        {
                // Every text is placed one unit in front of value on z, and the background texture
                // is placed at value itself.
                set
                {
                        // 全てのテキストメッシュのZ位置を設定
                        foreach( TextMesh i in m_font )
                        {
                                Vector3 pos = i.transform.position;
                                pos.z = value - 1.0f;
                                i.transform.position = pos;
                        }
                        // フォントを貼り付けているスプライトの背景のSpriteManager位置
                        Vector3 back_spos = m_texture.transform.position;
                        back_spos.z = value;
                        m_texture.transform.position = back_spos;
                }
        }
        public bool visible
        {
                // Toggles the background sprite and the renderer of every child TextMesh found in
                // Awake.
                set
                {
                        DebugUtil.LogIxravio( "SetVisible " + value );
                        m_base.visible = value;
                        foreach( TextMesh font in m_font )
                                font.renderer.enabled = value;
                }
        }

        // ステータスから描画更新
        public void Init( CharacterData _data, CharacterStatus _needStatus )
        {
                // Uses the character's own base and current status.
                Init( _data.baseStatus, _data.currentStatus, _needStatus );
        }

        // ステータスから描画更新 2 基礎ステータスと現ステータスを直接指定
        public void Init( CharacterStatus _base, CharacterStatus _current, CharacterStatus _needStatus )
        {
                // 要素は固定で、プレイヤーステータスビューの要素の数分  
                for( int count = 0; count < PARAMETER_MAX; count++ )
                {

                        GameConst.PlayerParamKind kind = ( GameConst.PlayerParamKind )count;
                        SetParam( m_fontCurrentStatus[ count ], m_fontBaseStatus[ count ], _current.GetParam( kind ), _base.GetParam( kind ) );
                        //----
                        // 必要ステータスを満たしていない項目のフォントを赤にする
                        if( _needStatus != null )
                        {
                                int current_state = _current.GetParam( kind );
                                int need_state = _needStatus.GetParam( kind );
                                Material m = m_fontMaterialWhite;
                                if( current_state < need_state )
                                {
                                        m = m_fontMaterialRed;
                                }
                                m_fontCurrentStatus[ count ].renderer.material = m;
                                m_fontBaseStatus[ count ].renderer.material = m;
                        }
                }
        }

        /// <summary>
        /// A current value of 120 and a base value of 100 display as "120" and "[100]".
        /// </summary>
        private void SetParam( TextMesh _current, TextMesh _base, int _currentValue, int _baseValue )
        {
                // 数値から書き換えるテキストフォントを更新
                _current.text = _currentValue.ToString();
                _base.text = "[" + _baseValue.ToString() + "]";
        }

        /// <summary>
        /// Each index pairs a name with the same name plus "Base"; for example, FontHeal and
        /// FontHealBase fill index 1. A missing child makes the lookup chain throw.
        /// </summary>
        void Awake()
        {
                // ステータス表示用にあらかじめ配置しているテキストメッシュ
                m_font = gameObject.transform.GetComponentsInChildren<TextMesh>() as TextMesh[];

                // 固定値
                m_fontCurrentStatus = new TextMesh[ PARAMETER_MAX ];
                m_fontBaseStatus = new TextMesh[ PARAMETER_MAX ];

                string[] str = { "FontMaxHP", "FontHeal", "FontReload", "FontCriticalHit", "FontOverBoost" };
                string addtion = "Base";

                for( int count = 0; count < PARAMETER_MAX; count++ )
                {
                        m_fontCurrentStatus[ count ] = transform.FindChild( str[ count ] ).gameObject.transform.GetComponent<TextMesh>();
                        m_fontBaseStatus[ count ] = transform.FindChild( str[ count ] + addtion ).gameObject.transform.GetComponent<TextMesh>();
                }
        }

        void Start()
        {
                // スプライトオブジェクト全部
                SpriteObject[] objArray = this.GetComponentsInChildren<SpriteObject>() as SpriteObject[];
                // 固定位置テキストメッシュ全部
                TextMesh[] fontArray = base.GetComponentsInChildren<TextMesh>() as TextMesh[];

                //------------------

                // 座標移動分
                Vector2 defaultMove;
                defaultMove = new Vector2();
                // Y is subtracted the other way round, so a larger screen y moves the view down.
                // With m_screenPosition (100, 50), the move is (28, 30). Converting the Vector2 to
                // a Vector3 gives z = 0, so depths are kept.
                defaultMove.x = m_screenPosition.x - DEFAULT_POS_X;
                defaultMove.y = DEFAULT_POS_Y - m_screenPosition.y;
                DebugUtil.LogIxravio( "PlayerStatusView Move " + defaultMove.ToString() );

                // スプライトオブジェクトの座標移動
                foreach( SpriteObject spr in objArray )
                {
                        spr.position = spr.position + ( Vector3 )defaultMove;
                }
                // テキストメッシュの座標移動
                foreach( TextMesh font in fontArray )
                {
                        font.transform.position = font.transform.position + ( Vector3 )defaultMove;
                }
        }

        void Update() { }	// 制限あり UPDATEはポーズしないもの限定
};
