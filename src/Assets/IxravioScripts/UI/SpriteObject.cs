/*
 * Wraps a Sprite owned by a SpriteManager and keeps its display size, texture pixel rectangle,
 * color, center offset and visibility in step with this GameObject. Setters push changes straight
 * to the sprite when one exists; otherwise the values wait for CreateSprite, which runs in Awake,
 * when the texture changes, and from Update while m_dirty or m_debugAutoUpdate is set. Update also
 * rebuilds the transform each frame from base values plus attached SpriteAnimation offsets. Static
 * helpers convert between sprite coordinates (centered on a 960x640 virtual screen, y up), screen
 * coordinates (top-left origin, y down) and device pixels.
 */
using UnityEngine;

//-------------------------------------------------------------------//

/**
スプライトオブジェクトクラス
説明：UnityにSpriteを描画するためのクラス。
引数：なし
*/

//-------------------------------------------------------------------//
public sealed class SpriteObject : MonoBehaviour
{ 
	const int	ALLOCATE_ANIMATION_DEFAULT = 1;

	//----------------------
	// パブリック変数
	//----------------------
    public const int	SCREEN_WIDTH = 960;		///< 画面横幅
    public const int	SCREEN_HEIGHT = 640;	///< 画面縦幅

    public SpriteManager m_spriteTexture = null;	///< 表示するテクスチャ
	public float	m_dispWidth;		///< 表示横幅
	public float	m_dispHeight;		///< 表示縦幅
	public int		m_pixelWidth;		///< テクスチャ上の横幅
	public int		m_pixelHeight;		///< テクスチャ上の縦幅
	public int		m_leftPixelX;		///< テクスチャ上の位置
	public int		m_topPixelY;		///< テクスチャ上の位置
	public Color	m_color = Color.white;		///< 表示色
    /// <summary>
    /// While set, Update calls CreateSprite each frame; CreateSprite clears it only once a sprite
    /// is actually built.
    /// </summary>
    public bool		m_dirty = false;				///< 更新ダーティフラグ
	public bool		m_debugAutoUpdate = false;		///< 自動更新

	public Vector2	m_centerOffset = Vector2.zero;	///< 原点オフセット

	public bool	m_hide = false;		///< 非表示フラグ

	//----------------------
	// プライベート変数
	//----------------------

	int		m_drawLayer;	///< 描画レイヤー
	Transform	m_transform;		///< 自分のトランスフォーム

	FlexArray<SpriteAnimation>		m_childAnimation;
	/// <summary>
	/// Base transform values set through position, rotation and scale; animation offsets are
	/// applied on top of them each frame, so the offsets do not accumulate across frames.
	/// </summary>
	Vector3		m_basePosition;
	Vector3		m_baseScale;
	Quaternion	m_baseRotation;

	Sprite		m_sprite;

	bool	m_enableWarningMaterial = true;			///< マテリアル警告が有効か

	//------------------
	// プロパティ
	//------------------

	//デバッグログのオンオフ
	public bool		needDebugLog
	{
		set {
		}
	}
	//マネージャ取得
	public SpriteManager manager
	{
		get {
			return m_spriteTexture;
		}
	}

	//更新ダーティフラグを立てる
	public void SetDirty()
	{
		m_dirty = true;
	}
	//三次元座標取得
	public Vector3 position {
		get{
			return m_transform.position;
		}
		// Also updates the base position so Updateanimation rebuilds from the new value instead of
		// overwriting it.
		set {
			m_basePosition = value;
			m_transform.position = value;
			if (!m_hide && m_sprite != null) {
				m_sprite.Transform();
			}
		}
	}
	//左上座標取得(dispWidth, dispHightが設定された後呼ぶこと）
	public Vector3 positionLeftUp
	{
		// Y grows upward in sprite space, so the top-left corner is half a width left and half a
		// height up: center (0,0) with size 100x50 gives (-50,25).
		get {
			Vector3 pos = position;
			pos.x -= m_dispWidth * 0.5f;
			pos.y += m_dispHeight * 0.5f;
			return pos;
			}
	}
//回転
	public Quaternion	rotation{
		get{
			return m_transform.rotation;
		}
		set {
			m_baseRotation = value;
			m_transform.rotation = value;
			if(!m_hide && m_sprite != null) {
				m_sprite.Transform();
			}
		}
	}
	public Vector3 scale {
		get{
			return m_transform.localScale;
		}
		set{
			m_baseScale = value;
			m_transform.localScale = value;
			if(!m_hide && m_sprite != null)	{
				m_sprite.Transform();
			}
		}
	}
	//表示フラグへのアクセサ
	public bool		visible	{
		get{
			return !hide;
		}
		set {
			hide = !value;
		}
	}


	//非表示フラグへのアクセサ
	public bool hide {
		get {
			return m_hide;
		}
		// With no sprite the flag is stored and showing triggers CreateSprite; with a sprite only
		// a real change toggles sprite.hidden, and showing also marks it dirty so Update rebuilds
		// it.
		set {
			if(m_sprite == null) m_hide = value;
			if(!value && m_sprite == null)
			{	
				m_hide = value;
				CreateSprite();
			}
			if(m_sprite != null && m_hide != value) {
				m_hide = value;
				m_sprite.hidden = value;
				if (!value) {
					SetDirty();
				}
			}
		}
	}

	public float	dispWidth
	{
		get {
			return m_dispWidth;
		}
		set {
			if (value != m_dispWidth) {
				m_dispWidth = value;
				if (m_sprite != null) {
					m_sprite.SetSizeXY(m_dispWidth, m_dispHeight);
				}
			}
		}
	}
	public float	dispHeight
	{
		get {
			return m_dispHeight;
		}
		set {
			if (value != m_dispHeight) {
				m_dispHeight = value;
				if (m_sprite != null) {
					m_sprite.SetSizeXY(m_dispWidth, m_dispHeight);
				}
			}
		}
	}
	public int		pixelWidth
	{
		get {
			return m_pixelWidth;
		}
		set {
			if (value != m_pixelWidth) {
				m_pixelWidth = value;
				UpdateTextureSize();
			}
		}
	}
	public int		pixelHeight
	{
		get {
			return m_pixelHeight;
		}
		set {
			if (value != m_pixelHeight) {
				m_pixelHeight = value;
				UpdateTextureSize();
			}
		}
	}
	void	UpdateTextureSize()
	{
		// Without a sprite or manager the new size is only stored; CreateSprite passes it in when
		// the sprite is built.
		if(m_sprite != null && m_spriteTexture != null) {
			m_sprite.uvDimensions = m_spriteTexture.PixelSpaceToUVSpace(new Vector2(m_pixelWidth, m_pixelHeight));
		}
	}
	public int	leftPixelX
	{
		get {
			return m_leftPixelX;
		}
		set {
			if (m_leftPixelX != value) {
				m_leftPixelX = value;
				if(m_sprite != null) {
					m_sprite.lowerLeftUV = m_spriteTexture.PixelCoordToUVCoord(m_leftPixelX, bottomPixelY);
				}
			}
		}
	}
	/// <summary>
	/// Pixel rows grow downward here and the sprite takes its lower-left corner, so the UV origin
	/// uses top plus height: top 32, height 64 gives 96.
	/// </summary>
	int bottomPixelY {
		get {
			return m_topPixelY + pixelHeight;
		}
	}
	public int topPixelY
	{
		get {
			return m_topPixelY;
		}
		set {
			if (m_topPixelY != value) {
				m_topPixelY = value;
				if(m_sprite != null) {
					m_sprite.lowerLeftUV = m_spriteTexture.PixelCoordToUVCoord(m_leftPixelX, bottomPixelY);
				}
			}
		}
	}
	//原点アクセサ
	public Vector2	centerOffset
	{
		get {
			return m_centerOffset;
		}
		set{
			m_centerOffset = value;
			//変更
			if(m_sprite != null)
			{
				m_sprite.offset = value;
				m_sprite.Transform();
			}
		}
	}

	//カラーアクセサ
	public Color color
	{
		get
		{
			return m_color;
		}
		set
		{
			m_color = value;
			if (m_sprite != null)
			{
					m_sprite.SetColor(value);
			}
		}
	}
	//表示テクスチャアクセサ
	public SpriteManager texture
	{
		get {
			return m_spriteTexture;
		}
		set {
			if(m_spriteTexture != value)
			{
				// The current sprite must go back to the old manager before the field changes,
				// since Release removes it through m_spriteTexture.
				Release();
				m_spriteTexture = value;
				SetDirty();
				
				CreateSprite();
			}
		}
	}

	public Sprite debugSprite{
		get {
			return m_sprite;
		}
	}
	
	//----------------------
	// パブリック関数
	//----------------------

//表示矩形取得（回転対応）
	public Rect GetDisplayRectSprite()
	{
		// Converts the center to screen space and shifts it by the manager's attach transform,
		// subtracting y because screen y points down, then moves from center to top-left.
		Vector3 pos = SpritePositionToScreenPosition (position);
		Vector3 tmp = pos;

		if (m_spriteTexture != null)
		{
			tmp.x += m_spriteTexture.attachTransform.position.x;
			tmp.y -= m_spriteTexture.attachTransform.position.y;
		}

		//縦横
		Vector3 dot = new Vector3(dispWidth, dispHeight, 0.0f);
		//回転行列
		Vector3 dotR = rotation * dot;

		//絶対値
		float w = Mathf.Abs (dotR.x);
		// Width and height come from the rotated size vector: a 90-degree turn about z maps
		// (100,50) to (-50,100), giving w 50 and h 100.
		float h = Mathf.Abs (dotR.y);

		//中心座標
		tmp.x -= w * 0.5f;
		tmp.y -= h * 0.5f;

		return new Rect (tmp.x, tmp.y, w, h);
	}

	//スクリーン座標をスプライト座標に変換要素
	public static Vector3	ScreenPositionToSpritePosition(Vector3 _screen)
	{
		// Moves the origin to the center and flips y: screen (0,0) becomes sprite (-480,320), and
		// screen (480,320) becomes (0,0).
		return new Vector3(_screen.x - ((float)SCREEN_WIDTH*0.5f), -_screen.y + ((float)SCREEN_HEIGHT*0.5f), _screen.z);
	}
	//スプライト座標素スクリーン座標
	public static Vector3 SpritePositionToScreenPosition(Vector3 _sprite)
	{
		return new Vector3(_sprite.x + (float)SCREEN_WIDTH*0.5f,  -(_sprite.y - (float)SCREEN_HEIGHT*0.5f), _sprite.z);
	}

	//スクリーン座標をリアル座標に変換要素
	public static Vector3	ScreenPositionToRealPosition(Vector3 _screen)
	{
		// Narrows the horizontal range by a border scaled to the device width and centers it; y is
		// only scaled. With width 1920 and border 96, fixWidth is 192, left 96 and maxX 1728, so x
		// 480 maps to 960.
		float borderWidth = SpriteManager.GetBorderWidth();
		float borderRatio = borderWidth / SCREEN_WIDTH;
		float fixWidth = Screen.width * borderRatio;
		float left = fixWidth * 0.5f;
		
		float maxX = Screen.width - fixWidth;
		
		float maxY = Screen.height;
		
		float dx = _screen.x / SCREEN_WIDTH;
		float dy = _screen.y / SCREEN_HEIGHT;
		
		float x = maxX * dx + left;
		float y = maxY * dy;
		
		return new Vector3(x, y, _screen.z);
	}

	//サイズ変換(SpriteのサイズをRealのサイズに)
	public static Vector2 SpriteSizeToRealSize(Vector2 _sprite)
	{
		// Plain proportional scaling with no border: a sprite width of 480 on a 1920-pixel screen
		// gives 960.
		return new Vector2() {
			x=SpriteWidthToRealWidth(_sprite.x),
			y=SpriteWidthToRealHeight(_sprite.y)};
	}
	public static float SpriteWidthToRealWidth(float _spriteWidth)
	{
		return _spriteWidth / (float)SCREEN_WIDTH * Screen.width;
	}
	public static float SpriteWidthToRealHeight(float _spriteHeight)
	{
		return _spriteHeight / (float)SCREEN_HEIGHT * Screen.height;
	}

	//ビューポート座標
	public static Vector3 ViewPortToSpritePosition(Vector3 _viewPort)
	{
		// Viewport y grows upward from 0 to 1, so it is inverted into screen space first:
		// (0.5,0.5) becomes screen (480,320), then sprite (0,0).
		return  ScreenPositionToSpritePosition(new Vector3(_viewPort.x * SCREEN_WIDTH, (1.0f - _viewPort.y) * SCREEN_HEIGHT, _viewPort.z));
	}

	//左上固定で設定
	public void SetPositionLeftUp(Vector2 _position, Vector2 _dispSize)
	{
		// Center from a top-left corner: position (-480,320) with size (100,50) gives center
		// (-430,295).
		float x = _position.x + _dispSize.x * 0.5f;
		float y = _position.y - _dispSize.y * 0.5f;
		float z = position.z;

		//座標をセット
		position = new Vector3(x, y, z);

		//サイズをセット
		dispWidth = _dispSize.x;
		dispHeight = _dispSize.y; 

		UpdateTransform();
	}
	void UpdateTransform()
	{
		if(!m_hide && m_sprite != null) {
			m_sprite.Transform();
		}
	}


	//右上固定で設定
	public void SetPositionRightUp(Vector2 _position, Vector2 _dispSize)
	{
		float x = _position.x - _dispSize.x * 0.5f;
		float y = _position.y - _dispSize.y * 0.5f;
		float z = position.z;
	
		//座標をセット
       		position = new Vector3(x, y, z);

		//サイズをセット
	       	dispWidth = _dispSize.x;
       		dispHeight = _dispSize.y; 

			UpdateTransform();
		}

	public void AddAnimation(SpriteAnimation _animation) {
		// An animation already attached is ignored; a new one is applied at once rather than
		// waiting for the next Update.
		if (m_childAnimation.Find(_animation) < 0) {
			m_childAnimation.PushBack(_animation);
			Updateanimation();
		}
	}

	public void EraseAnimation(SpriteAnimation _animation) {
		m_childAnimation.EraseFindAll(_animation);
	}


	//----------------------
	// プライベート関数
	//----------------------
	void Awake()
	{
		// Captures the scene transform as the base values before any animation is applied;
		// CreateSprite then builds the sprite if a texture with a material is already assigned.
		m_childAnimation = new FlexArray<SpriteAnimation>(ALLOCATE_ANIMATION_DEFAULT);
		m_transform = gameObject.transform;

		m_basePosition = m_transform.position;
		m_baseRotation = m_transform.rotation;
		m_baseScale = m_transform.localScale;

		SetDirty();
		CreateSprite();
	}

	public void Release()
	{
			if(m_sprite != null)
			{
				m_spriteTexture.RemoveSprite(m_sprite);
				m_sprite = null;
				m_transform.localScale = Vector3.one;
			}
	}

	void	Update()
	{

		// CreateSprite leaves m_dirty set when it cannot build (no texture, no material, or
		// hidden), so the attempt repeats each frame.
		if(m_dirty || m_debugAutoUpdate)
		{
			CreateSprite();
		}

	Updateanimation();
	}


	/// <summary>
	/// Rebuilds the transform from the base values after dropping null entries: moves and Euler
	/// angles are summed and scales multiplied, e.g. base scale x 2 with animation scales 1.5 and 2
	/// gives 6; rotation is composed as base times X times Y times Z.
	/// </summary>
	void Updateanimation() {


		if (m_childAnimation.Length > 0 && m_sprite != null ) {
			Vector3 move = m_basePosition;
			Vector3 rotate = Vector3.zero;
			Vector3 scale = Vector3.one;

			//プラス関連はそのまま
			m_childAnimation.EraseFindAll(null);
			foreach (SpriteAnimation ani in m_childAnimation){
				move += ani.animMove;
				rotate += ani.animRotation;
				scale.x *= ani.animScale.x;
				scale.y *= ani.animScale.y;
				scale.z *= ani.animScale.z;
			}

			Quaternion rotation_X = Quaternion.AngleAxis(rotate.x, new Vector3( 1.0f, 0.0f, 0.0f));
			Quaternion rotation_Y = Quaternion.AngleAxis(rotate.y, new Vector3( 0.0f, 1.0f, 0.0f));
			Quaternion rotation_Z = Quaternion.AngleAxis(rotate.z, new Vector3( 0.0f, 0.0f, 1.0f));

			m_transform.position = move;
			m_transform.rotation = m_baseRotation * rotation_X * rotation_Y * rotation_Z;
			m_transform.localScale = new Vector3(m_baseScale.x * scale.x,m_baseScale.y * scale.y,m_baseScale.z * scale.z);

			if( visible ) {
				m_sprite.Transform();
			}
		}

	}

	/// <summary>
	/// Rebuilds from scratch: Release first so no second sprite is added to the manager, then add
	/// one with the stored size and pixel rectangle and apply color and center offset.
	/// </summary>
	void CreateSprite()
	{
		if(m_spriteTexture == null)
		{
			return;
		}
		if(m_spriteTexture.material == null)
		{
			if(m_enableWarningMaterial)
			{
				DebugUtil.LogIxravio(m_spriteTexture.name + " にマテリアルが設定されていません");
				m_enableWarningMaterial = false;
			}
			return;
		}
		Release();
		if(!m_hide)
		{
			m_sprite = m_spriteTexture.AddSprite(gameObject, m_dispWidth, m_dispHeight, 
				m_leftPixelX, bottomPixelY, m_pixelWidth, m_pixelHeight, false);

			if(m_color != m_sprite.color)
			{
				//新規カラー
				m_sprite.color = m_color;
				m_spriteTexture.UpdateColors(m_sprite);
			}
			
			m_sprite.hidden = false;
			centerOffset = m_centerOffset;
			m_dirty = false;
		}
	}

	public void OnDestroy()
	{
		Release();
	}
}
