/*
 * Reads the four member names of one lobby room and rereads them every ten seconds. After Init
 * picks a room, Update queues command 20, waits for the queue to drain and fetches each member
 * slot. It then idles in Active until the interval runs out.
 */
using UnityEngine;

/// <summary>
/// ロビーでの部屋毎のメンバー名の取得
/// </summary>
public sealed class RoomMember : MonoBehaviour
{
	private const float UPDATE_INTERVAL = 10f;
	
	private OnlineBehaviour m_onlineBehaviour;
	private byte m_roomNo;
	private bool m_roomNoEnable = false;
	
	private enum State
	{
		Idle,
		Wait,
		Active,
	}
	
	private State m_state = State.Idle;
	
	private string[] m_name;
	
	private bool m_enableName = false;
	
	private float m_timer = 0;
	
	public bool enableName
	{
		get{ return m_enableName; }
	}
	
	public string GetName(int _i)
	{
		return m_name[_i];
	}
	
	/// <summary>
	/// Must run after Awake, which allocates the name slots; it empties the names but leaves
	/// enableName and the timer unchanged.
	/// </summary>
	public void Init(byte _roomNo)
	{
		m_roomNo = _roomNo;
		m_roomNoEnable = true;
		
		for(int i=0;i<4;i++)
		{
			m_name[i] = string.Empty;
		}
	}
	
	void Awake()
	{
		m_name = new string[4];
	}
	
	// Use this for initialization
	void Start()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_onlineBehaviour == null)
			return;
		
		switch(m_state)
		{
		case State.Idle:
			UpdateIdle();
			break;
			
		case State.Wait:
			UpdateWait();
			break;
			
		case State.Active:
			UpdateActive();
			break;
		}
	}
	
	private void UpdateIdle()
	{
		if(!m_roomNoEnable)
			return;
		
		byte number = (byte)~m_roomNo;
		m_onlineBehaviour.setCommQueue(20, number);
		m_state = State.Wait;
	}
		
	private void UpdateWait()
	{
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;
		
		for(int i=0;i<4;i++)
		{
			// Slots are addressed as 255 - i, like the bit-inverted room number: member 0 is 255,
			// member 3 is 252.
			byte[] data = m_onlineBehaviour.getOtherMember(m_roomNo, (byte)(255 - i));
			
			if(data == null)
			{
				m_name[i] = string.Empty;
			}
			else
			{
				m_name[i] = System.Text.Encoding.GetEncoding("UTF-16").GetString(data);
			}
		}
		
		m_state = State.Active;
		m_enableName = true;
	}
	
	private void UpdateActive()
	{
		m_timer += Time.deltaTime;
		
		if(m_timer >= UPDATE_INTERVAL)
		{
			m_timer = 0f;
			m_state = State.Idle;
		}
	}
}
