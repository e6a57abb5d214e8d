/*
 * Sends a recipe purchase request through the online layer, waits frame by frame until the request
 * queue empties, then records the result in player data. The state moves from BuyStart to BuyWait
 * to End, and callers poll isEnd to learn when it has finished.
 */
using System;
using UnityEngine;

/// <summary>
/// ショップ購入レシピ交換.
/// </summary>
public sealed class ShopCommRecipeBuy : MonoBehaviour
{
	/// <summary>
	/// 購入レシピ交換開始.
	/// </summary>
	/// <param name="_recipeNo">レシピ番号.</param>
	public static ShopCommRecipeBuy StartRecipeBuy(int _recipeNo)
	{
		GameObject obj = new GameObject();
		var comm = obj.AddComponent<ShopCommRecipeBuy>();

		// Awake has already run during AddComponent, so this replaces the Invalid state that Awake
		// set.
		comm.InitRecipeBuy(_recipeNo);

		return comm;
	}

	/// <summary>
	/// 終了フラグ.
	/// </summary>
	public bool isEnd
	{
		get { return m_state == State.End; }
	}

	/// <summary>
	/// 起動時に呼ばれます.
	/// </summary>
	void Awake()
	{
		m_state = State.Invalid;

		m_onlineBehaviour = OnlineBehaviour.Instance ();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void InitRecipeBuy(int _recipeNo)
	{
		m_state = State.BuyStart;
		m_recipeNo = _recipeNo;

		if (m_state <= State.Invalid) 
		{
			DebugUtil.LogError ("レシピ番号が異常 =>" + _recipeNo);
		}
	}

	/// <summary>
	/// 更新時に呼ばれます.
	/// </summary>
	void Update()
	{
		// Invalid and End do nothing, so the component stays idle once it has finished.
		switch (m_state)
		{
		case State.BuyStart: UpdateBuyStart ();	break;
		case State.BuyWait:	 UpdateBuyWait ();	break;
		}
	}
	
	/// <summary>
	/// レシピ購入情報送信.
	/// </summary>
	void UpdateBuyStart()
	{
		// If the send fails, the state stays BuyStart, so the send is tried again on the next
		// frame.
		if (!m_onlineBehaviour.Buy_recipe ((UInt32)m_recipeNo)) 
		{
			DebugUtil.LogWarning ("レシピ購入コマンド発行に失敗しました");
			return;
		}
		m_onlineBehaviour.setCommQueue( 16 , (byte)57);

		DebugUtil.LogIxravio ("レシピ購入コマンド発行 No = " + m_recipeNo);

		m_state = State.BuyWait;
	}

	/// <summary>
	/// レスポンス待ち.
	/// </summary>
	void UpdateBuyWait()
	{
		// A positive queue count means the response has not arrived yet.
		if ( 0 < m_onlineBehaviour.getCommQueue() )
		{
			// 通信中
			return;
		}
		enumERR_CODE result = (enumERR_CODE)m_onlineBehaviour.Get_C_result( 37 );

		DebugUtil.LogIxravio ("レシピ購入結果 = " + result.ToString());

		// Only these four error codes skip granting the recipe; any other result counts as
		// success.
		switch (result) 
		{
			case enumERR_CODE.ERR_OUTOFRANGE:
			case enumERR_CODE.ERR_LESSMONEY:
			case enumERR_CODE.ERR_SEARCH_FAIL:
			case enumERR_CODE.ERR_ALREADYBOUGHT:
				break;
			default:
				// 成功した.
				PlayerData.instance.ActiveCharacterData.OnBuyRecipe(m_recipeNo);
				break;
		}
		// Item data is refreshed whether the purchase succeeded or not.
		PlayerData.instance.RefreshItemElement ();
		m_state = State.End;
	}

	enum State
	{
		Invalid = 0,
		BuyStart,
		BuyWait,
		End,
	}

	OnlineBehaviour	m_onlineBehaviour;
	State			m_state;
	int				m_recipeNo;
}
