/*
 * Debug panel for choosing an avatar's equipment. Start collects candidate item IDs for each armor
 * slot from the item parameter table. OnGUI then lets the user step through the head, face, body
 * and leg candidates, the sex and the skin material, and calls InitAvatar to rebuild the avatar
 * after any change. Each entry of m_id is an index into its slot's candidate list, not an item ID.
 */
using UnityEngine;

public sealed class TestAvatar : MonoBehaviour
{
	private const int	AVATAR_KIND_MAX = 4;
	private const int	MATERIAL_ID_MIN = 1;
	private const int	MATERIAL_ID_MAX = 3;

	// ベースモデル
	public UnityEngine.Object m_baseModelPrefab;

	// 外見コントロール
	public PlayerAvatar	m_avatar;

	// 選択パラメータ
	public int[]		m_id = new int[AVATAR_KIND_MAX];
	/// <summary>
	/// Holds the item ID currently shown for each slot. Index 0 to 3 is Head, Face, Body and Leg.
	/// OnGUI rewrites it every time it draws.
	/// </summary>
	public ItemParam.ID[] m_viewId = new ItemParam.ID[AVATAR_KIND_MAX];
	public bool	m_isMale = false;
	public int	m_materialID = MATERIAL_ID_MIN;

	// デバッグ情報
	public int	m_debugPosX = 200;
	bool		m_visible = false;

	// アバター候補ID
	FlexArray<int>		m_headItemID;
	FlexArray<int>		m_faceItemID;
	FlexArray<int>		m_bodyItemID;
	FlexArray<int>		m_legItemID;

	// Use this for initialization
	void Start()
	{
		m_visible = true;
		m_materialID = MATERIAL_ID_MIN;

		m_headItemID = new FlexArray<int>();
		m_bodyItemID = new FlexArray<int>();
		m_legItemID = new FlexArray<int>();
		m_faceItemID = new FlexArray<int>();

		// The face candidates are fixed at 0, 1 and 2 rather than taken from the item table.
		m_faceItemID.PushBack( 0 );
		m_faceItemID.PushBack( 1 );
		m_faceItemID.PushBack( 2 );

		// Goes through every ID below ItemParam.ID.MAX. IDs the collection lacks are skipped, as
		// are items that are not armor. Armor whose slot is not head, body or leg reaches default
		// and is not kept.
		for( int i = 0; i < (int)ItemParam.ID.MAX; i++ )
		{
			ItemParam.ID	id = (ItemParam.ID)i;

			if( ItemParamCollection.instance.FindID( id ) == false )
			{
				continue;
			}

			ItemParam	param = ItemParamCollection.instance.GetParam( id );

			if( param.type != ItemParam.Type.ARMOR )
			{
				continue;
			}

			switch( (CharacterData.ArmorSlotKind)param.armorSlotKind )
			{
			case CharacterData.ArmorSlotKind.HEAD:
				m_headItemID.PushBack( i );
				continue;
			case CharacterData.ArmorSlotKind.BODY:
				m_bodyItemID.PushBack( i );
				continue;
			case CharacterData.ArmorSlotKind.LEG:
				m_legItemID.PushBack( i );
				continue;
			default:
				break;
			}
		}

		// InitAvatar indexes each candidate list with m_id, so the lists must be filled first, and
		// each needs at least one entry for index 0 to exist.
		InitAvatar();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnGUI()
	{
		int	width = 30;
		int	buttonWidth = 40;
		int	height = 32;
		int widthAll = 80;
		int	heightAll = height;

		bool	update = false;

		string	visibleText = "HideMenu";
		string	sexText = "Male";

		if( !m_visible )
		{
			visibleText = "Show";
		}
		if( !m_isMale )
		{
			sexText = "Female";
		}
		// The variable named width serves as the row's y position. It starts at 30 and grows by
		// heightAll for each row drawn.
		if( GUI.Button( new Rect( m_debugPosX, width, widthAll, height ), visibleText ) )
		{
			m_visible = !m_visible;
		}
		if( GUI.Button( new Rect( m_debugPosX+widthAll, width, widthAll, height ), sexText ) )
		{
			m_isMale = !m_isMale;
			update = true;
		}

		width += heightAll;

		string[]	kindNameTable = {
			"Head",
			"Face",
			"Body",
			"Leg",
		};

		// When the menu is hidden, only the visibility and sex buttons are drawn.
		if( !m_visible )
		{
			return;
	}

		int	selectPosX = m_debugPosX;
		for (int i = 0; i < AVATAR_KIND_MAX; i++)
		{
			// The loop index picks the slot: 0 is head (the initial value), 1 is face, 2 is body
			// and 3 is leg. This matches kindNameTable and the order of m_id.
			FlexArray<int>	selectCollection = m_headItemID;
			switch( i )
			{
			case 1:
				selectCollection = m_faceItemID;
				break;
			case 2:
				selectCollection = m_bodyItemID;
				break;
			case 3:
				selectCollection = m_legItemID;
				break;
			}

			int		selectMin = 0;
			int		selectMax = selectCollection.Length - 1;

			selectPosX = m_debugPosX;
			if( GUI.Button( new Rect( selectPosX, width, buttonWidth, height ), "-" ) )
			{
				// マイナス
				m_id[i]--;
				// Going below the first index wraps to the last one. With 5 head candidates, index
				// 0 minus one becomes 4.
				if( m_id[i] < selectMin )
				{
					m_id[i] = selectMax;
				}

				update = true;
			}
			selectPosX += buttonWidth;

			// Turns the slot's index into its item ID, which is both shown and stored in m_viewId.
			int	itemID = selectCollection[m_id[i]];
			m_viewId[i] = (ItemParam.ID)itemID;
			GUI.Box( new Rect( selectPosX, width, widthAll, height ), kindNameTable[i] + ":" + itemID.ToString() );
			selectPosX += widthAll;

			if( GUI.Button( new Rect( selectPosX, width, buttonWidth, height ), "+" ) )
			{
				// プラス
				m_id[i]++;
				if( m_id[i] > selectMax )
				{
					m_id[i] = selectMin;
				}

				update = true;
			}

			width += heightAll;
		}

		// マテリアルのセレクト
		selectPosX = m_debugPosX;
		if( GUI.Button( new Rect( selectPosX, width, buttonWidth, height ), "-" ) )
		{
			m_materialID--;
			// The material cycles through 1 to 3 and wraps in both directions. InitAvatar casts it
			// to PlayerAvatar.SkinColor.
			if( m_materialID < MATERIAL_ID_MIN )
			{
				m_materialID = MATERIAL_ID_MAX;
		}

			update = true;
	}
		selectPosX += buttonWidth;

		GUI.Box( new Rect( selectPosX, width, widthAll, height ), "Mat:" + m_materialID.ToString() );
		selectPosX += widthAll;
		if( GUI.Button( new Rect( selectPosX, width, buttonWidth, height ), "+" ) )
		{
			// +ボタン
			m_materialID++;
			if( m_materialID > MATERIAL_ID_MAX )
			{
				m_materialID = MATERIAL_ID_MIN;
			}
			update = true;
		}
		width += heightAll;

		if( update )
		{
			// 更新
			InitAvatar();
		}
	}

	// 初期化
	void InitAvatar()
	{
		// Converts the four per-slot indices into item IDs for PlayerAvatar.Create.
		int	headID = m_headItemID[m_id[0]];
		int	faceID = m_faceItemID[m_id[1]];
		int	bodyID = m_bodyItemID[m_id[2]];
		int legID = m_legItemID[m_id[3]];

		m_avatar.Create( m_baseModelPrefab, m_isMale, headID, faceID, bodyID, legID, (PlayerAvatar.SkinColor)m_materialID );
	}
}
