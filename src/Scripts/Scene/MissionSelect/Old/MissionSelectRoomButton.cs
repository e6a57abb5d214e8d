/*
 * An older room button built from SpriteObject and TextMesh children instead of NGUI widgets.
 * Awake looks up each named child and also gathers every SpriteObject and TextMesh underneath;
 * Start shifts them all by m_offset, and the visible setter toggles them as one set.
 * InitRoomButton then picks a look for the RoomInfo: loading, being set up, empty, or populated.
 * The populated look places digits and icons by writing pixel coordinates from fixed tables into
 * the sprites.
 */
using UnityEngine;

//-------------------------------
// ミッション選択時のルームボタン
//-------------------------------
public sealed class MissionSelectRoomButton : MonoBehaviour
{
	// 固有設定
	public Vector3 m_offset;

	// インスペクタ設定
	private MenuDragButton m_button;
	SpriteObject m_spriteNowSetting;
	SpriteObject m_spriteNowSettingBase;
	SpriteObject m_spriteLoadingBase;
	SpriteObject m_spriteLoading;
	SpriteObject m_spriteMissionPurpose;
	SpriteObject m_spriteRankIcon;
	SpriteObject m_spriteRankNo_1;
	SpriteObject m_spriteRankNo_10;
	SpriteObject m_spriteRoomNo_1;
	SpriteObject m_spriteRoomNo_10;
	SpriteObject m_spritePasswordIcon;
	SpriteObject[] m_spriteAll;
	TextMesh[] m_textAll;
	SystemFont m_ownerName;
	TextMesh m_roomLimit;


	//-------------------------------------
	// 公開プロパティ
	//-------------------------------------

	// ボタン情報
	public MenuDragButton button { get{ return m_button; }}
	// 画面への見せる
	public bool visible
	{
		set{
			// m_spriteAll includes the loading and now-setting sprites, so setting true shows them
			// too. InitRoomButton hides the ones it does not want afterwards.
			foreach( SpriteObject t in m_spriteAll ) {
				t.visible = value;
			}

			foreach( TextMesh t in m_textAll ) {
				t.renderer.enabled = value;
			}

			m_ownerName.enabled = value;
			
			if(value == false)
			{
				SetLoadingVisible(false);
			}
		}
	}


	//-------------------------------------
	// 処理
	//-------------------------------------
	void Awake() {
		m_button 					= transform.FindChild( "Button" ).GetComponent<MenuDragButton>();
		m_spriteNowSetting 			= transform.FindChild( "SpriteNowSetting" ).GetComponent<SpriteObject>();
		m_spriteNowSettingBase 		= transform.FindChild( "SpriteNowSettingBase" ).GetComponent<SpriteObject>();
		m_spriteMissionPurpose 		= transform.FindChild( "SpriteMissionPurpose" ).GetComponent<SpriteObject>();
		m_spriteRankIcon 			= transform.FindChild( "SpriteRankIcon" ).GetComponent<SpriteObject>();
		m_spriteRankNo_1 			= transform.FindChild( "SpriteRankNo_1" ).GetComponent<SpriteObject>();
		m_spriteRankNo_10 			= transform.FindChild( "SpriteRankNo_10" ).GetComponent<SpriteObject>();
		m_spriteRoomNo_1 			= transform.FindChild( "SpriteRoomNo_1" ).GetComponent<SpriteObject>();
		m_spriteRoomNo_10 			= transform.FindChild( "SpriteRoomNo_10" ).GetComponent<SpriteObject>();
		m_ownerName 				= transform.FindChild( "FontOwnerName" ).GetComponent<SystemFont>();
		m_roomLimit 				= transform.FindChild( "FontRoomLimit" ).GetComponent<TextMesh>();
		m_spritePasswordIcon 		= transform.FindChild( "SpritePasswordIcon" ).GetComponent<SpriteObject>();
		m_spriteLoadingBase 		= transform.FindChild( "SpriteLoadingBase" ).GetComponent<SpriteObject>();
		m_spriteLoading				= transform.FindChild( "SpriteLoading" ).GetComponent<SpriteObject>();

		m_ownerName.text 			= string.Empty;

		// GetComponentsInChildren also returns the components looked up by name above, so the
		// collected arrays cover them as well.
		m_spriteAll = transform.GetComponentsInChildren<SpriteObject>();
		m_textAll = transform.GetComponentsInChildren<TextMesh>();
	}
	
	// Use this for initialization
	void Start () 
	{	
		// 固有の位置まで移動
		foreach( SpriteObject t in m_spriteAll) {
			// Runs once, after Awake has filled the arrays. Every sprite, every text mesh and the
			// owner-name font is moved by the same m_offset.
			t.position = t.position + m_offset;
		}

		// 固有の位置まで移動
		foreach( TextMesh t in m_textAll) {
			t.transform.position = t.transform.position + m_offset;
		}
		
		// The SystemFont is in neither array, so its position is shifted separately.
		m_ownerName.position = m_ownerName.position + m_offset;
	}
	

	//--------------------------------------
	// 部屋番号をスプライトに反映
	//--------------------------------------
	public static void InitRoomButtonSprite( int _roomNo, SpriteObject _sprite_1, SpriteObject _sprite_10 )
	{
		// 座標計算
		int[] offsetX = new int[]{ 760, 784, 808, 832, 856, 760, 784, 808, 832, 856 };
		int[] offsetY = new int[]{ 292, 292, 292, 292, 292, 340, 340, 340, 340, 340 };
		
		// Values are clamped to 0..99 so both digit indexes stay inside the ten-entry tables. For
		// example, 23 puts the ones sprite at (832, 292) and the tens sprite at (808, 292).
		_roomNo = Mathf.Clamp( _roomNo, 0, 99 );

		// 10の位を消す
		if( _roomNo < 10 ) {
			// Below 10 the tens sprite is hidden rather than showing a zero.
			_sprite_10.visible 		= false;
			_sprite_1.leftPixelX	= offsetX[ _roomNo ];
			_sprite_1.topPixelY     = offsetY[ _roomNo ];
		}
		else {
			_sprite_10.visible			= true;
			_sprite_1.leftPixelX		= offsetX[ _roomNo % 10];
			_sprite_1.topPixelY			= offsetY[ _roomNo % 10];
			
			_sprite_10.leftPixelX		= offsetX[ _roomNo / 10 ];
			_sprite_10.topPixelY		= offsetY[ _roomNo / 10 ];
		}
	}
	
	//--------------------------------------
	// ミッションのランクを反映
	//--------------------------------------
	public static void InitMissionRankSprite( int _rank, SpriteObject _sprite_1, SpriteObject _sprite_10 )
	{
		// 座標計算
		int[] offsetX = new int[]{ 592, 648, 704, 760, 816, 872, 928, 592, 648, 704 };
		int[] offsetY = new int[]{ 0, 0, 0, 0, 0, 0, 0, 56, 56, 56 };
		
		// Same scheme with a different table. Rank 12 gives the ones sprite (704, 0) and the tens
		// sprite (648, 0), and a rank of 150 is clamped to 99.
		_rank = Mathf.Clamp( _rank, 0, 99 );

		// 10の位を消す
		if( _rank < 10 ) {
			_sprite_10.visible 	   = false;
			_sprite_1.leftPixelX   = offsetX[ _rank ];
			_sprite_1.topPixelY    = offsetY[ _rank ];
		}
		else{
			_sprite_10.visible        = true;
			_sprite_1.leftPixelX      = offsetX[ _rank % 10];
			_sprite_1.topPixelY       = offsetY[ _rank % 10];
	
			_sprite_10.leftPixelX     = offsetX[ _rank / 10 ];
			_sprite_10.topPixelY      = offsetY[ _rank / 10 ];
		}
	}

	//----------------------------
	// ローディングの表示設定
	//----------------------------
	void SetLoadingVisible( bool _visible )
	{
		m_spriteLoadingBase.visible 	 = _visible;
		m_spriteLoading.visible			 = _visible;
	}

	//--------------------------------
	// 部屋の情報を反映
	//---------------------------------
	public void InitRoomButton( RoomInfo _roomInfo )
	{
		visible = true;

		// 部屋の番号を反映（ここは、受け取らなくても、配置すれば、全部の情報を受け取るまで、表示されない）
		InitRoomButtonSprite( _roomInfo.roomNo + 1, m_spriteRoomNo_1, m_spriteRoomNo_10 );

		// 情報受信中
		if( _roomInfo.receiveEnd == false ) {
			// While data is arriving, everything is hidden and only the loading pair is shown.
			visible = false;
			SetLoadingVisible(true);
			return;
		}
		SetLoadingVisible(false);

		// 設定中
		if( _roomInfo.setting ) {
			// A room being set up hides all content, including the room number, and shows only the
			// now-setting pair.
			visible = false;
			m_spriteNowSetting.visible		= true;
			m_spriteNowSettingBase.visible 	= true;
			return;
		}
		m_spriteNowSetting.visible 		= false;
		m_spriteNowSettingBase.visible 	= false;

		// 部屋が空
		if( _roomInfo.enable == false )
		{	
			InitRoomButtonEmpty( _roomInfo );
			// The password icon is hidden explicitly for empty rooms because
			// SetRoomEnableOnlySpriteVisible does not cover it.
			m_spritePasswordIcon.visible = false;
			return;
		}

		// パスワード
		if( _roomInfo.needPassword )
		{
			m_spritePasswordIcon.visible 	  = true;
		}
		else
		{
			m_spritePasswordIcon.visible 	  = false;
		}

		// ボタンの見た目を設定
		m_button.sprite.topPixelY = 0;
		// 部屋がいっぱい
		if( (_roomInfo.currentCount) >= (_roomInfo.roomLimit) ) {
			m_button.sprite.topPixelY = 128;// (768 - 512) / 2
		}


		// This also turns on the rank tens digit; InitMissionRankSprite at the end hides it again
		// for ranks below 10.
		SetRoomEnableOnlySpriteVisible(true);

		// ミッションの種類
		int[] offsetX = { 0, 592, 736, 880, 592, 736, 880, 880 };
		int[] offsetY = { 0, 116, 116, 116, 204, 204, 204, 292 };
		int type = (int)_roomInfo.missionType;
		// missionType indexes the eight-entry tables; for example, type 4 gives (592, 204).
		// Out-of-range types keep the previous coordinates.
		if( type >= 0 && type < offsetX.Length ) {
			m_spriteMissionPurpose.leftPixelX	= offsetX[ type ];
			m_spriteMissionPurpose.topPixelY    = offsetY[ type ];
		}

		// 部屋の主の名前
		m_ownerName.text = _roomInfo.ownerName;

		// 部屋の人数/制限人数
		m_roomLimit.text 			= _roomInfo.currentCount.ToString() + "/" + _roomInfo.roomLimit.ToString();

		// ランク
		InitMissionRankSprite( _roomInfo.rank, m_spriteRankNo_1, m_spriteRankNo_10 );
	}
	//--------------------------------
	// 部屋が無いときの見た目を設定
	//---------------------------------
	void InitRoomButtonEmpty( RoomInfo _roomInfo )
	{
		SetRoomEnableOnlySpriteVisible(false);
		m_button.sprite.topPixelY = 256;
	}

	// 部屋が存在する時だけ支持するBoardを構成するスプライトの配置切り替え
	void SetRoomEnableOnlySpriteVisible( bool _visible )
	{
		m_spriteMissionPurpose.visible  = _visible;
		m_spriteRankNo_1.visible		= _visible;
		m_spriteRankNo_10.visible		= _visible;
		m_ownerName.enabled				= _visible;
		m_roomLimit.renderer.enabled	= _visible;
		m_spriteRankIcon.visible		= _visible;
	}

	// Update is called once per frame
	void Update () {
	}
}
