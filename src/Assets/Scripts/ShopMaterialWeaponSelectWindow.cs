/*
 * Pop-up list for picking a material weapon. Init builds one button per owned weapon whose body id
 * matches the base weapon. The first press records the chosen entry. Callers poll isEnd and
 * selectWeapon, then call Hide to close and remove the window.
 */
using UnityEngine;

/// <summary>
/// 武器の素材選択ウィンドウ
/// </summary>
public sealed class ShopMaterialWeaponSelectWindow : MonoBehaviour
{
	//ツイーン
	public UITweener m_tween;
	//プレハブ
	public GameObject	m_buttonTemplate;
	//オフセット
	public Vector3 m_buttonOffset;
	//スクロールバー
	public UIDraggablePanel m_draggablePanel;
	//色
	public Color m_selectButtonColor;
	public Color m_normalButtonColor;

	//リスト内容
	private ItemBoxWeaponSingle m_selectWeapon;
	//選択済み
	private bool m_pushSelectButton;

	/// <summary>
	/// 選択終了判定
	/// </summary>
	public bool isEnd
	{
		get
		{
			return m_pushSelectButton;
		}
	}

	/// <summary>
	/// 選択した武器を取得
	/// </summary>
	public ItemBoxWeaponSingle selectWeapon
	{
		get
		{
			return m_selectWeapon;
		}
	}

	/// <summary>
	/// リストを初期化
	/// </summary>
	/// <param name="_baseWeaponID">ベース武器ID</param>
	/// <param name="_currentSelect">現在選択中の武器</param>
	public void Init(int _baseWeaponID, ItemBoxWeaponSingle _currentSelect)
	{
		//ウィンドウを開く
		m_tween.Play(true);

		//ボタン生成
		Vector3 pos = m_buttonTemplate.transform.localPosition;
		ItemBoxWeapon body = PlayerData.instance.itemBoxWeapon;

		// With no current selection the first matching weapon is highlighted; with one, only the
		// entry equal to it is highlighted.
		bool firstFlag = true;
		foreach(ItemBoxWeaponSingle single in body)
		{
			//同じベースじゃないと選べない
			if(single.idBody != _baseWeaponID)
			{
				continue;
			}
			bool select = false;
			if(_currentSelect != null)
			{
				select = single == _currentSelect;
			}
			else
			{
				select = firstFlag;
			}
			firstFlag = false;
			DebugUtil.LogIxravio("素材候補 index = " + single.index);
			GameObject obj = Instantiate(m_buttonTemplate) as GameObject;
			// Clones share the template's parent and scale.
			obj.transform.parent = m_buttonTemplate.transform.parent;
			obj.transform.localPosition = pos;
			obj.transform.localScale = m_buttonTemplate.transform.localScale;
			pos += m_buttonOffset;
			//スクロールバー調節
			m_draggablePanel.UpdateScrollbars(true);
			//ボタン設定
			ShopMaterialWeaponSelectButton button = obj.GetComponent<ShopMaterialWeaponSelectButton>();
			button.Init(this, single);
			//色もここで設定
			if(select)
			{
				button.SetColor(m_selectButtonColor);
			}
			else
			{
				button.SetColor(m_normalButtonColor);
			}
		}
		//テンプレート部品削除
		Destroy(m_buttonTemplate);
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		//閉じるアニメーションを開始
		m_tween.Play(false);
		//余裕時間後に自身を削除する
		TimerDestroy timerDestroy = this.gameObject.AddComponent<TimerDestroy>();
		timerDestroy.m_destroyTime = 1.0f;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start ()
	{
	}

	/// <summary>
	/// 武器ボタンが押された
	/// </summary>
	/// <param name="_selectWeapon">選択された武器箱の中身</param>
	public void OnPushButton(ItemBoxWeaponSingle _selectWeapon)
	{
		// Only the first press counts; later presses keep the earlier choice.
		if(!m_pushSelectButton)
		{
			m_pushSelectButton = true;
			m_selectWeapon = _selectWeapon;
		}
	}
}
