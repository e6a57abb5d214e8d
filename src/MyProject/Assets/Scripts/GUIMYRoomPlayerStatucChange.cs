/*
 * Shows a character's current and new parameter values side by side in four pairs of TextMesh
 * rows, colouring each new value white, green or red when it is equal to, higher than or lower
 * than the current one. Setting either status property redraws the rows, but only once both
 * statuses are non-null. Setting visible only records a request; Update applies it through a
 * two-state machine, which toggles the renderers and the base sprite only when the state changes.
 * Start must run before a status is set, because it fills the TextMesh arrays that UpdateFont
 * writes to.
 */
using UnityEngine;

public sealed class GUIMYRoomPlayerStatucChange : MonoBehaviour
{
	// Private Variables
	private const int PARAM_KIND_MAX		= 4;

	// 更新状態
	private enum State
	{
		/** オフ. */
		Hide,
		/** オン. */
		Active,
	}

	public	Material		m_fontMaterialRed;
	public	Material		m_fontMaterialWhite;
	public	Material		m_fontMaterialGreen;

	private	State			m_state;
	private CharacterStatus	m_currentStatus;
	private	CharacterStatus	m_newStatus;
	private	TextMesh[]		m_fontCurrent;
	private	TextMesh[]		m_fontNewStatus;
	private	SpriteObject	m_spriteBase;

	private bool			m_visible;

	// Public Property
	public CharacterStatus	currentStatus	{ set {	m_currentStatus = value;	UpdateFont(); } }
	/// <summary>
	/// Either setter can be assigned first; the redraw does nothing until the other status is also
	/// set.
	/// </summary>
	public CharacterStatus	newStatus		{ set { m_newStatus = value;		UpdateFont(); } }
	/// <summary>
	/// Takes effect on the next Update, not immediately.
	/// </summary>
	public bool				visible			{ set { this.m_visible = value; }	}

	/** 何か構築. */
	private void	Awake()
	{
		m_fontCurrent 	= new TextMesh[PARAM_KIND_MAX];
		m_fontNewStatus = new TextMesh[PARAM_KIND_MAX];
		
	}	// Awakeメソッド終了

	/** 開始. */
	private void Start()
	{
		// Each name is appended to "FontCurrent" and "FontNew" to find the child objects; only the
		// first PARAM_KIND_MAX names are looked up.
		string[]	pramName = new string[]{
				"MaxHP"		, "Heal"		, "Reload"	, "Critical", 
				"OverBoost"	,
				};

		for (int i = 0; i < PARAM_KIND_MAX; ++i)
		{
			this.m_fontCurrent[i] = this.transform.FindChild("FontCurrent" + pramName[i]).gameObject.GetComponent<TextMesh>();
			this.m_fontNewStatus[i] = this.transform.FindChild("FontNew" + pramName[i]).gameObject.GetComponent<TextMesh>();

			this.m_fontCurrent[i].text		= string.Empty;
			this.m_fontNewStatus[i].text	= string.Empty;
		}

		this.m_spriteBase = this.transform.FindChild("SpriteBase").gameObject.GetComponent<SpriteObject>();

		this.SetVisible(false);
	}

	/** フォント更新. */
	private	void	UpdateFont()
	{
		// Both statuses are needed because every new value is compared against the current one.
		if (m_currentStatus == null) return;
		if (m_newStatus == null) return;

		for (int i = 0; i < PARAM_KIND_MAX ; ++i)
		{
			this.m_fontCurrent[i].text		= this.m_currentStatus.GetParam((GameConst.PlayerParamKind)i).ToString();
		}

		for (int i = 0; i < PARAM_KIND_MAX ; ++i)
		{
			int	iCurrent = m_newStatus.GetParam((GameConst.PlayerParamKind)i);
			int	iOldStatus = m_currentStatus.GetParam((GameConst.PlayerParamKind)i);

			this.m_fontNewStatus[i].text = iCurrent.ToString();
			// For example, current 120 and new 150 gives green, 150 against 150 gives white, and
			// 150 against 100 gives red.
			if (iCurrent == iOldStatus)
			{
				this.m_fontNewStatus[i].renderer.material = this.m_fontMaterialWhite;
			}
			else if (iCurrent > iOldStatus)
			{
				this.m_fontNewStatus[i].renderer.material = this.m_fontMaterialGreen;
			}
			else
			{
				this.m_fontNewStatus[i].renderer.material = this.m_fontMaterialRed;
			}
		}
	}

	/** 更新. */
	private void Update()
	{
		switch (m_state)
		{
			case State.Hide:			this.UpdateHide();						break;
			case State.Active:			this.UpdateActive();					break;
		}

	}	// Updateメソッド終了

	private	void	UpdateHide()
	{
		// Hide waits for the flag to turn on, then switches renderers on exactly once.
		if (!this.m_visible)	{ return; }
		this.m_state = State.Active;
		this.SetVisible(true);
	}

	private	void	UpdateActive()
	{
		// Active waits for the flag to turn off, then switches renderers off exactly once.
		if (this.m_visible)	{ return; }

		this.m_state = State.Hide;
		SetVisible(false);
	}

	/// <summary>
	/// Toggles every current and new text renderer and the background sprite together.
	/// </summary>
	private void SetVisible(bool _visible)
	{
		for (int i = 0; i < GUIMYRoomPlayerStatucChange.PARAM_KIND_MAX; ++i)
		{
			this.m_fontCurrent[i].renderer.enabled		= _visible;
			this.m_fontNewStatus[i].renderer.enabled	= _visible;
		}
		this.m_spriteBase.visible		= _visible;
	}
}
