/*
 * Runs one shop buy or sell request as a short-lived component. Each static Start* method creates
 * a GameObject, adds this component and records the request kind and its slot or ID, which leaves
 * the component in Start. The first Update sends the request and queues reload commands through
 * OnlineBehaviour. Main then waits until the communication queue is empty, reads and clears the
 * result code for that command, and refreshes the affected PlayerData lists. Callers poll isEnd,
 * and the result code itself is only logged.
 */
using UnityEngine;

/// <summary>
/// 武器商通信/購入.
/// </summary>
public sealed class ShopCommBuy : MonoBehaviour
{
	private OnlineBehaviour m_onlineBehaviour;

	/// <summary>
	/// Defaults to Invalid, for which Update does nothing, until an Init method sets Start.
	/// </summary>
	private State m_state;

	private CommType m_commType;

	//入力
	private int m_weaponUniqueNo;
	private ItemParam.ID m_itemID;
	private int m_bagSellPosition;
	private int m_itemBoxSellPosition;

	public enum BuyCheckResult
	{
		SUCCESS,				//成功
		ERROR_FULL_ITEM,		//アイテムがいっぱい
		ERROR_CREGIT,			//クレジット不足
	}

	//通信の種類
	private enum CommType
	{
		Invalid,
		WeaponBuy,
		WeaponSellFromItemBox,
		ItemBuy,
		ItemSellFromBag,
		ItemSellFromItemBox,
	}

	//状態
	private enum State
	{
		Invalid,			//無効
		Start,				//開始
		Main,				//メイン
		End,				//終了
	}

	public static ShopCommBuy StartWeaponBuy(int _weaponUniqueNo)
	{
		GameObject gameObject = new GameObject();
		ShopCommBuy commCreate = gameObject.AddComponent<ShopCommBuy>();
		commCreate.InitWeaponBuy(_weaponUniqueNo);
		return commCreate;
	}

	/// <summary>
	/// 武器購入チェック
	/// </summary>
	public static BuyCheckResult CheckWeaponBuy(WeaponParam _param)
	{
		// Checks only for an empty slot in the weapon box: it returns ERROR_FULL_ITEM when there
		// is none and SUCCESS otherwise.
		PlayerData playerData = PlayerData.instance;

		if(playerData.itemBoxWeapon.GetEmptySingle() == null){
			return BuyCheckResult.ERROR_FULL_ITEM;
		}

		return BuyCheckResult.SUCCESS;
	}

	public static ShopCommBuy StartItemBuy(ItemParam.ID _itemID)
	{
		GameObject gameObject = new GameObject();
		ShopCommBuy commCreate = gameObject.AddComponent<ShopCommBuy>();
		commCreate.InitItemBuy(_itemID);
		return commCreate;
	}

	public static ShopCommBuy StartItemSellFromBag(int _bagPosition)
	{
		GameObject gameObject = new GameObject();
		ShopCommBuy commCreate = gameObject.AddComponent<ShopCommBuy>();
		commCreate.InitItemSellFromBag(_bagPosition);
		return commCreate;
	}

	public static ShopCommBuy StartItemSellFromItemBox(int _itemBoxIndex)
	{
		GameObject gameObject = new GameObject();
		ShopCommBuy commCreate = gameObject.AddComponent<ShopCommBuy>();
		commCreate.InitItemSellFromBox(_itemBoxIndex);
		return commCreate;
	}
	public static ShopCommBuy StartWeaponSellFromItemBox(int _itemBoxIndex)
	{
		GameObject gameObject = new GameObject();
		ShopCommBuy commCreate = gameObject.AddComponent<ShopCommBuy>();
		commCreate.InitWeaponSellFromBox(_itemBoxIndex);
		return commCreate;
	}

	/// <summary>
	/// 結局終わったか取得
	/// </summary>
	public bool isEnd
	{
		get
		{
			return m_state == State.End;
		}
	}

	/// <summary>
	/// 武器購入開始。
	/// </summary>
	private void InitWeaponBuy(int _weaponUniqueNo)
	{
		m_weaponUniqueNo = _weaponUniqueNo;
		m_state = State.Start;
		m_commType = CommType.WeaponBuy;
	}


	/// <summary>
	/// アイテム購入開始。
	/// </summary>
	private void InitItemBuy(ItemParam.ID _itemID)
	{
		m_itemID = _itemID;
		m_state = State.Start;
		m_commType = CommType.ItemBuy;
	}

	/// <summary>
	/// アイテム売却開始。カバン内の
	/// </summary>
	private void InitItemSellFromBag(int _bagPosition)
	{
		m_bagSellPosition = _bagPosition;
		m_state = State.Start;
		m_commType = CommType.ItemSellFromBag;
	}

	/// <summary>
	/// アイテム売却開始。Itembox内
	/// </summary>
	private void InitItemSellFromBox(int _boxIndex)
	{
		m_itemBoxSellPosition = _boxIndex;
		m_state = State.Start;
		m_commType = CommType.ItemSellFromItemBox;
	}

	/// <summary>
	/// 武器売却開始。Itembox内
	/// </summary>
	private void InitWeaponSellFromBox(int _boxIndex)
	{
		m_itemBoxSellPosition = _boxIndex;
		m_state = State.Start;
		m_commType = CommType.WeaponSellFromItemBox;
	}

	void Awake()
	{
		// AddComponent runs Awake at once, so the connection is fetched before the Start* method
		// calls Init and before the first Update.
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	/// <summary>
	/// メインループ。
	/// </summary>
	void Update()
	{
		switch (m_state)
		{
		case State.Start:
			UpdateStart();
			break;
		case State.Main:
			UpdateMain();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}

	/// <summary>
	/// 開始時。
	/// </summary>
	void UpdateStart()
	{
		switch (m_commType)
		{
		case CommType.WeaponBuy:
			ItemBoxWeaponSingle single = PlayerData.instance.itemBoxWeapon.GetEmptySingle();
			if (single != null)
			{	
				// Integer division pairs containers: containerNo 5 gives 16 + 2 = 18, the same
				// value as containerNo 4.
				int containerIndex = 16 + single.containerNo/2;
				bool isICategory = false;
				// The unique number is truncated to one byte, so 300 would be sent as 44.
				byte[] weaponArray = new byte[]{(byte)m_weaponUniqueNo, 0, 0, 0, 0};
				m_onlineBehaviour.Set_buysell_position(single.containerNo);
				m_onlineBehaviour.Buy_item(weaponArray, isICategory);
				int[] reloadIds = new int[] { 49, 16 };
				byte[]reloadArray = new byte[]{ (byte)containerIndex, 57 };
				m_onlineBehaviour.setCommQueue(reloadIds, reloadArray);
			}
			else
			{
				// With no empty slot nothing is sent, but the state still moves to Main below.
				DebugUtil.LogWarning("武器倉庫に空きが無いのに購入コマンドを発行しようとしたのでキャンセルしました");
			}
			break;
		case CommType.WeaponSellFromItemBox:

			int container;
			int index;
			// Splits the flat item-box position into a container number and the index inside it.
			// The index and the derived container value go into the reload bytes.
			ItemBoxWeapon.GetIndexToContainer(m_itemBoxSellPosition, out container, out index);
			int containerIndex2 = 16 + container / 2;
			int[] reloadIds2 = new int[] { 168, 16, 16 };
			byte[] reloadArray2 = new byte[]{ (byte)index, (byte)containerIndex2, 57 };
			m_onlineBehaviour.Set_buysell_position(container);
			m_onlineBehaviour.setCommQueue(reloadIds2, reloadArray2);
			DebugUtil.LogIxravio("倉庫武器売却コマンド発行 Position = " + m_itemBoxSellPosition.ToString());

			break;
		case CommType.ItemBuy:
			ItemBoxSingle singleInBox = PlayerData.instance.itemBox.GetEmptySingle ();
			if (singleInBox != null)
			{
				// Same pairing as for weapons but with an offset of 6: containerNo 3 gives 6 + 1 =
				// 7.
				int itemContainerIndex = 6 + singleInBox.containerNo/2;
				bool isItemCategory = true;	//アイテムはtrue
				byte[] itemArray = new byte[]{(byte)m_itemID, 0, 1};
				m_onlineBehaviour.Set_buysell_position(singleInBox.containerNo);
				m_onlineBehaviour.Buy_item(itemArray, isItemCategory);
				int[] itemReloadIds = new int[] { 16, 16 }; //倉庫とアイテムボックス(合成リストを更新するため)をつける
				byte[] itemReloadArray = new byte[]{ (byte)itemContainerIndex, 57 };
				m_onlineBehaviour.setCommQueue(itemReloadIds, itemReloadArray);
			}
			break;
		case CommType.ItemSellFromBag:
			int[] reloadIds3 = new int[] { 167, 16, 16 };
			byte[] reloadArray3 = new byte[]{ (byte)m_bagSellPosition, 41, 57 } ;
			
			// -1 is passed as the position when selling from the bag.
			m_onlineBehaviour.Set_buysell_position(-1); //バッグはこれでいいようなDが書いてなかったので、とりあえず
			m_onlineBehaviour.setCommQueue(reloadIds3, reloadArray3);
			DebugUtil.LogIxravio("アイテム売却コマンド発行 Position = " + m_bagSellPosition.ToString());
			break;
		case CommType.ItemSellFromItemBox:

			int container2;
			int index2;
			ItemBox.GetIndexToContainer(m_itemBoxSellPosition, out container2, out index2);
			int containerIndex3 = 6 + container2 / 2;
			int[] reloadIds4 = new int[] { 167, 16, 16 };
			byte[] reloadArray4 = new byte[]{ (byte)index2, (byte)containerIndex3, 57 };
			m_onlineBehaviour.Set_buysell_position(container2);
			m_onlineBehaviour.setCommQueue(reloadIds4, reloadArray4);
			DebugUtil.LogIxravio("倉庫アイテム売却コマンド発行 Position = " + m_itemBoxSellPosition.ToString());
			break;
		}

		// Every request kind leaves Start after one frame, whether or not a command was issued.
		m_state = State.Main;
	}

	/// <summary>
	/// Main更新。
	/// </summary>
	void UpdateMain()
	{
		if(m_onlineBehaviour.getCommQueue() > 0) 
		{
			return;
		}

		// End is set before the result is read, so isEnd turns true in this same frame and no
		// further work is done afterwards.
		m_state = State.End;

		switch(m_commType)
		{
		case CommType.WeaponBuy: //APIのアドレス
		{
			// Each kind reads the result stored under its own command number, logs it and clears
			// it.
			byte result = m_onlineBehaviour.Get_C_result(36);
			m_onlineBehaviour.Clear_C_result(36);
			DebugUtil.LogIxravio("武器購入結果 " + result.ToString() + "( " + (enumERR_CODE)result);
			PlayerData.instance.RefreshItemElement();	//クレジットが増減したので更新
			PlayerData.instance.RefreshWeaponBoxAndSlot();
			break;
		}

		case CommType.WeaponSellFromItemBox:
		{
			byte result = m_onlineBehaviour.Get_C_result(168);
			m_onlineBehaviour.Clear_C_result(168);
			DebugUtil.LogIxravio("武器売却結果 " + result.ToString() + "( " + (enumERR_CODE)result);
			PlayerData.instance.RefreshItemElement();	//クレジットが増減したので更新
			PlayerData.instance.RefreshWeaponBoxAndSlot();
			break;
		}

		case CommType.ItemBuy:
		{
			byte result = m_onlineBehaviour.Get_C_result(35);
			m_onlineBehaviour.Clear_C_result(35);
			DebugUtil.LogIxravio("アイテム購入結果 " + result.ToString() + "( " + (enumERR_CODE)result);
			PlayerData.instance.RefreshItemBoxAndBag();
			PlayerData.instance.RefreshItemElement();	//クレジットが増減したので更新
			break;
		}
		// Both sell kinds issue command 167 in UpdateStart, so they read the same result slot.
		case CommType.ItemSellFromBag: //結果は共通
		case CommType.ItemSellFromItemBox:
		{
			byte result = m_onlineBehaviour.Get_C_result(167);
			m_onlineBehaviour.Clear_C_result(167);
			DebugUtil.LogIxravio("アイテム売却結果 " + result.ToString() + "( " + (enumERR_CODE)result);
			PlayerData.instance.RefreshItemBoxAndBag();
			PlayerData.instance.RefreshItemElement();	//クレジットが増減したので更新
			break;
		}
		}
	}

	/// <summary>
	/// 終了?更新。
	/// </summary>
	void UpdateEnd()
	{
	}
}
