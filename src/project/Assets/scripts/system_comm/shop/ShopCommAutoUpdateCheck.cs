/*
 * Periodically re-requests the weapon-creation status. From Idle it queues command 153, waits in
 * Wait until the communication queue is empty, refreshes PlayerData's creation status and then
 * returns to Idle.
 */
using UnityEngine;

/// <summary>
/// ショッピングのカウントダウンが終了したら自動で更新を行うスクリプト
/// </summary>
public sealed class ShopCommAutoUpdateCheck : MonoBehaviour
{
	public enum State
	{
		Idle,			//待機
		StartComm,		//通信開始
		Wait,			//結果待ち
		RecieveWait,	//リロード待ち
	}

	public State m_state;
	public float m_interval = 30; //強制更新のインターバル。ショッピング画面に遷移する度に更新が行われると時間がかかるため、ある程度スパンを開ける
	float m_timer;
	
	private OnlineBehaviour m_onlineBehaviour;

	void Awake()
	{
	}

	//初期化処理
	void Start()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
		// Starting the timer at the full interval makes the first Idle frame trigger a refresh at
		// once.
		m_timer			  = m_interval;
	}

	/// <summary>
	/// メインループ。
	/// </summary>
	void Update()
	{
		switch(m_state)
		{
		case State.Idle:
			UpdateIdle();
			break;
		case State.StartComm:
			UpdateStartComm();
			break;
		case State.Wait:
			UpdateWait();
			break;
		case State.RecieveWait:
			UpdateRecieveWait();
			break;
		}
	}

	/// <summary>
	/// 待機中。
	/// </summary>
	void UpdateIdle()
	{
		m_timer += Time.deltaTime;
		// While ShopCreateCountDown.isComplete stays true, a new refresh starts on every pass
		// through Idle, not only once every m_interval seconds.
		if(m_timer >= m_interval || ShopCreateCountDown.isComplete)
		{
			m_timer = 0;
			m_state = State.StartComm;
		}
	}

	void UpdateStartComm()
	{
		DebugUtil.LogIxravio("自動更新開始");
		m_onlineBehaviour.setCommQueue(153, 0);
		m_state = State.Wait;
	}

	void UpdateWait()
	{
		if(m_onlineBehaviour.getCommQueue() > 0) 
		{
			return;
		}
		PlayerData.instance.RefreshWeaponCreateStatus();
		m_state = State.Idle;
	}

	void UpdateRecieveWait()
	{
	}
}
