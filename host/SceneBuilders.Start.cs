using System;
using UnityEngine;

/// <summary>
/// Builders of the screens from the start to the lobby: the title (Title, menuTitle), character select,
/// character make, the lobby and player status.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>
	/// Bones from the avatar's Animation to the right hand's weapon node (CharaSelectScene.UpdateCharaSelectStart).
	/// </summary>
	const string START_WEAPON_BONE = "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon";

	/// <summary>
	/// Loading pictures LoadingDisp loads from Resources ("common/Loading/LoadingDisp1".."7").
	/// </summary>
	const int START_LOADING_PICTURES = 7;

	static void RegisterStart()
	{
		EngineLoop.RegisterLevel( "Title", BuildTitle );
		EngineLoop.RegisterLevel( "menuTitle", BuildTitle );
		EngineLoop.RegisterLevel( "charaSelect", BuildCharaSelect );
		EngineLoop.RegisterLevel( "charaMake", BuildCharaMake );
		EngineLoop.RegisterLevel( "lobby", BuildLobby );
		EngineLoop.RegisterLevel( "playerStatusMenu", BuildPlayerStatus );
	}

	//------------------------------------------------------------------
	// scenes
	//------------------------------------------------------------------

	/// <summary>
	/// TitleScene with the children its Awake looks up, the global fonts and sprites it finds by name,
	/// its prefab fields and ResourceUpdate, the LoadingDisp object and the weapon table PlayerData reads
	/// (scene objects no code creates).
	/// </summary>
	static void BuildTitle()
	{
		GameObject loading = BuildStartLoadingDisp();
		GameObject weapons = Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) );

		GameObject[] globals = {
			Node( "FontGameStart", null, typeof( TextMesh ), typeof( MeshRenderer ) ),
			Node( "FontInfomation", null, typeof( TextMesh ), typeof( MeshRenderer ) ),
			Node( "FontSupport", null, typeof( TextMesh ), typeof( MeshRenderer ) ),
			Node( "FontExit", null, typeof( TextMesh ), typeof( MeshRenderer ) ),
			Node( "SpriteInfomationWindow", null, typeof( SpriteObject ) ),
			Node( "SpriteInfomationBackButton", null, typeof( SpriteObject ) ),
			Node( "SpriteGarnorex", null, typeof( SpriteObject ) ),
		};

		GameObject root = Node( "TitleScene", null, typeof( TitleScene ) );
		GameObject menu = Node( "TitleMenu", root );
		Node( "ButtonGameStart", menu, typeof( MenuDragButton ) );
		Node( "ButtonInfomation", menu, typeof( MenuDragButton ) );
		Node( "ButtonSupport", menu, typeof( MenuDragButton ) );
		Node( "ButtonExit", menu, typeof( MenuDragButton ) );
		GameObject infomation = Node( "InfomationMenu", root );
		StartFont( "FontInfomationMessage", infomation );
		Node( "ButtonInfomationBack", root, typeof( MenuDragButton ) );

		GameObject update = Node( "ResourceUpdate", root, typeof( ResourceUpdate ) );
		StartFont( "fontCount", update );
		StartFont( "fontMessage", update );
		StartFont( "fontMessageFirst", update );
		Node( "spriteWindow", update, typeof( SpriteObject ) );

		TitleScene title = root.GetComponent<TitleScene>();
		title.m_titlePrefab = EngineLoop.CreatePrefab( "Title" );
		title.m_messageWindowPrefab = StartMessageWindowPrefab();
		title.m_resourceUpdate = update.GetComponent<ResourceUpdate>();

		loading.active = true;
		weapons.active = true;
		foreach ( GameObject obj in globals ) {
			obj.active = true;
		}
		root.active = true;
	}

	/// <summary>
	/// CharaSelectScene (and the weapon and item tables it and the avatar read) with its message box prefab, avatar (with the hand bone it attaches the weapon to),
	/// base model prefab, weapon model, the root objects it switches and the labels it writes.
	/// </summary>
	static void BuildCharaSelect()
	{
		Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) ).active = true;
		Node( "ItemParamCollection", null, typeof( ItemParamCollection ) ).active = true;
		GameObject root = Node( "CharaSelectScene", null, typeof( CharaSelectScene ) );
		CharaSelectScene scene = root.GetComponent<CharaSelectScene>();

		scene.m_messageBoxPrefab = StartMessageWindowNGUIPrefab();
		scene.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		scene.m_avatar = StartAvatar( root );
		scene.m_playerWeaponModel = Node( "PlayerWeaponModel", root, typeof( PlayerWeaponModel ) ).GetComponent<PlayerWeaponModel>();

		scene.m_rootLogIn = Node( "RootLogIn", root );
		scene.m_rootMake = Node( "RootMake", root );
		scene.m_rootAvatar = Node( "RootAvatar", root );
		scene.m_rootPlayerStatus = Node( "RootPlayerStatus", root );

		scene.m_labelCharacterName = StartLabel( "LabelCharacterName", root );
		scene.m_fontPhase = StartLabel( "FontPhase", root );
		scene.m_fontMaxHP = StartLabel( "FontMaxHP", root );
		scene.m_fontHeal = StartLabel( "FontHeal", root );
		scene.m_fontAction = StartLabel( "FontAction", root );
		scene.m_fontAgility = StartLabel( "FontAgility", root );
		scene.m_fontJob = StartLabel( "FontJob", root );

		root.active = true;
	}

	/// <summary>
	/// CharaMakeScene with its panels (gender, face, colour, job, name) and the fields they dereference.
	/// </summary>
	static void BuildCharaMake()
	{
		GameObject root = Node( "CharaMakeScene", null, typeof( CharaMakeScene ) );
		CharaMakeScene scene = root.GetComponent<CharaMakeScene>();
		GameObject messageWindow = StartMessageWindowPrefab();

		CharaMakeJobSelect job = Node( "JobSelect", root, typeof( CharaMakeJobSelect ) ).GetComponent<CharaMakeJobSelect>();
		job.m_okButton = StartButton( "ButtonOk", job.gameObject );
		job.m_cancelButton = StartButton( "ButtonCancel", job.gameObject );
		job.m_radioButton = StartRadio( job.gameObject );
		job.m_spriteCommonJob = new SpriteObject[0];
		job.m_spriteLabel = new SpriteObject[0];
		job.m_spriteJobInfoBase = StartSprite( "SpriteJobInfoBase", job.gameObject );
		job.m_spriteAbilityGraphBase = StartSprite( "SpriteAbilityGraphBase", job.gameObject );
		job.m_spriteAbilityGraph = new SpriteObject[(int)PlayerBaseParam.Job.Max - 1];
		for ( int i = 0; i < job.m_spriteAbilityGraph.Length; ++i ) {
			job.m_spriteAbilityGraph[i] = StartSprite( "SpriteAbilityGraph" + i, job.gameObject );
		}
		job.m_jobInfoButton = StartButton( "ButtonJobInfo", job.gameObject );
		job.m_jobInfoCloseButton = StartButton( "ButtonJobInfoClose", job.gameObject );
		job.m_fontJobInfoDetail = StartFont( "FontJobInfoDetail", job.gameObject );
		job.m_firstStatusText = new SystemFont[4];
		job.m_growthStatusText = new SystemFont[4];
		for ( int i = 0; i < 4; ++i ) {
			job.m_firstStatusText[i] = StartFont( "FontFirstStatus" + i, job.gameObject );
			job.m_growthStatusText[i] = StartFont( "FontGrowthStatus" + i, job.gameObject );
		}

		CharaMakeGenderSelect gender = Node( "GenderSelect", root, typeof( CharaMakeGenderSelect ) ).GetComponent<CharaMakeGenderSelect>();
		gender.m_spriteCommonMale = StartSprite( "SpriteCommonMale", gender.gameObject );
		gender.m_spriteCommonFemale = StartSprite( "SpriteCommonFemale", gender.gameObject );
		gender.m_spriteLabelMale = StartSprite( "SpriteLabelMale", gender.gameObject );
		gender.m_spriteLabelFemale = StartSprite( "SpriteLabelFemale", gender.gameObject );
		gender.m_radioButton = StartRadio( gender.gameObject );
		gender.m_nextButton = StartButton( "ButtonNext", gender.gameObject );
		gender.m_backButton = StartButton( "ButtonBack", gender.gameObject );
		gender.m_jobSelect = job;

		CharaMakeHairSelect hair = Node( "HairSelect", root, typeof( CharaMakeHairSelect ) ).GetComponent<CharaMakeHairSelect>();
		hair.m_radioButton = StartRadio( hair.gameObject );
		hair.m_buttonNext = StartButton( "ButtonNext", hair.gameObject );
		hair.m_buttonBack = StartButton( "ButtonBack", hair.gameObject );
		hair.m_spriteCommonFace = new SpriteObject[0];
		hair.m_spriteLabel = new SpriteObject[0];
		hair.m_spriteLabelFemale = new SpriteObject[0];

		CharaMakeColorSelect color = Node( "ColorSelect", root, typeof( CharaMakeColorSelect ) ).GetComponent<CharaMakeColorSelect>();
		color.m_radioButton = StartRadio( color.gameObject );
		color.m_nextButton = StartButton( "ButtonNext", color.gameObject );
		color.m_backButton = StartButton( "ButtonBack", color.gameObject );
		color.m_spriteCommonColor = new SpriteObject[0];
		color.m_spriteLabel = new SpriteObject[0];

		CharaMakeNameEntry name = Node( "NameEntry", root, typeof( CharaMakeNameEntry ) ).GetComponent<CharaMakeNameEntry>();
		name.m_messageBoxPrefab = messageWindow;

		scene.m_genderSelect = gender;
		scene.m_hairSelect = hair;
		scene.m_colorSelect = color;
		scene.m_jobSelect = job;
		scene.m_nameEntry = name;
		scene.m_messageWindowPrefab = messageWindow;
		scene.m_avatarSetMale = StartAvatarSet();
		scene.m_avatarSetFemale = StartAvatarSet();

		root.active = true;
	}

	/// <summary>
	/// LobbySceneNGUI (its buttons send their handler names to it, it looks nothing up) and the chat window
	/// GUIChatWindowNGUI with its first line label in the table it repositions and its keyboard entry prefab.
	/// </summary>
	static void BuildLobby()
	{
		GameObject root = Node( "LobbySceneNGUI", null, typeof( LobbySceneNGUI ) );
		GUIChatWindowNGUI chat = Node( "ChatWindow", root, typeof( GUIChatWindowNGUI ) ).GetComponent<GUIChatWindowNGUI>();
		chat.m_table = Node( "Table", chat.gameObject, typeof( UITable ) ).GetComponent<UITable>();
		chat.m_firstLabel = Node( "Label", chat.m_table.gameObject, typeof( UILabel ) );
		chat.m_stringInputPrefab = FlowPrefab<StringInput>( "StringInput" );
		root.active = true;
	}

	/// <summary>
	/// PlayerStatusSceneNGUI (and the item table the avatar reads) with its base model prefab, avatar and one job graph sprite per job number,
	/// and the status panel GUIPlayerStatusGrowthNGUI with its labels (phase, values, caps, growth rates).
	/// </summary>
	static void BuildPlayerStatus()
	{
		Node( "ItemParamCollection", null, typeof( ItemParamCollection ) ).active = true;
		GameObject root = Node( "PlayerStatusSceneNGUI", null, typeof( PlayerStatusSceneNGUI ) );
		PlayerStatusSceneNGUI scene = root.GetComponent<PlayerStatusSceneNGUI>();
		scene.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		scene.m_avatar = StartAvatar( root );
		scene.m_abilityGraphJob = new UISprite[(int)PlayerBaseParam.Job.Max];
		for ( int i = 0; i < scene.m_abilityGraphJob.Length; ++i ) {
			scene.m_abilityGraphJob[i] = Node( "SpriteAbilityGraphJob" + i, root, typeof( UISprite ) ).GetComponent<UISprite>();
		}
		GUIPlayerStatusGrowthNGUI status = Node( "PlayerStatus", root, typeof( GUIPlayerStatusGrowthNGUI ) ).GetComponent<GUIPlayerStatusGrowthNGUI>();
		FlowPlace( status, "m_fontPhase", "m_fontMaxHP", "m_fontHeal", "m_fontAction", "m_fontAgility",
			"m_fontMaxHPMax", "m_fontHealMax", "m_fontActionMax", "m_fontAgilityMax",
			"m_fontMaxHPGrowth", "m_fontHealGrowth", "m_fontActionGrowth", "m_fontAgilityGrowth" );
		root.active = true;
	}

	//------------------------------------------------------------------
	// placeholders
	//------------------------------------------------------------------

	/// <summary>
	/// The LoadingDisp object with the children its Awake looks up; the loading pictures it loads from
	/// Resources get the SpriteObject and SpriteManager it takes from them.
	/// </summary>
	static GameObject BuildStartLoadingDisp()
	{
		for ( int i = 1; i <= START_LOADING_PICTURES; ++i ) {
			GameObject picture = Resources.Load( "common/Loading/LoadingDisp" + i ) as GameObject;
			if ( picture.GetComponentInChildren<SpriteObject>() == null ) {
				Node( "Sprite", picture, typeof( SpriteObject ), typeof( SpriteManager ) );
			}
		}
		GameObject root = Node( "LoadingDisp", null, typeof( LoadingDisp ) );
		Node( "SpriteLoading", root, typeof( SpriteObject ) );
		Node( "SpriteLoadingRing", root, typeof( SpriteObject ) );
		Node( "SpriteWhite", root, typeof( SpriteObject ) );
		Node( "TextureLoading", root, typeof( SpriteManager ) );
		Node( "TextureWhite", root, typeof( SpriteManager ) );
		return root;
	}

	/// <summary>
	/// A MessageWindow prefab with the children its Awake looks up (the buttons carry the sprite it fades).
	/// </summary>
	static GameObject StartMessageWindowPrefab()
	{
		GameObject prefab = EngineLoop.CreatePrefab( "MessageWindow", typeof( MessageWindow ) );
		Node( "CharaMakeFont", prefab, typeof( TextMesh ), typeof( MeshRenderer ) );
		StartButton( "ButtonOK", prefab );
		StartButton( "ButtonCancel", prefab );
		Node( "TextureWindow", prefab, typeof( SpriteManager ) );
		Node( "TextureBlack", prefab, typeof( SpriteManager ) );
		Node( "SpriteBlack", prefab, typeof( SpriteObject ) );
		Node( "SpriteBase", prefab, typeof( SpriteObject ) );
		return prefab;
	}

	/// <summary>
	/// A MessageWindowNGUI prefab with its label and button objects.
	/// </summary>
	static GameObject StartMessageWindowNGUIPrefab()
	{
		GameObject prefab = EngineLoop.CreatePrefab( "MessageWindowNGUI", typeof( MessageWindowNGUI ) );
		MessageWindowNGUI window = prefab.GetComponent<MessageWindowNGUI>();
		window.m_label = StartLabel( "Label", prefab );
		window.m_normalButtonOk = Node( "ButtonOk", prefab );
		window.m_normalButtonCancel = Node( "ButtonCancel", prefab );
		window.m_okOnlyButtonOk = Node( "ButtonOkOnly", prefab );
		return prefab;
	}

	/// <summary>
	/// A PlayerAvatar under its own parent node, with the Animation it attaches to and the weapon bone.
	/// </summary>
	static PlayerAvatar StartAvatar( GameObject _parent )
	{
		GameObject upper = Node( "AvatarRoot", _parent );
		GameObject avatar = Node( "Avatar", upper, typeof( PlayerAvatar ) );
		GameObject bone = Node( "Animation", avatar, typeof( Animation ) );
		foreach ( string name in START_WEAPON_BONE.Split( '/' ) ) {
			bone = Node( name, bone );
		}
		return avatar.GetComponent<PlayerAvatar>();
	}

	/// <summary>
	/// The first armour set (head, body, leg items) a made character wears.
	/// </summary>
	static CharaMakeAvatarSet StartAvatarSet()
	{
		CharaMakeAvatarSet set = new CharaMakeAvatarSet();
		set.head = (int)ItemParam.ID.ARMOR_HEAD_001;
		set.body = (int)ItemParam.ID.ARMOR_BODY_001;
		set.leg = (int)ItemParam.ID.ARMOR_LEG_001;
		return set;
	}

	/// <summary>
	/// A MenuDragButton showing a SpriteObject of its own.
	/// </summary>
	static MenuDragButton StartButton( string _name, GameObject _parent )
	{
		GameObject obj = Node( _name, _parent, typeof( SpriteObject ), typeof( MenuDragButton ) );
		MenuDragButton button = obj.GetComponent<MenuDragButton>();
		button.m_sprite = obj.GetComponent<SpriteObject>();
		return button;
	}

	/// <summary>
	/// A radio button group (with no buttons: the panels only read and set its index).
	/// </summary>
	static MenuRadioButtonGroup StartRadio( GameObject _parent )
	{
		MenuRadioButtonGroup radio = Node( "RadioButton", _parent, typeof( MenuRadioButtonGroup ) ).GetComponent<MenuRadioButtonGroup>();
		radio.m_button = new MenuRadioButton[0];
		return radio;
	}

	static SpriteObject StartSprite( string _name, GameObject _parent )
	{
		return Node( _name, _parent, typeof( SpriteObject ) ).GetComponent<SpriteObject>();
	}

	static UILabel StartLabel( string _name, GameObject _parent )
	{
		return Node( _name, _parent, typeof( UILabel ) ).GetComponent<UILabel>();
	}

	/// <summary>
	/// A SystemFont with the SystemFontTexture it writes into.
	/// </summary>
	static SystemFont StartFont( string _name, GameObject _parent )
	{
		GameObject obj = Node( _name, _parent, typeof( SystemFontTexture ), typeof( SystemFont ) );
		SystemFont font = obj.GetComponent<SystemFont>();
		font.m_fontTexture = obj.GetComponent<SystemFontTexture>();
		font.m_text = string.Empty;
		return font;
	}
}
