/*
 * Reads localized string tables from binary TextAssets and serves them by group and index.
 * TextResourceManager is a lazily created, scene-persistent singleton with one TextBinaryLoader
 * slot per TextGroup. Load builds a Resources path from the group's name and fills that slot,
 * after which GetString, GetCount and Dump read from it. TextBinaryLoader parses the whole table
 * in its constructor: a fixed header, a table of absolute byte offsets, then zero-terminated
 * UTF-16 strings, all kept in memory.
 */
using System.Text;
using System;
using UnityEngine;
using System.IO;
public sealed class TextBinaryLoader
{
	//エンコードタグ
	enum EncodeType
	{
		ENCODE_UNKNOWN,
		ENCODE_UTF8,
		ENCODE_UTF16,
		ENCODE_SJIS
	}

	EncodeType m_encodeType;	//取得したタグ
	int	m_textCount;			//テキスト数
	string[]  m_string; //テキスト


	/// <summary>
	/// Parses the entire asset up front; exceptions raised while reading are caught and written to
	/// the console instead of reaching the caller, so construction itself does not fail.
	/// </summary>
	public TextBinaryLoader(string _filePath)
	{
		try
		{	
			//テキストデータ
			TextAsset text = Resources.Load (_filePath) as TextAsset;

			if(text == null)
			{
				DebugUtil.LogWarning("Resource.Load Failed " + _filePath);
			}

			//メモリバッファ
			Stream ms = new MemoryStream(text.bytes);

			using (BinaryReader	reader = new BinaryReader(ms))
			{
				//テキストの生バイナリ
				byte[] binarydatas = text.bytes;
				ms.Seek(0, SeekOrigin.Begin);

				//読み飛ばし
				reader.ReadBytes(4);	//PATR
				reader.ReadInt16();		//version

				//読み込み
				Int16 encode =  reader.ReadInt16();
				Int32 textcount = reader.ReadInt32();
				Int32 offset2stringdef = reader.ReadInt32();
				
				int[] stringOffsets = new int[textcount];
				// The code maps onto EncodeType by declaration order, so 2 means ENCODE_UTF16, the
				// only value accepted below.
				m_encodeType = (EncodeType)encode;
			
				if(m_encodeType != EncodeType.ENCODE_UTF16)
				{
					DebugUtil.LogError("現在のUnityバージョンでは対応していない文字コードです");
					// Returning here leaves m_textCount at 0, so GetString treats every index as
					// out of range and returns an empty string.
					return;
				}

				m_textCount = textcount;

				//文字列定義へ
				ms.Seek(offset2stringdef, SeekOrigin.Begin);
				
				DebugUtil.Log("TextResource " + _filePath + " Load TextCount = " + textcount);

				//文字列バッファを読み込み
				for (int i = 0; i < textcount; i++)
				{
					// Offsets are absolute positions in the asset, since they index binarydatas
					// directly rather than being added to offset2stringdef.
					stringOffsets[i] = reader.ReadInt32();
				}
				
				// 文字列を読み込む
				m_string = new string[textcount];
				for (int i = 0; i < textcount; i++)
				{
					// 文字列のバイト数を調べる
					int byteCount = 0;
					
					// 文字列へのオフセットをリストから取り出す
					int stringOffset = stringOffsets[i];
					int offsetLocal = 0;
						
					// Scans whole 16-bit code units for a 0x0000 terminator; for bytes 41 00 42 00
					// 00 00 at the offset the loop stops with byteCount 4.
					while (true)
					{
						// I read NULL
							if (binarydatas[stringOffset+offsetLocal] == 0 &&
								binarydatas[stringOffset+offsetLocal+1] == 0)
							{
								break;
							}
						byteCount+=2;
						offsetLocal+=2;
					}
					
					
					// 文字列を読み込む
					if (byteCount > 0)
					{
						// Encoding.Unicode is little-endian UTF-16, so those 4 bytes decode to
						// "AB"; the terminator is excluded.
						m_string[i] = System.Text.Encoding.Unicode.GetString(binarydatas, stringOffset, byteCount);
					}
					else
					{
						m_string[i] = string.Empty;
					}
				}
			}
		}
		catch (System.Exception e)
		{
			System.Console.WriteLine("The file could not be read:");
			System.Console.WriteLine(e.Message);
		}
	}

	public int textCount{
		get {
			return m_textCount;
		}
	}

	public string GetString(int _index)
	{
		// indexが入っているかどうか確認
		if( _index < 0 || _index >= textCount) {
			DebugUtil.LogWarning("Text IndexError index = " + _index + " textCount = " + textCount);
			return string.Empty;
		}

		return m_string[_index];

			
	}
}

public sealed class TextResourceManager : MonoBehaviour
{
	public enum TextGroup
	{
		TEST,			//テスト
		COMMON,			//コモンテキスト
		ITEM_NAME,		//アイテム名
		ITEM_PALETTE,	//アイテムパレット
		ITEM_SHOP_DETAIL,	//アイテムショップ詳細
		CHARA_MAKE,		//チャラメイクパレット
		AVATAR_FACE,	//アバターフェイス
		WEAPON_NAME,	//武器名
		WEAPON_NAME_SUB,	//武器名（サブ）
		WEAPON_NAME_CHARGE,	//武器名（チャージ）
		WEAPON_DETAIL,	//武器説明
		MENU,		//メニュー
		MISSION_DETAIL,	//ミッション説明
		ACHIEVEMENT_NAME,	//アチーブメント名
		MISSION_NAME,		//ミッション名
		BOSS_NAME,			//Boss名
		OPERATION_NAME,		//オペレーション名
		OPERATION_DETAIL,	//オペレーション説明
		RECIPE_NAME,		//レシピ名
		MAX
	}

	const string TEXT_RESOURCE_PATH = "Text/";		//リソースパス
	const string TEXT_NAME_FOOTER = "";			//テキストのフッター必要に応じて使う_の後につける

	/// <summary>
	/// Indexed by (int)TextGroup, so the order must track the enum: 19 names for the 19 values
	/// before MAX, e.g. ITEM_NAME (2) is "itemName".
	/// </summary>
	readonly string[] TEXT_GROUP_NAME = { 
		"texttest",			//テスト
		"commonText",			//コモンテキスト
		"itemName",			//アイテム名
		"item_palette",		//アイテムパレット
		"itemShopDetail",	//アイテムショップ詳細
		"charaMake",		//チャラメイクパレット
		"avatarTextFace",	//アバターフェイス
		"weaponName",		//武器名
		"weaponNameSub",	//武器名（サブ）
		"weaponNameCharge",	//武器名（チャージ）
		"weaponDetail",		//武器説明テキスト
		"menuText",			//メニューテキスト
		"missionDetailText",	//ミッション説明テキスト
		"achievementName",	//アチーブメント名
		"missionName",		//ミッション名
		"bossName",			//Boss名
		"operationName",		//オペレーション名
		"operationDetail",		//オペレーション説明
		"recipeName",			//レシピ名
	};	//テキストグループ名

	/// <summary>
	/// One slot per TextGroup, allocated in Awake; a null slot means that group has not been
	/// loaded.
	/// </summary>
	TextBinaryLoader[]	m_pLoader;		//ローダ
	static TextResourceManager s_instance;	//インスタンス


	//シングルトン
	public static TextResourceManager instance
	{
		// AddComponent runs Awake at once, which registers the new object as s_instance and
		// allocates the loader slots before it is returned here.
		get {
			if(s_instance != null) {
				return s_instance;
			}
			GameObject go = new GameObject("TextResourceManager");
			s_instance = go.AddComponent(typeof(TextResourceManager)) as TextResourceManager;
			return s_instance;
		}	
	}

	string languageType {
		get {

			return "jpn";		//日本語

		}
	}

	/// <summary>
	/// The first instance survives scene loads; any later one destroys its own GameObject and skips
	/// setup, keeping a single set of loaded groups.
	/// </summary>
	void Awake()
	{

		//すでにインスタンスがある場合は自らを削除
		if(s_instance == null)
		{
			//ない場合は自らをインスタンスにしスタンドアロン化
			DontDestroyOnLoad(this);
		}
		else
		{
			//すでにインスタンスがあった場合は自らを削除
			Destroy(gameObject);
			return;
		}

		s_instance = this;
		m_pLoader = new TextBinaryLoader[(int)TextGroup.MAX];
	}
	
	//-----------------------
	//文字列をダンプ
	//_group：ダンプするグループ
	//-----------------------
	public void Dump(TextGroup _group)
	{
		//ロードされていなかったらエラー
		if(m_pLoader[(int)_group] == null)
		{
			DebugUtil.LogWarning("Group:" + _group + " is not load");
			return ;
		}

		int count = GetCount(_group);

		for(int i = 0;i<count;i++)
		{
			string	str = GetString(_group, i);
	
			DebugUtil.Log("[" + i + "]:" + str);
		}
	}

	//-----------------------
	//文字列を読み込んでおく
	//_group：読み込むグループ
	//-----------------------	
	public void Load(TextGroup _group)
	{
		//グループ取得
		int groupIndex = (int)_group;

		//すでにロードされていた場合はリターン
		if(m_pLoader[groupIndex] != null)
		{
			return;
		}

		//ファイル名生成	
		string	filePath = TEXT_RESOURCE_PATH + TEXT_GROUP_NAME[groupIndex] + 
			"_" + languageType +TEXT_NAME_FOOTER;

		// The path is prefix, name, "_jpn" and the empty footer, e.g. "Text/itemName_jpn" for
		// ITEM_NAME; the loader is stored even if reading failed, so the check above stops later
		// retries for that group.
		m_pLoader[groupIndex] = new TextBinaryLoader(filePath);
	}
	
	//読み込んでいない場合はErrorを返す
	public string GetString(TextGroup _group, int _index)
	{
		// An unloaded group yields the literal "Error", unlike the empty string a bad index
		// returns.
		if (m_pLoader[(int)_group] == null) {
			DebugUtil.LogError("読み込んでいないテキストグループ" + _group.ToString() + " へのアクセスです");
			return "Error";
		}
		return m_pLoader[(int)_group].GetString(_index);
	}
	
	//グループ内の文字列数取得
	public int GetCount(TextGroup _group)
	{
		if (m_pLoader[(int)_group] == null) {
			DebugUtil.LogError("読み込んでいないテキストグループ" + _group.ToString() + " へのアクセスです");
			return 0;
		}
		return m_pLoader[(int)_group].textCount;
	}
	
}
