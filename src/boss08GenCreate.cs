using UnityEngine;

/// <summary>
/// ボス08が設置するゲネレータ(陣形プレファブの根). 生成で boss08Collection に登録され, 消えると登録を外す.
/// 設置から m_CollectTime 秒たつと回収できる. 通信中は立っている間それをサーバへ送る.
/// </summary>
public class boss08GenCreate : MonoBehaviour
{
	public float m_CollectTime = 30.0f;			//!< 回収できるまでの時間.

	private BossComm m_BossComm;
	private float m_Timer = 0.0f;

	/// <summary>
	/// 通信ユーティリティ(設置したボスのもの).
	/// </summary>
	public BossComm BossComm
	{
		get { return m_BossComm; }
		set { m_BossComm = value; }
	}

	void Start()
	{
		// With no collection, the generator is never registered and never reports itself.
		if( boss08Collection.instance != null ){
			boss08Collection.instance.AddGenerator( this );
		}
	}

	void Update()
	{
		// Uses Time.deltaTime, so m_CollectTime counts scaled game time, and the count stops while
		// timeScale is 0.
		m_Timer += Time.deltaTime;

		// 通信中は立っていることをサーバへ送る(番号は登録順, ホストなら生存)
		BossCommBee comm = ( m_BossComm != null ) ? m_BossComm.CommUnq as BossCommBee : null;
		// This is sent every frame while connected, not only when something changes.
		if( comm != null && GameComm.instance != null && boss08Collection.instance != null ){
			comm.SendBeeGeneratorAlive( boss08Collection.instance.GeneratorArray.Find( this ), GameComm.instance.IsHost() );
		}
	}

	void OnDestroy()
	{
		if( boss08Collection.instance != null ){
			boss08Collection.instance.DelGenerator( this );
		}
	}

	/// <summary>
	/// 回収できるか.
	/// </summary>
	public bool isCollect()
	{
		return m_Timer >= m_CollectTime;
	}

	/// <summary>
	/// 消す.
	/// </summary>
	public void Delete()
	{
		Destroy( gameObject );
	}

	/// <summary>
	/// ボス撃破時の強制撤去.
	/// </summary>
	public void ForceBrake()
	{
		// Unregisters at once, because Destroy only takes effect at the end of the frame.
		// DelGenerator is then reached a second time from OnDestroy.
		if( boss08Collection.instance != null ){
			boss08Collection.instance.DelGenerator( this );
		}
		Delete();
	}
}
