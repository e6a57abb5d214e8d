/*
 * Drives one attempt to enter an online mission room, either by creating a new room or by joining
 * an existing one. It runs as a per-frame state machine on a single live component. CreateNewRoom
 * or CreateRoomIn destroys any earlier instance, builds a fresh GameObject and sets the first
 * state. Update then steps through the states: each one queues a request on OnlineBehaviour and
 * moves on only after the communication queue has drained. The create path waits in
 * RoomCreateMissionSettingWait until MissionSettingNewRoom supplies the mission and password.
 * Callers poll isRoomInEnd and roomInResult, and the chosen mission and room are published through
 * selectMission and selectRoomInfo.
 */
using UnityEngine;
using System;

public sealed class MissionRoomComm : MonoBehaviour
{
	/// <summary>
	/// Size of the password slot in the room data, which starts at offset 96. It is also added to
	/// the room number in a create request, so a create for room 2 sends the complement of 34.
	/// </summary>
	private const int PASSWORD_ARRAY_MAX_LENGTH = 32;

	static public MissionRoomComm instance { get { return s_instance; } }
	static private MissionRoomComm s_instance;

	static public MissionList.MissionInfo selectMission { get { return s_selectMission; } }
	static MissionList.MissionInfo s_selectMission = null;

	static public RoomInfo selectRoomInfo { get { return s_selectRoomInfo; } }
	static RoomInfo s_selectRoomInfo = new RoomInfo();

	/// <summary>
	/// Outcome read by callers. It is reset to Wait when an attempt starts and stays there until a
	/// path ends in Active or Failed.
	/// </summary>
	public RoomInResult m_roomCreateResult = RoomInResult.Wait; // 何かあったらこれ見て止める

	public enum State
	{
		Init,

		RoomCreateRoomInStart,
		RoomCreateRoomInWait,

		RoomCreateMissionSettingWait,// ミッション設定待ち
		RoomCreateStart,	//ミッション設定完了通せ
		RoomCreateWait,				//ミッション設定終わるまで
		
		RoomJoinFirstCheckStart,
		RoomJoinFirstCheckWait,

		RoomJoinRoomInStart,
		RoomJoinRoomInWait,

		RoomJoinEmptyCheckWait,// 空室になっていないか確認
		RoomJoinEmptyErrorDropWait,

		Active,//中身ありで参加完了
		Failed,
	}

	/// <summary>
	/// True once the caller no longer needs to wait for entry: either the room is entered and
	/// waiting for mission settings, or the attempt has ended. Active and Failed also make this
	/// true on the join path.
	/// </summary>
	public bool isCreateRoomInEnd
	{
		get
		{
			switch ( m_state )
			{
			case State.Active:
			case State.Failed:
			case State.RoomCreateMissionSettingWait:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Starts a join attempt. Any existing instance's GameObject is destroyed first, so only one
	/// attempt runs at a time.
	/// </summary>
	static public void CreateRoomIn( RoomInfo _roomInfo , string _roomJoinPassword )
	{
		if ( s_instance != null )
		{
			GameObject.Destroy( s_instance.gameObject );
			s_instance = null;
		}

		DebugUtil.LogIxravio( "MissionRoomComm 既存の部屋に参加" );

		GameObject obj = new GameObject( "MissionRoomComm" );

		s_instance = obj.AddComponent<MissionRoomComm>();

		instance.StartRoomJoin( _roomInfo , _roomJoinPassword );
	}

	/// <summary>
	/// Starts a create attempt the same way. The state machine then stops in
	/// RoomCreateMissionSettingWait until MissionSettingNewRoom is called.
	/// </summary>
	static public void CreateNewRoom( RoomInfo _roomInfo )
	{
		if ( s_instance != null )
		{
			GameObject.Destroy( s_instance.gameObject );
			s_instance = null;
		}

		DebugUtil.LogIxravio( "MissionRoomComm 新たな部屋を作成" );

		GameObject obj = new GameObject( "MissionRoomComm" );

		s_instance = obj.AddComponent<MissionRoomComm>();

		instance.StartRoomCreate( _roomInfo );
	}

	/// <summary>
	/// Hands the mission and password to the running instance, and does nothing when no instance
	/// exists. The values are picked up by the next Update that runs in
	/// RoomCreateMissionSettingWait.
	/// </summary>
	static public void MissionSettingNewRoom( MissionList.MissionInfo _missionInfo , string _password )
	{
		if ( s_instance == null  )
		{
			return;
		}

		DebugUtil.LogMenu( "NewRoomCreateComm bossType = " + _missionInfo.bossType + " rank = " + _missionInfo.rank );

		s_instance.MissionSetting( _missionInfo , _password );
	}


	public enum RoomInResult
	{
		Wait,
		Success ,
		Failed,
		FailedEmpty,
		Drop ,
	}

	public enum RoomInType
	{
		Invalid ,
		Create ,
		Join , 
	}



	public State m_state;

	RoomInfo m_roomInfo;
	MissionList.MissionInfo m_missionInfo;


	// 作成か加入か
	public bool isRoomInEnd
	{
		get
		{
			switch ( m_roomInType )
			{
			case RoomInType.Create:
			case RoomInType.Join:
				if ( m_roomCreateResult != RoomInResult.Wait )
				{
					return true;
				}
				break;
			}

			return false;
		}
	}

	public RoomInResult roomInResult { get { return m_roomCreateResult; } }


	public RoomInType m_roomInType;

	void StartRoomJoin( RoomInfo _roomInfo , string _inputPassword )
	{
		m_roomInType = RoomInType.Join;
		m_roomCreateResult = RoomInResult.Wait;
		m_state = State.RoomJoinFirstCheckStart;
		m_roomInfo = _roomInfo;
		m_roomJoinPassword = _inputPassword;
	}
	void StartRoomCreate( RoomInfo _roomInfo )
	{
		m_roomInType = RoomInType.Create;
		m_roomCreateResult = RoomInResult.Wait;
		m_state = State.RoomCreateRoomInStart;
		m_roomInfo = _roomInfo;
	}
	/// <summary>
	/// Only stores the values and raises the flag. A call made before room entry has finished is
	/// therefore still honoured once RoomCreateMissionSettingWait is reached.
	/// </summary>
	void MissionSetting( MissionList.MissionInfo _missionInfo , string _password )
	{
		m_missionInfo = _missionInfo;
		m_createPassword = _password;
		m_createSettingEnable = true;
	}

	OnlineBehaviour m_onlineBehaviour;

	string m_createPassword = null;
	bool m_createSettingEnable = false;

	bool m_dropRoom = false;

	string m_roomJoinPassword;

	/// <summary>
	/// Only sets a flag, which is read solely in RoomCreateMissionSettingWait; in other states it
	/// has no effect.
	/// </summary>
	public void DropRoomRequest()
	{
		DebugUtil.LogIxravio( "退室リクエスト" );

		m_dropRoom = true;
	}


	/// <summary>
	/// Queues command 3 with the bitwise complement of the room number, adding
	/// PASSWORD_ARRAY_MAX_LENGTH first for a create. For room 5, a join sends (byte)~5 = 250 and a
	/// create sends (byte)~37 = 218.
	/// </summary>
	void RequestRoomIn( int _roomNo , bool newroom_request )
	{
		DebugUtil.LogIxravio( "RequestRoomIn " + _roomNo );

		byte req;
		if ( newroom_request == true )
			req = (byte)~(_roomNo + PASSWORD_ARRAY_MAX_LENGTH);
		else
			req = (byte)~_roomNo;
		
		m_onlineBehaviour.setCommQueue( 3 , req );
	}

	/// <summary>
	/// Registers this component as the static instance and caches OnlineBehaviour, which the
	/// request and wait states use.
	/// </summary>
	void Awake()
	{
		s_instance = this;

		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	/// <summary>
	/// Clears the static reference only while it still points here, so destroying an old instance
	/// cannot wipe out a newer one.
	/// </summary>
	void OnDestroy()
	{
		if ( s_instance == this )
		{
			s_instance = null;
		}
	}

	void Start()
	{
	}

	/// <summary>
	/// Runs at most one state step per frame. Init, Active and Failed do nothing, so the component
	/// sits idle once the attempt has finished.
	/// </summary>
	void Update()
	{
		switch ( m_state )
		{
		case State.Init:
			break;

		case State.RoomCreateRoomInStart:
			UpdateRoomCreateRoomInStart();
			break;

		case State.RoomCreateRoomInWait:
			UpdateRoomCreateRoomInWait();
			break;

		case State.RoomCreateMissionSettingWait:
			UpdateRoomCreateMissionSettingWait();
			break;

		case State.RoomCreateStart:
			UpdateRoomCreateStart();
			break;

		case State.RoomCreateWait:
			UpdateRoomCreateWait();
			break;

		case State.RoomJoinFirstCheckStart:
			UpdateRoomJoinFirstCheckStart();
			break;

		case State.RoomJoinFirstCheckWait:
			UpdateRoomJoinFirstCheckWait();
			break;

		case State.RoomJoinRoomInStart:
			UpdateRoomJoinRoomInStart();
			break;

		case State.RoomJoinRoomInWait:
			UpdateRoomJoinRoomInWait();
			break;

		case State.RoomJoinEmptyCheckWait:
			UpdateRoomJoinEmptyCheckWait();
			break;

		case State.RoomJoinEmptyErrorDropWait:
			UpdateRoomJoinEmptyErrorDropWait();
			break;

		case State.Active:
			break;

		}
	}

	void UpdateRoomCreateRoomInStart()
	{
		RequestRoomIn( m_roomInfo.roomNo , true );

		m_state = State.RoomCreateRoomInWait;
	}

	/// <summary>
	/// Once the queue is empty, reads and clears the result slot for command 3. Any value other
	/// than 127 fails the create.
	/// </summary>
	void UpdateRoomCreateRoomInWait()
	{
		// 通信キューが0になるまで待つ
		if ( m_onlineBehaviour.getCommQueue() > 0 )
			return;

		{
			byte _err = m_onlineBehaviour.Get_C_result( 3 );

			m_onlineBehaviour.Clear_C_result( 3 );

			DebugUtil.LogIxravio( "入室結果：" + (enumERR_CODE)_err );
			if ( _err != 127 )
			{
				m_state = State.Failed;
				m_roomCreateResult = RoomInResult.Failed;

				return;
			}
		}
		m_state = State.RoomCreateMissionSettingWait;
	}


	/// <summary>
	/// A drop request queues command 3 with 0 and ends the attempt as Drop at once, without waiting
	/// for that command to drain.
	/// </summary>
	void UpdateRoomCreateMissionSettingWait()
	{
		if ( m_dropRoom )
		{
			DebugUtil.LogIxravio( "部屋から抜けます" );
			m_onlineBehaviour.setCommQueue( 3, 0 );

			m_roomCreateResult = RoomInResult.Drop;
			m_state = State.Failed;
			return;
		}

		if ( !m_createSettingEnable )
			return;

		m_state = State.RoomCreateStart;
	}

	/// <summary>
	/// Moves to RoomCreateWait before doing anything else, so this step runs only once. It zeroes
	/// the shared room data buffer and fills in byte 1, the mission fields at bytes 16 to 18, the
	/// leader name from offset 64 and the password from offset 96. It then queues command 147 to
	/// send the buffer.
	/// </summary>
	void UpdateRoomCreateStart()
	{
		m_state = State.RoomCreateWait;

		byte[] _roomData = m_onlineBehaviour.getRoomData();

		for ( int i = 0 ; i < _roomData.Length ; i++ )
		{
			_roomData[i] = 0;
		}

		s_selectMission = m_missionInfo;
		s_selectRoomInfo = m_roomInfo;

		DebugUtil.LogIxravio( "部屋作成リクエストを通信 BossType = " + m_missionInfo.bossType + ", Rank = " + m_missionInfo.rank);
		//部屋の状態を作成中にする。
		_roomData[1] = 4;
		//待機室の人から状態が見えているボスの種類
		_roomData[16] = (byte)m_missionInfo.bossType;
		//ランク
		_roomData[17] = (byte)m_missionInfo.rank;
		//ミッション番号
		_roomData[18] = (byte)m_missionInfo.missionNo;


		{
			//リーダの名前

			string _readerName = PlayerData.instance.ActiveCharacterData.name;

			// UTF-16 uses two bytes per character and the copy is capped at 30 bytes. A
			// 20-character name gives 40 bytes, of which 30 are copied, leaving 15 characters.
			byte[] _readerNameByteArray = System.Text.Encoding.Unicode.GetBytes( _readerName );

			int _copyLength = _readerNameByteArray.Length;
			if ( _copyLength > 30 )
			{
				_copyLength = 30;
			}

			if ( _copyLength > 0 )
			{
				Array.Copy( _readerNameByteArray , 0 , _roomData , 64 , _copyLength );
			}

			// Zeroes the rest of the 32-byte name slot up to offset 96. A 30-byte name leaves
			// bytes 94 and 95 cleared.
			Array.Clear( _roomData , 64 + _copyLength , PASSWORD_ARRAY_MAX_LENGTH - _copyLength );
		}

		{
			// パスワードを書く
			int _passwordLength;
			// Copies only the bytes in use; the rest of the password slot is already zero from the
			// earlier clear.
			byte[] _passwordBytes = GetPasswordByteArray( m_createPassword , out _passwordLength );
			if ( _passwordBytes != null )
			{
				Array.Copy( _passwordBytes , 0 , _roomData , 96 , _passwordLength );
			}
		}

		m_onlineBehaviour.setCommQueue( 147 , 0/*0は未使用*/ );
	}

	/// <summary>
	/// Compares byte by byte. Arrays of different lengths log a warning and count as unequal.
	/// </summary>
	static public bool EqualsPassArray( byte[] _a1 , byte[] _a2 )
	{
		if ( _a1.Length != _a2.Length )
		{
			DebugUtil.LogWarningIxravio( "パスワード配列の長さが違う _a1= " + _a1.Length + " _a2 = " + _a2.Length );
			return false;
		}

		for ( int i = 0 ; i < _a1.Length ; i++ )
		{
			if ( _a1[i] != _a2[i] )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Extracts the 32-byte password slot that UpdateRoomCreateStart writes at offset 96.
	/// </summary>
	static public byte[] GetReceivePasswordByteArray( byte[] _roomData )
	{
		byte[] _recvArray = new byte[PASSWORD_ARRAY_MAX_LENGTH];

		Array.Copy( _roomData , 96 , _recvArray , 0 , PASSWORD_ARRAY_MAX_LENGTH );

		return _recvArray;
	}

	/// <summary>
	/// Encodes the password as UTF-16 into a zero-filled 32-byte array, cut off at 30 bytes, and
	/// reports the bytes used in _length. For example, "ab" gives 4 bytes followed by 28 zeros.
	/// </summary>
	static public byte[] GetPasswordByteArray( string _password , out int _length )
	{
		byte[] _passwordBytes = System.Text.Encoding.Unicode.GetBytes( _password );
		byte[] _retBytes = new byte[PASSWORD_ARRAY_MAX_LENGTH];

		int _copyLength = _passwordBytes.Length;
		if ( _copyLength > 30 )
		{
			_copyLength = 30;
		}

		_length = _copyLength;
		Array.Clear( _retBytes , 0 , _retBytes.Length );
		Array.Copy( _passwordBytes , _retBytes , _copyLength );// コピー

		return _retBytes;
	}


	/// <summary>
	/// Success is reported only after command 147 has left the queue.
	/// </summary>
	void UpdateRoomCreateWait()
	{
		if ( m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}

		DebugUtil.LogIxravio( "ミッション設定送信終了しました" );

		m_state = State.Active;

		m_roomCreateResult = RoomInResult.Success;
	}


	/// <summary>
	/// Queues command 19 with the complemented room number. A return value of zero or below is only
	/// logged, and the state still advances.
	/// </summary>
	void UpdateRoomJoinFirstCheckStart()
	{
		{
			byte _req = (byte)~m_roomInfo.roomNo;
			if ( m_onlineBehaviour.setCommQueue( 19 , _req ) <= 0 )
			{
				DebugUtil.LogWarning( "setCommQueue エラー？" );
			}
		}

		m_state = State.RoomJoinFirstCheckWait;
	}

	/// <summary>
	/// After the queue drains, re-reads this room's data. A null result or a first byte of 255
	/// means it keeps waiting on later frames. A first byte of 0, or byte 16 at 11 or above, ends
	/// the attempt as FailedEmpty.
	/// </summary>
	void UpdateRoomJoinFirstCheckWait()
	{
		if ( m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}

		{
			byte _roomNo = (byte)m_roomInfo.roomNo;
			byte[] _roomData = m_onlineBehaviour.getRoomData( _roomNo );
			if ( _roomData == null )
			{
				return;
			}

			if ( _roomData[0] == 255 )
			{
				return;
			}



			if ( ( _roomData[16] >= 11 ) || ( _roomData[0] == 0 ) )
			{
				// 存在していない
				DebugUtil.LogIxravio( "入ろうとしたら空室になってました" );
				m_roomCreateResult = RoomInResult.FailedEmpty;
				m_state = State.Failed;
				return;
			}

			{
				// Decodes the fresh data so that it can be checked against the room the caller
				// selected. A changed password, rank, boss type or password setting is reported as
				// FailedEmpty, the same as an empty room.
				RoomInfo _checkRoomInfo;
				RoomList.CoomDataToRoomInfo( _roomData , _roomNo , out _checkRoomInfo );

				DebugUtil.LogIxravio( "入室前の確認" );

				{
					// 部屋の合言葉確認
					int _inputPasswordLength;
					// The typed password is encoded with GetPasswordByteArray and compared byte by
					// byte with the passwordArray of the selected room.
					byte[] _inputPasswordBytes = GetPasswordByteArray( m_roomJoinPassword , out _inputPasswordLength );

					byte[] _selectPasswordBytes = m_roomInfo.passwordArray;

					if ( !EqualsPassArray( _inputPasswordBytes , _selectPasswordBytes ) )
					{
						DebugUtil.LogIxravio( "パスワード設定が変わっています" );

						m_roomCreateResult = RoomInResult.FailedEmpty;
						m_state = State.Failed;
						return;
					}
				}


				{
					// 入って見ないとわからないのはじかれるケース
					// ミッションの階級が違う
					if ( _checkRoomInfo.rank != m_roomInfo.rank
						|| _checkRoomInfo.bossType != m_roomInfo.bossType
						|| _checkRoomInfo.password != m_roomInfo.password )
					{
						DebugUtil.LogIxravio( "入ろうとしたら部屋設定が変わっていました" );
						m_roomCreateResult = RoomInResult.FailedEmpty;
						m_state = State.Failed;
						return;
					}
				}
			}
		}

		m_state = State.RoomJoinRoomInStart;
	}

	/// <summary>
	/// Records the room number in the static room info before the join request is sent.
	/// </summary>
	void UpdateRoomJoinRoomInStart()
	{
		s_selectRoomInfo.roomNo = m_roomInfo.roomNo;
		RequestRoomIn( m_roomInfo.roomNo, false );

		m_state = State.RoomJoinRoomInWait;
	}

	/// <summary>
	/// On result 127, queues another command 19 to re-read the room after entry. Any other value
	/// fails the attempt and logs the error code.
	/// </summary>
	void UpdateRoomJoinRoomInWait()
	{
		// 通信キューが0になるまで待つ
		if ( m_onlineBehaviour.getCommQueue() > 0 )
			return;

		{
			byte _err = m_onlineBehaviour.Get_C_result( 3 );
			m_onlineBehaviour.Clear_C_result( 3 );
			if ( _err == 127 )
			{
				//入室成功
				//次に入室した部屋に空室が無いことを確認する
				byte req = (byte)~m_roomInfo.roomNo;
				m_onlineBehaviour.setCommQueue( 19 , req );

				m_state = State.RoomJoinEmptyCheckWait;
			}
			else
			{
				//入室失敗
				m_state = State.Failed;
				m_roomCreateResult = RoomInResult.Failed;
				DebugUtil.LogIxravio( "入室失敗 ErrorCode = " + _err );
			}
		}
	}

	/// <summary>
	/// If the room turns out empty after entry, the client leaves with command 3 and 0, and the
	/// failure is reported once that leave has drained.
	/// </summary>
	void UpdateRoomJoinEmptyCheckWait()
	{
		if ( m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}

		byte[] _roomData = m_onlineBehaviour.getRoomData( (byte)m_roomInfo.roomNo );
		if ( _roomData[0] == 0 )
		{
			//空室になっていた
			DebugUtil.LogIxravio( "入室しようとした部屋が空室になったため失敗扱いとし、部屋から抜けます" );

			//空室になっていたら入室失敗としたいので、部屋から抜けます
			m_onlineBehaviour.setCommQueue( 3 , 0 );
			m_state = State.RoomJoinEmptyErrorDropWait;
		}
		else
		{
			m_state = State.Active;
			m_roomCreateResult = RoomInResult.Success;

			{
				//ミッション設定を取得する必要がある
				byte[] _changeRoomData = m_onlineBehaviour.getRoomData();

				// Byte 18 holds the mission number written by the room's creator; it is read from
				// the current room data to find the mission.
				byte _changeMissionNo = _changeRoomData[18];

				s_selectMission = MissionList.instance.GetMissionByMissionNo( _changeMissionNo );

				DebugUtil.LogIxravio( "入室成功 boss = " + s_selectMission.bossType );
			}
		}
	}


	/// <summary>
	/// Reports FailedEmpty only after the leave request has left the queue.
	/// </summary>
	void UpdateRoomJoinEmptyErrorDropWait()
	{
		if ( m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}

		m_state = State.Failed;
		m_roomCreateResult = RoomInResult.FailedEmpty;
	}
}
