using UnityEngine;

/// <summary>
/// アルファ制御
/// </summary>
public class ObjectAlpha_Fade : MonoBehaviour {
	public float m_FadeTime = 1.0f;
	public float m_StartAlpha = 1.0f;
	public float m_EndAlpha = 0.0f;
	float m_timer;
	Material m_Material;

	void Start () {
		m_timer = 0;
		if ( renderer != null ) {
			// renderer.material returns this object's own material instance, which is kept for
			// later frames. Without a renderer, Update does nothing and the timer never advances.
			m_Material = renderer.material;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if ( m_Material != null ) {
		// The timer advances only while a material exists.
		m_timer += Time.deltaTime;
		
		// Only the alpha of the "_Color" property is replaced; RGB is kept.
		Color _c = m_Material.GetColor("_Color");
		
		_c.a = Alpha();
		
		m_Material.SetColor("_Color",_c);
		}
	}

	/// <summary>
	/// アルファの取得
	/// </summary>
	float Alpha(){
		
		// 0 ～ 1 に変換
		float _t = Mathf.InverseLerp(0,m_FadeTime,m_timer);
		
		// アルファ値
		return Mathf.Lerp( m_StartAlpha,m_EndAlpha,_t);
	}
	
	/// <summary>
	/// 現在のアルファ
	/// </summary>
	public float NowAlpha{	get{return Alpha();}}

	/// <summary>
	/// 設定
	/// </summary>
	public void Start(float _fadeTime,float _startA,float _endA){
		// This overload restarts the fade with new values. It is separate from the parameterless
		// Unity Start.
		m_timer = 0;
		m_FadeTime = _fadeTime;
		m_StartAlpha = _startA;
		m_EndAlpha = _endA;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){
		m_timer = 0;
		m_FadeTime = m_EndAlpha = m_StartAlpha = 1.0f;
	}

}
