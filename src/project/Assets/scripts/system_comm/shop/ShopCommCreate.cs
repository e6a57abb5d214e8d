/*
 * Runs one weapon-creation request as a short-lived component made by StartWeaponCreate.
 * UpdateStart turns the two material weapon-box indices into local index and container numbers,
 * sends Blacksmith with the recipe ID and queues a reload. UpdateMain waits for an empty queue and
 * checks the result stored under 152. On success it queues more reloads and, once they finish,
 * refreshes the weapon box, item box, creation status and item elements before End; on failure it
 * goes straight to End.
 */
using UnityEngine;

/// <summary>
/// 武器商通信/合成.
/// </summary>
public sealed class ShopCommCreate : MonoBehaviour
{
	enum State
	{
		Init,
		Start,
		Main,
		WaitReload,	//リロード待ち
		End,		//完了
	}

	WeaponRecipe m_recipe;
	int m_materialWeaponIndex1;
	int m_materialWeaponIndex2;

	State m_state;
	private OnlineBehaviour m_onlineBehaviour;

	public static ShopCommCreate StartWeaponCreate(WeaponRecipe _recipe, int _materialWeaponIndex1, int _materialWeaponIndex2)
	{
		GameObject gameObject = new GameObject();
		ShopCommCreate commCreate = gameObject.AddComponent<ShopCommCreate>();
		commCreate.InitWeaponCreate(_recipe, _materialWeaponIndex1, _materialWeaponIndex2);
		return commCreate;
	}

	/// <summary>
	/// 合成終わったか取得
	/// </summary>
	public bool isEnd
	{
		get
		{
			return m_state == State.End;
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		// The connection is fetched in Start. UpdateStart returns early while it is null, so the
		// request waits rather than failing.
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	private void InitWeaponCreate(WeaponRecipe _recipe, int _materialWeaponIndex1, int _materialWeaponIndex2)
	{
		DebugUtil.LogIxravio("合成開始 weaponIndex1 = " + _materialWeaponIndex1 + ", weaponIndex2 = " + _materialWeaponIndex2);
		m_state = State.Start;
		m_recipe = _recipe;
		m_materialWeaponIndex1 = _materialWeaponIndex1;
		m_materialWeaponIndex2 = _materialWeaponIndex2;
	}

	void Update()
	{
		switch(m_state)
		{
		case State.Start:
			UpdateStart();
			break;
		case State.Main:
			UpdateMain();
			break;
		case State.WaitReload:
			UpdateWaitReload();
			break;
		}
	}

	void UpdateStart()
	{
		if(m_onlineBehaviour == null)
		{
			return;
		}

		// -1 is sent for a material whose index is negative or whose slot is not found.
		int localIndex1 = -1;
		int localIndex2 = -1;
		int container1 = -1;
		int container2 = -1;

		if(m_materialWeaponIndex1 >= 0)
		{
			ItemBoxWeaponSingle single1 = PlayerData.instance.itemBoxWeapon.Get(m_materialWeaponIndex1);
			if (single1 != null)
			{
				localIndex1 = single1.containerLocalIndex;
				container1 = single1.containerNo;
			}
		}
		if(m_materialWeaponIndex2 >= 0)
		{
			ItemBoxWeaponSingle single2 = PlayerData.instance.itemBoxWeapon.Get(m_materialWeaponIndex2);
			if (single2 != null)
			{
				localIndex2 = single2.containerLocalIndex;
				container2 = single2.containerNo;
			}
		}

		DebugUtil.LogIxravio(string.Format("local1={0}, containerNo={1}, local2={2}, containerNo2={3}, recipeID = {4}",
		                                  localIndex1, container1, localIndex2, container2, (uint)m_recipe.id));

		m_onlineBehaviour.Blacksmith(localIndex1, container1, localIndex2, container2, (uint)m_recipe.id);
		m_onlineBehaviour.setCommQueue(16, 57);	//生成リストも更新
		m_state = State.Main;
	}

	void UpdateMain()
	{
		if(m_onlineBehaviour.getCommQueue() > 0) 
		{
			return;
		}

		enumERR_CODE result = (enumERR_CODE)m_onlineBehaviour.Get_C_result(152);
		DebugUtil.LogIxravio("合成要求結果" + result);

		// On failure no reloads are queued and PlayerData is not refreshed.
		if(result != enumERR_CODE.COMMAND_SUCCESS)
		{
			DebugUtil.LogWarning("合成要求失敗 エラーコード = " + result);
			m_state = State.End;
			return;
		}

		m_onlineBehaviour.setCommQueue(153, 0);
		m_onlineBehaviour.setCommQueue(48, 1);	//所持金アップデート。ChaStatusレスポンスで返ってくる
		m_onlineBehaviour.setCommQueue(49, 1);
		m_state = State.WaitReload;

	}

	void UpdateWaitReload()
	{
		if(m_onlineBehaviour.getCommQueue() > 0) 
		{
			return;
		}

		PlayerData.instance.RefreshWeaponBox(); //消費された、作出された武器がある
		PlayerData.instance.RefreshItemBox(); //倉庫から作出ですにする
		PlayerData.instance.RefreshWeaponCreateStatus(); //作成中リストのステータスを変更、リストからどんどん外してく
		PlayerData.instance.RefreshItemElement();	//クレジットが増減したので更新
		m_state = State.End;
	}
}
