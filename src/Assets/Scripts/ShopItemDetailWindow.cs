/*
 * Item detail window built from named child objects. Awake looks up the text meshes, icon and
 * background sprites by child name. StartWindow fills them from an ItemParam and shows everything
 * through MenuAllDispMove. visible and dispZ are write-only setters that show the window and place
 * it in depth.
 */
using UnityEngine;

/// <summary>
/// 買い物系のウィンドウクラス
/// </summary>
public sealed class ShopItemDetailWindow : MonoBehaviour
{
	public bool visible
	{
		set
		{
			m_allDisp.visible = value;
		}
	}
	public float dispZ
	{
		set
		{
			// Both layers move only when the window image was found. The black text backing takes
			// the image's x and y and sits one unit further along z: a value of 5 puts the image
			// at z 5 and the black layer at z 6.
			if(m_textureWeaponSpec != null)
			{
				Vector3 pos = m_textureWeaponSpec.transform.position;
				Vector3 posBlack = pos;
				pos.z = value;
				posBlack.z = value + 1;
				m_textureWeaponSpec.transform.position = pos;
				m_textureBlack.transform.position = posBlack;
			}
		}
	}

	//表示中のオブジェクトをすべて包括する
	private MenuAllDispMove m_allDisp;
	//アイテム情報
	private TextMesh m_fontItemName;			//アイテム名
	private TextMesh m_fontItemDetail;			//アイテムの詳細
	private TextMesh m_fontItemPrice;			//アイテムの値段
	private SpriteObject m_spriteIcon;			//アイテムアイコン
	private SpriteManager	m_textureWeaponSpec;//下地になるウィンドウの画像
	private SpriteManager m_textureBlack;		//テキスト領域を黒くする

	/// <summary>
	/// テキスト情報のロード
	/// </summary>
	public static void LoadText()
	{
		// Loads the text groups that StartWindow reads from.
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_SHOP_DETAIL);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);
	}
	public void StartWindow(ItemParam _param, GUIMyRoomItemSettingIconTexture _iconTextureHolder)
	{
		m_fontItemName.text = _param.itemName;
		// The detail text is keyed by the item id in ITEM_SHOP_DETAIL.
		m_fontItemDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ITEM_SHOP_DETAIL, (int)_param.id);
		m_fontItemPrice.text = _param.buyPrice.ToString();
		//アイコンを設定
		GUIMyRoomItemSettingIcon.InitSprite(m_spriteIcon, _param, _iconTextureHolder);

		visible = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		m_allDisp = GetComponent<MenuAllDispMove>();
		// Child names must match exactly: FindChild returns null for a missing child, and calling
		// GetComponent on that null would throw.
		m_fontItemName = transform.FindChild("FontName").GetComponent<TextMesh>();
		m_fontItemDetail = transform.FindChild("FontPartsDetail").GetComponent<TextMesh>();
		m_fontItemPrice = transform.FindChild("FontPrice").GetComponent<TextMesh>();
		m_spriteIcon = transform.FindChild("SpriteWeaponIcon").GetComponent<SpriteObject>();
		m_textureWeaponSpec = transform.FindChild("TextureWeaponSpec").GetComponent<SpriteManager>();
		m_textureBlack = transform.FindChild("TextureBlack").GetComponent<SpriteManager>();
	}
}
