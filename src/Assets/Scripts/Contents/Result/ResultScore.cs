/*
 * Shows a non-negative integer as up to eight digit sprites under this object. Awake collects the
 * children "StageScore_1".."StageScore_8" and gives each the shared texture. Start moves them as a
 * group. SetScore then sets each digit's image by its pixel coordinates on the texture, filling
 * the lowest digit first and hiding the unused higher slots.
 */
using UnityEngine;

public sealed class ResultScore : MonoBehaviour
{
	//-------------------------------------------------------
	//	const.
	//-------------------------------------------------------
	const int		SPRITE_MAX	= 8;							//!< 描画するスプライトの最大数.
	const int		MAX_NUMBER	= 99999999;						//!< 表示できる最大の数.
	
	//-------------------------------------------------------
	//	public.
	//-------------------------------------------------------
	public	enum NumberType
	{
		TimeNumber,
		TotalScoreNumber
	}
	// シーンの基準位置
	public Vector3 m_position;
	
	// スプライトリソース
	public SpriteManager m_texture;
	
	// 表示数字のスロット
	public NumberType m_numberType;
	
	//-------------------------------------------------------
	//	private.
	//-------------------------------------------------------
	// スプライトオブジェクト
	SpriteObject[]	m_sprite;
	
	// 基準位置
	Vector3 m_positionBase = new Vector3( 94.0f, 42.0f, 0.0f );
	
	// 桁数を取得
	public int GetKeta(int _score)
	{
		// Counts decimal digits by raising a power of ten until it passes the clamped value. For
		// example, 4096 gives 10, 100, 1000, 10000 and returns 4; 0 or any negative value returns
		// 1.
		if(_score > MAX_NUMBER)
		{
			_score = MAX_NUMBER;
		}
		
		int keta = 1;
		int decs = 10;
		
		while(_score >= decs)
		{
			decs *= 10;
			keta++;
		}
		
		return keta;
	}
	
	public void SetScoreVisible(bool _visible)
	{
		foreach(SpriteObject sprite in m_sprite)
		{
			sprite.visible = _visible;
		}
	}
	
	public void SetScore(int _score)
	{
		if(_score > MAX_NUMBER)
		{
			_score = MAX_NUMBER;
		}
		
		int keta = GetKeta(_score);
		
		// 使わない桁は非表示
		for(int i = keta; i < SPRITE_MAX; i++)
		{
			// m_sprite[0] holds the ones digit, so every index from keta upward is a leading
			// position with nothing to show.
			m_sprite[i].visible = false;
		}
		
		int score = _score;
		
		DebugUtil.LogIxravio("SetScore:" + _score);
		
		for(int i = 0; i < keta; i++)
		{
			// Digits come off lowest first: 305 puts 5 in slot 0, 0 in slot 1 and 3 in slot 2.
			int number = score % 10;
			
			score /= 10;
			
			SetNumber(m_numberType, m_sprite[i], number);
		}
	}
	
	// 数字のテクスチャ位置を設定
	public static void SetNumber(NumberType _type, SpriteObject _sprite, int _number)
	{
		// A value outside 0–9 leaves the sprite's current coordinates unchanged.
		if(_number < 0 || _number >= 10)
		{
			return;
		}
		
		int[] timeLeft		= new int[]{ 780, 812, 844, 876, 908, 780, 812, 844, 876, 908 };
		int[] timeTop		= new int[]{   0,   0,   0,   0,   0,  64,  64,  64,  64,  64 };
		int[] totalLeft		= new int[]{ 768, 832, 896, 960, 768, 832, 896, 960, 896, 960 };
		int[] totalTop		= new int[]{ 128, 128, 128, 128, 232, 232, 232, 232, 336, 336 };
		
		int[] left = timeLeft;
		int[] top = timeTop;
		
		if(_type == NumberType.TotalScoreNumber)
		{
			left = totalLeft;
			top = totalTop;
		}
		
		_sprite.leftPixelX = left[_number];
		_sprite.topPixelY = top[_number];
	}
	
	void Awake()
	{
		m_sprite = new SpriteObject[SPRITE_MAX];
		
		for(int i = 0; i < SPRITE_MAX; i++)
		{
			m_sprite[i] = this.transform.FindChild("StageScore_" + (i + 1)).GetComponent<SpriteObject>();
			m_sprite[i].texture = m_texture;
		}
	}
	
	void Start()
	{
		// The children are placed around m_positionBase, so shifting them by this difference puts
		// the group at m_position. This needs m_sprite, which Awake fills.
		Vector3 offset = m_position - m_positionBase;
		
		for(int i = 0; i < SPRITE_MAX; i++)
		{
			m_sprite[i].position = m_sprite[i].position + offset;
		}
	}
}
