/*
 * Requests pickup of a finished creation as a short-lived component. UpdateStart queues command
 * 154, and UpdateMain waits for an empty queue and stores that command's result code. On success
 * it queues reloads, then refreshes the weapon box and creation status before End. Callers poll
 * isEnd and then read result.
 */
using UnityEngine;

/// <summary>
/// 武器商通信/合成受領/出力先とID=16
/// </summary>
public sealed class ShopCommCreateReceive : MonoBehaviour
{
	enum State
	{
		Init,
		Start,
		Main,
		WaitReload,	//リロード待ち
		End,		//完了
	}

	private State m_state;
	private OnlineBehaviour m_onlineBehaviour;
	private enumERR_CODE m_result;

	public static ShopCommCreateReceive StartWeaponCreateReceive()
	{
		GameObject gameObject = new GameObject();
		ShopCommCreateReceive commCreate = gameObject.AddComponent<ShopCommCreateReceive>();
		commCreate.InitWeaponCreateReceive();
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

	/// <summary>
	/// Holds the enum's default value until UpdateMain reads the code, so it is meaningful only
	/// once isEnd is true.
	/// </summary>
	public enumERR_CODE result
	{
		get
		{
			return m_result;
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	private void InitWeaponCreateReceive()
	{
		m_state = State.Start;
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
		m_onlineBehaviour.setCommQueue(154, 0);

		m_state = State.Main;
	}

	void UpdateMain()
	{
		if(m_onlineBehaviour.getCommQueue() > 0) 
		{
			return;
		}

		enumERR_CODE result = (enumERR_CODE)m_onlineBehaviour.Get_C_result(154);
		m_result = result;
		DebugUtil.LogIxravio("合成武器受領要求結果" + result);

		//ここでリストの更新を行わない、作出されて表示されているのはWeaponBoxにあるのでそちらを操作する

		if(result != enumERR_CODE.COMMAND_SUCCESS)
		{
			DebugUtil.LogWarning("合成武器受領要求失敗 エラーコード = " + result);
			m_state = State.End;
			return;
		}

		// Reached only on COMMAND_SUCCESS. The refresh in UpdateWaitReload runs after both queued
		// reloads have drained.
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

		PlayerData.instance.RefreshWeaponBox(); //消費された、作出された武器が表示される
		PlayerData.instance.RefreshWeaponCreateStatus(); //作成中リストのステータスを変更、リストに入ってるなら、ここで外す
		m_state = State.End;
	}
}
