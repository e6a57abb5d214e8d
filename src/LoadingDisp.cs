#if UNITY_EDITOR
#define DEBUG_ENABLE
#endif

using System;
using UnityEngine;


/// <summary>
/// LoadingDisp.cs
/// ローディング表示
/// </summary>
[AddComponentMenu("Scripts/Menu/LoadingDisp")]
public sealed class LoadingDisp : MonoBehaviour
{
	public enum State
	{
		Hide,		// 非表示中
		Active,		// 表示中
		Change,		// 変化中

	}

	const string FILE_ROOT		= "common/Loading/";
	const string TITLE_HEADER	= "LoadingDisp";
	const int LOADING_INFO_COUNT = 7;
	const int DEFAULT_LAYER		= 13;
	const int FRONT_SPRITE_LAYER = 14;

	static LoadingDisp	s_instance	= null;

	SpriteObject m_spriteLoading		= null;
	SpriteObject m_spriteLoadingRing		= null;
	SpriteObject m_spriteWhite			= null;
	SpriteManager m_spriteManager		= null;
	SpriteManager m_spriteManagerWhite	= null;
	GameObject m_currentObject			= null;
	SpriteObject m_spriteCurrent		= null;
	SpriteManager m_spriteManagerCurrent= null;
	
	/** 状態 */
	public State m_state = State.Hide;	
	/** 経過時間 */
	public float m_timer = 0.0f;
	/** 変化時間 */
	public float m_fadeTime = 0.5f;
	public bool m_needDisp = false;
	public bool m_needDispRequest		= false;
	int m_infoIndex = 0;
	
	public static LoadingDisp instance {
		get {
			return s_instance;
		}
	}

	public static bool isHide {get{
		if (instance == null){
			return true;
		}
		return instance.isHideImpl;
	}}

	public static bool needDispRequest {
		set {
			if (instance != null) {
				instance.needDisp = value;
			}
		}
	}

	public bool needDisp { set {
		m_needDispRequest = value;
	}}
	
	bool isHideImpl { get { return m_state == State.Hide; }}
	
	/// <summary>
	/// フェードの進行状況（0～1）
	/// </summary>
	public float fadeProgress { get {
		return m_timer / m_fadeTime;
	}}

	public void OneTimeFrontSpriteRequest()
	{
		spriteLayer = FRONT_SPRITE_LAYER;
	}

	public int spriteLayer {set {
		m_spriteManager.gameObject.layer		= value;
		m_spriteManagerWhite.gameObject.layer	= value;
		if (m_spriteManagerCurrent != null) {
			m_spriteManagerCurrent.gameObject.layer	= value;
		}
	}}

	///////// 以下はprivate

	float deltaTime {get{
		return Mathf.Clamp(Time.deltaTime, Time.deltaTime, 0.1f);
	}}


	void LoadNextSprite()
	{
		UnloadSprite();
		string fileName = FILE_ROOT + TITLE_HEADER + (m_infoIndex+1);
		DebugUtil.LogOkabe("load " + fileName);
		UnityEngine.Object res = Resources.Load(fileName);
		m_currentObject = Instantiate(res) as GameObject;
		m_currentObject.transform.parent = transform;
		SpriteObject sp = m_currentObject.GetComponentInChildren<SpriteObject>();
		m_spriteCurrent = sp;
		m_spriteManagerCurrent = m_currentObject.GetComponentInChildren<SpriteManager>();
	}

	void UnloadSprite()
	{
		if (m_currentObject != null) {
			m_spriteCurrent = null;
			m_spriteManagerCurrent = null;
			Destroy(m_currentObject);
			m_currentObject = null;
		}
	}
	/// <summary>
	/// 起動直後の初回処理
	/// </summary>
	void Awake()
	{
		// インスタンスを決める
		if (s_instance != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
		s_instance = this;
		m_spriteLoading			= transform.FindChild("SpriteLoading").GetComponent<SpriteObject>();
		m_spriteLoadingRing		= transform.FindChild("SpriteLoadingRing").GetComponent<SpriteObject>();
		m_spriteWhite			= transform.FindChild("SpriteWhite").GetComponent<SpriteObject>();
		m_spriteManager			= transform.FindChild("TextureLoading").GetComponent<SpriteManager>();
		m_spriteManagerWhite	= transform.FindChild("TextureWhite").GetComponent<SpriteManager>();
	}
	
	void SetVisible(bool _visible)
	{
		m_spriteManager.visible			= _visible;
		m_spriteManagerWhite.visible	= _visible;
		if (_visible == false) {
			m_spriteCurrent.visible		= _visible;
		}
	}

	/// <summary>
	/// インスタンス時の後処理
	/// </summary>
	void Start()
	{
		LoadNextSprite();
		SetVisible(false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{	
		bool isBrake	= false;
		while(! isBrake){
			switch(m_state)
			{
			case State.Hide:	isBrake = UpdateHide();		break;
			case State.Active:	isBrake = UpdateActive();	break;
			case State.Change:	isBrake = UpdateChange();	break;
			}
		}
	}

	bool UpdateHide()
	{
		if (m_needDispRequest == true) {
			m_infoIndex = (int)(UnityEngine.Random.value*LOADING_INFO_COUNT);
			if (m_infoIndex >= LOADING_INFO_COUNT) {
				m_infoIndex = LOADING_INFO_COUNT-1;
			}
			m_needDisp = m_needDispRequest;
			SetVisible(true);
			m_state = State.Change;
			m_timer = 0.0f;
			m_spriteCurrent.visible = true;
			return false;
		}

		return true;
	}

	bool UpdateActive()
	{
		if (m_needDispRequest == false) {
			m_needDisp = m_needDispRequest;
			m_state = State.Change;
			m_timer = 0.0f;
			return false;
		}
		return true;
	}


	bool UpdateChange()
	{
		m_timer += deltaTime;
		float rate = m_timer / m_fadeTime;
		rate = Mathf.Clamp(rate, 0.0f, 1.0f);
		if (m_needDisp == false) {
			rate = 1.0f - rate;
		}
		
		Color spriteColor = new Color(1.0f, 1.0f, 1.0f, rate);
		Color whiteColor = new Color(0.0f, 0.0f, 0.0f, rate);
		m_spriteLoading.color		= spriteColor;
		m_spriteLoadingRing.color	= spriteColor;
		m_spriteCurrent.color		= spriteColor;
		m_spriteWhite.color			= whiteColor;

		// 時刻経過した場所を処理
		if (m_timer >= m_fadeTime) {
			m_timer = 0.0f;
			if (m_needDisp) {
				m_state = State.Active;
			}
			else {
				LoadNextSprite();
				m_state = State.Hide;
				SetVisible(false);
				
				spriteLayer = DEFAULT_LAYER;
				System.GC.Collect();
				Resources.UnloadUnusedAssets();
			}
		}
		
		return true;
	}
}
