/*
 * Builds and drives an item box screen of 480 draggable icons, split into pages chosen by an A–D
 * group and a 1–5 sub page, each page shown as a 6 by 4 grid. Start creates every icon object
 * once, wires its drag button events back to this class and stamps each button with its box index.
 * UpdateBoxIcon then shows only the icons whose index falls on the selected page, places them on
 * the grid and fills their sprites from the player's weapon box or item box, depending on
 * m_boxType. Dropping one icon on another swaps the two entries in that box and redraws both
 * slots. Init has to run before Unity calls Start, because Start reads m_boxType and hands
 * m_iconTextureHolder to every icon.
 */
using UnityEngine;

/*
  参照　GUIOptionSetting.cs　オプション画面
 
 * アイテムボックスGUI
 
 */
public sealed class GUIMyRoomItemSetting: MonoBehaviour
{
        // ボックスタイプ
        public enum ItemBoxType
        {
                Weapon,
                Item
        };

        /// <summary>
        /// Chooses which player box is read and swapped: Weapon uses PlayerData.itemBoxWeapon, Item
        /// uses PlayerData.itemBox and also shows stack counts on the icons.
        /// </summary>
        public ItemBoxType m_boxType;

        public GUIMyRoomItemSettingIconTexture m_iconTextureHolder;

        /// <summary>
        /// World position of the top left grid slot. Each column adds INTERVAL_X and each row adds
        /// INTERVAL_Y, so column 2, row 1 lands at (-165 + 2*104, 234 - 108) = (43, 126, 0).
        /// </summary>
        public Vector3 m_defaultPosition = new Vector3( -165, 234, 0 );
        /// <summary>
        /// Top left pixel coordinates in the page button texture: one pair for the selected look
        /// and one for the unselected look. UpdateBoxIcon copies them into each page button's
        /// sprite.
        /// </summary>
        public Vector2 m_spriteLeftUpSelectABCD;
        public Vector2 m_spriteLeftUpNoSelectABCD;
        public Vector2 m_spriteLeftUpSelect12345;
        public Vector2 m_spriteLeftUpNoSelect12345;

        const int BOX_DISP_ICON_HORIZON = 6;            // 1行当たりの表示数（水平方向）
        const int BOX_DISP_ICON_VERTICAL = 4;           // 1行当たりの表示数（垂直方向）
        /// <summary>
        /// INTERVAL_Y is negative, so each grid row is drawn below the one before it.
        /// </summary>
        const float INTERVAL_X = 104.0f;
        const float INTERVAL_Y = -108.0f;

        // アイテムボックスのアイコン　0 〜 479（A ~ D × 1 ~ 5 のページ × 6(横) × 4(縦)）
        FlexArray<GUIMyRoomItemSettingIcon> m_icon;

        // スライドボタン
        FlexArray<MenuDragButton> m_buttonPage12345;
        /// <summary>
        /// Page buttons whose index in the array is compared with the selected page to pick their
        /// look. The visible and isActive setters forward to every button in both arrays.
        /// </summary>
        FlexArray<MenuDragButton> m_buttonPageABCD;

        /// <summary>
        /// Page number and letter sprites collected in Start; the visible setter always hides them.
        /// </summary>
        FlexArray<SpriteObject> m_spritePage12345;
        FlexArray<SpriteObject> m_spritePageABCD;

        /// <summary>
        /// allMoveOffset moves this manager's attachTransform, while dispZ changes the depth of its
        /// transform.
        /// </summary>
        SpriteManager m_textureWeaponBox;       // アイテムボックス画面テクスチャ
        SpriteManager m_textureCursor;          // 選択カーソルテクスチャ

        SpriteObject m_selectCursor;            // アイコン選択時のカーソル
        SpriteObject m_spriteBase;              // 背景の黒サムネイルスプライト

        /// <summary>
        /// Set by the drag-stay page change handlers to the button being dragged, so that
        /// UpdateBoxIconSingle keeps its icon drawn after a page switch hides the rest of its page.
        /// OnDragEndItemBoxIcon clears it.
        /// </summary>
        public MenuDragButton m_dragButton;     // ドラッグ対象のボタン データ受け渡しに使用

        /// <summary>
        /// Both page indices start at 0, i.e. page A-1. They are compared with the group and sub
        /// page that ItemBoxWeapon.GetIndexToABCD returns for each box index.
        /// </summary>
        int m_selectPage12345;          // 選択中のページ　12345
        int m_selectPageABCD;           // 選択中のページ　ABCD
        /// <summary>
        /// Shared tag. OnDragDropItemBoxIcon ignores drops from any button whose itemNo2 differs
        /// from this value.
        /// </summary>
        int m_itemNo2;                  // GUIMyRoomItemSetting単位で一意となるように各ボタンに設定する番号
        /// <summary>
        /// Captured once in Start. allMoveOffset adds to this stored value rather than to the
        /// current position, so repeated offsets replace each other instead of adding up.
        /// </summary>
        Vector3 m_textureWeaponBoxFirstPosition;        // テクスチャ移動前のオリジナル位置
        /// <summary>
        /// Stays null when the scene has no COMMObject; it is passed to the box Swap calls as is.
        /// </summary>
        OnlineBehaviour m_onlineBehaviour;              // オンラインビヘイビア
        bool m_initEnd;         // 初期化完了フラグ

        /// <summary>
        /// Only stores the box type and the texture holder. Call it before Start, which builds the
        /// icons from both values.
        /// </summary>
        public void Init( ItemBoxType _type, GUIMyRoomItemSettingIconTexture _iconHolder )
        {
                m_boxType = _type;
                m_iconTextureHolder = _iconHolder;
        }

        public ItemBoxType boxType { get { return m_boxType; } }

        public bool isInitEnd { get { return m_initEnd; } }

        /// <summary>
        /// Write-only. The value is copied onto every existing icon's drag button, so the icons
        /// only receive it if it is set after Start has created them; it is also kept for the drop
        /// check.
        /// </summary>
        public int itemNo2
        {
                set
                {
                        // 管理している全てのアイコンに設定
                        foreach( GUIMyRoomItemSettingIcon i in m_icon )
                                i.dragButton.itemNo2 = value;

                        // Itemボタンの初期化用に記録しておく
                        m_itemNo2 = value;
                }
        }

        // 移動して表示させる場合は全て一度に最初の位置から移動させたい
        public Vector3 allMoveOffset
        {
                // Example: with a recorded first position of (0, 0, 10), setting (50, 0, 0) gives
                // (50, 0, 10), and setting (20, 0, 0) afterwards gives (20, 0, 10), not (70, 0,
                // 10).
                set
                {
                        m_textureWeaponBox.attachTransform.position = m_textureWeaponBoxFirstPosition + value;

                }
        }
        public float dispZ
        {
                // Besides moving the texture, this also writes the new z into the stored first
                // position, so a later allMoveOffset keeps the new depth.
                set
                {
                        Vector3 new_pos = m_textureWeaponBox.transform.position;
                        new_pos.z = value;
                        m_textureWeaponBoxFirstPosition.z = value;

                        m_textureWeaponBox.transform.position = new_pos;
                }
        }
        public float dispZCursor
        {
                // Only the cursor texture's depth changes; the box texture is left alone.
                set
                {
                        Vector3 new_pos = m_textureCursor.transform.position;
                        new_pos.z = value;
                        m_textureCursor.transform.position = new_pos;
                }
        }

        /// <summary>
        /// Empty between Awake and Start, and holds 480 icons after Start.
        /// </summary>
        public FlexArray<GUIMyRoomItemSettingIcon> itemIcon { get { return m_icon; } }

        // GUIの描画管理を行っているスプライトオブジェクトの表示ON/OFF
        public bool isActive
        {
                set
                {
                        // 全てのアイテムボタンを非表示（非アクティブ）に設定（Start()に記述）  Update()を呼ばなくするため
                        foreach( GUIMyRoomItemSettingIcon i in m_icon )
                                i.dragButton.isActive = value;

                        foreach( MenuDragButton i in m_buttonPage12345 )
                                i.isActive = value;

                        foreach( MenuDragButton i in m_buttonPageABCD )
                                i.isActive = value;
                }
        }
        //指定したアイコンボタン、ページ変更ボタンのVisibleの表示フラグを設定する
        public bool visible
        {
                // The page number and letter sprites are hidden whichever value is given. Showing
                // goes through UpdateBoxIcon, so only the icons on the selected page reappear.
                // Hiding turns off the cursor and every icon, and an icon releases its sprites
                // when it is hidden.
                set
                {
                        foreach( MenuDragButton i in m_buttonPage12345 )
                                i.visible = value;

                        foreach( MenuDragButton i in m_buttonPageABCD )
                                i.visible = value;

                        // ページ選択ボタン非表示
                        foreach( SpriteObject i in m_spritePage12345 )
                                i.visible = false;
                        foreach( SpriteObject i in m_spritePageABCD )
                                i.visible = false;

                        // 背景の黒サムネイルスプライトは別扱い
                        m_spriteBase.visible = value;

                        //----------------

                        // 表示のときは更新処理をしてから
                        if( value )
                                UpdateBoxIcon();
                        else
                        {
                                m_selectCursor.visible = value;
                                foreach( GUIMyRoomItemSettingIcon i in m_icon )
                                        i.dragButton.visible = value;
                        }
                }
        }

        // 持ち物GUI用のアイコンボタンに設定するPriority値を設定する
        public int buttonPriority
        {
                set
                {
                        foreach( GUIMyRoomItemSettingIcon i in m_icon )
                                i.dragButton.priority = value;

                }
        }

        //-------------------------------------
        // ボタンポップアップイベント設定（ボタンが押された時）
        public bool AddItemButtonPush( MenuDragButton.ButtonEvent _event )
        {
                // Returns false only when no icons exist yet, meaning Start has not run. The other
                // Add methods silently attach nothing in that case. Handlers added here run
                // alongside the ones Start attached.
                if( m_icon.Length <= 0 )
                        return false;

                foreach( GUIMyRoomItemSettingIcon i in m_icon )
                        i.dragButton.onPush += _event;

                return true;
        }

        // ボタンポップアップイベント設定（ドラッグ開始）
        public void AddItemButtonDragStart( MenuDragButton.ButtonEvent _event )
        {
                foreach( GUIMyRoomItemSettingIcon i in m_icon )
                        i.dragButton.onDragStart += _event;
        }
        // ボタンポップアップイベント設定（ドラッグ中）
        public void AddItemButtonDragging( MenuDragButton.ButtonEvent _event )
        {
                foreach( GUIMyRoomItemSettingIcon i in m_icon )
                        i.dragButton.onDragging += _event;
        }
        // ボタンポップアップイベント設定（ドラッグ終了）
        public void AddItemButtonDragEnd( MenuDragButton.ButtonEvent _event )
        {
                foreach( GUIMyRoomItemSettingIcon i in m_icon )
                        i.dragButton.onDragEnd += _event;
        }

        // 倉庫ボタンから倉庫単体の情報を取得する
        public ItemBoxWeaponSingle GetItemBoxWeaponSingle( MenuDragButton _button )
        {
                // アイテム倉庫は未対応
                if(m_boxType != ItemBoxType.Weapon)
                {
                        DebugUtil.LogError("ItemBoxGUI ModeError");

                        return null;
                }
                return PlayerData.instance.itemBoxWeapon.Get( _button.itemNo );
        }

        //-------------------------------------
        void Awake()
        {
                // Creating the collections in Awake means the property setters loop over empty
                // lists instead of null if they are called before Start.
                m_textureWeaponBox = transform.Find( "TextureWeaponSetting" ).gameObject.GetComponent<SpriteManager>();
                m_textureCursor = transform.Find("TextureMenuCommon").gameObject.GetComponent<SpriteManager>();

                // The 480 passed here matches the number of icons Start pushes.
                m_icon = new FlexArray<GUIMyRoomItemSettingIcon>( 480 );
                m_buttonPage12345 = new FlexArray<MenuDragButton>();
                m_buttonPageABCD = new FlexArray<MenuDragButton>();

                m_spritePage12345 = new FlexArray<SpriteObject>();
                m_spritePageABCD = new FlexArray<SpriteObject>();

                m_spriteBase = transform.FindChild( "SpriteBase" ).GetComponent<SpriteObject>();
        }

        // Use this for initialization
        void Start()
        {
                // Recorded before any allMoveOffset is applied, so offsets are measured from the
                // layout position.
                m_textureWeaponBoxFirstPosition = m_textureWeaponBox.attachTransform.position;

                // GameObject.Find returns null when no object has that name, and the online
                // behaviour then stays null.
                GameObject comm_object = GameObject.Find("COMMObject");
                if( comm_object != null )
                        m_onlineBehaviour	= (OnlineBehaviour)comm_object.GetComponent("OnlineBehaviour");

                //------

                // 選択カーソル
                m_selectCursor = transform.FindChild( "SpriteSelectIcon" ).gameObject.GetComponent<SpriteObject>();
                m_selectCursor.visible = false;

                // 初期設定として最初(0)ページに
                const int sub_page_num = 5;
                // For sub pages 1 to 5, looks up "SpritePageIcon1".."SpritePageIcon5" and
                // "SpritePageSelect1Base".."SpritePageSelect5Base" and hides them. Only the number
                // sprites are kept.
                for( int sub_count = 0; sub_count < sub_page_num; sub_count++ )
                {
                        // ページ選択の数値管理
                        SpriteObject page_spr1234 = transform.FindChild( "SpritePageIcon" + ( sub_count + 1).ToString() ).GetComponent<SpriteObject>();
                        m_spritePage12345.PushBack( page_spr1234 );
                        page_spr1234.visible = false;

                        // 選択枠の数値管理（表示なし）
                        SpriteObject selectsprite_page12345 = transform.FindChild( "SpritePageSelect" + ( sub_count + 1).ToString() + "Base" ).GetComponent<SpriteObject>();
                        selectsprite_page12345.visible = false;
                }

                //  ページ選択数値管理
                string[] page_array = {"A", "B", "C", "D"};
                const int page_num = 4;
                // For each letter, keeps the "SpritePageIcon" letter sprite and hides it, and also
                // hides the "ButtonPageSelect" button with the same letter.
                for( int i = 0; i < page_num; i++ )
                {
                        SpriteObject page_spr = transform.FindChild( "SpritePageIcon" + page_array[i] ).GetComponent<SpriteObject>();
                        m_spritePageABCD.PushBack( page_spr );

                        //----------
                        // ページ選択ボタン
                        Transform tf = transform.FindChild( "ButtonPageSelect" + page_array[i] );
                        GameObject go = tf.gameObject;
                        MenuDragButton button = go.GetComponent<MenuDragButton>();

                        // ページ選択の表示in_visible（初期設定は、最初ページA）
                        page_spr.visible = false;
                        button.visible = false;
                }

                //---------------------

                // 選択ページの表示座標設定
                Vector3 box_disp_position = m_defaultPosition;
                // True only for Item boxes. Each icon uses it to decide whether to draw digit
                // sprites for counts.
                bool need_item_disp = needItemDisp;
                float start_x = box_disp_position.x;
                float start_y = box_disp_position.y;
                float interval_x = INTERVAL_X;     // アイコンの表示間隔
                float interval_y = INTERVAL_Y;     // アイコンの表示間隔

                //---------------------
                // アイテム（インベントリ）アイコンの生成と格納開始

                int top = 0;
                int left = 0;
                int page_index = 0;
                // The only output of GetIndexToABCD used here is the slot inside a 24-icon page.
                // Slot % 6 gives the column and slot / 6 gives the row, so slot 8 is column 2, row
                // 1, placed at (43, 126). The z value is carried over from m_defaultPosition.
                for( int count = 0; count < 480; count++ )
                {
                        int array_pos_top;
                        ItemBox.GetIndexToABCD( count, out top, out left, out array_pos_top );

                        // 左位置計算
                        int array_pos_pos_left = array_pos_top % BOX_DISP_ICON_HORIZON;
                        // 上位置計算
                        int array_pos_pos_top = array_pos_top / BOX_DISP_ICON_HORIZON;

                        // アイコンの表示位置決定
                        box_disp_position.x = start_x + ( interval_x * array_pos_pos_left );
                        box_disp_position.y = start_y + ( interval_y * array_pos_pos_top );

                        // Each icon gets its own child object. AddComponent runs the icon's Awake
                        // immediately, so the icon's count sprites exist before icon.Init uses
                        // them.
                        GameObject bc_object = new GameObject( "icon" + count );
                        bc_object.transform.parent = transform;                         // 親子関係を張り付ける
                        GUIMyRoomItemSettingIcon icon = bc_object.AddComponent( typeof( GUIMyRoomItemSettingIcon ) ) as GUIMyRoomItemSettingIcon;

                        // 初期状態は、透明（表示してない）で、アイテムの初期状態
                        icon.Init( m_iconTextureHolder, box_disp_position, ItemParamCollection.instance.GetParam( ItemParam.ID.INVALID ), null, 0, need_item_disp );

                        // 親設定
                        icon.parent = this;

                        // 各武器アイコンのドラッグボタン設定

                        //ドラッグボタンを登録する
                        MenuDragButton drag_button = icon.dragButton;

                        //ドラッグ有効
                        drag_button.enableDragEvent = true;

                        //ボタン選択
                        drag_button.onPush += OnPushItemIcon;
                        //ボタンドラッグ
                        drag_button.onDrag += OnDragDropItemBoxIcon;
                        //ボタンドラッグ中　カーソル更新
                        drag_button.onDragging += OnDraggingItemBoxIcon;
                        //ボタンドラッグ終了
                        drag_button.onDragEnd += OnDragEndItemBoxIcon;

                        // Both the button and its drop receiver carry the box index. The drop
                        // handler reads one from each to find the two slots to swap.
                        drag_button.itemNo = count;                        //ボタン個体番号
                        drag_button.dragReceiver.itemNo = count;

                        // The icon starts hidden with its sprites released until UpdateBoxIcon
                        // shows the selected page.
                        icon.visible = false;

                        page_index++;

                        // ボタンを各武器アイコンテーブルに加える
                        m_icon.PushBack( icon );
                }

                // Shows page A-1, since both page indices are still 0.
                UpdateBoxIcon();

                //---------------------
                m_initEnd = true;

        }

        //ボタンページ表示の現装備 or アイテムの切り替えフラグ
        bool needItemDisp{ get { return ( ItemBoxType.Item == m_boxType ); } }

        //アイコンボタンから表示を更新する
        public void UpdateBoxIcon()
        {
                // ページ設定　色変更
                int a_type_page = m_selectPageABCD;
                int b_type_page = m_selectPage12345;

                for( int count = 0; count < m_buttonPageABCD.Length; count++ )
                {
                        if( count == a_type_page )
                        {
                                m_buttonPageABCD[count].sprite.leftPixelX = ( int )m_spriteLeftUpSelectABCD.x;
                                m_buttonPageABCD[count].sprite.topPixelY = ( int )m_spriteLeftUpSelectABCD.y;
                        }
                        else
                        {
                                m_buttonPageABCD[count].sprite.leftPixelX = ( int )m_spriteLeftUpNoSelectABCD.x;
                                m_buttonPageABCD[count].sprite.topPixelY = ( int )m_spriteLeftUpNoSelectABCD.y;
                        }
                }

                for( int count = 0; count < m_buttonPage12345.Length; count++ )
                {
                        if( count == b_type_page )
                        {
                                m_buttonPage12345[count].sprite.leftPixelX = ( int )m_spriteLeftUpSelect12345.x;
                                m_buttonPage12345[count].sprite.topPixelY = ( int )m_spriteLeftUpSelect12345.y;
                        }
                        else
                        {
                                m_buttonPage12345[count].sprite.leftPixelX = ( int )m_spriteLeftUpNoSelect12345.x;
                                m_buttonPage12345[count].sprite.topPixelY = ( int )m_spriteLeftUpNoSelect12345.y;
                        }
                }

                //設定したページ内容に合わせて、アイコンを表示/非表示にする
                for( int count = 0; count < m_icon.Length; count++ )
                {
                        UpdateBoxIconSingle( count );
                }
        }

        // 引数 _index ItemBoxの何番目かを現すインデックス 0〜479
        void UpdateBoxIconSingle( int _index )
        {
                // 選択ページの表示座標設定
                float start_x = m_defaultPosition.x;
                float start_y = m_defaultPosition.y;
                float interval_x = INTERVAL_X;  // アイコンの表示間隔
                float interval_y = INTERVAL_Y;  // アイコンの表示間隔

                GUIMyRoomItemSettingIcon icon = m_icon[_index];
                int arry_type_index;                    // 配列インデックスA, B, C, D
                int arry_page_index;                    // 配列インデックス12345
                int arry_icon_index;                    // 配列内でのアイコンインデックス

                ItemBoxWeapon.GetIndexToABCD( _index, out arry_type_index, out arry_page_index, out arry_icon_index );

                // The slot is split with 6 per row, the same as BOX_DISP_ICON_HORIZON: slot 13
                // becomes row 2, column 1.
                int arry_icon_index_top = arry_icon_index / 6;          // アイコンの横6並びで何行目インデックスか
                int arry_icon_index_left = arry_icon_index % 6;         // アイコンの横6並びで何列目インデックスか

                //アイコンボタンを有効化する
                icon.dragButton.enableDragEvent = true;

                // 指定されているページに表示するインベントリアイコンと、IntBoxアイコンのページが一致してない場合は、表示しない
                if( ( arry_type_index != m_selectPageABCD ) || ( arry_page_index != m_selectPage12345 ) )
                {
                        icon.dragButton.enableDragEvent = false;

                        // ドラッグ中の物は表示
                        if( icon.dragButton != m_dragButton )
                        {
                                icon.visible = false;
                        }

                        return;
                }

                // アイコン表示場所の計算
                Vector3 disp_pos = Vector3.zero;
                disp_pos.x = start_x + ( interval_x * arry_icon_index_left );
                disp_pos.y = start_y + ( interval_y * arry_icon_index_top );

                // The icon is made visible before Init and the sprite update refill the sprites
                // that hiding released.
                icon.visible = true;
                switch( m_boxType )
                {
                    // アイテム
                case ItemBoxType.Item:
                        {
                                int itemCount;
                                // ユニークなアイテムパラメータを取得する
                                ItemParam param = GetItemParam( _index, out itemCount );
                                icon.Init( m_iconTextureHolder, disp_pos, param, null, itemCount, needItemDisp );
                                icon.UpdateSpriteItem( param, itemCount, needItemDisp );
                        }
                        break;

                        // 武器
                case ItemBoxType.Weapon:
                        {
                                int itemCount = 1;
                                PlayerData playerData = PlayerData.instance;
                                ItemBoxWeapon box = playerData.itemBoxWeapon;
                                ItemBoxWeaponSingle single = box.Get( _index );
                                // An empty weapon slot is drawn with the INVALID item sprite, with
                                // a count of 0 and count display off. This leaves no digits and
                                // turns off dragging.
                                if( single.isEmpty )
                                {//アイテムが無い場合
                                        ItemParam param = ItemParamCollection.instance.GetParam( ItemParam.ID.INVALID );
                                        icon.Init( m_iconTextureHolder, disp_pos, param, null, itemCount, needItemDisp );
                                        // アイコンを画像を表示
                                        icon.UpdateSpriteItem( param, 0, false );
                                        return;
                                }

                                // 武器パラメータを取得する
                                WeaponParam weaponParam = single.baseParam;

                                // 武器パラメータがある場合のみ表示する
                                if( weaponParam != null )
                                {
                                        // Passing a null item parameter makes Init take its weapon
                                        // branch, which draws from weaponParam.
                                        icon.Init( m_iconTextureHolder, disp_pos, null, weaponParam, itemCount, needItemDisp );
                                        // 武器アイコンを表示
                                        icon.UpdateSpriteWeapon( weaponParam );
                                }
                        }
                        break;

                default:
                        DebugUtil.LogError( "Unknown BoxType" );
                        break;
                }
        }

        // 指定位置のインベントリアイテムのパラメータを取得する
        ItemParam GetItemParam( int _index, out int _itemCount )
        {
                PlayerData playerData = PlayerData.instance;
                if( ItemBoxType.Weapon == m_boxType )
                {
                        ItemBoxWeapon box = playerData.itemBoxWeapon;
                        ItemBoxWeaponSingle single = box.Get( _index );

                        //------


                        ItemParam param = ItemParamCollection.instance.GetParam( ItemParam.ID.INVALID );
                        _itemCount = 0;
                        if( !single.isEmpty )
                        {
                                param = ItemParamCollection.instance.GetParam( ItemParam.ID.CONSUMABLES_HEAL_HP1 );
                                _itemCount = 1;
                        }

                        return param;
                }
                else
                {
                        ItemBox box = playerData.itemBox;
                        ItemBoxSingle single = box.Get( _index );

                        ItemParam param = ItemParamCollection.instance.GetParam( ItemParam.ID.INVALID );
                        _itemCount = 0;
                        if( !single.isEmpty )
                        {
                                param = ItemParamCollection.instance.GetParam( (ItemParam.ID)single.id );
                                _itemCount = single.count;
                        }

                        return param;
                }
        }

        // アイコンの表示備ページ切り替え
        // ページボタン　12345側
        public void OnPageSelect12345( MenuDragButton _button )
        {
                // The pressed button's itemNo is used directly as the sub page index.
                m_selectPage12345 = _button.itemNo;

                // アイコン表示を更新
                UpdateBoxIcon();
        }

        // アイコンの表示備ページ切り替え
        // ページボタン　ABCD側
        public void OnPageSelectABCD( MenuDragButton _button )
        {
                m_selectPageABCD = _button.itemNo;

                // アイコン表示を更新
                UpdateBoxIcon();
        }

        // ボタンの値から左と上の位置情報を取得
        // 引数 _itemNo　ボタンの番号
        public void ItemNoToWeaponBoxIndex( int _itemNo, out int _left, out int _top )
        {
                const int BOX_DISP_ICON_HORIZON = 6;            // 1行当たりの表示数

                // 左位置は、1行当たりの表示数で割った余り
                _left = _itemNo % BOX_DISP_ICON_HORIZON;

                // 上位置は、1行当たりの表示数で割った商
                _top = _itemNo / BOX_DISP_ICON_HORIZON;
        }

        // ポーズしないのでUpdate使用不可
        void Update() { }

        // アイコンを押した時
        void OnPushItemIcon( MenuDragButton _button )
        {
                // カーソルを押したアイコンへ移動
                m_selectCursor.position = _button.sprite.position;
                m_selectCursor.visible = true;
        }

        // アイコンがドロップされたとき（位置の入れ替え）
        void OnDragDropItemBoxIcon( MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton )
        {
                // 倉庫内のアイコン以外からのドロップは無視する
                if( _dragSenderButton.itemNo2 != m_itemNo2 )
                {
                        DebugUtil.LogIxravio( _dragSenderButton.name + " は倉庫内のアイコンではありません" );
                        return;
                }

                PlayerData playerData = PlayerData.instance;

                // 変更する情報を取得
                int send_index = _targetReceiver.itemNo;                          // ドロップ先
                int receive_index = _dragSenderButton.dragReceiver.itemNo;        // 引っ張っているボタン

                DebugUtil.LogIxravio( "Swap " + send_index + ", " + receive_index );
                // 位置の入れ替え

                if( m_boxType == ItemBoxType.Item )
                {
                        ItemBox box = playerData.itemBox;
                        // The swap changes the player's stored box data, and the online behaviour,
                        // which may be null, is passed along. Only the two affected slots are
                        // redrawn afterwards.
                        box.Swap( send_index, receive_index, m_onlineBehaviour );
                }
                else
                {
                        ItemBoxWeapon box = playerData.itemBoxWeapon;
                        box.Swap( send_index, receive_index, m_onlineBehaviour );
                }


                // 武器の位置入れ変え後は、更新する
                UpdateBoxIconSingle( send_index );
                UpdateBoxIconSingle( receive_index );

                // ドロップ完了後も、引っ張っていたボタンアイコン上にカーソルを表示するように移動
                if( ( 0 <= send_index ) && ( send_index < m_icon.Length ) )
                {
                        MenuDragButton button = m_icon[send_index].dragButton;
                        if( button != null )
                        {
                                m_selectCursor.position = button.spritePosition;
                                m_selectCursor.visible = true;
                        }
                }

        }

        // アイコンのドラッグ中 カーソルを表示
        void OnDraggingItemBoxIcon( MenuDragButton _button )
        {
                // カーソルを押したアイコンへ移動			
                Vector3 pos = _button.sprite.position;
                // The cursor's z is offset by one from the dragged sprite, so the two are not
                // drawn at the same depth.
                pos.z = _button.sprite.position.z + 1.0f;
                m_selectCursor.position = pos;
                m_selectCursor.visible = true;
        }

        // ドラッグ終了
        void OnDragEndItemBoxIcon( MenuDragButton _button )
        {
                // ドロップ完了後も、引っ張っていたボタンアイコン上にカーソルを表示するように移動
                m_dragButton = null;
                UpdateBoxIcon();
                m_selectCursor.position = _button.sprite.position;
                DebugUtil.LogIxravio( "倉庫のアイコン同士のドラッグ終了 spritePosition = " + _button.sprite.position.ToString() );
        }

        // ドロップ中に、ページと表示されているアイコンを切り替える
        void OnDragStayPageChangeABCD( MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton )
        {
                // Recording the dragged button keeps its icon drawn through the redraw below.
                m_dragButton = _dragSenderButton;

                // 変更する情報を取得
                int send_page = _targetReceiver.itemNo;          // ドロップ先

                // Hovering over the page that is already selected returns before redrawing, which
                // avoids re-evaluating all 480 icons on each call.
                if( send_page == m_selectPageABCD )
                        return;

                // 位置の入れ替え
                m_selectPageABCD = send_page;

                // 入れ替え後、アイコン表示を更新
                UpdateBoxIcon();
        }

        // ドロップ中に、ページと表示されているアイコンを切り替える
        void OnDragStayPageChange12345( MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton )
        {
                m_dragButton = _dragSenderButton;

                // 変更する情報を取得
                int send_page = _targetReceiver.itemNo;          // ドロップ先
                // Same early return as the A–D handler, here for sub pages 1 to 5.
                if( send_page == m_selectPage12345 )
                        return;

                // 位置の入れ替え
                m_selectPage12345 = send_page;

                // 入れ替え後、アイコン表示を更新
                UpdateBoxIcon();
        }
}
