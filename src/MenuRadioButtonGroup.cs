/*
 * Owns an array of radio buttons and the selected index. Start gives each button its array
 * position as its index, and changing currentIndex refreshes every button and then fires
 * onSelectChange.
 */
using UnityEngine;

/*!
 * @brief ラジオボタンクラス
 */
public sealed class MenuRadioButtonGroup : MonoBehaviour
{
	//! @brief 内包ボタン群
	public MenuRadioButton[]	m_button;
	//! @brief カレントボタン
	public int					m_currentIndex;
	//! @brief 選択コールバック
	public ButtonEvent			m_onSelectChange;
	
	//! @brief ボタンイベントデリゲート
	public delegate void ButtonEvent( MenuRadioButtonGroup _dragButton );

	//! @brief 選択コールバック監視
	public ButtonEvent onSelectChange
	{
		get{ return m_onSelectChange; }
		set{ m_onSelectChange = value; }
	}

	// 可視フラグ
	bool m_visible = true;
	
	//! @brief 可視フラグ設定
	public bool visible
	{
		get{ return m_visible; }
		// The flag is stored before the loop because each button's CheckActive reads the group's
		// visible value.
		set
		{
            // 可視フラグ更新
			m_visible = value;
            // 各ボタンを可変
            foreach( MenuRadioButton btn in m_button )
            {
                btn.visible = value;
            }
		}
	}
	
	//! @brief カレントインデックス設定
	public int currentIndex
	{
		get{ return m_currentIndex; }
		// Assigning the current value again does nothing, so onSelectChange fires only on a real
		// change. The index set in the inspector is shown at start without a callback.
		set
		{
            // 更新があった場合は
			if( m_currentIndex != value )
			{
                // カレントを変更
				m_currentIndex = value;
                // 表示を更新
                foreach( MenuRadioButton button in m_button )
				{
					button.CheckActive();
				}
                // 切り替えコールバック
				if( m_onSelectChange != null )
				{
					m_onSelectChange( this );
				}
			}
		}
	}
	
	public void Awake()
	{
	}

	//! @brief 初期化
	void Start()
	{
        // 各ボタンを初期化
		for( int i = 0; i < m_button.Length; ++i )
		{

			m_button[i].Init( this, i );
		}
	}
};
