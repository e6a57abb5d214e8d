 /*
  * One button inside a MenuRadioButtonGroup. Init stores the group and this button's index, and
  * hooks the child drag button's push so that pressing it makes this index the group's current
  * one. CheckActive shows either the enabled or the disabled sprite, and moves the child sprite's
  * pixel origin, depending on whether the group's currentIndex equals m_index. The visible setter
  * either hides both sprites or defers to CheckActive.
  */
 using UnityEngine;
 
 
/*!
 * @brief ラジオボタン(コントロールボタンから呼び出されるもの)クラス
 */
public sealed class MenuRadioButton : MonoBehaviour
{
	//! @brief ドラックボタン
	public MenuDragButton m_child;

	//! @brief 選択されたピクセル位置X
	public int m_activePixelLeftX;
	//! @brief 選択されたピクセル位置Y
	public int m_activePixelTopY;
	//! @brief 非選択ピクセル位置X
	public int m_noActivePixelLeftX;
	//! @brief 非選択ピクセル位置Y
	public int m_noActivePixelTopY;
	
	//! @brief 有効時ボタンスプライト
	public SpriteObject m_spriteEnable;
	//! @brief 無効時ボタンスプライト
	public SpriteObject m_spriteDisable;
	
	//! @brief 親グループ
	MenuRadioButtonGroup	m_parent;
	//! @brief ボタン識別用
	public int m_index;
	
	//! @brief 可視フラグ設定
	public bool visible
	{
		// Hiding switches both state sprites off directly, while showing goes through CheckActive
		// so that only the sprite matching the current selection comes back.
		set
		{
            // ドラッグボタン
			if( m_child != null )
			{
				m_child.visible = value;
			}

            // 無効化時
            if( !value )
            {
                // ボタン
			    if( m_spriteEnable != null )
			    {
                    m_spriteEnable.visible = value;
			    }
                // ボタン
			    if( m_spriteDisable != null )
			    {
                    m_spriteDisable.visible = value;
			    }
            }
            else
            {
                // アクティブチェック
                CheckActive();
            }
		}
	}

	//! @brief 初期化
	public void Init( MenuRadioButtonGroup _parent, int _index )
	{
		m_parent	= _parent;
		m_index		= _index;
		
		// Unlike the other paths, this assumes m_child is set. Each call adds one more handler, so
		// calling Init twice makes one push run OnPushButton twice.
		m_child.onPush += OnPushButton;
		
        // アクティブチェック
		CheckActive();
	}

	//! @brief アクティブチェック
	public void CheckActive()
	{
		if( m_child == null ){ return; }
		
        // ドラッグボタンからスプライト取得
		SpriteObject sprite = m_child.sprite;
		if( sprite == null ){ return; }
		
        // アクティブチェック
		bool active = m_parent.currentIndex == m_index;
		
        // 可変フラグが無しなら
		if( !m_parent.visible )
		{
            // ボタン
			if( m_spriteEnable != null )
			{
				m_spriteEnable.visible = false;
			}
            // ボタン
			if( m_spriteDisable != null )
			{
				m_spriteDisable.visible = false;
			}
		}
		else
		{
            // ボタン
			if( m_spriteEnable != null )
			{
				m_spriteEnable.visible = active;
			}
            // ボタン
			if( m_spriteDisable != null )
			{
				m_spriteDisable.visible = !active;
			}
		}

		if( active )
		{
			// A negative X leaves the sprite's pixel position alone: with m_activePixelLeftX at
			// -1, the sprite keeps whatever origin it already has when selected.
			if( m_activePixelLeftX >= 0 )
			{
				// アクティブ状態
				sprite.leftPixelX	= m_activePixelLeftX;
				sprite.topPixelY	= m_activePixelTopY;
			}
		}
		else
		{
            // 変更があるなら
			if( m_noActivePixelLeftX >= 0 )
			{
				// 非アクティブ状態
				sprite.leftPixelX	= m_noActivePixelLeftX;
				sprite.topPixelY	= m_noActivePixelTopY;
			}
		}
	}

	//! @brief コールバック関数
	void OnPushButton( MenuDragButton _button )
	{       
        // カレントを変化
		m_parent.currentIndex = m_index;
	}
};
