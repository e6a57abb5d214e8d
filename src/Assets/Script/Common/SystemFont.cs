/*
 * Shows m_text by writing it into a SystemFontTexture and giving each line its own SpriteObject
 * child, which shows that line's part of the texture. Update waits until the font texture has a
 * texture and a sprite manager. It then rebuilds the sprites when the text or alignment changed or
 * SystemFontRenderer asks for a refresh, and only repositions them when just the position changed.
 */
using UnityEngine;

public sealed class SystemFont : MonoBehaviour {

	public enum PositionX {
		LEFT,
		CENTER,
		RIGHT,
	}
	
	public enum PositionY {
		TOP,
		CENTER,
		BOTTOM,
	}
	
	struct FontSprite {
		public GameObject childObject;
		public SpriteObject sprite;
	}
	
	public SystemFontTexture m_fontTexture;
	public SpriteObject m_spritePrefab;
	public Vector3 m_position;
	public PositionX m_positionTypeX;
	public PositionY m_positionTypeY;
	public string m_text;
	FlexArray<FontSprite> m_sprite;
	bool m_initEnd = false;
	bool m_dirty;
	bool m_dirtyPosition = false;
	bool m_visible = false;
	Transform m_transform;

	/// <summary>
	/// Forwards to the font texture. Changing it does not set m_dirty, so the layout catches up
	/// only on the next rebuild.
	/// </summary>
	public int textSize {
		get {
			return m_fontTexture.textSize;
		}
		set {
			m_fontTexture.textSize = value;
		}
	}

	public PositionX positionTypeX {
		get {
			return m_positionTypeX;
		}
		set {
			if( m_positionTypeX != value ){
				m_positionTypeX = value;
				UpdateAlign();
				m_dirty = true;
			}
		}
	}

	public PositionY positionTypeY {
		get {
			return m_positionTypeY;
		}
		set {
			if( m_positionTypeY != value ){
				m_positionTypeY = value;
				UpdateAlign();
				m_dirty = true;
			}
		}
	}

	public SystemFontTexture systemFontTexture {
		get {
			return m_fontTexture;
		}
	}

	public string text {
		set {
			if( m_text != value ){
				m_text = value;
				m_dirty = true;
			}
		}
	}

	public bool visible {
		get {
			return enabled;
		}
		set {
			enabled = value;
		}
	}

	/// <summary>
	/// Shadows the inherited enabled. It stores the visibility flag and passes it to the font
	/// texture instead of switching the component off.
	/// </summary>
	public bool enabled {
		get {
			return m_visible;
		}
		set {
			m_visible = value;
			if ( m_fontTexture != null ) {
				m_fontTexture.visible = value;
			}
		}
	}

	Renderer renderer {
		get {
			return null;
		}
	}

	public Vector3 position {
		get { return m_position; }
		set {
			if( m_position != value ){
				m_position = value;
				m_dirtyPosition = true;
			}
			// On every call, changed or not, the sprite manager's attach transform moves to depth
			// value.z with x and y at zero. X and y reach the sprites only through
			// UpdateSpritePosition.
			if ( m_fontTexture != null && m_fontTexture.spriteManager != null ) {
				Vector3 _z = Vector3.zero;
				_z.z = value.z;
				m_fontTexture.spriteManager.attachTransform.position = _z;
			}
		}
	}

	void Awake(){
		m_sprite = new FlexArray<FontSprite>();
		m_visible = true;
	}

	void UpdateAlign(){
	}

	void Start(){
		// 実体の初期化。
		m_initEnd = false;
		m_dirty = true;
		m_transform = transform;
	}

	void Update(){
		// 初期化終了まで待つ。
		if ( m_initEnd == false ) {
			Texture _texture = m_fontTexture.texture;
			if ( _texture != null ) {
				SpriteManager _sprManager = m_fontTexture.spriteManager;
				if ( _sprManager != null ) {
					// 初期化終了。
					m_initEnd = true;
					// 座標を初期化。
					
					position = m_position;
				}
			} else {
				return;
			}
		}
		if ( m_initEnd ) {
			if ( SystemFontRenderer.instance.needRefresh ) {
				DebugUtil.LogIxravio( "フォント再構築" );
				m_dirty = true;
			}
			// Position changes are applied before a rebuild in the same frame, and both paths send
			// the visibility flag to the font texture again.
			if ( m_dirtyPosition ) {
				UpdateSpritePosition();
				enabled = m_visible;
			}
			if ( m_dirty ) {
				CreateSprite();
				enabled = m_visible;
			}
		}
	}

	void CreateSprite () {
		SystemFontRenderer _fontRenderer = SystemFontRenderer.instance;
		// Without a renderer instance, m_dirty stays set, so the rebuild is tried again next
		// frame.
		if ( _fontRenderer == null ) {
			return;
		}
		_fontRenderer.text = m_text;
		m_fontTexture.Clear();
		m_dirty = false;
		m_fontTexture.WriteStringAll( m_text );
		
		
		// 文字描画スプライトを初期化
		if ( m_sprite.Length > 0 ) {
			for (int _loop = 0; _loop < m_sprite.Length; _loop++) {
				Object.Destroy( m_sprite[_loop].childObject );
			}
			m_sprite.EraseAll();
		}
		
		
		// One child per line: text without '\n' gives one sprite, and "a\nb\n" gives three, the
		// last for an empty line.
		string[] _stringArray= m_text.Split('\n');
		for ( int _loop = 0; _loop < _stringArray.Length; _loop++ ) {
			FontSprite _fontSprite;
			_fontSprite = new FontSprite();
			GameObject _work = new GameObject("f");
			_work.transform.parent = m_transform;
			_fontSprite.childObject = _work;
			SpriteObject _spriteWork = _work.AddComponent<SpriteObject>();
			_fontSprite.sprite = _spriteWork;
			
			m_sprite.PushBack( _fontSprite );
			
		}

		UpdateSpritePosition();
		
	}
	
	void UpdateSpritePosition(){
		
		// 文字描画スプライトを配置する
		SystemFontRenderer _fontRenderer = SystemFontRenderer.instance;
		if ( _fontRenderer == null ) {
			return;
		}

		string[] _stringArray = m_text.Split ( '\n' );
		m_dirtyPosition = false;
		
		bool _result;
		
		// TOP starts at y minus half the ascent, CENTER at y, and BOTTOM at y plus half the
		// ascent. Abs drops the signs of ascent and descent.
		float _posY;
		_posY = m_position.y; 
		float _ascent = -m_fontTexture.ascent;
		float _descent = -m_fontTexture.descent;
		_posY += Mathf.Abs(_ascent )*0.5f;
		switch ( m_positionTypeY ) {
			case PositionY.TOP:		_posY -= Mathf.Abs(_ascent); break;
			case PositionY.CENTER:	_posY -= Mathf.Abs(_ascent )*0.5f; break;
			case PositionY.BOTTOM:	break;
		}
		SystemFontTexture.TextInfo _textInfo = m_fontTexture.GetTextInfo ( m_text, textSize, out _result );
		// If no text info can be computed, layout stops with m_dirtyPosition already cleared, so
		// nothing is tried again until the next change.
		if ( !_result ) {
			return;
		}
		
		int _topY;
		int _fontHeight;
		
		_topY = _textInfo.textureBottomY - _textInfo.textureHeight;

		_fontHeight = (int)(Mathf.Abs(_ascent)+Mathf.Abs(_descent));

		float _height = (float)textSize * _stringArray.Length;
		if( _height >= ((float)m_fontTexture.textureHeight )) {
			_height = m_fontTexture.textureHeight;
		}
		switch ( m_positionTypeY ) {
			case PositionY.TOP:
				break;
			// Example: CENTER, three lines, textSize 20, y 0. The start of 0 becomes 20, and the
			// lines go to 20, 0 and -20.
			case PositionY.CENTER:
				if ( _stringArray.Length >= 2 ) {
					_posY += (_stringArray.Length-1) * (float)textSize * 0.5f;
				}
				break;
			case PositionY.BOTTOM:
				_posY += Mathf.Abs(_descent);
				if ( _stringArray.Length >= 2 ) {
					_posY += (_stringArray.Length-1) * (float)textSize;
				}
				break;
		}

		int _index = 0;
		foreach ( string _s in _stringArray ) {


		float _dispWidth = _fontRenderer.GetDispWidth( _s,
											m_fontTexture.textureWidth, m_fontTexture.textureHeight, (float)textSize );

		float _posX = m_position.x;
		// Sprite positions are centers. LEFT therefore moves right by half the line width so the
		// left edge sits at m_position.x, and RIGHT moves the other way.
		switch ( m_positionTypeX ) {
			case PositionX.LEFT: _posX += _dispWidth*0.5f; break;
			case PositionX.CENTER:	break;
			case PositionX.RIGHT: _posX -= _dispWidth*0.5f; break;
		}

		// Relies on m_sprite holding one entry per line, as CreateSprite builds it from the same
		// split.
		FontSprite _fontSprite = m_sprite[_index];
		SpriteObject _spriteObject = _fontSprite.sprite;
		
		_spriteObject.dispWidth = (int)_dispWidth;
		_spriteObject.dispHeight = _fontHeight;
		_spriteObject.pixelWidth = (int)_dispWidth;
		_spriteObject.pixelHeight = _fontHeight;
		_spriteObject.leftPixelX = _textInfo.textureLeftX;
		_spriteObject.topPixelY = _topY;
		_spriteObject.texture = m_fontTexture.spriteManager;
		Vector3 _pos = new Vector3(_posX, _posY, 0.0f);
		_spriteObject.position = _pos;
		_posY -= textSize;
		

		_topY += _fontHeight;

		_index++;
		}
		
	}
}
