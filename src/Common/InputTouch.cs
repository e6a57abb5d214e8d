/*
 * Turns raw device input into logical touch records and lets callers claim a finger for their own
 * use. On phones this means touches; on desktop it means the left mouse button. On each tick
 * UpdateImpl runs from Update or FixedUpdate, depending on isFixUpdate. It rebuilds m_touch with
 * positions on a virtual screen that is 1.5 units wide and 1 unit high, then releases claims on
 * fingers that are no longer down. The Regist* methods find an unclaimed finger inside a shape.
 * GetTouchExclusiveFinger then links a free InputTouchHolder to a pooled InputTouchResource, and
 * the two point at each other until either side releases. The instance property finds or creates
 * the singleton, and Awake destroys any later copy.
 */
using UnityEngine;

//------------------------
// 論理タッチ
//------------------------
public struct CommonTouch
{
    /// <summary>
    /// Clear sets this to -1, but a default-constructed CommonTouch has 0 here, so an empty record
    /// still carries finger id 0.
    /// </summary>
    private int m_fingerId;
    private Vector2 m_position;
    private Vector2 m_deltaPosition;
    private int m_tapCount;
    private int m_touchPhase;

    private Vector2 m_virtualPosition;
    private Vector2 m_virtualDeltaPosition;
    private Vector2 m_virtualPositionSquare;
    private Vector2 m_virtualDeltaPositionSquare;

    /// <summary>
    /// Lets the desktop path fill every field, including the virtual positions, in one step; the
    /// touch phase is given as the int value of Unity's TouchPhase.
    /// </summary>
    public CommonTouch(int _finger, Vector2 _pos, Vector2 _deltaPos, float _deltaTime, int _tapCount, int _touchPhase, Vector2 _virtualPos, Vector2 _virtualDeltaPos, Vector2 _virtualPosSquare, Vector2 _virtualDeltaPosSquare)
    {
        m_fingerId = _finger;
        m_position = _pos;
        m_deltaPosition = _deltaPos;
        m_tapCount = _tapCount;
        m_touchPhase = _touchPhase;
        m_virtualPosition = _virtualPos;
        m_virtualDeltaPosition = _virtualDeltaPos;
        m_virtualPositionSquare = _virtualPosSquare;
        m_virtualDeltaPositionSquare = _virtualDeltaPosSquare;
    }
    /// <summary>
    /// Copies the device values and leaves all four virtual vectors at zero; UpdateIPhone sets them
    /// right after construction.
    /// </summary>
    public CommonTouch(Touch _touch)
    {
        m_fingerId = _touch.fingerId;
        m_position = _touch.position;
        m_deltaPosition = _touch.deltaPosition;
        m_tapCount = _touch.tapCount;
        // The phase is kept as an int, so every comparison elsewhere casts TouchPhase to int.
        m_touchPhase = (int)_touch.phase;
        m_virtualPosition = Vector2.zero;
        m_virtualDeltaPosition = Vector2.zero;
        m_virtualPositionSquare = Vector2.zero;
        m_virtualDeltaPositionSquare = Vector2.zero;
    }

    /// <summary>
    /// Only the finger id changes, to -1; position and phase keep their old values, and lookups by
    /// finger id no longer match this slot.
    /// </summary>
    public void Clear()
    {
        m_fingerId = -1;
    }

    public int fingerId
    {
        get
        {
            return m_fingerId;
        }
    }
    public Vector2 position
    {
        get
        {
            return m_position;
        }
    }
    public Vector2 deltaPosition
    {
        get
        {
            return m_deltaPosition;
        }
    }
    /// <summary>
    /// Returns the engine's fixed time step at the moment of the call, not a value captured for
    /// this touch.
    /// </summary>
    public float deltaTime
    {
        get
        {
            return Time.fixedDeltaTime;
        }
    }
    public int tapCount
    {
        get
        {
            return m_tapCount;
        }
    }
    public int touchPhase
    {
        get
        {
            return m_touchPhase;
        }
    }

    /// <summary>
    /// The setter is used on array elements, as in m_touch[i].virtualPosition = ..., which changes
    /// the struct in place inside the array.
    /// </summary>
    public Vector2 virtualPosition
    {
        set
        {
            m_virtualPosition = value;
        }
        get
        {
            return m_virtualPosition;
        }
    }
    public Vector2 virtualDeltaPosition
    {
        set
        {
            m_virtualDeltaPosition = value;
        }
        get
        {
            return m_virtualDeltaPosition;
        }
    }

    public Vector2 virtualPositionSquare
    {
        set
        {
            m_virtualPositionSquare = value;
        }
        get
        {
            return m_virtualPositionSquare;
        }
    }

    public Vector2 virtualDeltaPositionSquare
    {
        set
        {
            m_virtualDeltaPositionSquare = value;
        }
        get
        {
            return m_virtualDeltaPositionSquare;
        }
    }
}

//---------------------------------
// Input処理を補任するSingleton
//---------------------------------
public sealed class InputTouchProxy : MonoBehaviour
{
    //-----------------------------------
    // 仮固定値
    //-----------------------------------
    private const float MOVE_TOUCH_RATE_X = 0.5f;

    //--------------------------------------
    // const
    //--------------------------------------
    public const int INVALID_FINGER_ID = -1;
    /// <summary>
    /// Size of the logical touch arrays and of both exclusive pools; holders are numbered 0 to 63
    /// through debugNo.
    /// </summary>
    private const int TOUCH_MAX = 64;
    /// <summary>
    /// Desktop finger ids wrap to the range 0 to 1023.
    /// </summary>
    private const int VIRTUAL_ID_LOOP = 1024;

    // 入力の縦横比（3:2固定）
    private const float INPUT_ASPECT = 3.0f / 2.0f;

    //-------------------------------------
    // インスタンス
    //-------------------------------------
    static InputTouchProxy s_instance = null;
    /// <summary>
    /// Guards the lazy creation in instance; the null check is repeated inside the lock so only one
    /// caller creates the object.
    /// </summary>
    private static object s_lock = new object();

    //-------------------------------------
    // クラス変数
    //-------------------------------------
    public static float pushTime { get { return 0.3f; } }
    /// <summary>
    /// Frame time, used as the delta time of the desktop touch when the button stays held.
    /// </summary>
    float deltaTime { get { return Time.deltaTime; } }

    //-------------------------------------
    // 変数
    //-------------------------------------
    private int m_touchCount;				// 論理タッチ数
    /// <summary>
    /// Slots 0 to touchCount-1 hold the current update's touches; the remaining slots are cleared
    /// records.
    /// </summary>
    private CommonTouch[] m_touch;			// 論理タッチ情報
    /// <summary>
    /// The previous update's touches, matched by finger id to compute deltas and to decide when to
    /// release claims.
    /// </summary>
    private CommonTouch[] m_oldTouch;		// 一つ前の論理タッチ情報

    // 排他タッチ依頼
    private InputTouchResource[] m_exclusiveResource;
    /// <summary>
    /// Fixed pool of claim slots; a claim is an enabled holder bound to one finger id and one
    /// resource.
    /// </summary>
    private InputTouchHolder[] m_exclusiveHolder;

    // その他
    static private bool s_isFixUpdate = false;	// FixedUpdateタイミングで呼ばれるか
    /// <summary>
    /// Starts at 1, and this id is given to the desktop touch.
    /// </summary>
    private int m_virtualFingerIdPC;				// PC用の IDが被らない様に
    /// <summary>
    /// True when the button was held inside the input area in the last desktop update; it decides
    /// between Began and Moved.
    /// </summary>
    private bool m_pcMouseDown;

    // デバッグ用
    public Vector2 m_debugView = new Vector2();

	/// <summary>
	/// Pixel columns that bound the input area, half the sprite border on each side; for example,
	/// width 1136 and border 96 give 48 and 1088.
	/// </summary>
	public int m_inputBorderLeft;
	public int m_inputBorderRight;

    //-------------------------------------
    // プロパティ
    //-------------------------------------

    // SPのPCエミュレーションのタイミングを切り替えるかどうか
    static public bool isFixUpdate
    {
        get
        {
            return s_isFixUpdate;
        }
        set
        {
            s_isFixUpdate = value;
        }
    }

    /// <summary>
    /// Looks for an existing component in the scene first, and only then builds a new GameObject.
    /// AddComponent runs Awake right away while s_instance is still null, so that Awake accepts the
    /// new component as the singleton.
    /// </summary>
    public static InputTouchProxy instance
    {
        get
        {
            if(s_instance == null) 
            {
				lock (s_lock)
				{
					if (s_instance == null)
					{
	            		s_instance = FindObjectOfType( typeof(InputTouchProxy) ) as InputTouchProxy;
					}

	                if (s_instance == null)
	                {
	                    GameObject obj = new GameObject("InputTouchProxy");
	                    s_instance = obj.AddComponent(typeof(InputTouchProxy)) as InputTouchProxy;
	                    DebugUtil.Log("InputTouchProxyが発見できなかったので作成しました");
	                }
	            }
	        }
	        return s_instance;
        }
    }

    // 論理タッチ数
    public int touchCount
    {
        get
        {
            return m_touchCount;
        }
    }

    //-------------------------------------------
    // API
    //-------------------------------------------

	// Inputの座標系をViewportに変換する
	// Inputの座標系 x[0.0f ~ 1.5f] y[0.0f ~ 1.0f]  ※size = 1.5:1
	// Viewportの座標系 x[0.0f ~ 1.0f] y[0.0f ~ 1.0f]  ※size = 1:1
	public Vector2 ConvertInputToViewport(Vector2 _input){

		// Example: input (1.5, 1.0) becomes viewport (1.0, 1.0), and (0.75, 0.3) becomes (0.5,
		// 0.3); y passes through unchanged.
		float x = _input.x / INPUT_ASPECT ;
		float y = _input.y;

		return new Vector2( x, y );
	}
	// Viewportの座標系をinputに変換する
	public Vector2 ConvertViewportToInput(Vector2 _input){
		
		// Inverse of ConvertInputToViewport: viewport x 1.0 becomes input x 1.5.
		float x = _input.x * INPUT_ASPECT ;
		float y = _input.y;
		
		return new Vector2( x, y );
	}

	/// <summary>
	/// 画面サイズから横幅・高さを返す（常に横幅の方が小さくなる）
	/// </summary>
	/// <param name="_width">横幅が入ります</param>
	/// <param name="_height">高さが入ります</param>
	private void GetVirtualScreenSize( out float _width, out float _height )
	{
		// Example: a 1136x640 screen gives _width 640 and _height 1136; a screen already taller
		// than it is wide is returned as is.
		float width = (float)Screen.width;
		float height = (float)Screen.height;

		// 横幅のほうが小さくなるように設定
		if ( width > height )
		{
			_width = height;
			_height = width;
		}
		else
		{
			_width = width;
			_height = height;
		}
	}

	/// <summary>
	/// テスト
	/// </summary>
	private void UnitTest()
	{
	}

    // 仮想キャンバスから仮想スクリーンに変換
	public Vector2 ConvertSpriteToVirtualScreen( Vector2 _position )
	{
		// スクエア
		var square = ConvertSpriteToVirtualScreenSquare( _position );

		// 縦横比に応じて横方向に伸ばす
		return SquareScreenToVirtualScreen( square );
	}

    // 仮想スクリーンから仮想キャンバスに変換
	public Vector2 ConvertVirtualScreenToSprite( Vector2 _virtualPosition )
	{
		// Inverse of ConvertSpriteToVirtualScreen, mapping back onto a 960x640 canvas centred at
		// the origin. Example: virtual (0.75, 0.5) gives (0, 0), and virtual (1.5, 1.0) gives
		// (480, 320).
		float x = _virtualPosition.x * 2.0f / (INPUT_ASPECT) * 480.0f - 480.0f;
		float y = _virtualPosition.y * 2.0f * 320.0f - 320.0f;

		return new Vector2( x, y );
	}

    // 仮想キャンバスから正方形スクリーンに変換
    public Vector2 ConvertSpriteToVirtualScreenSquare(Vector2 _position)
    {
        // The canvas is 960 by 640 with its origin at the centre. Example: (-480, -320) gives (0,
        // 0), (0, 0) gives (0.5, 0.5), and (480, 320) gives (1, 1).
        float size = 960;

        float x = _position.x / size + 0.5f;
        float y = (_position.y) / 640 + 0.5f;

        return new Vector2(x, y);
    }

    // 仮想キャンバスのX座標から仮想スクリーンのX座標に変換
    public float ConvertSpriteToVirtualScreenX(float _x)
    {
        // The other axis is passed as 0; both axes are converted independently, so it has no
        // effect on the returned x.
        Vector2 pos = new Vector2(_x, 0);
        pos = ConvertSpriteToVirtualScreen(pos);
        return pos.x;
    }
    // 仮想キャンバスのY座標から仮想スクリーンのY座標に変換
    public float ConvertSpriteToVirtualScreenY(float _y)
    {
        Vector2 pos = new Vector2(0, _y);
        pos = ConvertSpriteToVirtualScreen(pos);
        return pos.y;
    }
    // 仮想キャンバスのサイズから仮想スクリーンのサイズに変換
    public Vector2 ConvertSpriteSizeToVirtualScreenSize(Vector2 _size)
    {
        // _size/stageSize = resultSize/1.0f
        // result = (_size/stageSize) * 1.0f

        float resultX = ConvertSpriteSizeToVirtualScreenSize(_size.x);
        // Both axes are divided by the canvas height, so one virtual unit means 640 canvas units
        // in either direction; 960 wide gives 1.5, which matches the virtual screen width.
        float resultY = ConvertSpriteSizeToVirtualScreenSize(_size.y);

        return new Vector2(resultX, resultY);
    }
    // 仮想キャンバスのサイズから仮想スクリーンのサイズに変換
    public float ConvertSpriteSizeToVirtualScreenSize(float _size)
    {
        // Example: 320 becomes 0.5, and 960 becomes 1.5.
        return _size / (640);
    }
    // 仮想スクリーンのサイズから仮想キャンバスのサイズに変換
    public float ConvertVirtualScreenSizeToSpriteSize(float _size)
    {
        return _size * (640);
    }

    // 論理タッチ取得
    public CommonTouch GetTouch(int _i)
    {
        // Only indices below touchCount hold this update's touches.
        return m_touch[_i];
    }

    /// <summary>
    /// 排他対象のフィンガーかどうかを返す
    /// </summary>
    public bool IsExclusiveFinger(int _fingerId)
    {
        // A released holder reports finger id -1, so this returns true only when an enabled holder
        // holds _fingerId.
        foreach (var holder in m_exclusiveHolder)
        {
            if (holder.fingerId == _fingerId)
            {
                return holder.enable;
            }
        }
        return false;
    }

    /// <summary>
    /// 排他指定されていないオブジェクトがタッチしたとき、
    /// その排他がとれていればリソースを返す
    /// </summary>
    public InputTouchResource GetTouchExclusiveFinger(int _fingerId, string _name = "")
    {
        // The finger must be down this update (Began, Moved or Stationary) and not claimed. Then
        // the first free holder takes it; if all 64 holders are busy, this returns null.
        bool result;
        GetTouchFinger(_fingerId, out result);
        if (!result)
        {
            // タッチが見つからなかった
            return null;
        }

        foreach (var holder in m_exclusiveHolder)
        {
            if (holder.fingerId == _fingerId)
            {
                if (holder.enable)
                {
                    // すでに誰かに取られている。
                    return null;
                }
            }
        }

        foreach (var holder in m_exclusiveHolder)
        {
            if (!holder.enable)
            {
                return GetTouchResouceFromTouchHolder(holder, _fingerId, _name);
            }
        }
        return null;
    }

    /// <summary>
    /// タッチホルダーから、リソースをGetする
    /// </summary>
    private InputTouchResource GetTouchResouceFromTouchHolder(InputTouchHolder _holder, int _fingerId, string _name)
    {
        // リソースから探す
        for (int i = 0; i < TOUCH_MAX; i++)
        {
            // A pooled resource stays active until its own Release is called, even after its
            // holder has let go, so the slot is reused only after the caller releases it.
            if (this.m_exclusiveResource[i].isActive)
            {
                continue;
            }
            _holder.Init(_fingerId, this.m_exclusiveResource[i], _name);
            return this.m_exclusiveResource[i];
        }

        // When all 64 pooled resources are active, a new resource is made outside the pool and
        // bound in the same way.
        var resource = new InputTouchResource();
        _holder.Init(_fingerId, resource, _name);
        return resource;
    }

    /// <summary>
    /// 画面上のどこでもよいタッチを探し、リソースを得る
    /// </summary>
    public InputTouchResource RegistTouchAnywhere(string _name)
    {
        // Scans touches in array order and stops at the first unclaimed one. If claiming that
        // finger fails, for example because it is Canceled, it returns null without trying later
        // touches.
        for (int i = 0; i < this.touchCount; i++)
        {
            var touch = this.m_touch[i];

            if (this.IsExclusiveFinger(touch.fingerId))
            {
                continue;
            }

            // 排他する
            return this.GetTouchExclusiveFinger(touch.fingerId, _name);
        }
        return null;
    }

    /// <summary>
    /// 円のタッチを探し、リソースを得る
    /// タッチできなかったらNullを返す
    /// </summary>
    public InputTouchResource RegistCircleTouchFinger(Vector2 _center, float _size, string _name)
    {
        // Same first-match rule as RegistTouchAnywhere, limited to touches whose virtual position
        // lies inside the circle.
        for (int i = 0; i < this.touchCount; i++)
        {
            var touch = this.m_touch[i];

            if (this.IsExclusiveFinger(touch.fingerId))
            {
                continue;
            }

            if (!this.IsTouchCircle(touch.fingerId, _center, _size))
            {
                continue;
            }

            // 排他する
            return this.GetTouchExclusiveFinger(touch.fingerId, _name);
        }
        return null;
    }

    /// <summary>
    /// 矩形のタッチを探し、リソースを得る
    /// タッチできなかったらNullを返す
    /// </summary>
    public InputTouchResource RegistRectTouchFinger(Vector2 _center, Vector2 _range, string _name = "")
    {
        // _center and _range are in virtual-screen units; _range is the half-width and half-height
        // of the rectangle.
        for (int i = 0; i < this.touchCount; i++)
        {
            var touch = this.m_touch[i];

            if (this.IsExclusiveFinger(touch.fingerId))
            {
                continue;
            }

            if (!this.IsTouchRect(touch.fingerId, _center, _range))
            {
                continue;
            }

            // 排他する
            return this.GetTouchExclusiveFinger(touch.fingerId, _name);
        }
        return null;
    }
    /// <summary>
    /// 矩形以外のタッチを探し、リソースを得る
    /// タッチできなかったらNullを返す
    /// </summary>
    public InputTouchResource RegistWithOutRectTouchFinger(Vector2 _center, Vector2 _range, string _name)
    {
        for (int i = 0; i < this.touchCount; i++)
        {
            var touch = this.m_touch[i];

            if (this.IsExclusiveFinger(touch.fingerId))
            {
                continue;
            }

            // The inverse of RegistRectTouchFinger: touches inside the rectangle are skipped, and
            // the first unclaimed touch outside it is claimed.
            if (this.IsTouchRect(touch.fingerId, _center, _range))
            {
                continue;
            }

            // 排他する
            return this.GetTouchExclusiveFinger(touch.fingerId, _name);
        }
        return null;
    }

    /// <summary>
    /// 論理タッチの情報が無いときのフラグ
    /// </summary>
    public bool IsEmpty()
    {
        if (this.m_touchCount == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// タッチリソースを元にタッチ論理情報を得る
    /// </summary>
    public CommonTouch GetTouchWithResource(InputTouchResource _resource, out bool _find)
    {
        // A resource whose holder has been released reports -1, so the call returns an empty touch
        // with _find set to false.
        if (_resource.fingerId == -1)
        {
            _find = false;
            return new CommonTouch();
        }

        return GetTouchFinger(_resource.fingerId, out _find);
    }

    //-----------------------------------------------------------
    // フィンガーIDから論理的なタッチ情報を取得
    //-----------------------------------------------------------
    public CommonTouch GetTouchFinger(int _finger, out bool _find)
    {
        // Matches by finger id, then accepts only the Began, Moved and Stationary phases. A
        // Canceled touch keeps its id but counts as not found, and Ended slots already carry id
        // -1.
        for (int i = 0; i < touchCount; i++)
        {
            if (this.m_touch[i].fingerId == _finger)
            {
                // フィンガーが見つかった
                switch (this.m_touch[i].touchPhase)
                {
                    case (int)TouchPhase.Began:
                    case (int)TouchPhase.Moved:
                    case (int)TouchPhase.Stationary:
                        {
                            _find = true;
                            return this.m_touch[i];
                        }
                }
            }
        }

        _find = false;
        return new CommonTouch();
    }

    //-----------------------------------------------------------
    // フィンガーIDから論理的なタッチ情報を取得
    //-----------------------------------------------------------
    public Vector2 GetPositionFinger(int _finger, ref bool _find)
    {
        // Unlike GetTouchFinger, this does not look at the phase, so a Canceled touch still gives
        // a position; the result is in virtual-screen units.
        for (int i = 0; i < touchCount; i++)
        {
            if (this.m_touch[i].fingerId == _finger)
            {
                _find = true;
                return this.m_touch[i].virtualPosition;
            }
        }
        _find = false;
        return new Vector2(0, 0);
    }

    //-----------------------------------------------------------
    // 矩形で作られた範囲に対して触ってるか
    //-----------------------------------------------------------
    public bool IsTouchRect(int _fingerId, Vector2 pos, Vector2 range)
    {
        bool find = false;
        Vector2 inPos = GetPositionFinger(_fingerId, ref find);
        if (!find)
        {
            return false;
        }

        // Edges count as inside. Example: pos (0.75, 0.5) and range (0.1, 0.1) accept x from 0.65
        // to 0.85 and y from 0.4 to 0.6.
        float left = pos.x - range.x;
        float right = pos.x + range.x;
        float under = pos.y - range.y;
        float up = pos.y + range.y;

        if (inPos.x < left || inPos.x > right || inPos.y < under || inPos.y > up)
        {
            return false;
        }
        return true;
    }


    //-----------------------------------------------------------
    // 矩形で作られた範囲に対して触ってるか
    //-----------------------------------------------------------
    public bool IsTouch(Vector2 pos, Vector2 range)
    {
        // True if any current touch, claimed or not, lies inside the rectangle.
        for (int i = 0; i < touchCount; i++)
        {
            if (IsTouchRect(GetTouch(i).fingerId, pos, range))
            {
                return true;
            }
        }
        return false;
    }

    //-----------------------------------------------------------
    // 円判定
    //-----------------------------------------------------------
    public bool IsTouchCircle(int _fingerId, Vector2 _pos, float _range)
    {
        bool find = false;
        Vector2 inPos = GetPositionFinger(_fingerId, ref find);
        if (!find)
        {
            return false;
        }
        // Compares squared lengths to avoid a square root; a touch exactly on the circle counts as
        // inside. Example: _range 0.1 and an offset of (0.06, 0.08) give 0.01 against 0.01, which
        // is a hit.
        Vector2 range = _pos - inPos;

        if (range.x * range.x + range.y * range.y > _range * _range)
        {
            return false;
        }
        return true;
    }


    //-----------------------------------------------------------
    // 円で作られた範囲に対して触ってるか
    //-----------------------------------------------------------
    public bool IsTouchCircle(Vector2 _pos, float _range)
    {
        // True if any current touch, claimed or not, lies inside the circle.
        for (int i = 0; i < touchCount; i++)
        {
            var tou = GetTouch(i);
            if (IsTouchCircle( tou.fingerId, _pos, _range))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first instance survives scene loads, and any later instance destroys its own GameObject
    /// before the pools are allocated. The pools are then filled with 64 holders and 64 resources
    /// up front.
    /// </summary>
    private void Awake()
    {
        base.useGUILayout = false;

        if (s_instance == null)
        {
            MonoBehaviour.DontDestroyOnLoad(this);
        }
        else
        {
            MonoBehaviour.Destroy(gameObject);
            return;
        }

        s_instance = this;

        // リソースの初期化
        m_touch = new CommonTouch[TOUCH_MAX];
        m_oldTouch = new CommonTouch[TOUCH_MAX];

        m_exclusiveResource = new InputTouchResource[TOUCH_MAX];
        m_exclusiveHolder = new InputTouchHolder[TOUCH_MAX];

        m_touchCount = 0;
        m_virtualFingerIdPC = 1;
        m_pcMouseDown = false;

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            m_exclusiveResource[i] = new InputTouchResource();
            m_exclusiveHolder[i] = new InputTouchHolder(i);
        }
    }

    private void Start()
    {
        // 単体テスト
        UnitTest();


		// Sets the desktop input bounds once here; UpdateIPhone recomputes them on every call,
		// while UpdatePC relies on these values.
		var borderWidth = SpriteManager.GetBorderWidth();
		m_inputBorderLeft = (int)( borderWidth * 0.5f);
		m_inputBorderRight = (int)( Screen.width - borderWidth * 0.5f);

		DebugUtil.Log( "Input ScreenWidth = " + Screen.width.ToString() + 
		              " Border = " + borderWidth.ToString() +
		              " Left = " + m_inputBorderLeft.ToString() );

    }

    void OnDestroy()
    {
        // staticのリソースへの参照を管理するため、
        // 自分がリソースを持ってる場合はnullにしておく
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    void Update()
    {
        // isFixUpdate picks which callback runs UpdateImpl, so exactly one of the two does on a
        // given tick.
        if (!isFixUpdate)
        {
            UpdateImpl();
        }
    }
    void FixedUpdate()
    {
        if (isFixUpdate)
        {
            UpdateImpl();
        }
    }

    void UpdateImpl()
    {
        // プラットフォームに応じたUpdate
        // ここでデバイスから、InputTouchを変換する。
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
                {
                    this.UpdatePC();
                    break;
                }
            case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
                {
                    this.UpdateIPhone();
                    break;
                }
        }

        // Runs after the touch arrays are rebuilt, so a claim on a finger that is no longer down
        // is released in the same update.
        this.ClearNoTouchFingerExclusive();
    }

    // 正方形スクリーン座標を仮想スクリーン座標に変換
    private Vector2 SquareScreenToVirtualScreen(Vector2 _square)
  	{
        // Square x of 0 to 1 becomes virtual x of 0 to 1.5; 1.5 is the same value as INPUT_ASPECT.
        _square.x *= 1.5f;//とりあえず2:3で固定
   
		return _square;
	}

    //-----------------------------------------------------------
    // タッチ情報の毎フレーム更新（iOS版）
    //-----------------------------------------------------------
    void UpdateIPhone()
    {
		// Recomputed from the current Screen.width on every call.
		var borderWidth = SpriteManager.GetBorderWidth();
		m_inputBorderLeft = (int)( borderWidth * 0.5f);
		m_inputBorderRight = (int)( Screen.width - borderWidth * 0.5f);
        
		// 端末固有の論理タッチ量
        int touchCount = Input.touchCount;

        // 論理タッチ情報の更新
        var oldTouchCount = m_touchCount;
        // Records the device count, which includes touches in the Ended phase; those slots are
        // cleared further down.
        m_touchCount = touchCount;

        //--------------------------------------
        // 一フレーム前のタッチ情報を更新
        //--------------------------------------
        for (int i = 0; i < oldTouchCount; i++)
        {
            // Saves the previous touches before m_touch is wiped, because the release checks and
            // the deltas below read them.
            m_oldTouch[i] = m_touch[i];
        }

        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            CommonTouch oldCommon = new CommonTouch();
            bool find = false;
            // Device touch indices can change between updates, so the previous record is found by
            // finger id, not by index.
            for (int j = 0; j < oldTouchCount && !find; j++)
            {
                if (m_oldTouch[j].fingerId == touch.fingerId)
                {
                    oldCommon = m_oldTouch[j];
                    find = true;
                }
            }

            switch (touch.phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    {
                        // 離されたので、
                        if (find)
                        {
                            // A finger that was Moved or Stationary last update and now reports
                            // Began, Ended or Canceled loses its claim here.
                            switch (oldCommon.touchPhase)
                            {
                                case (int)TouchPhase.Moved://MOVESTATIONARYを含めるとフリックをスライド扱いにしない
                                case (int)TouchPhase.Stationary:
                                    {
                                        ClearFingerIdExclusive(touch.fingerId);
                                    }
                                    break;
                            }
                        }
                    }
                    break;

                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    {
                        // TOUCH
                        // 移動したので消す
                        if (find)
                        {
							float width = (float)( m_inputBorderRight - m_inputBorderLeft );
							float posX = (float)( touch.position.x - m_inputBorderLeft );
							
							Vector2 squarePos = new Vector2( posX / width, touch.position.y / (float)Screen.height);

							Vector2 pos = SquareScreenToVirtualScreen( squarePos );
							Vector2 delta = pos - oldCommon.virtualPosition;

                            // A horizontal move of 0.5 virtual units or more since the last update
                            // releases the claim. With an input width of 1040 px, that is about
                            // 347 px, since 0.5 / 1.5 * 1040 ≈ 347.
                            if (Mathf.Abs(delta.x) >= MOVE_TOUCH_RATE_X)
                            {
                                ClearFingerIdExclusive(touch.fingerId);
                            }
                        }
                    }
                    break;
            }
        }
        //----------------------------
        // タッチ情報のクリア
        //----------------------------
        CommonTouch clearTouch = new CommonTouch();
        // Wipes all 64 slots, so slots above the new count cannot keep stale fingers.
        for (int i = 0; i < m_touch.Length; i++)
        {
            m_touch[i] = clearTouch;
        }

        //-----------------------------------------------------------
        // タッチ情報の設定。
        //-----------------------------------------------------------
        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            m_touch[i] = new CommonTouch(touch);

            if (touch.phase == TouchPhase.Ended)
            {
                // The slot still counts toward touchCount, but id -1 hides it from every lookup by
                // finger id.
                m_touch[i].Clear();
            }
            else
            {
				float width = (float)( m_inputBorderRight - m_inputBorderLeft );
				float posX = (float)( touch.position.x - m_inputBorderLeft );
				
				// スクエアサイズの場合を基準に放し距離を計算
				Vector2 squarePos = new Vector2( posX / width, touch.position.y / (float)Screen.height);

                Vector2 virtualScreenPos = SquareScreenToVirtualScreen( squarePos );
                m_touch[i].virtualPosition = virtualScreenPos;
                m_touch[i].virtualPositionSquare = squarePos;

                // Deltas are filled only for Moved; Began and Stationary touches keep the zero
                // delta set by the constructor.
                if (touch.phase == TouchPhase.Moved)
                {
                    for (int j = 0; j < oldTouchCount; j++)
                    {
                        if (m_oldTouch[j].fingerId == m_touch[i].fingerId)
                        {
                            m_touch[i].virtualDeltaPosition
                                = m_touch[i].virtualPosition - m_oldTouch[j].virtualPosition;
                            m_touch[i].virtualDeltaPositionSquare
                                = m_touch[i].virtualPositionSquare - m_oldTouch[j].virtualPositionSquare;
                            break;
                        }
                    }
                }
            }
        }
    }


    //-----------------------------------------------------------
    // タッチ情報の毎フレーム更新（PC版）
    //-----------------------------------------------------------
    void UpdatePC()
    {
        // The count is reset first, so releasing the button or pressing outside the input area
        // leaves no touches. Slot 0 is not cleared and still holds the last press.
        m_touchCount = 0;
        bool oldMouseDown = m_pcMouseDown;
        m_pcMouseDown = false;

        if (Input.GetMouseButton(0))
		{
			// 指定範囲以外のタッチは除外
			if( Input.mousePosition.x < m_inputBorderLeft || Input.mousePosition.x > m_inputBorderRight )
			{
				// Leaves m_pcMouseDown false, so a drag that comes back into the area starts again
				// as Began.
				return;
			}
			
            m_pcMouseDown = true;
            // マウスが押されたフレーム
            int fingerId = m_virtualFingerIdPC;

            Vector2 TouchPostion = Input.mousePosition;
            Vector2 TouchDeltaPos = new Vector2(0, 0);
            Vector2 TouchDeltaPosVirtual = new Vector2(0, 0);
            Vector2 TouchDeltaPosVirtualSquare = new Vector2(0, 0);
            float TouchDeltaTime = 0.0f;
            int TouchTapCount = 0;
            // The int values match Unity's TouchPhase: 1 is Moved, and 0 is used below for Began.
            int TouchPhase = 1;// TouchPhase.Moved
            m_touchCount = 1;

			float width = (float)( m_inputBorderRight - m_inputBorderLeft );
			float posX = (float)( Input.mousePosition.x - m_inputBorderLeft );
			
			// スクエアサイズの場合を基準に放し距離を計算
			Vector2 squarePos = new Vector2( posX / width, Input.mousePosition.y / (float)Screen.height);
			Vector2 pos = SquareScreenToVirtualScreen( squarePos );

            // 前のフレームからの差分
            if (oldMouseDown)
            {
                // Deltas are measured against slot 0, which holds the previous update's desktop
                // touch while the button stays down.
                TouchDeltaPosVirtual = pos - m_touch[0].virtualPosition;
                TouchDeltaPos = (Vector2)Input.mousePosition - m_touch[0].position;
                TouchDeltaPosVirtualSquare = squarePos - m_touch[0].virtualPositionSquare;
                TouchDeltaTime = deltaTime;
            }
            else
            {
                TouchPhase = 0;// TouchPhase.Began
            }

            m_touch[0] = new CommonTouch(fingerId,
                TouchPostion,
                TouchDeltaPos,
                TouchDeltaTime,
                TouchTapCount,
                TouchPhase,
                pos,
                TouchDeltaPosVirtual,
                squarePos,
                TouchDeltaPosVirtualSquare);

            m_debugView = TouchDeltaPosVirtual;

            if (!m_pcMouseDown)
            {
                m_virtualFingerIdPC = (m_virtualFingerIdPC + 1) % VIRTUAL_ID_LOOP;
            }
        }
    }

    /// <summary>
    /// タッチがなくなってしまった排他を解除
    /// </summary>
    private void ClearNoTouchFingerExclusive()
    {
        // Any enabled holder whose finger GetTouchFinger no longer finds as down (lifted,
        // Canceled, or Ended and cleared) is released.
        foreach (var holder in this.m_exclusiveHolder)
        {
            if (!holder.enable)
            {
                continue;
            }

            bool b;
            this.GetTouchFinger(holder.fingerId, out b);
            if (!b)
            {
                holder.Release();
            }
        }
    }

    /// <summary>
    /// Stops at the first enabled holder with the id. GetTouchExclusiveFinger refuses a finger that
    /// is already claimed, so at most one holder can match.
    /// </summary>
    private void ClearFingerIdExclusive(int _fingerId)
    {
        foreach (var holder in this.m_exclusiveHolder)
        {
            if (!holder.enable)
            {
                continue;
            }

            if (holder.fingerId == _fingerId)
            {
                holder.Release();
                return;
            }
        }
        return;
    }
}

//--------------------------------
// 扱いやすいTouch管理クラス。ハッキリと内容量が見える事で、良いバグ探しを可能に。
//--------------------------------
sealed public class InputTouchHolder
{
    /// <summary>
    /// _debugNo is the holder's index in the proxy's pool.
    /// </summary>
    public InputTouchHolder(int _debugNo)
    {
        this.m_enable = false;
        this.m_fingerId = InputTouchProxy.INVALID_FINGER_ID;
        this.m_debugNo = _debugNo;
    }

    #region Property
    /// <summary>
    /// Reports INVALID_FINGER_ID whenever the holder is disabled, whatever m_fingerId holds.
    /// </summary>
    public int fingerId
    {
        get
        {
            if (this.enable)
            {
                return this.m_fingerId;
            }
            else
            {
                return InputTouchProxy.INVALID_FINGER_ID;
            }
        }
    }
    public bool enable
    {
        get
        {
            return this.m_enable;
        }
    }
    public int debugNo
    {
        get
        {
            return this.m_debugNo;
        }
    }
    public string debugName
    {
        get
        {
            return this.m_debugName;
        }
        set
        {
            this.m_debugName = value;
        }
    }
    #endregion

    /// <summary>
    /// 使用するリソースをセット。
    /// </summary>
    public void Init(int _fingerId, InputTouchResource _resource, string _name)
    {
        // Releases first, so a resource still linked to this holder loses its back-pointer before
        // the new one is bound.
        this.Release();
        this.m_fingerId = _fingerId;
        this.m_resource = _resource;
        this.m_enable = true;
        // The resource stores this holder, marks itself active and writes _name into debugName,
        // which Release has just cleared.
        _resource.Init(this, _name);
    }

    /// <summary>
    /// 排他を解除
    /// </summary>
    public void Release()
    {
        // The link is cleared before ReleaseFromHolder is called; that call only nulls the
        // resource's back-pointer, so the two do not call each other in a loop. The resource stays
        // active.
        this.m_enable = false;
        this.m_fingerId = -1;
        this.m_debugName = string.Empty;
        if (this.m_resource != null)
        {
            var resource = this.m_resource;
            this.m_resource = null;
            resource.ReleaseFromHolder();
        }
    }

    // パラメータ
    private int m_fingerId;
    private bool m_enable;
    private InputTouchResource m_resource;
    private string m_debugName;

    // デバッグ
    private int m_debugNo;
}

/// <summary>
/// InputTouchのリソース
/// 排他されたとき、すでにどこかで使われているリソースも使われていないのでは扱われる
/// </summary>
sealed public class InputTouchResource
{
    /// <summary>
    /// A new resource is inactive and has no holder, so fingerId is -1 and isRemoved is true.
    /// </summary>
    public InputTouchResource()
    {
        this.m_active = false;
    }

    #region Property
    /// <summary>
    /// 指定のフィンガーID。ホルダーが無いときは
    /// -1となる
    /// </summary>
    public int fingerId
    {
        get
        {
            if (this.m_holder != null)
            {
                return this.m_holder.fingerId;
            }
            else
            {
                return -1;
            }
        }
    }
    /// <summary>
    /// アクティブ状態
    /// </summary>
    public bool isActive
    {
        get
        {
            return this.m_active;
        }
    }
    /// <summary>
    /// 排他が取り除かれていればtrue
    /// </summary>
    public bool isRemoved
    {
        get
        {
            // Becomes true when the holder lets go: the finger was lifted, the claim was cleared
            // by a move, or the holder was reused. Callers can check it to learn that they lost
            // the touch.
            return this.m_holder == null;
        }
    }
    /// <summary>
    /// デバッグ用に生成時Noを渡している
    /// </summary>
    public int debugNo
    {
        get
        {
            if (this.m_holder != null)
            {
                return this.m_holder.debugNo;
            }
            else
            {
                return -1;
            }
        }
    }
    #endregion

    // Holderから初期化
    public void Init(InputTouchHolder _holder, string _name)
    {
        // Called only from InputTouchHolder.Init; it marks the resource active, which keeps it out
        // of pool reuse until Release.
        this.m_holder = _holder;
        this.m_active = true;
        _holder.debugName = _name;
    }

    /// <summary>
    /// holderから呼ばれる
    /// </summary>
    public void ReleaseFromHolder()
    {
        this.m_holder = null;
    }

    /// <summary>
    /// リソースを解放したいときに、明示的に呼ぶ
    /// すでに他人にリソースが取られていたら、その解放も行う
    /// </summary>
    public void Release()
    {
        // The link is cleared before holder.Release runs, so the holder's call back into
        // ReleaseFromHolder finds nothing left to undo. Setting active to false then makes the
        // pooled slot reusable.
        if (this.m_holder != null)
        {
            var holder = this.m_holder;
            this.m_holder = null;
            holder.Release();
        }
        this.m_active = false;
    }

    // パラメータ
    private InputTouchHolder m_holder;
    private bool m_active;
}
