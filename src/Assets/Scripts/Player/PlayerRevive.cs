using UnityEngine;

public sealed class PlayerRevive : MonoBehaviour
{
	/// <summary>
	/// プレイヤー情報
	/// </summary>
	private struct PlayerInfo
    {
		public PlayerControl	playerControl;
		public float			time;
    }

	public PlayerControl m_playerInfo;

	/// <summary>
	/// Seconds. Defaults to 5 when not set in the inspector.
	/// </summary>
	public float m_reviveTime = 5.0f;

	const string REVIVE_TAG = "revive";

    public void Awake()
    {
    }

    public void Start()
    {
    }
	
	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
    {
    }

	/// <summary>
	/// 領域内に入った
	/// </summary>
	void OnTriggerEnter( Collider other )
	{
	}
	
	/// <summary>
	/// 領域外に出た
	/// </summary>
	void OnTriggerExit( Collider other )
	{
	}
	
	/// <summary>
	/// 指定したインデックスを取得
	/// </summary>
	private int CheckIndex( PlayerControl _playerControl )
    {
		// Always returns -1, whichever player is passed.
		return -1;
	}
}
