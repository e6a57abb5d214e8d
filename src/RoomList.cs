/*
 * Polls all 32 lobby rooms in turn and keeps one RoomInfo per room. Each cycle starts at room 0,
 * queues command 19 for one room, waits for the queue to drain and the room data to appear, stores
 * it, then moves to the next. After the last room the list stays Active for five seconds, then
 * restarts from room 0.
 */
using UnityEngine;

/// <summary>
/// 部屋情報の一覧の取得
/// ルーム数分、全部を同期します
/// </summary>
public sealed class RoomList : MonoBehaviour
{
	public enum State
	{
		Init,
		RoomRequestStart,
		Wait,
		Active,
	}
	
	private const float AUTO_UPDATE_TIME = 5f;
	
	private const int ROOM_MAX = 32;
	
	// 受信したルールバージョンが、どちらかというと 受け取っていない と同義 の時は通信側でFFを詰めて返してくるので、それを埋めた時。
	public const byte ROOM_RD_VER_NOT_RECEIVE = 255;	// = ~0
	// 受信したルールバージョンが 通信側でルール削除しました となる。 ルール無しとボスソロの部屋とか。ルールの統合報告待ち。
	public const byte ROOM_RD_VER_NOT_DECIDE_RULE = 0;
	
	private RoomInfo[] m_roomInfo;
	private OnlineBehaviour m_onlineBehaviour;
	public State m_state = State.Init;
	private float m_autoUpdateTimer = 0f;
	
	private static RoomList s_instance = null;
	
	private int m_requestRoomNo = 0;
	
	public static RoomList instance
	{
		get { return s_instance; }
	}
	
	public RoomInfo Get(int _i)
	{
		return m_roomInfo[_i];
	}
	
	public int roomCount
	{
		get{ return ROOM_MAX; }
	}
	
	public bool isReceiveEnd(int _i)
	{
		return m_roomInfo[_i].receiveEnd;
	}
	
	void Awake()
	{
		s_instance = this;
		
		m_roomInfo = new RoomInfo[ROOM_MAX];
		m_onlineBehaviour = OnlineBehaviour.Instance();
		
		for(int i=0;i<ROOM_MAX;i++)
		{
			m_roomInfo[i].roomNo = i;
		}
	}
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(m_state)
		{
		case State.Init:
			UpdateInit();
			break;
			
		case State.RoomRequestStart:
			UpdateRoomRequestStart();
			break;
			
		case State.Wait:
			UpdateWait();
			break;
			
		case State.Active:
			UpdateActive();
			break;
		}
	}
	
	private void UpdateInit()
	{
		m_state = State.RoomRequestStart;
		m_requestRoomNo = 0;
	}
	
	private void UpdateRoomRequestStart()
	{
		// The room number is sent bit-inverted: room 0 becomes 255, room 3 becomes 252. A
		// non-positive return from setCommQueue is only logged.
		byte number = (byte)~m_requestRoomNo;
		if(m_onlineBehaviour.setCommQueue(19, number) <= 0 )
		{
			DebugUtil.LogWarning("setCommQueue エラー？");
		}
		m_state = State.Wait;
	}
	
	private bool IsRuleSetting(byte _e_rd_ver)
	{
		if(_e_rd_ver == ROOM_RD_VER_NOT_RECEIVE)
			return true;
		
		if(_e_rd_ver == ROOM_RD_VER_NOT_DECIDE_RULE)
			return true;
		
		return false;
	}
	
	private void UpdateWait()
	{
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;
		
		byte get = (byte)m_requestRoomNo;
		
		// Until data exists for the current room, the method returns and retries next frame
		// without advancing.
		byte[] data = m_onlineBehaviour.getRoomData(get);
		if(data != null)
		{
			m_roomInfo[get].setting = false;
			
			// A zero byte 1 marks the room unused; only its number, receiveEnd and enable false
			// are written, and other fields keep earlier values.
			if(data[1] > 0)
			{
				m_roomInfo[get].bossType = (GameConst.BossType)data[16];
				
				// A boss byte of 11 or above, an INVALID boss, or a rule version byte of 255 or 0
				// gives a partial record; only the rule version case sets setting.
				if(data[16] >= 11 || 
					m_roomInfo[get].bossType == GameConst.BossType.INVALID ||
					IsRuleSetting(data[0]))
				{
					if(IsRuleSetting(data[0]))
					{
						m_roomInfo[get].roomNo = get;
						m_roomInfo[get].receiveEnd = true;
						m_roomInfo[get].enable = true;
						m_roomInfo[get].setting = true;
					}
					else
					{
						DebugUtil.LogWarningIxravio("無効なボス種類情報" + data[16] + "が格納されています");
						m_roomInfo[get].roomNo = get;
						m_roomInfo[get].receiveEnd = true;
						m_roomInfo[get].enable = true;
					}
				}
				else
				{
					CoomDataToRoomInfo(data, get, out m_roomInfo[get]);
				}
			}
			else
			{
				m_roomInfo[get].roomNo = get;
				m_roomInfo[get].receiveEnd = true;
				m_roomInfo[get].enable = false;
			}
		}
		else
		{
			return;
		}
		
		m_requestRoomNo++;
		if(m_requestRoomNo >= ROOM_MAX)
		{
			m_state = State.Active;
		}
		else
		{
			m_state = State.RoomRequestStart;
		}
	}
	
	/// <summary>
	/// Replaces the whole struct. Needs at least 128 bytes: owner name at 64 and password at 96,
	/// each copied as ROOM_MAX (32) bytes and decoded as 16 UTF-16 characters, zero padding
	/// included.
	/// </summary>
	public static void CoomDataToRoomInfo(byte[] _array, int _roomNo, out RoomInfo _info)
	{
		_info = new RoomInfo();

		_info.roomNo = _roomNo;
		_info.receiveEnd = true;
		_info.enable = true;
		
		_info.missionType = MissionType.ATTACK;
		
		// 名前の部分
		_info.ownerName = "DummyOwner";
		int nameOffset = 64;
		byte[] name = new byte[RoomList.ROOM_MAX];
		System.Array.Copy(_array, nameOffset, name, 0, RoomList.ROOM_MAX);
		_info.ownerName = System.Text.Encoding.GetEncoding("UTF-16").GetString(name);
		
		// パスワードの部分
		int passwordOffset = nameOffset + 32;
		byte[] password = new byte[RoomList.ROOM_MAX];
		System.Array.Copy(_array, passwordOffset, password, 0, RoomList.ROOM_MAX);
		_info.password = System.Text.Encoding.GetEncoding("UTF-16").GetString(password);
		
		_info.passwordArray = MissionRoomComm.GetReceivePasswordByteArray(_array);
		
		int length;
		byte[] emptyPasswordArray = MissionRoomComm.GetPasswordByteArray(string.Empty, out length);
		_info.passwordEmpty = MissionRoomComm.EqualsPassArray(emptyPasswordArray, _info.passwordArray);
		
		// For example, byte 1 = 0x31 gives 3 current members.
		_info.currentCount = _array[1] >> 4;		// 高位の 4bit = current
		_info.roomLimit = 4;
		
		_info.bossType = (GameConst.BossType)_array[16];
		
		_info.rank = _array[17];
		_info.missionInfo = MissionList.instance.GetMissionByMissionNo(_array[18]);
		
		// 特別開放エフェクトの状態を取る
		OperationData openOp = MissionList.GetOperationByMission(_info.missionInfo);
		OperationOpenManager handle = PlayerData.instance.ActiveCharacterData.operationManager;
		_info.notOpenOperation = false;
		if(!handle.IsOpenOperation(openOp))
		{
			_info.notOpenOperation = true;
		}
		
		// map切り替えウィンドウで表示する画像の表示に使う
		_info.mapType = _info.missionInfo.mapType;
	}
	
	private void UpdateActive()
	{
		// カウントだけ
		m_autoUpdateTimer += Time.deltaTime;
		
		// The timer resets when the cycle restarts, so each full pass is followed by a five-second
		// pause.
		if(m_autoUpdateTimer >= AUTO_UPDATE_TIME)
		{
			m_state = State.Init;
			m_autoUpdateTimer = 0f;
		}
	}
	
	void OnGUI()
	{
		if(!DebugEnvironment.ixravio)
			return;
		
		GUI.Label(new Rect(100, 100, 300, 64),"RoomList State:" + m_state.ToString());
	}
}
