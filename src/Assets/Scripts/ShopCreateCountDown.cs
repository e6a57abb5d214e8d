/*
 * Keeps a per-frame countdown of the active character's weapon development or customization time
 * and exposes it through static properties that other screens read. Idle waits until either status
 * becomes CREATING and copies that remaining time. Active counts it down with Time.deltaTime while
 * matching it to the remaining time in the character data. Complete waits until the status is no
 * longer END before returning to Idle. Small differences from the data are blended in over three
 * seconds instead of jumping.
 */
using UnityEngine;

public sealed class ShopCreateCountDown : MonoBehaviour
{
	//状態
	enum State
	{
		Idle,
		Active,
		Complete,
	};
	//何処のカウントダウンか
	enum Type
	{
		None,
		Create,
		Custom,
	}

	////////////////////////////////////////
	//static
	////////////////////////////////////////
	//インスタンス
	static ShopCreateCountDown s_instance;
	/// <summary>
	/// 残り秒数
	/// </summary>
	public static int lostSecond
	{
		get
		{
			// With no live instance, the countdown reads as 0 seconds.
			if(s_instance == null)
			{
				return 0;
			}

			//クッション時間表示
			int ret = (int)(s_instance.m_timer + s_instance.m_cushionTime);
			// The cushion offset is added before truncating to whole seconds, and the result is
			// clamped at 0; e.g. a timer of 10.7 with a cushion of 0.8 shows 11.
			if(ret < 0)
			{
				ret = 0;
			}

			return ret;
		}
	}
	/// <summary>
	/// 完了状態か
	/// </summary>
	public static bool isComplete
	{
		get
		{
			if(s_instance == null)
			{
				return false;
			}
			return s_instance.m_complete;
		}
	}

	////////////////////////////////////////
	//メンバ変数
	////////////////////////////////////////
	private State			m_state;			//状態
	private float			m_timer;			//残り時間
	private Type			m_type;				//カウントダウンのタイプ
	/// <summary>
	/// The last remaining time read from the character data, kept so that a change in that value
	/// can be noticed.
	/// </summary>
	private int				m_oldTime;			//前回のチェック時間
	/// <summary>
	/// m_cushionTime is the part of m_cushionTimeMax blended in so far and only affects lostSecond;
	/// m_timer takes the full difference when the blend finishes.
	/// </summary>
	private float			m_cushionTime;		//クッション時間
	private float			m_cushionTimeMax;	//クッション時間のMax
	private float			m_timer2;			//クッション用タイマー
	private bool			m_needCushion;		//クッションが必要か
	private bool			m_complete;			//完了したか

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// Registers this object as the one the static properties read; OnDestroy clears the
		// reference.
		s_instance = this;
	}
	private void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
	
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
		switch(m_state)
		{
		case State.Idle:		UpdateIdle();		break;
		case State.Active:		UpdateActive();		break;
		case State.Complete:	UpdateComplete();	break;
		}
	}

	/////////////////////////////////////////////////////////////////
	//内部
	/////////////////////////////////////////////////////////////////
	/// <summary>
	/// アイドル状態
	/// </summary>
	private void UpdateIdle()
	{
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		m_complete = false;
		// Customization takes precedence when both statuses are CREATING.
		if(data.weaponCreateStatus == CharacterData.WeaponCreateStatus.CREATING ||
			data.weaponCustomStatus == CharacterData.WeaponCreateStatus.CREATING)
		{
			m_state = State.Active;
			if(data.weaponCustomStatus == CharacterData.WeaponCreateStatus.CREATING)
			{
				m_type = Type.Custom;
				m_timer = data.weaponCustomLostTime;
				m_oldTime = data.weaponCustomLostTime;
			}
			else
			{
				m_type = Type.Create;
				m_timer = data.weaponCreateLostTime;
				m_oldTime = data.weaponCreateLostTime;
			}
			m_cushionTime = 0.0f;
		}
	}

	/// <summary>
	/// アクティブ状態
	/// </summary>
	private void UpdateActive()
	{
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		
		// m_complete is raised once the local timer reaches 0, even while the status is still
		// CREATING; it is cleared only back in Idle.
		m_timer -= Time.deltaTime;
		if(m_timer <= 0.0f)
		{
			m_complete = true;
			m_timer = 0;
		}
		//時間差分
		int serverTime = -1;
		if(m_type == Type.Create)
		{
			// The status leaving CREATING ends the countdown whatever the local timer says.
			if(data.weaponCreateStatus != CharacterData.WeaponCreateStatus.CREATING)
			{
				m_timer = 0;
				m_state = State.Complete;
				return;
			}
			serverTime = data.weaponCreateLostTime;
		}
		if(m_type == Type.Custom)
		{
			if(data.weaponCustomStatus != CharacterData.WeaponCreateStatus.CREATING)
			{
				m_timer = 0;
				m_state = State.Complete;
				return;
			}
			serverTime = data.weaponCustomLostTime;
		}

		//クッション中の処理
		if(m_needCushion)
		{
			m_timer2 += Time.deltaTime;
			// Example: the data reports 102 while the timer is 100.4, so the max is 1.6; after 1.5
			// s of the 3 s blend, 0.8 is added to the shown value, and at 3 s the whole 1.6 moves
			// into m_timer.
			if(m_timer2 >= 3.0f)
			{
				m_needCushion = false;
				m_timer += m_cushionTimeMax;
				m_cushionTime = 0;
			}
			else
			{
				float t = m_timer2 / 3.0f;
				m_cushionTime = Mathf.Lerp(0, m_cushionTimeMax, t);
			}
		}

		//時間調整
		if(m_oldTime != serverTime)
		{
			// Runs only when the reported value changes, so an unchanged value never pulls the
			// timer back. A gap of 3 s or more snaps the timer; a smaller gap restarts the cushion
			// and discards any blend still in progress.
			float abs = Mathf.Abs(serverTime - m_timer);
			m_oldTime = serverTime;

			//３秒以上ズレで強制設定
			if(abs >= 3)
			{
				m_timer = serverTime;
			}
			else
			{
				//クッション対象
				m_timer2 = 0;
				m_needCushion = true;
				m_cushionTime = 0;
				m_cushionTimeMax = serverTime - m_timer;
			}
		}
	}

	/// <summary>
	/// 完了状態
	/// </summary>
	private void UpdateComplete()
	{
		//強制的に終了状態を解除
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		// Once the status is no longer END, the counter resets its type and goes back to waiting
		// in Idle.
		if(m_type == Type.Create &&
			data.weaponCreateStatus != CharacterData.WeaponCreateStatus.END)
		{
			m_state = State.Idle;
			m_type = Type.None;
		}
		if(m_type == Type.Custom &&
			data.weaponCustomStatus != CharacterData.WeaponCreateStatus.END)
		{
			m_state = State.Idle;
			m_type = Type.None;
		}
	}
}
