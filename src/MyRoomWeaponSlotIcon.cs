/*
 * Shows the weapon in slot m_slotNo of the active character as a draggable icon and reports taps
 * on it. Update redraws the sprite whenever the slot's body id differs from the one last drawn.
 * Releasing a press fires pushWeaponEvent unless it was a drag longer than
 * InputTouchProxy.pushTime. Releasing after a drag puts the icon back and sends
 * OnDropWeaponSlotSingle to the collider NGUI last hit, so another slot icon swaps itself with
 * this slot. Every slot lookup goes through PlayerData.instance.ActiveCharacterData.
 */
using UnityEngine;

public sealed class MyRoomWeaponSlotIcon : MonoBehaviour
{
	public int m_slotNo;		//何個目のスロットか(これで台座に表示する武器を切り替える)
	public UISprite m_icon;
	public UIRoot m_root;

	/// <summary>
	/// Body id last drawn, or -1 for an empty slot; Update compares it with the slot's current body
	/// id each frame.
	/// </summary>
	short m_oldBody;

	private bool m_IsDragging = false;
	private Transform m_trans;
	private float m_pushTimer;
	private Vector3 m_dragSvaePosition;
	private ItemBoxWeaponSingle m_weaponSingle;

	public delegate void PushWeaponEvent(ItemBoxWeaponSingle _weaponSingle);
	PushWeaponEvent m_pushWeaponEvent;
	/// <summary>
	/// A += on this property reads, combines and writes back, so MyRoomWeaponScene can attach its
	/// handler.
	/// </summary>
	public PushWeaponEvent pushWeaponEvent
	{
		get
		{
			return m_pushWeaponEvent;
		}
		set
		{
			m_pushWeaponEvent = value;
		}
	}


	//ドラッグのフラグを立てるかどうか
	private bool m_enableDrag = true;
	public bool enableDrag
	{
		get
		{
			return m_enableDrag;
		}
		set
		{
			m_enableDrag = value;
		}
	}

	//武器倉庫から武器スロットへドロップされた時に呼ばれる
	void OnDropWeaponBoxSingle(ItemBoxWeaponSingle _itemBoxSingle)
	{
		var character = PlayerData.instance.ActiveCharacterData;

		// The equip check runs first; a refused weapon is only logged and the slot is not changed.
		bool complete = character.EnableEquipWeapon(PlayerData.instance.itemBoxWeapon, _itemBoxSingle.index);
		if(complete == true)
		{
			character.SetWeaponSlot(m_slotNo, _itemBoxSingle.index, PlayerData.instance.itemBoxWeapon, OnlineBehaviour.Instance());
			DebugUtil.LogIxravio("装備変更");
		}
		else
		{
			DebugUtil.Log("装備できない武器です");
		}
	}

	bool isEmpty
	{
		get
		{
			ItemBoxWeaponSingle weaponSingle = PlayerData.instance.ActiveCharacterData.GetWeaponSlot(m_slotNo);
			// A missing slot entry counts as empty, so it can be neither dragged nor pressed.
			if (weaponSingle == null)
			{
				return true;
			}
			return weaponSingle.isEmpty;
		}
	}

	void Awake()
	{
		m_trans = transform;
	}

	void Start()
	{
		UpdateSprite();
	}

	
	void Update()
	{
		m_pushTimer += Time.deltaTime;

		ItemBoxWeaponSingle param = PlayerData.instance.ActiveCharacterData.GetWeaponSlot(m_slotNo);
		// Only the body id is compared, so a change that keeps the same body does not redraw the
		// icon.
		if (param.idBody != m_oldBody)
		{
			UpdateSprite();
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if (enableDrag == false)
		{
			return;
		}
		
		// The first OnDrag only starts the drag by saving the position and resetting the timer;
		// movement is applied from the next call on.
		if (!m_IsDragging)
		{
			//空っぽの場合は何もしない
			if(isEmpty)
			{
				return;
			}
			DebugUtil.LogIxravio("DragStart currentTouchID = " + UICamera.currentTouchID);
			m_IsDragging = true;
			m_dragSvaePosition = m_trans.position;
			m_pushTimer = 0;
		}
		else
		{
			Vector3 pos = delta;
			if (m_root != null)
			{
				// Turns screen pixels into UIRoot units. For example, with manualHeight 720 on a
				// 1440-pixel-high screen, a 10-pixel delta moves the icon 5 units.
				pos = delta * ((float)m_root.manualHeight / (float)Screen.height);
			}
			m_trans.localPosition += pos;
		}
	}
	
	
	void OnPress(bool isPressed)
	{
		if (enableDrag == false)
		{
			return;
		}
		//空っぽの場合は何もしない
		if(isEmpty)
		{
			return;
		}
		// Turning its own collider off while held keeps the icon out of hits, so the collider
		// found on release can be the one under it.
		Collider col = collider;
		
		if (col != null)
			col.enabled = !isPressed;
		if (!isPressed)
		{
			Drop();
		}
		
		//アイテム押下判定
		bool dragDecide = true;
		//ドラッグしてたら押したことに成らない

		if(m_IsDragging == true && m_pushTimer > InputTouchProxy.pushTime)
		{
			dragDecide = false;
		}
		m_IsDragging = false;

		if(isPressed == false && dragDecide == true)
		{
			if(m_pushWeaponEvent != null)
			{
				m_pushWeaponEvent(m_weaponSingle);
			}
		}
	}
	
	void Drop()
	{
		if (m_IsDragging)
		{
			// The icon goes back to where the drag began before the drop is reported.
			m_trans.position = m_dragSvaePosition;
		}
		//タッチ判定がついてないやつは反応しないはず
		Collider col = UICamera.lastHit.collider;
		
		if (col == null)
		{
			return;
		}
		if (col.gameObject != null)
		{
			// Objects without a receiver ignore the message.
			col.gameObject.SendMessage("OnDropWeaponSlotSingle", m_weaponSingle, SendMessageOptions.DontRequireReceiver);
		}
	}

	//武器スロットでドロップされたときに呼ばれる
	void OnDropWeaponSlotSingle(ItemBoxWeaponSingle _weaponSingle)
	{
		DebugUtil.LogIxravio("武器スロットと武器スロットの交換");
		// The dropped entry's containerLocalIndex is taken as the other slot's number.
		PlayerData.instance.ActiveCharacterData.SwapWeaponSlot(m_slotNo, _weaponSingle.containerLocalIndex, OnlineBehaviour.Instance());
	}

	void UpdateSprite()
	{
		var weaponSlot = PlayerData.instance.ActiveCharacterData.GetWeaponSlot(m_slotNo);
		m_weaponSingle = weaponSlot;
		//空っぽだったら何もしない
		if (weaponSlot.isEmpty)
		{
			m_oldBody = -1;
			m_icon.enabled = false;
			return;
		}

		WeaponParam param = weaponSlot.baseParam;
		// Without a param, m_oldBody is not updated, so Update calls UpdateSprite again every
		// frame while the body ids differ.
		if (param == null )
		{
			return;
		}
		m_oldBody = weaponSlot.idBody;

		m_icon.enabled = true;
		m_icon.spriteName = param.iconName;
	}
}
