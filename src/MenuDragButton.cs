/*
 * A menu button that can be tapped, dragged and dropped. Awake registers MenuUpdate with
 * MenuObjectManager under m_priority, and all of the button's input handling runs from that
 * callback. In the Idle state it registers a touch rectangle matching the sprite's screen area
 * with InputTouchProxy each update and switches to Drag only on a touch that has just begun. In
 * Drag the sprite follows the finger from its rest position, and the MenuDragTarget it overlaps
 * most becomes the drop target, with enter, stay and leave callbacks. On release a drop goes to
 * that target's onDrag; otherwise a short press fires onPush, the push animation and the sound.
 */
using UnityEngine;

/// <summary>
/// MenuDragButton.cs
/// ドラッグできるボタン
/// </summary>
[AddComponentMenu("Scripts/Menu/MenuDragButton")]
public sealed class MenuDragButton : MonoBehaviour
{
	enum State {
		Invalid,
		Idle,
		Drag,
	}

	public enum DragType {
		All,
		Vertical,
		Horizon,
	}

	const float DRAG_BORDER_MOVE		= 10.0f;
	
	// public
	public bool m_isActive	= false;	// アクティブか
	public bool m_enableDrag = true;
	public bool m_enableDragReceive		= false;	// ドラッグを受け取るかどうか
	public DragType m_dragType			= DragType.All;
	/// <summary>
	/// When set, UpdateDrag clamps the dragged sprite position to m_moveRect, which is given in
	/// screen coordinates and converted to sprite space each frame.
	/// </summary>
	public bool m_enableMoveRect		= false;
	public Rect m_moveRect;
	
	public SpriteObject m_sprite		= null;		// 対象のSprite
	public SpriteAnimation m_pushAnimationPrefab = null;	// 押したID
	public int m_itemNo					= 0;		// タップされたときに返すID

	public int m_itemNo2				= 0;		// タップされたときに返すID（２つ目）

	/// <summary>
	/// Passed to MenuObjectManager together with m_menuUpdate, and the same value is needed again
	/// to Erase the registration.
	/// </summary>
	public int m_priority				= 0;		// 優先度
	public SoundID m_pushSound			= SoundID.INVALID;


	// private
	State m_state									= State.Invalid;		// 状態
	/// <summary>
	/// Created in MenuUpdate from m_pushAnimationPrefab once a sprite exists, parented to this
	/// button and kept paused until a push restarts it.
	/// </summary>
	SpriteAnimation m_pushAnimation					= null;					// androidで新規作成した登録
	/// <summary>
	/// Rest position that drag offsets are added to, and where the sprite is put back after
	/// release; updated by Init and the spritePosition setter.
	/// </summary>
	Vector3 m_spSpriteFirstPosition					= Vector3.zero;			// 指で引き初めの位置
	/// <summary>
	/// Touch registration from InputTouchProxy; it is held across updates only while in the Drag
	/// state.
	/// </summary>
	InputTouchResource m_input						= null;					// タッチ情報


	/// <summary>
	/// Touch position in sprite coordinates when the drag began; the finger's distance from it is
	/// the sprite's offset.
	/// </summary>
	Vector2 m_spFirstTouchPosition					= Vector2.zero;			// 指で先行開始した位置

	/// <summary>
	/// Target currently under the dragged sprite; it is changed through SetDragTarget or cleared on
	/// leave, and receives onDrag on release.
	/// </summary>
	MenuDragTarget m_dragTarget						= null;					// ドレッグ先
	/// <summary>
	/// Snapshot of this button's own drop area taken when the touch begins, so its own overlap is
	/// measured against where it rested and not against the moving sprite.
	/// </summary>
	Rect m_dragStartReceiveArea						= new Rect(0.0f,0.0f,0.0f,0.0f);
	
	// 押したイベント
	public delegate void ButtonEvent(MenuDragButton _dragButton);
	/// <summary>
	/// NoDisp buttons have no sprite; GetSpriteArea returns m_noDispTouchArea for them, and Start
	/// calls Init(null) so that they become Idle and active.
	/// </summary>
	public enum ButtonType{Normal, NoDisp, }
	public ButtonType m_buttonType = ButtonType.Normal;
	public Rect m_noDispTouchArea = new Rect(0,0,0,0);
	ButtonEvent m_onPush				= null;
	
	// ドレッグ開始
	ButtonEvent m_onDragStart			= null;
	// ドレッグ中
	ButtonEvent m_onDragging			= null;
	// ドレッグエンド
	ButtonEvent m_onDragEnd				= null;

	// タッチイベント
	public delegate void TouchEvent(CommonTouch _touch);
	public delegate void TouchEventEnd();
	TouchEvent m_onTouchStart			= null;
	TouchEvent m_onTouch				= null;
	TouchEventEnd m_onTouchEnd			= null;

	float m_timer						= 0.0f;		// ボタンが押されてからの経過時間


	/// <summary>
	/// MenuDragTarget added to this object by CheckDragReceiver so that other buttons can drop onto
	/// this one; it is skipped in this button's own target search.
	/// </summary>
	MenuDragTarget m_myDragArea			= null;

	// メニュー更新
	MenuObjectManager.MenuUpdate m_menuUpdate	= null;


	/// <summary>
	/// Sets isActive false on each MenuDragButton found by GetComponentsInChildren; one that is
	/// mid-drag then ends on its next update through onTouchEnd, with no push or drop.
	/// </summary>
	public static void StopAllButton(GameObject _parent)
	{
		MenuDragButton[]  buttons = _parent.transform.GetComponentsInChildren <MenuDragButton>();
		if(buttons == null) {
			return;
		}
		
		foreach(MenuDragButton b in buttons) {
			b.isActive = false;
		}
	}
	
	//--------------------------
	//デバッグ用
	public MenuDragTarget m_debugTarget		= null;
	/// <summary>
	/// Written on each drag frame with the self-overlap comparison, for inspection only.
	/// </summary>
	public bool m_debugCrossSelf		= false;
	public float m_debugCrossArea		= 0;
	//--------------------------
	
	/// <summary>
	/// サウンドID
	/// </summary>
	public SoundID soundID {
		set {
			m_pushSound = value;
		}
		get {
			return m_pushSound;
		}
	}

	/// <summary>
	/// アイテムNo
	/// </summary>
	public int itemNo {
		set {
			m_itemNo = value;
		}
		get {
			return m_itemNo;
		}
	}

	public int itemNo2 {
		set {
			m_itemNo2 = value;
		}
		get {
			return m_itemNo2;
		}
	}

	/// <summary>
	/// 優先度を返す
	/// </summary>
	public int priority {
		set {
			// The old priority is erased first because the manager needs the value the callback
			// was added with.
			if (m_menuUpdate != null) {
				MenuObjectManager.instance.Erase(m_menuUpdate, m_priority);
			}
			m_priority = value;
			MenuObjectManager.instance.Add(m_menuUpdate, value);
		}
		get {
			return m_priority;
		}
	}
	
	/// <summary>
	/// ボタンのアクティブ（判定を返す）
	/// </summary>
	public bool isActive {
		set {
			// Also toggles this button as a drop target: on activation, reception follows
			// m_enableDragReceive again, and on deactivation it is always off.
			m_isActive = value;
			// ドロップ先としても無効
			if (m_myDragArea) {
				if (value) {
					m_myDragArea.enableDrag = m_enableDragReceive;
				}
				else {
					m_myDragArea.enableDrag = false;
				}
			}
		}
		get {
			return m_isActive;
		}
	}

	/// <summary>
	/// 押したイベント
	/// </summary>
	public ButtonEvent onPush {
		set {
			m_onPush = value;
		}
		get {
			return m_onPush;
		}
	}

	/// <summary>
	/// ドラッグ有効かどうか
	/// </summary>
	public bool enableDrag {
		set {
			m_enableDrag = value;
		}
		get {
			return m_enableDrag;
		}
	}

	public Rect dragMoveArea{get{
		return m_moveRect;
	}}

	/// <summary>
	/// ドラッグを受け取るかどうか
	/// </summary>
	public bool enableDragEvent {
		set {
			// Creating the receiver before enabling it lets the flag be switched on at runtime on
			// a button that had no MenuDragTarget.
			m_enableDragReceive = value;
			CheckDragReceiver();
			if (isActive && m_myDragArea != null) {
				m_myDragArea.enableDrag = m_enableDragReceive;
			}
		}
		get {
			return m_enableDragReceive;
		}
	}

	/**
	 * ドラッグを受け取る可能性があるかチェック
	 */
	void CheckDragReceiver()
	{
		// The MenuDragTarget is added at most once; its area is filled in at once when a sprite is
		// set, and otherwise on later updates.
		if (m_enableDragReceive && m_myDragArea == null) {
			m_myDragArea	= gameObject.AddComponent<MenuDragTarget>();
			UpdateDragReceiveArea();
		}
	}

	/// <summary>
	/// 表示するスプライト
	/// </summary>
	public SpriteObject sprite {
		set {
			m_sprite = value;
		}
		get {
			return m_sprite;
		}
	}
	/// <summary>
	/// 可視判定
	/// </summary>
	public bool visible {
		set {
			if (m_sprite != null) {
				m_sprite.visible = value;
			}
			if (m_myDragArea != null) {
				m_myDragArea.visible = value;
			}
		}
		get {
			// Spriteが無くなったとき用なのでVisibleで見ている
			if (m_sprite == null) {
				return false;
			}
			return m_sprite.visible;
		}
	}

	/// <summary>
	/// ドラッグ開始
	/// </summary>
	public ButtonEvent onDragStart {
		set {
			m_onDragStart = value;
		}
		get {
			return m_onDragStart;
		}
	}
	/// <summary>
	/// ドラッグ中
	/// </summary>
	public ButtonEvent onDragging {
		set {
			m_onDragging = value;
		}
		get {
			return m_onDragging;
		}
	}
	/// <summary>
	/// ドラッグ終了
	/// </summary>
	public ButtonEvent onDragEnd {
		set {
			m_onDragEnd = value;
		}
		get {
			return m_onDragEnd;
		}
	}
	public TouchEvent onTouchStart {
		set {
			m_onTouchStart = value;
		}
		get {
			return m_onTouchStart;
		}
	}
	public TouchEvent onTouch {
		set {
			m_onTouch = value;
		}
		get {
			return m_onTouch;
		}
	}
	public TouchEventEnd onTouchEnd {
		set {
			m_onTouchEnd = value;
		}
		get {
			return m_onTouchEnd;
		}
	}
	/// <summary>
	/// ドロップ
	/// </summary>
	public MenuDragTarget.DragEvent onDrag {
		// Assignments are dropped while no receiver exists, so enableDragEvent must be set, or
		// dragReceiver read, before the drop callbacks are assigned.
		set {
			if (m_myDragArea != null) {
				m_myDragArea.onDrag = value;
			}
		}
		get {
			if (m_myDragArea == null) {
				return null;
			}
			return m_myDragArea.onDrag;
		}
	}

	public MenuDragTarget dragReceiver {get {
		// Reading this creates the receiver only if m_enableDragReceive is already set; otherwise
		// it can return null.
		CheckDragReceiver();
		return m_myDragArea;
	}}

	public MenuDragTarget.DragEvent onDragEnter {
		set {
			if (m_myDragArea != null) {
				m_myDragArea.onDragEnter = value;
			}
		}
		get {
			if (m_myDragArea == null) {
				return null;
			}
			return m_myDragArea.onDragEnter;
		}
	}
	
	public MenuDragTarget.DragEvent onDragStay {
		set {
			if (m_myDragArea != null) {
				m_myDragArea.onDragStay = value;
			}
		}
		get {
			if (m_myDragArea == null) {
				return null;
			}
			return m_myDragArea.onDragStay;
		}
	}
	
	public MenuDragTarget.DragEvent onDragLeave {
		set {
			if (m_myDragArea != null) {
				m_myDragArea.onDragLeave = value;
			}
		}
		get {
			if (m_myDragArea == null) {
				return null;
			}
			return m_myDragArea.onDragLeave;
		}
	}
	
	/// <summary>
	/// 表示場所の取得
	/// </summary>
	public Vector3 spritePosition {
		set {
			if (m_sprite == null) {
				return;
			}
			m_sprite.position = value;
			// Moving the sprite also moves the rest position, so a later drag or release returns
			// the sprite here.
			m_spSpriteFirstPosition = value;
		}
		get {
			if (m_sprite == null) {
				return Vector3.zero;
			}
			return m_sprite.position;
		}
	}

	void Awake()
	{
		// MenuUpdate is driven by MenuObjectManager instead of Unity's Update; OnDestroy erases
		// the registration with the current m_priority.
		m_menuUpdate = new MenuObjectManager.MenuUpdate(MenuUpdate);
		MenuObjectManager.instance.Add(m_menuUpdate, m_priority);
	}
	
	void Start()
	{
		// Buttons without a sprite or the NoDisp type stay Invalid and ignore touches until Init
		// is called.
		if (m_sprite != null) {
			Init(m_sprite);
		}
		if (m_enableDragReceive) {
			// Runs the setter so that a receiver flagged in the inspector gets its MenuDragTarget.
			enableDragEvent = true;
		}
		if(m_buttonType == ButtonType.NoDisp) {
			Init(null);
		}
	}
	
	/// <summary>
	/// 表示するSpriteの初期化を行う
	/// </summary>
	public void Init(SpriteObject _sprite)
	{
		m_sprite = _sprite;
		m_state = State.Idle;
		// On a Normal button with a null sprite, GetSpriteArea yields a zero-size rect at (-1,-1),
		// so no touch area of real size is registered.
		if (_sprite != null) {
			m_spSpriteFirstPosition = m_sprite.position;
		}
		m_isActive = true;
	}

	void OnDestroy()
	{
		ReleaseInput();

		if (m_menuUpdate != null && MenuObjectManager.exist) {
			MenuObjectManager.instance.Erase(m_menuUpdate, m_priority);
			// Nulling the delegate makes sure the erase happens only once.
			m_menuUpdate = null;
		}
	}

	void ReleaseInput()
	{
		if (m_input != null) {
			m_input.Release();
			m_input = null;
		}
		// The target is dropped without calling its onDragLeave.
		m_dragTarget = null;
	}
	
	void MenuUpdate()
	{
		// アニメーションの実態を作る
		if (m_pushAnimationPrefab != null && 
			m_pushAnimation == null && 
			m_sprite != null) {
			m_pushAnimation = Instantiate(m_pushAnimationPrefab) as SpriteAnimation;
			m_pushAnimation.name = name + "_onPush";
			m_pushAnimation.transform.parent = transform;
			m_pushAnimation.Init(m_sprite);
			m_pushAnimation.Pause();
		}

		// Refreshed on every update so the drop area follows the sprite, including while the
		// sprite itself is being dragged; this is why the drag start area is snapshotted.
		UpdateDragReceiveArea();

		switch (m_state) {
		case State.Idle:	UpdateIdle();	break;
		case State.Drag:	UpdateDrag();	break;
		}
	}

	/**
	 * エリアを取得する
	 */
	Rect GetSpriteArea()
	{
		if (m_buttonType == ButtonType.NoDisp) {
			return m_noDispTouchArea;
		}
		if (m_sprite == null) {
			// 飛んでるかかわらないものであっても、正常なものを返さない
			return new Rect(-1.0f, -1.0f, 0.0f, 0.0f);
		}
		return m_sprite.GetDisplayRectSprite();
	}

	/**
	 * SP上の表示計算を行う
	 */
	Rect GetSpSpriteArea()
	{
		Rect rect = GetSpriteArea();
		Vector3 tl = new Vector3(rect.xMin, rect.yMin, 0.0f);
		tl = SpriteObject.ScreenPositionToSpritePosition(tl);
		return new Rect(tl.x, tl.y, rect.width, rect.height);
	}

	/**
	 * 矩形が重なっているかチェック
	 */
	bool CrossRect(Rect _rect1, Rect _rect2)
	{	// ひとつでも非表示なら判定しない
		// Returns false whenever this button is hidden, whatever the rectangles are, so
		// CrossRectArea then gives 0 and IncludeRect gives false.
		if (! visible) {
			return false;
		}

		// Separating-axis test: rectangles that only touch at an edge still count as crossing.
		if (_rect1.xMin > _rect2.xMax || _rect1.xMax < _rect2.xMin ||
			_rect1.yMin > _rect2.yMax || _rect1.yMax < _rect2.yMin) {
			return false;
		}
		return true;
	}

	/**
	 * 矩形がのおおきさを取得する
	 */
	float RectSize(Rect _rect)
	{
		return Mathf.Abs(_rect.xMax - _rect.xMin) * Mathf.Abs(_rect.yMax - _rect.yMin);
	}

	/**
	 * 矩形が_rect1に_rect2が含まれているかチェック
	 */
	bool IncludeRect(Rect _rect1, Rect _rect2)
	{	// 重なってないなら対象ではない
		if (!CrossRect(_rect1, _rect2)) {
			return false;
		}

		if (_rect2.xMin >= _rect1.xMin && _rect2.xMax <= _rect1.xMax &&
			_rect2.yMin >= _rect1.yMin && _rect2.yMax <= _rect1.yMax) {
			return true;
		}
		return false;
	}

	/**
	 * 矩形の重なっている面積
	 */
	float CrossRectArea(Rect _rect1, Rect _rect2)
	{
		// オンが多いので、使っている変数を極力省に変数に納める
		float rect1_xMin = _rect1.xMin;
		float rect2_xMin = _rect2.xMin;
		float rect1_xMax = _rect1.xMax;
		float rect2_xMax = _rect2.xMax;

		float rect1_yMin = _rect1.yMin;
		float rect2_yMin = _rect2.yMin;
		float rect1_yMax = _rect1.yMax;
		float rect2_yMax = _rect2.yMax;

		// 重なってないなら対象ではない
		if (!CrossRect(_rect1, _rect2)) {
			return 0.0f;
		}

		// 片方が多いを含んでいたら、被害が少ない片方を返す
		if (IncludeRect(_rect1, _rect2)) {
			// Containment returns the inner rectangle's area, the same as the intersection below;
			// for example (0,0,10,10) and (5,5,10,10) give x 5..10 and y 5..10, an area of 25.
			return RectSize(_rect2);
		}
		if (IncludeRect(_rect2, _rect1)) {
			return RectSize(_rect1);
		}
		float xMin = Mathf.Max(rect1_xMin, rect2_xMin);
		float xMax = Mathf.Min(rect1_xMax, rect2_xMax);
		float yMin = Mathf.Max(rect1_yMin, rect2_yMin);
		float yMax = Mathf.Min(rect1_yMax, rect2_yMax);
		return Mathf.Abs(xMax - xMin) * Mathf.Abs(yMax - yMin);
	}
	
	void UpdateIdle()
	{
		if (!m_isActive) {
			return;
		}
		if (m_sprite != null && m_sprite.hide) {
			return;
		}
		
		Rect sprArea = GetSpriteArea();

		// The centre is computed in screen space and converted, for example a rect (100,200,80,40)
		// gives (140,220); the width and height are halved and passed as half extents.
		float x = sprArea.xMin + sprArea.width*0.5f;
		float y = sprArea.yMin + sprArea.height*0.5f;
		Vector3 spriteCenter = SpriteObject.ScreenPositionToSpritePosition(new Vector3(x, y));

		Vector2 virtualScreenCenter = InputTouchProxy.instance.ConvertSpriteToVirtualScreen(spriteCenter);
		float width = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize(sprArea.width) * 0.5f;
		float height = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize(sprArea.height) * 0.5f;

		string name = "MenuDragButton";
		if(base.name != null) {
			name = base.name;
		}
		else {
			DebugUtil.LogWarningMenu("nameが取得できない？");
		}
		// A new registration is made on each idle update and released unless a touch has just
		// begun on it, so a finger sliding onto the button never starts a press or a drag.
		m_input = InputTouchProxy.instance.RegistRectTouchFinger(
			virtualScreenCenter, 
			new Vector2(width, height),
			name);
		
		m_timer = 0.0f;
		if (m_input == null) {
			return;
		}
		
		bool isFusai;
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(m_input, out isFusai);
		// 受付番号が取得できなかった
		if (!isFusai) {
			ReleaseInput();
			return;
		}
		
		// ボタンタッチステータスでない場所は動かせない
		if (touch.touchPhase != (int)TouchPhase.Began) {
			ReleaseInput();
			return;
		}

		m_spFirstTouchPosition = InputTouchProxy.instance.ConvertVirtualScreenToSprite(touch.virtualPosition);
		
		m_state = State.Drag;
		
		if (m_myDragArea != null) {
			// Taken before any movement so that the self-overlap test in UpdateDrag uses the rest
			// area.
			m_dragStartReceiveArea = m_myDragArea.dragArea;
		}
		if (m_enableDrag) {
			if (m_onDragStart != null) {
				m_onDragStart(this);
			}
		}
		StartTouchEvent();
	}
	
	void UpdateDrag()
	{
		// Accumulated only while dragging; on release it is compared with InputTouchProxy.pushTime
		// to tell a press from a hold.
		m_timer += Time.deltaTime;
		
		// ホールドされてしまったり、何かのエラーでinisActiveがオフにされたとき、OnUpを通らず非アクティブになることがある。
		// そうなった場合は、強制的に終了させる
		if (! m_isActive) {
			m_state = State.Idle;
			ReleaseInput();
			EndTouchEvent();
			return;
		}

		bool isFusai;
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(m_input, out isFusai);
		
		// タッチ情報取得前に動かす事で、
		// 座標調整をアニメーションクラスに持たなくて済む。
		UpdateTouchEvent();

		// ドラッグが離れた
		if (! isFusai) {
			// On release, a current target with drag enabled takes precedence: if it has no onDrag
			// handler, neither the drop nor the push fires. A push needs no target and a touch of
			// at most pushTime.
			EndTouchEvent();
			
			if (m_enableDrag) {
				if (m_onDragEnd != null) {
					m_onDragEnd(this);
				}
			}

			// ターゲットがあるならドロップ処理
			if (m_dragTarget != null && m_enableDrag) {
				DebugUtil.LogMenu("DragDrop " + name + " => " + m_dragTarget.name + " SenderObject ItemNo = " + itemNo + ", itemNo2 = " + itemNo2);

				if (m_dragTarget.onDrag != null) {
					if (m_sprite != null) {
						// 飛んでしまった分を戻す
						m_sprite.position = m_spSpriteFirstPosition;
					}
					m_dragTarget.onDrag(m_dragTarget, this);
				}
			}
			// 押したときの処理
			else if (m_timer <= InputTouchProxy.pushTime) {
				DebugUtil.LogMenu("OnButtonPush " + name);

				if (m_pushAnimation != null) {
					m_pushAnimation.Restart();
					DebugUtil.LogMenu("PushAnimation " + name);
				}
				if (m_onPush != null) {
					m_onPush(this);
				}
				// ボタン操作時サウンド
				if (m_pushSound != SoundID.INVALID && SoundManager.instance != null) {
					SoundManager.instance.Play(m_pushSound);
				}
			}
			ReleaseInput();
			
			// ボタンのSpriteがあり、かつドラック有効であれば
			// 表示位置を初めの位置に戻す。
			if (m_enableDrag && m_sprite != null) {
				// The sprite always returns to its rest position when drag is enabled, whether or
				// not it was dropped.
				m_sprite.position = m_spSpriteFirstPosition;
			}
			m_state = State.Idle;
		}
		// まだタッチ中
		else {
			// Non-draggable buttons stay in Drag until release only to detect the push; they never
			// move or look for targets.
			if (! m_enableDrag) {
				return;
			}

			if (m_onDragging != null) {
				m_onDragging(this);
			}

			// タッチ位置の取得
			Vector2 spTouchPosition = InputTouchProxy.instance.ConvertVirtualScreenToSprite(touch.virtualPosition);

			// 表示位置の登録
			if (m_sprite != null) {
				// 位置の算出
				Vector3 add = spTouchPosition - m_spFirstTouchPosition;
				// Vertical drops the x offset and Horizon drops the y offset, so the sprite stays
				// on one axis through its rest position.
				switch (m_dragType) {
				case DragType.All:	break;
				case DragType.Vertical:	add.x = 0.0f;	break;
				case DragType.Horizon:	add.y = 0.0f;	break;
				}
				Vector3 spPosition = m_spSpriteFirstPosition + add  + new Vector3(0,0,-1); // ゲームオブジェクトの描画優先順位を上げるため、-1移動している。（ドラッグできる物を上に常に描画するため。）
				if(m_enableMoveRect) {
					// The move rect corners pair xMin with yMax and xMax with yMin before
					// conversion to sprite space and clamping.
					Vector3 tl = new Vector3(m_moveRect.xMin, m_moveRect.yMax, 0);
					Vector3 br = new Vector3(m_moveRect.xMax, m_moveRect.yMin, 0);
					tl = SpriteObject.ScreenPositionToSpritePosition(tl);
					br = SpriteObject.ScreenPositionToSpritePosition(br);
					
					spPosition.x = Mathf.Clamp(spPosition.x, tl.x, br.x);
					spPosition.y = Mathf.Clamp(spPosition.y, tl.y, br.y);
				}
				m_sprite.position = spPosition;
			}

			// 自信の矩形領域を計算
			Rect finalArea = GetSpriteArea();

			// 既に選択中のドラッグエリアから矩形が外れたしらじゃね
			if (m_dragTarget != null && ! m_dragTarget.DragCheck(finalArea)) {
				// 離れた
				if (m_dragTarget.onDragLeave != null) {
					m_dragTarget.onDragLeave(m_dragTarget, this);
				}
				m_dragTarget = null;
			}

			// 重なっているボタンから{もっとも積集合が大きい矩形}を選出する

			// いちゐち一番多いものを見つける
			MenuDragTarget topCrossTarget		= null;
			float topCrossArea = 0.0f;
			// Picks the enabled, visible target other than this button's own area whose DragCheck
			// accepts the sprite area and whose overlap is strictly largest; on a tie the earlier
			// target is kept, and zero overlap never wins.
			foreach (MenuDragTarget g in MenuDragTarget.allDragTarget) {
				if (!g.enableDrag) {
					continue;
				}
				if (g == m_myDragArea) {
					continue;
				}
				if (!g.visible) {
					continue;
				}
				if (! g.DragCheck(finalArea)) {
					continue;
				}
				float crossArea = CrossRectArea(finalArea, g.dragArea);
				if (crossArea <= topCrossArea) {
					continue;
				}
				
				topCrossArea = crossArea;
				topCrossTarget = g;
			}

			// デバッグ表示
			m_debugTarget = topCrossTarget;
			
			// 自分は無視
			m_debugCrossSelf = false;
			// If the sprite overlaps its own starting area at least as much as the best target, no
			// target is chosen; for example, an own overlap of 300 against a best of 250 gives
			// null.
			if(enableDragEvent && m_myDragArea != null) {	
				Rect dragStartReceiveArea = this.m_dragStartReceiveArea;
				float crossArea = CrossRectArea(finalArea, dragStartReceiveArea);
				m_debugCrossArea = crossArea;
				
				// 自分が一等賞だった場合は、取り消す！
				if (crossArea >= topCrossArea) {
					topCrossTarget		= null;
					m_debugCrossSelf	= true;
				}
			}

			// 一番多いものに登録
			SetDragTarget(topCrossTarget);
			if (m_dragTarget != null) {
				// ドラッグしている間イベント
				if (m_dragTarget.onDragStay != null) {
					m_dragTarget.onDragStay(m_dragTarget, this);
				}
			}
		}
	}

	void StartTouchEvent()
	{
		bool isFusai;
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(m_input, out isFusai);
		// onTouchStart fires only if the registration still reports a valid touch.
		if (m_onTouchStart != null && isFusai) {
			m_onTouchStart(touch);
		}
	}

	void UpdateTouchEvent()
	{
		bool isFusai;
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(m_input, out isFusai);
		if (m_onTouch != null && isFusai) {
			m_onTouch(touch);
		}
	}

	void EndTouchEvent()
	{
		if(m_onTouchEnd != null) {
			m_onTouchEnd();
		}
	}

	void SetDragTarget(MenuDragTarget _newTarget)
	{
		// Nothing fires when the target is unchanged; otherwise the old target gets leave before
		// the new one gets enter.
		if (_newTarget == m_dragTarget) {
			return;
		}
		if (m_dragTarget != null && m_dragTarget.onDragLeave != null) {
			m_dragTarget.onDragLeave(m_dragTarget, this);
		}
		if (_newTarget != null && _newTarget.onDragEnter != null) {
			_newTarget.onDragEnter(_newTarget, this);
		}
		m_dragTarget = _newTarget;
	}

	void UpdateDragReceiveArea() {
		// Without a sprite, NoDisp buttons included, the receiver's area is left as it is.
		if (m_myDragArea == null || m_sprite == null) {
			return;
		}
		m_myDragArea.dragArea = GetSpriteArea();
	}
}
