/*
 * Shows achievements in a scrolling window of seven labels. Awake creates the labels, each shifted
 * by m_offset times its index, and collects the indices of definitions whose factor is
 * DESTROY_COUNT. UpdateLabel fills the window from that list with the earned name or the
 * not-earned text for each entry. It runs again on scrolling, on a category button push, and once
 * when the manager first reports that it is enabled.
 */
using UnityEngine;

public sealed class AchievementScene : MonoBehaviour
{
	private const int LABEL_MAX = 7;

	public AchievementsManager	m_manager;
	public AchievementLabel 	m_labelPrefab;
	public Vector3				m_offset;

	private AchievementLabel[]	m_label;

	enum Category
	{
		DestroyCount,		//	撃破カウント
	};
	Category m_dispCategory;
	MenuScrollBar m_scrollbar;


	//	対象を記録する
	FlexArray<int> m_destroyAchievementNo;	//	撃破カウント形式
	FlexArray<int> m_resultRankAchievementNo;//	ミッションクリアランク形式
	MenuDragButton m_buttonDestroyCount;
	SpriteObject m_spriteTitleDestroyCount;


	// Menu呼び出し用
	public void StartSelect()
	{
		SetVisible(true);
	}
	public void Hide()
	{
		SetVisible(false);
	}

	// Visible
	void SetVisible(bool _visible)
	{
		foreach (AchievementLabel label in m_label)
		{
			label.visible = _visible;
		}
		m_buttonDestroyCount.visible = _visible;
		m_spriteTitleDestroyCount.visible = _visible;
		m_scrollbar.visible = _visible;
	}

	// Use this for initialization
	void Awake()
	{
		m_dispCategory = Category.DestroyCount;

		m_label = new AchievementLabel[LABEL_MAX];

		//	通すリストを作る
		m_destroyAchievementNo = new FlexArray<int>();

		m_scrollbar = transform.FindChild("ScrollBar").GetComponent<MenuScrollBar>();

		m_buttonDestroyCount = transform.FindChild("ButtonConquest").GetComponent<MenuDragButton>();
		m_spriteTitleDestroyCount = transform.FindChild("SpriteCategoryTitleConquest").GetComponent<SpriteObject>();

		for (int i=0; i<LABEL_MAX; ++i)
		{
			m_label[i] = Instantiate(m_labelPrefab) as AchievementLabel;
			m_label[i].name = "label" + i;
			m_label[i].offset = m_offset * i;
		}

		for (int i = 0; i < AchievementListCollection.GetCount(); ++i)
		{
			AchievementList achievementParam = AchievementListCollection.Get(i);

			// Only DESTROY_COUNT entries are collected; entries with other factors are skipped.
			switch ((AchievementDefine.Factor)achievementParam.achievementFactor)
			{
				case AchievementDefine.Factor.DESTROY_COUNT:	//	撃破数を保有する実績
					DebugUtil.LogIxravio("撃破回数による実績追加 BossType = "+achievementParam.bossType+" count = "+achievementParam.bossRank);
					m_destroyAchievementNo.PushBack(i);
					break;
			}
		}
	}
	
	void Start()
	{
		m_scrollbar.onScrollMove += OnScrollMove;
		m_buttonDestroyCount.itemNo = 0;
		m_buttonDestroyCount.onPush += OnPushButtonCategory;

		// Cleared so that Update refreshes the labels once the manager becomes enabled.
		m_enable = false;

		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ACHIEVEMENT_NAME);

		//	表示設定
		UpdateLabel();

		SetVisible(false);
	}

	bool m_enable;

	void Update()
	{
		// Runs once. UpdateLabel does nothing while the manager is disabled, so the first enabled
		// frame fills the labels.
		if (!m_enable && m_manager.isEnable)
		{
			SetVisible(false);
			UpdateLabel();
			m_enable = true;
		}
	}

	//	取得済み文字列の代入をする
	void UpdateLabel()
	{
		if (!m_manager.isEnable) { return; }

		//	種類に合わせて配列を代入する
		FlexArray<int> arrayAchievement = m_destroyAchievementNo;

		CharacterAchievementData achievementData = PlayerData.instance.achievementData;

		switch (m_dispCategory)
		{
			case Category.DestroyCount:
				arrayAchievement = m_destroyAchievementNo;
				break;
			default:
				break;
		}

		int labelNum = LABEL_MAX;
		// Works out the window's start index. With 20 entries and a scrollRate of 0.5, moveMax is
		// 13 and scroll is 6, so entries 6 to 12 are shown.
		int moveMax = arrayAchievement.Length - labelNum;
		if (moveMax < 0)
		{
			moveMax = 0;
		}

		//	スクロールするアドレス数
		int scroll = (int)(moveMax * m_scrollbar.scrollRate);

		for(int i = 0, max = LABEL_MAX; i < max; ++i)
		{
			// With fewer entries than labels, the loop stops early and the remaining labels keep
			// their previous text.
			int targetIndex = (i + scroll);

			//	配列の大きさを超えていれば破棄する
			if (targetIndex >= arrayAchievement.Length) {break;}

			//	取得済みなのかでラベルを切り替える
			int achievementIndex = arrayAchievement[targetIndex];

			// 実績解除済み
			if (achievementData.EnableAchievement(achievementIndex, m_manager))
			{
				m_label[i].InitGet(achievementIndex);
			}
			// 実績未解除
			else
			{
				m_label[i].InitNotGet();
			}
		}
	}

	// カテゴリボタンが押された
	void OnPushButtonCategory(MenuDragButton _button)
	{
		// A new category starts from the top. itemNo maps straight to Category, and the only
		// button uses 0.
		m_scrollbar.scrollRate = 0.0f;
		m_dispCategory = (Category)_button.itemNo;
		UpdateLabel();
	}

	// スクロールが変わったよ
	void OnScrollMove(MenuScrollBar _scrollBar)
	{
		UpdateLabel();
	}
}
