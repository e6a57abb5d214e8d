/*
 * Inspector-driven test harness that, each frame, applies whichever effects are switched on to one
 * SpriteObject: back-and-forth movement, Y and Z spin, periodic hiding, viewport placement, a
 * one-shot animation start and a color override. Update runs them in a fixed order; Translate and
 * ViewPort both assign position, so ViewPort's value is the one left when both are on. Timers and
 * the accumulated angle persist across frames, and Start must capture the starting position before
 * Translate uses it.
 */
using UnityEngine;

/// <summary>
/// スプライトオブジェクトテスト.
/// </summary>
public sealed class TestSpriteObject : MonoBehaviour 
{
	/// <summary>スプライトオブジェクト.</summary>
	public SpriteObject m_spriteObject = null;
	/// <summary>スプライトアニメーション.</summary>
	public SpriteAnimation m_animation = null;
	/// <summary>回転テスト.</summary>
	public bool m_enableRotation = false;
	public bool m_enableRotationZ = false;
	/// <summary>移動テスト.</summary>
	public bool m_translate = false;
	/// <summary>隠すテスト.</summary>
	public bool m_hideTest = false;
	/// <summary>範囲テスト.</summary>
	public bool m_viewPortTest = false;
	public Vector2 m_viewPortPoint = new Vector2();
	/// <summary>アニメーション再生テスト.</summary>
	public bool m_wakeupAnimation = false;
	/// <summary>色.</summary>
	public bool m_enableColorTest = false;
	public Color m_color = new Color();
	
	/// <summary>回転アングル.</summary>
	private Vector3 m_rotationAngle;
	/// <summary>リセット座標.</summary>
	private Vector3 m_position;
	/// <summary>時間カウンター.</summary>
	private float m_timer = 0.0f;
	/// <summary>移動方向.</summary>
	private float m_transVec = 0.0f;
	private float m_hiddenTimer = 0.0f;	
	private bool m_hide = false;
	
	// テスト用.
	private InputTouchResource m_test;
			
	/// <summary>開始.</summary>
	private void Start()
	{
		m_position = m_spriteObject.position;
		m_transVec = 1.0f;
	}
	
	/// <summary>更新.</summary>
	public void Update()
	{
		// Registration is retried every frame until the proxy returns a non-null resource.
		if( m_test == null) {
			m_test = InputTouchProxy.instance.RegistTouchAnywhere(string.Empty);
		}
		if (m_spriteObject == null) {
			return;
		}
		
		Rotation();
		Translate();
		Hide		   ();
		ViewPort       ();
		Animation      ();
		Color		   ();
	}
	
	/// <summary>位置.</summary>
	private void Translate()
	{
		if (!m_translate) {
			return;
		}
		
		m_timer += Time.deltaTime;
		// Direction flips every 3 seconds; at 100 units per second the sprite travels about 300
		// units each way.
		if (m_timer>=3.0f) {
			m_timer = 0.0f;
			m_transVec = -m_transVec;
		}
		
		m_position.x += 100.0f * Time.deltaTime * m_transVec;
		m_spriteObject.position = m_position;
	}
	
	/// <summary>回転.</summary>
	private void Rotation()
	{
		if (!m_enableRotation && !m_enableRotationZ) {
			return;	
		}
		if (m_enableRotation) {
			m_rotationAngle.y += 90.0f * Time.deltaTime;
		}		
		if (m_enableRotationZ) {
			m_rotationAngle.z += 60.0f * Time.deltaTime;
		}
		
		// Angles accumulate in degrees, so after 2 seconds Y is at 180 and Z at 120; q * q2
		// applies the Z turn before the Y turn.
		Quaternion q = Quaternion.AngleAxis( m_rotationAngle.y, new Vector3( 0.0f, 1.0f, 0.0f ) );
		Quaternion q2 = Quaternion.AngleAxis( m_rotationAngle.z, new Vector3( 0.0f, 0.0f, 1.0f ) );
		m_spriteObject.rotation = q * q2;
	}
	
	/// <summary>隠す.</summary>
	public void Hide()
	{
		if (!m_hideTest) {
			return;	
		}
		m_hiddenTimer += Time.deltaTime;
		// Assigns before toggling, so with m_hide starting false the sprite is set visible at 2 s
		// and hidden at 4 s.
		if (m_hiddenTimer>=2.0f) {
			m_spriteObject.hide = m_hide;
			m_hiddenTimer = 0.0f;
			m_hide = !m_hide;
		}
	}
	
	/// <summary>画面範囲.</summary>
	private void ViewPort()
	{
		if (!m_viewPortTest) {
			return;
		}
		
		m_spriteObject.position = SpriteObject.ViewPortToSpritePosition(new Vector3(m_viewPortPoint.x,m_viewPortPoint.y,m_spriteObject.position.z));
	}
	
	private void Animation()
	{
		if (m_animation == null) {
			return;
		}	
		if (!m_wakeupAnimation) {
			return;
		}
		
		m_animation.enabled = true;
		// Clearing the flag makes this fire once each time the flag is set.
		m_wakeupAnimation = false;
	}
	
	private void Color()
	{
		if (!m_enableColorTest) {
			return;
		}
		
		m_spriteObject.color = m_color;
	}
}
