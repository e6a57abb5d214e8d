/*
 * Draws one cell of the item box. A sprite for the item or weapon picture sits on the icon's own
 * object, and two child objects hold the ones and tens digits of a stack count. Init positions the
 * cell, creates its drag button on the first call, and then redraws it from either item or weapon
 * parameters. Update moves the digit sprites after the icon sprite each frame, so they follow it
 * while it is dragged. The static InitSprite and InitSpriteWeapon fill any SpriteObject with the
 * same pictures without needing an icon instance.
 */
using UnityEngine;

/*
参照　ItemBoxIconクラス　（古いU2SBのItemBoxGUI.cs内）
 
 アイテムボックスにドラッグボタンやスプライト表示のためのGUIクラス
 
 */
public sealed class GUIMyRoomItemSettingIcon: MonoBehaviour
{
        //ステート
        enum State
        {
                Init,                       //初期化状態
                Main,                       //通常状態
                Drag                        //ドラッグ中
        };

        /// <summary>
        /// Set by GUIMyRoomItemSetting after the first Init. Once it points to a box that is not an
        /// Item box, count digits are always hidden.
        /// </summary>
        GUIMyRoomItemSetting m_parent;             // 親クラス

        MenuDragButton m_dragButton;                // ドラッグボタン
        SpriteObject m_sprite;                      // 表示アイコンスプライト
        /// <summary>
        /// m_spriteCount draws the ones digit and m_spriteCount2 draws the tens digit.
        /// </summary>
        SpriteObject m_spriteCount;                 // 表示するアイテムの個数を表示するスプライト
        SpriteObject m_spriteCount2;                // 表示するアイテムの個数を表示するスプライト

        ItemParam m_param;
        InputTouchResource m_input;                 // タッチ入力

        Vector3 m_spFirstTouchPosition;             // 最初の画面をタッチした場所情報

        GUIMyRoomItemSettingIconTexture m_textureHolder;        // アイコンテクスチャを取得するクラス

        GameObject m_countObject;                   // カウントたスプライトオブジェクト
        GameObject m_countObject2;

        /// <summary>
        /// An icon at (43, 126, 0) puts the ones digit at (78, 86, 0) and the tens digit at (52,
        /// 86, 0).
        /// </summary>
        Vector3 m_countSpriteOffset;                // 表示するアイテムの個数を表示するスプライト 表示座標調整
        Vector3 m_countSpriteOffset2;

        /// <summary>
        /// Holds the last count passed to UpdateSpriteItem.
        /// </summary>
        public int m_debugCount = 0;

        public MenuDragButton dragButton { get { return m_dragButton; } }

        // 表示フラグ
        public bool visible
        {
                // The getter reads the icon sprite, while the setter goes through the drag button
                // that Init gave that sprite. Hiding also releases all three sprites, so they have
                // to be refilled by Init or an Update method before being shown again.
                get
                {
                        return m_sprite.visible;
                }
                set
                {
                        m_dragButton.visible = value;
                        m_spriteCount.visible = value;
                        m_spriteCount2.visible = value;
                        if( !value )
                        {
                                m_sprite.Release();
                                m_spriteCount.Release();
                                m_spriteCount2.Release();
                        }
                }
        }

        public bool isActive
        {
                set
                {
                        m_dragButton.isActive = value;
                }
        }

        // 親クラス
        public GUIMyRoomItemSetting parent
        {
                get
                {
                        return m_parent;
                }
                set
                {
                        m_parent = value;
                }
        }

        /// <summary>
        /// Runs as soon as the parent calls AddComponent, so all three sprites exist before the
        /// parent's first Init call.
        /// </summary>
        void Awake()
        {
                m_countSpriteOffset = new Vector3( 35, -40, 0 );
                m_countSpriteOffset2 = new Vector3( 9, -40, 0 );

                m_sprite = gameObject.AddComponent<SpriteObject>();

                // 何個持っているかのスプライトオブジェクトを生成
                m_countObject = new GameObject( "itemCount" );
                m_countObject2 = new GameObject( "itemCount2" );
                m_countObject.transform.parent = transform;
                m_countObject2.transform.parent = transform;

                // スプライトオブジェクトのスプライトオブジェクトは、基本書き換えるものなので追加しておく
                m_spriteCount = m_countObject.AddComponent<SpriteObject>();
                m_spriteCount2 = m_countObject2.AddComponent<SpriteObject>();
        }

        // Use this for initialization
        void Start()
        {
                // Relies on Init having created the drag button; the parent calls Init right after
                // adding this component.
                m_dragButton.enableDragEvent = true;
        }

        // Pause()ありのUpdate()は禁止!!

        // 終了処理
        void OnDestroy()
        {
                ReleaseInput();
        }

        /// <summary>
        /// Nulling the field after release makes a second call do nothing.
        /// </summary>
        void ReleaseInput()
        {
                if( m_input != null )
                {
                        m_input.Release();
                        m_input = null;
                }
        }

        //------------------------
        // アイコン初期化
        // 引数 _iconTextureHolder　アイコンテクスチャクラス取得重複回避用のクラス
        // 引数 _position アイコン表示位置 
        // 引数 int _count 個数
        public void Init( GUIMyRoomItemSettingIconTexture _iconTextureHolder, Vector3 _position, ItemParam _param, WeaponParam _weaponParam, int _count, bool _needCountDisp )
        {
                // Can be called repeatedly. The drag button is created only on the first call, and
                // later calls only reattach the sprite. Item parameters take priority over weapon
                // parameters, and if both are null only an error is logged before SetDirty.
                Vector3 sprite_offset = m_countSpriteOffset;
                Vector3 sprite_offset2 = m_countSpriteOffset2;
                m_textureHolder = _iconTextureHolder;
                transform.position = _position;

                // 個数を表示するスプライトオブジェクトの座標を移動
                m_spriteCount.position = _position + sprite_offset;
                m_spriteCount2.position = _position + sprite_offset2;

                if( m_dragButton == null )
                {
                        m_dragButton = gameObject.AddComponent<MenuDragButton>();
                        m_dragButton.Init( m_sprite );

                        m_dragButton.enableDrag = true;

                        // クリック音
                        m_dragButton.soundID = SoundID.SE_SYSTEM_DECIDE;
                }
                else
                {
                        m_dragButton.sprite = m_sprite;
                }

                if( _param != null )
                        UpdateSpriteItem( _param, _count, _needCountDisp );
                else if( _weaponParam != null )
                        UpdateSpriteWeapon( _weaponParam );
                else
                        DebugUtil.LogError( "アイテムパラメータも武器パラメータも無いためアイコン初期化できません" );

                m_sprite.SetDirty();
        }

        // アイコンスプライトの書き換え アイテム
        // 引数 _param　表示アイテムのパラメーター
        // 引数 _count　所持数　0 = もう無い
        // 引数 _needCountDisp　アイテム情報を個数で表示するモードか
        public void UpdateSpriteItem( ItemParam _param, int _count, bool _needCountDisp )
        {
                m_debugCount = _count;

                // 現状、アイコンテクスチャは85*85
                Vector2 itemicon_button_size = new Vector2( 85, 85 );

                // アイテムが増えたり、減ったりの状態更新対応のため、毎回更新して表示するか、しないかの×処理をする。
                if( ( m_parent != null ) && ( m_parent.boxType != GUIMyRoomItemSetting.ItemBoxType.Item ) )
                        _needCountDisp = false;

                m_sprite.leftPixelX = _param.iconTextureLeft;
                m_sprite.topPixelY = _param.iconTextureTop;
                m_sprite.pixelWidth = ( int )itemicon_button_size.x;
                m_sprite.pixelHeight = ( int )itemicon_button_size.y;

                m_sprite.dispWidth = itemicon_button_size.x;
                m_sprite.dispHeight = itemicon_button_size.y;

                // 弾切れなどで持っていない場合はドラッグ出来なくしておく
                if( _count <= 0 || ( _param.id == ItemParam.ID.INVALID ) )
                {
                        m_dragButton.enableDrag = false;
                }
                else
                {
                        m_dragButton.enableDrag = true;
                }

                //---------------
                // アイテム所持数表示

                if( ( _count > 0 ) && ( _needCountDisp ) )
                {
                        InitCountSprite( m_spriteCount, _count % 10 );
                        if( _count >= 10 )
                        {
                                InitCountSprite( m_spriteCount2, _count / 10 );
                        }
                        else
                                m_spriteCount2.visible = false;
                }
                else
                {
                        m_spriteCount.visible = false;
                        m_spriteCount2.visible = false;
                }

                // テクスチャ設定は一番最後
                m_sprite.texture = m_textureHolder.GetTextureIcon( _param.iconTextureIndex );
        }

        // 所持数表示スプライトの初期化
        void InitCountSprite( SpriteObject _sprite, int _count )
        {
                if( _count < 0 || _count >= 10 )
                        return;

                // 現状、アイテム個数テクスチャサイズ　32*32
                Vector2 countIconSpriteSize = new Vector2( 32, 32 );

                _sprite.visible = true;

                // 個数は、32*32 十の位は無くても数字表示する
                _sprite.leftPixelX = ( int )m_textureHolder.GetTextureLeftUpCount( _count ).x;
                _sprite.topPixelY = ( int )m_textureHolder.GetTextureLeftUpCount( _count ).y;

                _sprite.pixelWidth = ( int )countIconSpriteSize.x;
                _sprite.pixelHeight = ( int )countIconSpriteSize.y;

                _sprite.dispWidth = countIconSpriteSize.x;
                _sprite.dispHeight = countIconSpriteSize.y;

                _sprite.texture = m_textureHolder.GetTexureItemCount();
        }

        // アイコンスプライトの書き換え 武器
        public void UpdateSpriteWeapon( WeaponParam _param )
        {
                InitSpriteWeapon( m_sprite, _param, m_textureHolder );

                // 武器はドラッグ可能にし、所持数は表示しない
                m_dragButton.enableDrag = true;
                m_spriteCount.Release();
        }

        // 静的関数 所持数表示なし
        public static void InitSprite( SpriteObject _sprite, ItemParam _param, GUIMyRoomItemSettingIconTexture _iconTexture )
        {
                // 現状、アイコンテクスチャは85 X 85
                Vector2 itemicon_button_size = new Vector2( 85, 85 );

                _sprite.texture = _iconTexture.GetTextureIcon( _param.iconTextureIndex );
                _sprite.leftPixelX = _param.iconTextureLeft;
                _sprite.topPixelY = _param.iconTextureTop;
                _sprite.pixelWidth = ( int )itemicon_button_size.x;
                _sprite.pixelHeight = ( int )itemicon_button_size.y;

                _sprite.dispWidth = itemicon_button_size.x;
                _sprite.dispHeight = itemicon_button_size.y;

                _sprite.SetDirty();
        }

        // 静的関数
        // 参照 GUIResourceSettei.cs内 InitSprite()
        public static void InitSpriteWeapon( SpriteObject _sprite, WeaponParam _param, GUIMyRoomItemSettingIconTexture _iconTexture )
        {
                // 武器ごと1*5種類の切り抜き座標絵を持っている。　アイテム画面上での武器のアイコンの値
                int[] render2d_x_pos_array = new int[] { 0, 88, 176, 264, 352 };

                // 隊員ごとの武器の無効な武器以外の番号を格納 = 武器アイコンサムネイルのX軸切り抜き位置を格納しておく
                int array_index_x = 0;
                int array_index_y = 0;

                int use_texture_index = 0;    //テクスチャ画像のINDEX

                int iconSizeX = 88;                          //テクスチャ画像のサイズ	
                int iconSizeY = 88;                          //テクスチャ画像のサイズ

                //保持している武器により選択するアイコンの座標を変更する
                switch( _param.iconIndex )
                {
                case( WeaponParam.IconIndex.ASLT_RIFLE ):
                        array_index_x = 0;
                        array_index_y = 0;
                        break;

                case( WeaponParam.IconIndex.SNIPER_RIFLE ):
                        array_index_x = 440;
                        array_index_y = 0;
                        break;

                case( WeaponParam.IconIndex.BAZOOKA ):
                        array_index_x = 0;
                        array_index_y = 88;
                        break;

                case( WeaponParam.IconIndex.MISSILE ):
                        array_index_x = 0;
                        array_index_y = 176;
                        break;

                case( WeaponParam.IconIndex.TRAP_BOMB ):
                        array_index_x = 440;
                        array_index_y = 88;
                        break;

                case( WeaponParam.IconIndex.TRAP_BIND ):
                        array_index_x = 440;
                        array_index_y = 176;
                        break;
                }

                // 武器クラスごとに切り抜き位置をずらす　クラス無しはENTRY扱い
                WeaponParam.WeaponClass muzzle_class_point = _param.weaponClass;
                if( muzzle_class_point == WeaponParam.WeaponClass.INVALID )
                        muzzle_class_point = WeaponParam.WeaponClass.ENTRY;
                int muzzle_class_point_toint = ( int )muzzle_class_point;

                // Class values of 6 or higher are replaced by 1 before they index the offset
                // table.
                if( muzzle_class_point_toint >= 6 )
                        muzzle_class_point_toint = 1;

                array_index_x += render2d_x_pos_array[ muzzle_class_point_toint ];


                //アイコンを更新する
                _sprite.visible = true;
                _sprite.leftPixelX = array_index_x;
                _sprite.topPixelY = array_index_y;
                _sprite.pixelWidth = ( int )iconSizeX;			//テクスチャ画像のサイズ：88
                _sprite.pixelHeight = ( int )iconSizeY;			//テクスチャ画像のサイズ：88
                _sprite.dispWidth = ( int )iconSizeX;			//テクスチャ画像のサイズ：88
                _sprite.dispHeight = ( int )iconSizeY;			//テクスチャ画像のサイズ：88

                // use_texture_index is always 0 here, and GetTextureWeapon returns the same sheet
                // whatever index it is given.
                _sprite.texture = _iconTexture.GetTextureWeapon( use_texture_index );
        }

        //------------------------
        // 更新
        void Update()
        {
                // 親子関係のスプライトオブジェクトは、アイコンオブジェクトの座標に追従させたい
                m_spriteCount.position = m_sprite.position + m_countSpriteOffset;
                m_spriteCount2.position = m_sprite.position + m_countSpriteOffset2;
        }
};
