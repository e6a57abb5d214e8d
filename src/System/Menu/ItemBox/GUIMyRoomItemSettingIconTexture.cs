/*
 * Holds the sprite managers that icons draw from: three item icon sheets, one count digit sheet
 * and one weapon sheet. It also holds the pixel corners of each digit, which icons look up by
 * number.
 */
using UnityEngine;

// アイコンテクスチャを管理するクラス
public sealed class GUIMyRoomItemSettingIconTexture : MonoBehaviour
{
        // アイテム所持数最大値　画面に表示しない個数は、テクスチャを用意してない
        const int COUNT_MAX = 9;

        // アイコンテクスチャ
        public SpriteManager m_textureIcon00;           // アイテムアイコン０
        public SpriteManager m_textureIcon01;           // アイテムアイコン１
        public SpriteManager m_textureIcon02;           // アイテムアイコン２

        // アイテム所持数表示テクスチャ
        public SpriteManager m_textureItemCount;        // アイテム所持数

        // 武器アイコンサムネイルテクスチャ
        public SpriteManager m_textureWeaponIcon00;     // 武器アイコンサムネイル

        // カウント用左上座標　index番目が、その個数の数字
        public Vector2[] m_textureLeftUpCount;
        public Vector2[] m_textureLeftUpCountMax;

        /// <summary>
        /// Counts above 9 are clamped to entry 9, so 12 reads entry 9. Negative counts are not
        /// clamped.
        /// </summary>
        public Vector2 GetTextureLeftUpCount( int _count )
        {
                _count = Mathf.Min( _count, COUNT_MAX );
                return m_textureLeftUpCount[ _count ];
        }

        public Vector2 GetTextureLeftUpCountMax( int _count )
        {
                _count = Mathf.Min( _count, COUNT_MAX );
                return m_textureLeftUpCountMax[ _count ];
        }

        // アイテムの所持数スプライト取得
        public SpriteManager GetTexureItemCount()
        {
                return m_textureItemCount;
        }

        // 表示するアイコンテクスチャ
        public SpriteManager GetTextureIcon( int _iconIndex )
        {
                // Any index other than 0, 1 or 2 falls back to sheet 0.
                switch( _iconIndex )
                {
                case 0:
                        return m_textureIcon00;
                case 1:
                        return m_textureIcon01;
                case 2:
                        return m_textureIcon02;
                }

                return m_textureIcon00;
        }

        // 表示する武器アイコンテクスチャ
        public SpriteManager GetTextureWeapon( int _iconIndex )
        {
                // The index is ignored; there is a single weapon sheet.
                return m_textureWeaponIcon00;
        }

        void Awake() { }

        // Use this for initialization
        void Start() { }
}
