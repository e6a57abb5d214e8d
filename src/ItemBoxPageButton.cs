/*
 * Page tab for an item box container, which switches either the ABCD page or the 12345 page to
 * m_pageCount. When a dragged ItemBoxIcon hovers over it for 0.7 seconds, Update sets the
 * container's page. The on or off sprite is redrawn whenever either container page changes.
 */
using UnityEngine;

[AddComponentMenu("NGUI Script/shop/ItemBoxPageButton")]
public sealed class ItemBoxPageButton : MonoBehaviour
{
	const float PAGE_CHANGE_STAY_TIME = 0.7f;		// 画面に張り付いたときページを変更するまでの時間

	public bool m_pageABCD;		// ABCD側かどうか
	public int m_pageCount;		// 何番目のボタンか

	ItemBoxContainer m_parent;	// 親

	// タッチ用
	Transform m_trans;
	bool m_stay;	// 重なっているか
	float m_timer;

	int m_oldPageABCD;
	int m_oldPage12345;

	// 表示用
	UISprite m_sprite;

	// ロックアイコン
	UISprite m_spriteLockIcon;
	/// <summary>
	/// When false, the collider is off and the lock icon shows. Update reapplies the lock icon
	/// every frame.
	/// </summary>
	bool m_enablePush;	// タッチ処理許可

	public void Init(ItemBoxContainer _parent)
	{
		m_parent = _parent;
	}

	// タッチ処理許可
	public bool enablePush
	{
		set
		{
			var c = collider;
			if (c != null)
			{
				c.enabled = value;
			}
			m_enablePush = value;
			UpdateLockIcon();
		}
	}

	void OnDropWeaponSlotSingle(ItemBoxIcon _single)
	{
		// ここには入らないよ
	}

	// 初期化
	void Awake()
	{
		m_trans = transform;
		// -1 makes the first Update redraw the page sprite.
		m_oldPageABCD = -1;

		// Requires children named Background and cntn_lock.
		m_sprite		= m_trans.FindChild("Background").GetComponent<UISprite>();
		m_spriteLockIcon= m_trans.FindChild("cntn_lock").GetComponent<UISprite>();

		m_enablePush = true;	// 初期化後Startで鍵マークを出すために最初はOn
	}

	void Start()
	{
		UpdateLockIcon();
	}

	void OnDragItemBoxIconEnter(ItemBoxIcon _icon)
	{
		m_stay = true;
	}
	void OnDragItemBoxIconLeave(ItemBoxIcon _icon)
	{
		m_stay = false;
	}

	// ロックアイコンの更新
	void UpdateLockIcon()
	{
		m_spriteLockIcon.gameObject.active = ! m_enablePush;
	}

	void UpdatePageIcon()
	{
		if (m_pageABCD)
		{
			if (m_parent.pageABCD == m_pageCount)
			{
				m_sprite.spriteName = "cntn_box_on";
			}
			else
			{
				m_sprite.spriteName = "cntn_box_off";
			}
		}
		else
		{
			if (m_parent.page12345 == m_pageCount)
			{
				m_sprite.spriteName = "cntn_page_on";
			}
			else
			{
				m_sprite.spriteName = "cntn_page_off";
			}
		}
	}


	void Update()
	{
		UpdateLockIcon();	// 常に鍵アイコンの更新をする

		// ドラッグが重なっていたらページを変更する
		if (m_stay)
		{
			m_timer += Time.deltaTime;
			// Once the time is reached, the page is set again on every frame the icon keeps
			// hovering.
			if (m_timer >= PAGE_CHANGE_STAY_TIME)
			{
				if (m_pageABCD)
				{
					m_parent.pageABCD = m_pageCount;
				}
				else
				{
					m_parent.page12345 = m_pageCount;
				}
			}
		}
		else
		{
			m_timer = 0.0f;
		}

		// ページが更新されたら表示を更新
		if (m_oldPageABCD != m_parent.pageABCD || m_oldPage12345 != m_parent.page12345)
		{
			m_oldPageABCD = m_parent.pageABCD;
			m_oldPage12345 = m_parent.page12345;

			UpdatePageIcon();
		}
	}
}
