/*
 * Previews one armor item. StartNewParts fills the name, slot label and five stat texts, then
 * rebuilds an avatar wearing the character's equipped head, body and leg armor, with the item's
 * resource put into its own slot. It then shows all the UI and enables the character camera. Hide
 * turns the camera off at once and sets HideStart, so the next Update hides the UI and returns to
 * Idle. Awake creates the single avatar instance that every later StartNewParts reuses, and Start
 * hides everything until the first preview.
 */
using UnityEngine;

public sealed class GUIMyRoomArmorSpecWindow : MonoBehaviour
{
	/// <summary>
	/// Layer given to the instantiated avatar hierarchy in Awake.
	/// </summary>
	private const int		CHARACTER_LAYER = 18;

	// 更新状態
	private enum State
	{
		/** 何もしない. */
		Idle,
		/** パラメータ表示. */
		Param,
		/** 隠す. */
		HideStart,
	}	// type > 状態

	public	Camera			m_characterCamera;
	public	Object			m_avatarPrefab;
	
	public	Object			m_baseModelPrefab;
	private	PlayerAvatar	m_avatar;
	private SpriteObject	m_spriteBase;
	private	SpriteObject[]	m_spriteParam;

	private State			m_state;
	private	TextMesh		m_fontArmorName;
	private	TextMesh		m_fontArmorPosition;
	private TextMesh		m_fontArmorMaxHP;
	private TextMesh		m_fontArmorHeal;
	private TextMesh		m_fontArmorReload;
	private TextMesh		m_fontArmorCritical;
	private TextMesh		m_fontArmorOverBoost;

	/** キャラ確定の場合、呼んでください. */
	public	void	StartNewParts(CharacterData _chara, ItemParam _item)
	{
		this.m_fontArmorName.text		= _item.itemName;

		// Create
		bool	isMale = _chara.isMale;
		// Begins from the resource IDs of the character's currently equipped parts; the slot
		// switch below overwrites only the previewed slot.
		int		headID = ItemParamCollection.instance.GetParam((ItemParam.ID)_chara.avatarHead).armorResourceID;
		// No hand part is passed; -1 is always sent for it.
		int		handID = -1;
		int		bodyID = ItemParamCollection.instance.GetParam((ItemParam.ID)_chara.avatarBody).armorResourceID;
		int		legID = ItemParamCollection.instance.GetParam((ItemParam.ID)_chara.avatarLeg).armorResourceID;
		// Skin colour is fixed to WHITE whatever the character's data holds.
		PlayerAvatar.SkinColor	skinColor = PlayerAvatar.SkinColor.WHITE;

		this.m_fontArmorMaxHP.text		= _item.armorMaxHP.ToString();
		this.m_fontArmorHeal.text		= _item.armorHeal.ToString();
		this.m_fontArmorReload.text		= _item.armorReload.ToString();
		this.m_fontArmorCritical.text	= _item.armorCritical.ToString();
		this.m_fontArmorOverBoost.text	= _item.armorOverBoost.ToString();

		// For example, an item whose slot kind is LEG sets the position text to COMMON string 2
		// and replaces legID. Any other slot kind leaves the position text as it was, and the
		// avatar shows only the equipped parts.
		switch ((CharacterData.ArmorSlotKind)_item.armorSlotKind)
		{
			case CharacterData.ArmorSlotKind.BODY:	this.m_fontArmorPosition.text	= TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 1);
													bodyID = _item.armorResourceID;
													break;
			case CharacterData.ArmorSlotKind.LEG:	this.m_fontArmorPosition.text	= TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 2);
													legID = _item.armorResourceID;
													break;
			case CharacterData.ArmorSlotKind.HEAD:	this.m_fontArmorPosition.text	= TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 0);
													headID = _item.armorResourceID;
													break;
		}

		// Rebuilds the same avatar instance on each call with the chosen IDs.
		m_avatar.Create(m_baseModelPrefab, isMale
			, headID
			, handID
			, bodyID, legID
			, skinColor);

		// Both visibility groups are switched on together and the state set to Param, which then
		// idles until Hide.
		this.SetVisibleCommon(true);
		this.SetVisibleParamOnly(true);
		this.m_state = State.Param;

		// The camera field is optional; each toggle of it is null-checked.
		if (this.m_characterCamera != null)
		{
			this.m_characterCamera.enabled = true;
		}
	}

	/** 外部から、終わりましたヨ!!させる命令... */
	public	void	Hide()
	{
		// The UI is hidden on the next Update by UpdateHideStart, while the camera goes off right
		// away.
		this.m_state = State.HideStart;

		if (this.m_characterCamera != null)
		{
			this.m_characterCamera.enabled = false;
		}
	}

	/** 起動. */
	private void Awake()
	{
		// The prefab must instantiate as a GameObject carrying a PlayerAvatar; otherwise the
		// following lines fail.
		GameObject	obj		= Instantiate(this.m_avatarPrefab) as GameObject;
		this.m_avatar		= obj.GetComponent<PlayerAvatar>();
		UnityUtil.SetLayerRelativeGameObject(obj, CHARACTER_LAYER);

		this.m_spriteBase	= this.transform.FindChild("SpriteArmorSpecBase").gameObject.GetComponent<SpriteObject>();
		// Collects every SpriteObject under the "Param" child, so the count follows the scene
		// hierarchy and is logged below.
		this.m_spriteParam	= this.transform.FindChild("Param").gameObject.GetComponentsInChildren<SpriteObject>();

		this.m_fontArmorName		= this.transform.FindChild("FontArmorName").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorPosition	= this.transform.FindChild("FontArmorPosition").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorMaxHP		= this.transform.FindChild("FontArmorMaxHP").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorHeal		= this.transform.FindChild("FontArmorHeal").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorCritical	= this.transform.FindChild("FontArmorCritical").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorReload		= this.transform.FindChild("FontArmorReload").gameObject.GetComponent<TextMesh>();
		this.m_fontArmorOverBoost	= this.transform.FindChild("FontArmorOverBoost").gameObject.GetComponent<TextMesh>();
		
		DebugUtil.LogIxravio("Param Sprite Count = " + m_spriteParam.Length);

		UnityUtil.SetLayerRelativeGameObject(this.m_avatar.gameObject, CHARACTER_LAYER);
	}	// Awakeメソッド終了

	/** 初期化. */
	private void 	Start()
	{
		// Starts the avatar's animation once; later Create calls in StartNewParts do not restart
		// it here.
		this.m_avatar.attachAnimation.Play("aslt_footwork");
		this.SetVisibleCommon(false);
		this.SetVisibleParamOnly(false);

		if (this.m_characterCamera != null)
		{
			this.m_characterCamera.enabled = false;
		}
	}	// Startメソッド終了

	/** 更新. */
	private void Update()
	{
		switch (m_state)
		{
			case State.Idle:				this.UpdateIdle();				break;
			case State.Param:				this.UpdateParam();				break;
			case State.HideStart:			this.UpdateHideStart();			break;
		}

	}	// Updateメソッド終了

	/** 何もしない. */
	private	void	UpdateIdle()
	{
	}

	/** パラメータ表示中. */
	private	void	UpdateParam()
	{
	}

	/** 閉じる開始. */
	private	void	UpdateHideStart()
	{
		// Runs for a single frame, then the state drops to Idle so hiding is not repeated.
		this.SetVisibleCommon(false);
		this.SetVisibleParamOnly(false);
		this.m_state = State.Idle;
	}

	/** パラメータ表示フレームの表示切替.
	 *	@param	_visible	オンかオフならば.
	 *	@note	OFFならば必ずオフにしたらいいよ! */
	private void	SetVisibleParamOnly(bool _visible)
	{
		// Covers the parameter frame sprites and the five stat texts; the name, position and
		// background belong to SetVisibleCommon, and the shown callers always switch both groups
		// together.
		for (int i = 0; i < this.m_spriteParam.Length; ++i)
		{
			this.m_spriteParam[i].visible = _visible;
		}

		this.m_fontArmorMaxHP.renderer.enabled		= _visible;
		this.m_fontArmorHeal.renderer.enabled		= _visible;
		this.m_fontArmorReload.renderer.enabled		= _visible;
		this.m_fontArmorCritical.renderer.enabled	= _visible;
		this.m_fontArmorOverBoost.renderer.enabled	= _visible;
	}

	/** 共通の表示切替.
	 *	@param	_visible	オンかオフならば.
	 *	@note	OFFならば必ずオフにしたらいいよ! */
	private	void	SetVisibleCommon(bool _visible)
	{
		this.m_fontArmorName.renderer.enabled		= _visible;
		this.m_fontArmorPosition.renderer.enabled	= _visible;

		// 背景はちょっと特別.
		this.m_spriteBase.visible = _visible;
	}
}
