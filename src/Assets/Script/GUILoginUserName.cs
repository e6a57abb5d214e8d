/*
 * Lists logged-in members, up to twelve at a time, in fixed label rows with a room or lobby icon
 * beside each name, and refreshes the list from OnlineBehaviour on a timer. Update drives a
 * two-state cycle. In Idle it counts m_commTimer down, then queues request 22 and moves to Wait.
 * In Wait it polls until the queue is empty, then RefreshName rebuilds the parallel name and room
 * lists and RefreshDisp writes the window of rows that begins at m_dispStart. Dragging on a blank
 * button shifts m_dispStart one row per fixed distance, and each frame Update shows a scroll arrow
 * when rows lie above or below the window.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// オンラインGUI:ログイン者名前
/// </summary>
public sealed class GUILoginUserName : MonoBehaviour
{
	public Vector3 m_position;					// 全体座標
	public Vector3 m_firstFontOffset;			// 左上のオフセット
	public Vector3 m_lineOffset;				// x,yでの各ステータス間オフセット
	public Vector3 m_roomNameOffset;
	
	MenuDragButton				m_buttonChatScroll;		// ドラッグスクロール用ボタン

	SystemFont[]				m_font;					// 表示用フォント
	GUILoginUserNameIcon[]		m_userIcon;				// ユーザーアイコン
	private OnlineBehaviour		m_onlineBehaviour;

	/// <summary>
	/// m_name and m_roomNo are filled together, so the same index refers to the same member in
	/// both. Both are null until the first RefreshName runs.
	/// </summary>
	private FlexArray<string>	m_name;
	private FlexArray<int>		m_roomNo;

	/// <summary>
	/// The index in m_name of the member shown in the first row. RefreshName and the touch handler
	/// keep it between 0 and the list length minus MAX_DISP.
	/// </summary>
	int							m_dispStart;			// 表示開始
	
	bool						m_chatButton;			// チャットイベントをしているか
	private Vector2				m_touchMove;			// 画面移動

	SpriteObject				m_spriteScrollUp;

	SpriteObject				m_spriteScrollDown;

	/// <summary>
	/// Receives, each frame, the number of members from the window start to the end of the list.
	/// </summary>
	public int 					m_debug;

	/// <summary>
	/// The number of rows. Start looks up children named font1 to font12 and icon1 to icon12 to
	/// match it.
	/// </summary>
	const int MAX_DISP = 12;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		m_font = new SystemFont[MAX_DISP];
		m_userIcon = new GUILoginUserNameIcon[MAX_DISP];
		
		m_buttonChatScroll = transform.FindChild("BlankButton").GetComponent<MenuDragButton>();
		m_spriteScrollUp = transform.FindChild("sprite_Username_up").GetComponent<SpriteObject>();
		m_spriteScrollDown = transform.FindChild("SpriteScrollBar").GetComponent<SpriteObject>();
	}

	/// <summary>
	/// 初期化後処理
	/// </summary>
	void Start ()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
		
		// The first row sits at m_position plus m_firstFontOffset, and each later row adds
		// m_lineOffset. For example, with a line offset of (0,-20,0), row 3 lands 40 units below
		// row 1.
		Vector3 position = m_position + m_firstFontOffset;

		m_buttonChatScroll.onTouchStart += OnTouchStart;
		m_buttonChatScroll.onTouch += OnTouchMove;
	
		m_spriteScrollUp.visible = false;	
		m_spriteScrollDown.visible = false;
		
		Vector3 iconOffset = Vector3.zero;
		for(int i=0; i<MAX_DISP; ++i)
		{
			m_font[i] = transform.FindChild("font"+ (i+1).ToString()).GetComponent<SystemFont>();
			m_font[i].position = position;

			m_userIcon[i] = transform.FindChild("icon"+ (i+1).ToString()).GetComponent<GUILoginUserNameIcon>();
			m_userIcon[i].Move(iconOffset);

			position += m_lineOffset;
			iconOffset += m_lineOffset;
		}
	}

	void Update()
	{
		if(m_name != null)
		{
			int memberCount = m_name.Length;

			// The up arrow shows only when at least one member is scrolled out above the window.
			if(m_dispStart <= 0)
			{
				m_spriteScrollUp.visible = false;
			}
			else
			{
				m_spriteScrollUp.visible = true;
			}

			// size counts the members from the window start to the end of the list. For example,
			// with 15 members and a start of 2, size is 13, which exceeds 12, so the down arrow
			// shows.
			int size = memberCount - m_dispStart;

			m_debug = size;

			
			if(size > MAX_DISP)
			{
				m_spriteScrollDown.visible = true;
			}
			else
			{
				m_spriteScrollDown.visible = false;
			}

		}
		UpdateComm();
	}
	/// <summary>
	/// m_commTimer starts at 0, so the first Update already drops it below zero and queues a
	/// request. After that, m_interval seconds separate requests.
	/// </summary>
	private CommState 		m_commState;
	private float			m_commTimer;
	public  float			m_interval = 30.0f;

	private enum CommState
	{
		Idle,
		Wait,
	}

	// リストの同期を行うステップ
	private void UpdateComm()
	{
		if(m_onlineBehaviour == null)
		{
			return;
		}
		switch(m_commState)
		{
			case CommState.Idle:
				m_commTimer -= Time.deltaTime;
				// The timer is reset when the request is queued, so the interval runs from
				// sending, not from the reply.
				if(m_commTimer < 0.0f)
				{
					m_commTimer = m_interval;

					m_commState = CommState.Wait;
					m_onlineBehaviour.setCommQueue(22);
				}
				break;
			case CommState.Wait:
				// A nonzero queue count means the request is still pending. Returning keeps the
				// state at Wait for the next frame.
				if(m_onlineBehaviour.getCommQueue() > 0)
				{
					return;
				}
				m_commState = CommState.Idle;
				RefreshName();
				break;
		}
	}
	// ログイン者の名前を最新に更新する
	private void RefreshName()
	{
		// The lists are replaced before the fetch. If either source list is null, the method
		// returns with both lists empty and skips RefreshDisp, so the rows keep their old text
		// until a later refresh.
		m_name = new FlexArray<string>();
		m_roomNo = new FlexArray<int>();

		byte[][] list = m_onlineBehaviour.getMemberlist();
		byte[] roomList = m_onlineBehaviour.getMemberlist_room();

		if(list == null)
		{
			DebugUtil.LogIxravio("MemberList is null");
			return;
		}
		if(roomList == null)
		{
			DebugUtil.LogIxravio("RoomList is null");
			return;
		}
		
		DebugUtil.LogIxravio("Start MemberListOutput Count = " + list.Length.ToString());

		for(int index=0; index<list.Length; ++index)
		{
			byte[] data = list[index];
			// The room list is read at the same index as the name list. Entries with room code
			// 128, which the log labels outOfLobby, are skipped before their data is checked.
			int state = roomList[index];

			if(state == 128)
			{
				continue;
			}

			if(data == null)
			{
				continue;
			}
			
			// The bytes are decoded as UTF-16, which .NET reads as little-endian.
			string name = Encoding.GetEncoding("UTF-16").GetString(data);

			DebugUtil.LogIxravio("Room NO = "+ state + " (outOfLobby = " + 128 + " name = " + name );

			m_name.PushBack(name);
			m_roomNo.PushBack(state);

		}



		// 最近の名前は最後 ポジション調整
		int listCount = m_name.Length;
		
		// This clamps the window so it never starts past the last full page. For example, with 20
		// names the limit is 8 and a start of 10 becomes 8. With 5 names the limit is 0.
		int listDispStart = listCount - MAX_DISP;
		if(listDispStart < 0)
		{
			listDispStart = 0;
		}
		
		// 表示スタートを調整
		if(m_dispStart > listDispStart)
		{
			m_dispStart = listDispStart;
			
		}

		RefreshDisp();
	}
	
	/// <summary>
	/// 表示更新
	/// </summary>
	private void RefreshDisp()
	{
		if(m_name == null)
		{
			return;
		}

		// 取得前です
		if(m_roomNo == null)
		{
			return;
		}

		// フォントクリア
		for(int i=0; i<m_font.Length; ++i)
		{
			// Every row is blanked and its icon hidden first, so rows beyond the end of the list
			// stay empty.
			m_font[i].text = string.Empty;
			m_userIcon[i].visible = false;
		}
		
		// 書き込み
		for(int i=0; i<m_font.Length; ++i)
		{
			int listIndex = i + m_dispStart;
			
			if(listIndex >= m_name.Length)
			{
				break;
			}
			
			if(listIndex < m_name.Length)
			{
				m_font[i].text = m_name[listIndex];
			}
			if(listIndex < m_roomNo.Length)
			{
				// とりあえずの目印
				if(m_roomNo[listIndex] == 255)
				{
					// Code 255 is drawn as the lobby. Any other code is passed on as a room number
					// plus one.
					m_userIcon[i].SetLobby();
				}
				else
				{
					m_userIcon[i].SetRoom(m_roomNo[listIndex]+1); // +1で表示は1オリジンに調整
				}

			}
		}

	}
	
	/// <summary>
	/// スクロール通知
	/// </summary>
	/// <param name="scrollBar">スクロールバー</param>
	void onScrollChange(MenuScrollBar _scrollBar)
	{
		// The scroll rate is mapped onto the range 0 to listCount minus MAX_DISP, truncated toward
		// zero. For example, 20 names at rate 0.5 give a start of 4. The rows are redrawn only
		// when the start actually changes.
		int listCount = m_name.Length;
		
		int maxScroll = listCount - MAX_DISP;
		
		// ポジションを計算して表示を書き換え
		int nextOffset = (int)(maxScroll * _scrollBar.scrollRate);

		int prev = m_dispStart;

		m_dispStart = nextOffset;
		
		if(prev != m_dispStart)
		{
			RefreshDisp();
		}

	}

	// 移動開始
	void OnTouchStart(CommonTouch _touch)
	{
		// Each new touch clears the accumulated drag, so leftover movement from an earlier drag
		// never adds a step.
		m_touchMove = Vector2.zero;
	}

	// 移動
	void OnTouchMove(CommonTouch _touch)
	{
		if(m_name == null)
		{
			return;
		}

		int listCount = m_name.Length;
		int maxScroll = listCount - MAX_DISP;

		// When every name fits, the window is pinned at 0.
		if(listCount <= MAX_DISP)
		{
			maxScroll = 0;
		}

		m_touchMove += _touch.virtualDeltaPosition;

		

		// 一定距離になったら移動する
		float oneMove = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize(20.0f);
		
		// The step is 20 sprite units converted to virtual-screen units. Each call moves at most
		// one row and keeps the remainder. For example, an accumulated 45 against a step of 20
		// moves one row now and leaves 25, which moves another row on the next call. A positive y
		// drag increases m_dispStart.
		if(Mathf.Abs(m_touchMove.y) > oneMove)
		{
			DebugUtil.LogIxravio("TouchMove now" + m_dispStart + ", max = " + maxScroll);

			if(m_touchMove.y > 0)
			{
				m_touchMove.y -= oneMove;
				++m_dispStart;
				if(m_dispStart > maxScroll)
				{
					m_dispStart = maxScroll;
				}
			}
			else
			{
				m_touchMove.y += oneMove;
				--m_dispStart;
				if(m_dispStart < 0)
				{
					m_dispStart = 0;
				}
			}
		}
		// The rows are redrawn on every move event, even when no step occurred.
		RefreshDisp();

	}

}
