/*
 * Lists logged-in members with a room or lobby icon in a draggable panel built by cloning template
 * objects, polling OnlineBehaviour on the same Idle/Wait timer cycle (request 22, then wait for an
 * empty queue). Start remembers the panel template's parent, then detaches and deactivates that
 * template and deactivates the label template. Each completed request runs RefreshName, which
 * rebuilds the parallel name and room lists. RefreshDisp then destroys the previous panel and
 * labels and clones a fresh panel with one label per member, leaving scrolling to the panel.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// オンラインGUI:ログイン者名前
/// </summary>
public sealed class GUILoginUserNameGUI : MonoBehaviour
{
	public Vector3 m_position;					// 全体座標
	public Vector3 m_firstFontOffset;			// 左上のオフセット
	public Vector3 m_lineOffset;				// x,yでの各ステータス間オフセット
	public Vector3 m_roomNameOffset;
	/// <summary>
	/// Both templates stay inactive, and only their clones are activated.
	/// </summary>
	public GameObject m_labelTemplate;			// labelの複製用
	public GameObject m_dragPanelTemplate;		// Panelの複製用
	private GameObject m_currentPanel;
	/// <summary>
	/// Tracks every label clone so the next RefreshDisp can destroy it.
	/// </summary>
	private FlexArray<GameObject> m_currentName;

	/// <summary>
	/// The panel template's original parent. Each new panel clone is attached here at local
	/// position zero.
	/// </summary>
	private Transform m_panelParent;
	
	private OnlineBehaviour		m_onlineBehaviour;

	private FlexArray<string>	m_name;
	private FlexArray<int>		m_roomNo;

	int							m_dispStart;			// 表示開始
	
	bool						m_chatButton;			// チャットイベントをしているか
	private Vector2				m_touchMove;			// 画面移動
	

	const int MAX_DISP = 12;

	private CommState 		m_commState;
	private float			m_commTimer;
	public  float			m_interval = 30.0f;

	private enum CommState
	{
		Idle,
		Wait,
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		m_currentName = new FlexArray<GameObject>();
	}

	/// <summary>
	/// 初期化後処理
	/// </summary>
	void Start ()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
	
		// The parent must be read before the next line clears it.
		m_panelParent = m_dragPanelTemplate.transform.parent;

		// The template is detached and deactivated so it stays out of the shown hierarchy while
		// remaining available for cloning.
		m_dragPanelTemplate.transform.parent = null;
		UnityUtil.SetActiveRelativeGameObject(m_dragPanelTemplate, false);

		UnityUtil.SetActiveRelativeGameObject(m_labelTemplate, false);
		
	}

	void Update()
	{
		UpdateComm();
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
				// The timer starts at 0, so the first frame already queues a request. Later
				// requests follow every m_interval seconds.
				m_commTimer -= Time.deltaTime;
				if(m_commTimer < 0.0f)
				{
					m_commTimer = m_interval;
					
					m_commState = CommState.Wait;
					m_onlineBehaviour.setCommQueue(22);
				}
				break;
			case CommState.Wait:
				// A nonzero queue count means the reply is still pending, so the state stays at
				// Wait.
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
			// Null entries are skipped first here. Room code 128 entries are decoded and logged,
			// then skipped, so they never reach the lists.
			int state = roomList[index];
			
			if(data == null)
			{
				continue;
			}
			
			string name = Encoding.GetEncoding("UTF-16").GetString(data);
			
			DebugUtil.LogIxravio("Room NO = "+ state + " (outOfLobby = " + 128 + " name = " + name );
			if(state == 128)
			{
				continue;
			}
			
			
			m_name.PushBack(name);
			m_roomNo.PushBack(state);
			
		}
		
		
		
		// 最近の名前は最後 ポジション調整
		int listCount = m_name.Length;
		
		// This clamps the saved start position to the last full page. For example, 15 names give a
		// limit of 3.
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

		// メモリリーク対策
		if(m_currentPanel != null)
		{
			// Each refresh builds a whole new panel, so the old panel and every tracked label are
			// destroyed first and the tracking list is emptied.
			UnityEngine.Object.Destroy(m_currentPanel);
		}
		foreach(GameObject obj in m_currentName)
		{
			UnityEngine.Object.Destroy(obj);
		}
		m_currentName.EraseAll();

		// --------------------------------------------------------
		
		m_currentPanel = GameObject.Instantiate(m_dragPanelTemplate) as GameObject;
		// The clone is attached under the template's original parent and reset to local zero.
		m_currentPanel.transform.parent = m_panelParent;
		m_currentPanel.transform.localPosition = Vector3.zero;
		
		UnityUtil.SetActiveRelativeGameObject(m_currentPanel, true);
	
		
		// Labels are stacked from m_position by adding m_lineOffset each time. For example, with a
		// line offset of (0,-30,0), the third label sits at m_position.y − 60.
		Vector3 offset = m_position;
		// Labels go under the UIDraggablePanel inside the clone, so the panel template must
		// contain one for drag to be non-null.
		UIDraggablePanel drag = m_currentPanel.GetComponentInChildren<UIDraggablePanel>();
		Transform parent = drag.transform;
		for(int i=0; i<m_name.Length; ++i)
		{
			int listIndex = i;

			int roomNo = m_roomNo[listIndex];
			
			GameObject obj = GameObject.Instantiate(m_labelTemplate) as GameObject;
			UnityUtil.SetActiveRelativeGameObject(obj, true);
			m_currentName.PushBack(obj);
			
			UILabel label = obj.GetComponentInChildren<UILabel>();
			GUILoginUserNameIcon icon = obj.GetComponentInChildren<GUILoginUserNameIcon>();

			obj.transform.parent = parent;
			obj.transform.localPosition = offset;
			// The scale is reset to one after reparenting, so the label keeps unit scale under the
			// panel.
			obj.transform.localScale = Vector3.one;
			
			
			if(label != null)
			{
				label.text = m_name[listIndex];
			}
			
			// とりあえずの目印
			if(roomNo == 255)
			{
				// The icon is used without a null check, so the label template must contain a
				// GUILoginUserNameIcon. Code 255 shows the lobby, and other codes show their value
				// plus one.
				icon.SetLobby();
			}
			else
			{
				icon.SetRoom(m_roomNo[listIndex]+1); // +1で表示は1オリジンに調整
			}

			offset += m_lineOffset;
		}

		// ナゾですが、テンプレートを複製しなおした場合はアップデート通知をするらしい
		drag.UpdateScrollbars(true);
	}
	
	
}
