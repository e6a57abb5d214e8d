/*
 * Runs one weapon custom request as a per-frame state machine on its own GameObject.
 * StartWeaponCustom creates it in the Start state, and UpdateStart sends the combine request for
 * the two weapon box entries. UpdateMain waits for the command queue to empty and reads the server
 * result. UpdateWaitReload then waits for the follow-up commands before refreshing the local
 * player data. Callers poll IsEnd and then read Result; a failure at either the send step or the
 * result step jumps straight to End.
 */
using UnityEngine;

/// <summary>
/// 武器商通信/カスタム (素体の武器に素材武器のパーツを合成する)
/// </summary>
public sealed class ShopCommWeaponCustom : MonoBehaviour
{
	/// <summary>
	/// 素材武器から取るパーツ
	/// </summary>
	public enum eCombinePartsSelect
	{
		BURST,			// バーストパーツ
		CHARGE,			// チャージパーツ
		BURST_CHARGE,	// 両方
	}

	enum State
	{
		Init,
		Start,
		Main,
		WaitReload,	//リロード待ち
		End,		//完了
	}

	int m_baseWeaponIndex;
	int m_addWeaponIndex;
	eCombinePartsSelect m_select;

	State m_state;
	/// <summary>
	/// Keeps its default value until UpdateStart fails or UpdateMain reads the result, so read it
	/// only after IsEnd is true.
	/// </summary>
	enumERR_CODE m_result;
	private OnlineBehaviour m_onlineBehaviour;

	/// <summary>
	/// カスタムを始める (_baseWeaponIndex, _addWeaponIndex は武器ボックスの通し番号)
	/// </summary>
	public static ShopCommWeaponCustom StartWeaponCustom(int _baseWeaponIndex, int _addWeaponIndex, eCombinePartsSelect _select)
	{
		GameObject gameObject = new GameObject("ShopCommWeaponCustom");
		ShopCommWeaponCustom comm = gameObject.AddComponent<ShopCommWeaponCustom>();
		comm.InitWeaponCustom(_baseWeaponIndex, _addWeaponIndex, _select);
		return comm;
	}

	/// <summary>
	/// 通信が終わったか
	/// </summary>
	public bool IsEnd
	{
		get { return m_state == State.End; }
	}

	/// <summary>
	/// カスタム要求の結果
	/// </summary>
	public enumERR_CODE Result
	{
		get { return m_result; }
	}

	/// <summary>
	/// Unity calls Start before the first Update, so the handle is normally set by the time
	/// UpdateStart runs. While it is null, UpdateStart just returns.
	/// </summary>
	void Start()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	private void InitWeaponCustom(int _baseWeaponIndex, int _addWeaponIndex, eCombinePartsSelect _select)
	{
		DebugUtil.LogIxravio("カスタム開始 base = " + _baseWeaponIndex + ", add = " + _addWeaponIndex + ", " + _select);
		m_state = State.Start;
		m_baseWeaponIndex = _baseWeaponIndex;
		m_addWeaponIndex = _addWeaponIndex;
		m_select = _select;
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

		// 素体の A は残し、選んだパーツを素材から取る
		enumCOMBINE kind = enumCOMBINE.e_a_xbc;
		// The default matches BURST_CHARGE, so any unlisted selection sends the same kind as
		// taking both parts.
		switch(m_select)
		{
		case eCombinePartsSelect.BURST:			kind = enumCOMBINE.e_ac_xb;	break;
		case eCombinePartsSelect.CHARGE:		kind = enumCOMBINE.e_ab_xc;	break;
		case eCombinePartsSelect.BURST_CHARGE:	kind = enumCOMBINE.e_a_xbc;	break;
		}

		ItemBoxWeaponSingle baseSingle = PlayerData.instance.itemBoxWeapon.Get(m_baseWeaponIndex);
		ItemBoxWeaponSingle addSingle = PlayerData.instance.itemBoxWeapon.Get(m_addWeaponIndex);

		// Sends the box-local index and container number of each weapon, not the box serial
		// numbers passed in.
		if(!m_onlineBehaviour.Weapon_combine(baseSingle.containerLocalIndex, baseSingle.containerNo,
		                                     addSingle.containerLocalIndex, addSingle.containerNo, kind))
		{
			DebugUtil.LogWarning("OnlineBehaviour.Weapon_combineがfalseを返しました");
			m_result = enumERR_CODE.ERR_UNKOWN;
			m_state = State.End;
			return;
		}
		m_onlineBehaviour.setCommQueue(16, 57);	//IEも更新
		m_state = State.Main;
	}

	void UpdateMain()
	{
		// Waits while queued commands remain, including the one queued just before entering this
		// state.
		if(m_onlineBehaviour.getCommQueue() > 0)
		{
			return;
		}

		m_result = (enumERR_CODE)m_onlineBehaviour.Get_C_result(152);
		DebugUtil.LogIxravio("カスタム要求結果" + m_result);

		if(m_result != enumERR_CODE.COMMAND_SUCCESS)
		{
			DebugUtil.LogWarning("カスタム要求失敗 エラーコード = " + m_result);
			m_state = State.End;
			return;
		}

		// On success, two more commands are queued, and the refresh in UpdateWaitReload waits
		// until they finish.
		m_onlineBehaviour.setCommQueue(153, 0);
		m_onlineBehaviour.setCommQueue(49, 1);
		m_state = State.WaitReload;
	}

	void UpdateWaitReload()
	{
		if(m_onlineBehaviour.getCommQueue() > 0)
		{
			return;
		}

		PlayerData.instance.RefreshWeaponBox();	//素材になった武器が消える
		PlayerData.instance.RefreshWeaponCreateStatus();	//カスタム中になる
		PlayerData.instance.RefreshItemElement();	//IEが減ったので更新
		m_state = State.End;
	}
}
