/*
 * Keeps a single persistent copy of the player's server-side data (character records, item and
 * weapon storage, growth points) in step with an OnlineBehaviour found on the "COMMObject" scene
 * object. Public request methods only raise flags; Update runs a state machine that, when idle in
 * Main, takes one pending flag in fixed priority order and issues reads or queued commands. Each
 * Wait state polls getCommQueue until it reaches zero and only then reads the results through
 * getGameData. Those results are copied into ItemBox, ItemBoxWeapon and the CharacterData array.
 * Awake must run first to allocate these containers, and Start must run to connect to the server.
 * Callers poll isCommEnd or characterCreateResult to learn when a request has finished.
 */
#define ENABLE_PLAYERDATA_LOG
#define DEBUG_ENABLE

using UnityEngine;

using System;

/// <summary>
/// One storage slot: an item id and a count, plus the container number and local index that locate
/// the slot on the server.
/// </summary>
[System.Serializable]
public class ItemBoxSingle
{
    public int m_id;
	public int m_count;

	//以下はコンテナ(UserHomeのHomeItemData)からコピー
	public int m_containerNo;			//コンテナ番号
	public int m_containerLocalIndex;	//コンテナ内のインデックス

	/// <summary>
	/// Only the slot's position is set here, so id and count start at 0 and isEmpty is true until a
	/// refresh fills them.
	/// </summary>
	public ItemBoxSingle(int _containerNo,int _containerLocalIndex)
	{
		m_containerNo = _containerNo;
		m_containerLocalIndex = _containerLocalIndex;
	}
	
	/// <summary>
	/// Copies only id and count, so this slot keeps its own container number and local index.
	/// </summary>
	public void CopyFrom(ItemBoxSingle _src)
	{
		m_id	  = _src.id;
		m_count   = _src.count;
	}
    /// <summary>
    /// Looks the parameters up on every access through the ItemParamCollection singleton, casting
    /// the raw id to ItemParam.ID.
    /// </summary>
    public ItemParam itemParam
    {
        get
        {
            return ItemParamCollection.instance.GetParam((ItemParam.ID)m_id);
        }
    }
    public int id{ get{ return m_id;} set{ m_id = value;} }
    public int count{ get{ return m_count;} set{ m_count = value;} }
    /// <summary>
    /// Emptiness is decided by count alone; a slot with a non-zero id but count 0 still counts as
    /// empty.
    /// </summary>
    public bool isEmpty
    {
        get
        {
            return m_count == 0;
        }
    }
    /// <summary>
    /// Space left before the per-slot cap, for example count 40 gives 99 - 40 = 59. Nothing clamps
    /// count, so a count above 99 makes this negative.
    /// </summary>
    public int remainCount
    {
        get
        {
            return maxCount - count;
        }
    }
    /// <summary>
    /// Fixed per-slot cap used by remainCount and enableAddItem.
    /// </summary>
    public int maxCount
    {
        get
        {
            return 99;
        }
    }
    /// <summary>
    /// True while count is below the cap: a count of 98 gives true, and 99 gives false.
    /// </summary>
    public bool enableAddItem
    {
        get
        {
            if(count < maxCount)
            {
                return true;
            }
            return false;
        }
    }
    public int containerNo
    {
        get
        {
            return m_containerNo;
        }
    }
    public int containerLocalIndex
    {
        get
        {
            return m_containerLocalIndex;
        }
    }
    /// <summary>
    /// Turns the stored container pair into the single box index that ItemBox uses, computed on
    /// each read.
    /// </summary>
    public int index
    {
        get
        {
            return ItemBox.GetContainerToIndex(containerNo,containerLocalIndex);
        }
    }
}
/// <summary>
/// Singleton MonoBehaviour that survives scene loads and owns the request flags, the state machine
/// and every mirrored data container described below.
/// </summary>
public sealed class PlayerData : MonoBehaviour
{
	//実機データ作成容量を軽減するために、キャラ一人ずつ読み込む
	private const int MAX_LOAD_CHARACTER = 1;

	/// <summary>
	/// Overwritten every online frame with OnlineBehaviour.isLobby(), so edits in the inspector do
	/// not last.
	/// </summary>
	public int m_debugIsLobby = 0;

	/// <summary>
	/// 結果.
	/// </summary>
	public enum Result
	{
		Success,					//成功
		CharaCreate_NameErrorConflict,//キャラ作成:指定したキャラ名が他のプレイヤーと重複.
		CharaCreate_NameErrorUnknown,//キャラ作成:サーバで不明なエラー
		/// <summary>
		/// Set whenever a character write is requested, and kept until UpdateCharacterCreateWait
		/// replaces it with a final result.
		/// </summary>
		Invalid,					//無効(何かをしようとして値が変化していない)
	}

    /// <summary>
    /// ステート
    /// </summary>
    public enum State
    {
		/// <summary>
		/// Update forces the state back here on every frame that getComm() is below 2. Once the
		/// connection recovers, the machine restarts with a player data load.
		/// </summary>
		Init,
		PlayerDataLoadStart,		//DBからプレイヤー情報を読み込む(キャラ作成済みかどうか、キャラ数は何人なのか等)
		PlayerDataLoadWait,			//DBからプレイヤー情報が帰ってくるのを待つ.
		CharacterLoadStart,			//DBからキャラデータを読み込む
		CharacterLoadWait,			//DBからキャラデータを読み込むのを待つ
		CharacterEraseStart,		//指定したキャラのデータを削除
		CharacterEraseWait,			//キャラデータを削除するのを待つ
        CharacterCreateNameWait,    //キャラクター登録(ステート一つ目:名前被りチェッカーにかける)
		CharacterCreateWait,		//キャラクター登録が終わるのを待つ(ステート二つ目)
		CregitAndGrowthStart,		//スキャニングでGETしたクレジットと成長ポイントをロビがーバージョンから引継ぐ
		CregitAndGrowthWait,		//スキャニングでGETしたクレジットと成長ポイントをロビがーバージョンから引継ぐ
		ItemBagRefreshWait,			//アイテムバッグ更新を待つ
		/// <summary>
		/// Entered after a character select is sent; it returns to Main once the queue drains.
		/// </summary>
		Wait,						//アクセスが終わって、通常状態に以降するのを待つ状態
		Main,						//何かを行う等でなく、停止している状態
    }

	/// <summary>
	/// Set by the first Awake. Later instances destroy themselves before they touch it.
	/// </summary>
	private static PlayerData		s_instance;

	//以下はアクセッサ用.
	/// <summary>
	/// クラスインスタンスが生成されているかどうか.
	/// </summary>
	/// <value><c>true</c> if exist; otherwise, <c>false</c>.</value>
	public static bool exist
	{
		get
		{
			return (s_instance != null);
		}
	}

	/// <summary>
	/// False while any request flag is still pending, even in Main; true only when nothing is
	/// queued and the machine is idle. isSendEnd, by contrast, checks the state alone.
	/// </summary>
	public bool isCommEnd
	{
		get
		{
            if (m_characterWriteRequest) return false;
            if (m_characterSelectRequest) return false;
            if (m_characterEraseRequest) return false;
            if (m_getCregitAndMoneyRequest) return false;
            if (m_loadAllCharacterData) return false;
            if (m_itemBagRefreshRequest) return false;
			return m_state == State.Main;
		}
	}

	public static PlayerData instance
	{
		get
		{
			return s_instance;
		}
	}

	/// <summary>
	/// すべてのキャラクタのデータを読み込む
	/// </summary>
	public void AllCharacterDataLoadRequest()
	{
		// Picked up by UpdateMain only after credit, erase and write requests, which take
		// priority.
		m_loadAllCharacterData = true;
	}

	//カレントのキャラクターを選択する
	public void CharacterSelectRequest(int _index)
	{
		// The number is applied to m_selectCharacterNo only when UpdateMain handles the flag, not
		// immediately.
		m_selectCharacterSendNo = _index;
		m_characterSelectRequest = true;
	}

    /// <summary>
    /// キャラクターのデータを削除する(データ上ではフラグがOFFになるのみでデータは削除されない)
    /// </summary>
    /// <param name="_index">Character index.</param>
    public void CharacterEraseRequest(int _index)
    {
        // The erase flag is raised for any index. The local enable flag is cleared only for
        // indices 0 to 3, which are inside m_enableCharaData.
        m_characterEraseRequest = true;
		if(_index >= 0 && _index < m_enableCharaData.Length)
		{
			m_enableCharaData[ _index ] = false;
		}
    }

	public void RefreshWeaponCreateStatus()
	{
        // Offline there is no server data to read, so the character's current status is left
        // unchanged.
        if(m_onlineBehaviour == null)
        {
            return;
        }
		// The result code of queued command 153 decides which branch below applies. Codes not
		// listed in the switch leave both statuses untouched.
		enumERR_CODE result = (enumERR_CODE)m_onlineBehaviour.Get_C_result( 153 );
        DebugUtil.LogIxravio("weaponCreateResult = " + result);
        DebugUtil.LogIxravio("weaponCompleteTime = " + m_onlineBehaviour.Reference_blacksmith().Comp_time);
        DebugUtil.LogIxravio("       currentTime = " + m_onlineBehaviour.Reference_blacksmith().Current_time);

        CharacterData charaData = this.ActiveCharacterData;
        // The sign of this recipe number routes the state. A negative value goes to the
        // custom-weapon status with the finished arms from Comp_arms; a value of zero or more goes
        // to the recipe status. In both cases the other status is reset to NONE.
        int recipeNo = Bytecalc._byte_to_int(m_onlineBehaviour.getGameData(category_gamedata.RECIPE_NO));

        switch(result)
        {
        // ERR_EMPTY resets both statuses to NONE with recipe -1 and time 0.
        case enumERR_CODE.ERR_EMPTY:
            //レシピ番号はおそらく0で返ってくるので意味がない(-1とまではいかないまでも、レシピ番号が非依存な形式の作成状態)
	        charaData.SetWeaponCreateStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0 );
	        charaData.SetWeaponCustomStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0, new Arms_Palette() );
            break;
        case enumERR_CODE.ERR_INCOMPLETE:
        case enumERR_CODE.COMMAND_SUCCESS:
            // A positive remaining time means CREATING, and that time is stored; zero or less
            // means END with time 0.
            if(m_onlineBehaviour.Reference_blacksmith().Diffrence_time > 0)
            {
                //作成可能になるまで後数分待たないといけない
                if(recipeNo < 0)
                {
			        charaData.SetWeaponCreateStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0);
	                charaData.SetWeaponCustomStatus( CharacterData.WeaponCreateStatus.CREATING, recipeNo, m_onlineBehaviour.Reference_blacksmith().Diffrence_time, m_onlineBehaviour.Reference_blacksmith().Comp_arms );
                }
                else
                {
			        charaData.SetWeaponCreateStatus( CharacterData.WeaponCreateStatus.CREATING, recipeNo, m_onlineBehaviour.Reference_blacksmith().Diffrence_time );
	                charaData.SetWeaponCustomStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0, new Arms_Palette() );
                }
            }
            else
            {
                //もう作成完了している
                if(recipeNo < 0)
                {
			        charaData.SetWeaponCreateStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0 );
	                charaData.SetWeaponCustomStatus( CharacterData.WeaponCreateStatus.END, recipeNo, 0, m_onlineBehaviour.Reference_blacksmith().Comp_arms );
                }
                else
                {
			        charaData.SetWeaponCreateStatus( CharacterData.WeaponCreateStatus.END, recipeNo, 0 );
	                charaData.SetWeaponCustomStatus( CharacterData.WeaponCreateStatus.NONE, -1, 0, new Arms_Palette() );
                }
            }
            break;
        }
	}

	public void RefreshGrowthPoint()
	{
		// Unlike RefreshWeaponCreateStatus, this does not check for a connection. It writes into
		// character 0, reached through ActiveCharacterData.
		byte[] _byteArray = m_onlineBehaviour.getGameData( category_gamedata.GROWTH_POINT );
		this.ActiveCharacterData.growthPoint = Bytecalc._byte_to_int( _byteArray );
	}
	public void RefreshItemElement()
	{
        this.RefreshItemElement(ActiveCharacterData);
	}
    /// <summary>
    /// Reads the ITEM_ELEMENT buffer into the given character. The load path passes the character
    /// being loaded; the overload without arguments passes character 0.
    /// </summary>
    public void RefreshItemElement(CharacterData _charaData)
    {
        byte[] _byteArray = m_onlineBehaviour.getGameData(category_gamedata.ITEM_ELEMENT);
        _charaData.itemElement = Bytecalc._byte_to_int(_byteArray);
    }

	public void UpdateItemBagRequest()
	{
        DebugUtil.LogIxravio("バッグの同期リクエスト");
		// Served by UpdateMain only while isLobby() returns 1. Otherwise the flag stays raised,
		// and isCommEnd stays false.
		m_itemBagRefreshRequest = true;
	}

	public void GetCregitAndGrowth( int _growthPoint,int _cregit,int _itemElement )
	{
        // The stored amounts are sent and added to character 0 later, in
        // UpdateCregitAndGrowthStart.
        m_getCregitAndMoneyRequest = true;
		m_getGrowthPoint = _growthPoint;
        m_getItemElement = _itemElement;
	}

	//武器倉庫を更新
	public void RefreshWeaponBox()
	{
        // Counts slots with a non-zero body id, for the debug log only.
        int _weaponQ = 0;
		// Walks 480 flat indices, splitting each into a container number and an index inside that
		// container to address the server box.
		for( int _index = 0 ; _index < 480 ; _index++ )
		{				
			int containerNo,idInContainer;
			ItemBox.GetIndexToContainer(_index,out containerNo,out idInContainer);

			Arms_Palette _armsBox = m_onlineBehaviour.Get_arms_box( idInContainer, containerNo );
			ItemBoxWeaponSingle _single = m_itemBoxWeapon.Get(_index);
			_single.idBody = (short)_armsBox.id_A;
			// A body id of 0 marks an empty slot. The body and reinforcement are reset, while the
			// part ids B and C keep their earlier values.
			if(_armsBox.id_A == 0)
			{
				_single.idBody = 0;
				_single.InitReinforce( new Arms_Palette() );
			}
			else
			{
				_single.idBody = (short)_armsBox.id_A;
				_single.idPartsB = (short)_armsBox.id_B;
				_single.idPartsC = (short)_armsBox.id_C;
                _weaponQ++;
				DebugUtil.LogIxravio("WeaponBox [" + _index + "] " + ("id:" + _single.idBody + " burst = " + _armsBox.id_B + " charge = " + _armsBox.id_C) );
				_single.InitReinforce( _armsBox );
			}
		}
        // Logged only when the ixravio debug environment flag is on.
        if(DebugEnvironment.ixravio)
        {
            PlayerDataLog("所持武器数:" + _weaponQ.ToString() );
        }
	}

	//武器所持品データ(スロット格納分を含む)
	public void RefreshWeaponBoxAndSlot()
	{
		// The four equipped slots are read with container -1 into the currently selected
		// character, and the 480-slot box is refreshed after them.
		for( int _index = 0 ; _index < 4 ; _index++ )
		{
			Arms_Palette _w = m_onlineBehaviour.Get_arms_box( _index, -1 );
			ItemBoxWeaponSingle _single = m_characterData[m_selectCharacterNo].GetWeaponSlot(_index);
			_single.idBody = (short)_w.id_A;
			// For an empty equipped slot, only the body id is zeroed; the parts and reinforcement
			// are left as they were.
			if(_w.id_A == 0)
			{
				_single.idBody = 0;
			}
			else
			{
				_single.idBody = (short)_w.id_A;
				_single.idPartsB = (short)_w.id_B;
				_single.idPartsC = (short)_w.id_C;
				_single.InitReinforce( _w );
			}
		}
		this.RefreshWeaponBox();
	}

	//倉庫(アイテム)
	public void RefreshItemBag()
	{
		PlayerDataLog("======= Dump ItemBox =======");
		// The six bag slots are read with container -1. Each slot gets a newly built PaletteSingle
		// in the selected character's item palette.
		for(int _index = 0 ; _index < 6; _index++)
		{
			Item_Palette _item = m_onlineBehaviour.Get_item_box(_index, -1);
            PlayerDataItemPalette.PaletteSingle _single;
            _single = new PlayerDataItemPalette.PaletteSingle();
            _single.id = (ItemParam.ID)_item.itemid;
            _single.count = _item.itemnum;
            m_characterData[ m_selectCharacterNo ].itemPalette.Set( _index, _single );
		}
	}

	/// <summary>
	/// Calls to this method, including building their argument strings, are compiled only while
	/// ENABLE_PLAYERDATA_LOG is defined at the top of the file.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_PLAYERDATA_LOG")]
	private void PlayerDataLog(string _text)
	{
        DebugUtil.LogIxravio(_text);
	}

	//アイテム倉庫
	public void RefreshItemBox()
	{
		//アイテム合計数
		int itemCount = 0;

		// Uses the same 480-slot flat index to container mapping as RefreshWeaponBox.
		for( int _index = 0 ; _index < 480; _index++ )
		{				
			int containerNo,idInContainer;
			ItemBox.GetIndexToContainer(_index,out containerNo,out idInContainer);

			Item_Palette _item = m_onlineBehaviour.Get_item_box( idInContainer, containerNo );

			//倉庫にあるアイテム数を取得.
			ItemBoxSingle _single = m_itemBox.Get(_index);
            // Ids of 74 and above are logged and treated as invalid, then cleared to id 0 and
            // count 0 before being copied into the slot.
            if(_item.itemid >= 74)
            {
                PlayerDataLog("倉庫[" + _index + "]にID" + _item.itemid + "の無効なアイテムが入っています(倉庫コンテナ番号:" + containerNo + ", コンテナ内インデックス:" + idInContainer );
                _item.itemid = 0;
                _item.itemnum = 0;
            }

			_single.id = _item.itemid;
			_single.count = _item.itemnum;
            // Only the log line below uses this running total.
            if(_single.id == 75)
            {
                itemCount += _item.itemnum;
            }
		}

        PlayerDataLog("倉庫内の対象アイテム数 = " + itemCount.ToString() );
	}
	/// <summary>
	/// Both reads only copy buffers that have already been received; no server request is made
	/// here.
	/// </summary>
	public void RefreshItemBoxAndBag()
	{
		this.RefreshItemBag();
		this.RefreshItemBox();
	}

	//アクセサ.
	public bool isOnline
	{
		get
		{
			// True only after Start has found the OnlineBehaviour component; nothing else assigns
			// it.
			return (m_onlineBehaviour != null);
		}
	}

	public ItemBox itemBox
	{
		get
		{
			return m_itemBox;
		}
	}
	public ItemBoxWeapon itemBoxWeapon
	{
		get
		{
			return m_itemBoxWeapon;
		}
	}
	public bool enableCharacterCount
	{
		get
		{
			return m_enableCharacterCount;
		}
	}
	public bool isSendEnd
	{
		get
		{
			// Checks only the state, so it can be true while request flags are still waiting to be
			// handled.
			return this.m_state == State.Main;
		}
	}
	public int point
	{
		get
		{
			return m_point;
		}
	}
	public bool EnableCharacterData( int _charaNo )
	{
		// No bounds check: an index outside 0 to 3 throws IndexOutOfRangeException.
		return m_enableCharaData[ _charaNo ];
	}
	public CharacterData GetCharacterData( int _charaNo )
	{
		return m_characterData[ _charaNo ];
	}

	public CharacterData ActiveCharacterData
	{
		// Always slot 0, whatever m_selectCharacterNo or the last select request held.
		get
		{
			return this.GetCharacterData( 0 );
		}
    }
	public CharacterData activeCharacterData
	{
		get
		{
			// Same slot 0 as ActiveCharacterData, under a lowercase name.
			return this.GetCharacterData( 0 );
		}
	}
	public CharacterAchievementData achievementData
	{
		get
		{
			// Reaches the achievement data through character 0.
			CharacterAchievementData _data = this.activeCharacterData.achievementData;
			return _data;
		}
	}

	/// <summary>
	/// キャラデータを書き込む
	/// </summary>
	public void writeCharacterData( CharacterData _data )
	{
		// The request is refused until UpdatePlayerDataLoadWait has read the character count.
		if(!this.enableCharacterCount)
		{
			DebugUtil.LogError("キャラクター数がまだDBから読み込まれていません");
			return;
		}
		m_writeCharacterData = _data;
		m_characterWriteRequest = true;
		// Reset so that a caller polling characterCreateResult sees Invalid until the create
		// sequence finishes.
		m_charaCreateResult = Result.Invalid;
	}
	
	public void CharacterDataSendRequest()
	{
		// Sends character 0 through the same create/write sequence as writeCharacterData, without
		// the character-count check.
		m_writeCharacterData = this.ActiveCharacterData;
		m_characterWriteRequest = true;
		m_charaCreateResult = Result.Invalid;
	}

	public Result characterCreateResult
	{
		get
		{
			return m_charaCreateResult;
		}
	}

    public void ParamUpSuccess(GameConst.PlayerParamKind _kind, int _useCregit, int _useGrowthPoint, bool _success)
    {
        CharacterData _data = this.ActiveCharacterData;
        // The growth points are deducted whether or not the parameter increase succeeded.
        _data.growthPoint -= _useGrowthPoint;

        //キャラステータスUPに成功したか?.
        if( _success )
        {
            _data.OnParamUpSuccess( _kind );
        }
    }

	//キャラが作成されているかどうか
	public int createdCharacterCount
	{
		get
		{
            // Counts enableCharacter over all four entries, so Awake must have filled the array
            // before this is read.
            int _count = 0;
            foreach( CharacterData _data in m_characterData )
            {
                if( _data.enableCharacter )
                {
                    _count++;
                }
            }
            return _count;
		}
	}

	/// <summary>
	/// Gets the character count.
	/// </summary>
	/// <value>The character count.</value>
	public int characterCount
	{
		get
		{
			// Before the count is loaded, this warns but still returns the current value, which is
			// 0 by default.
			if(!m_enableCharacterCount)
			{
				Debug.LogWarning("キャラクター数はまだDBから読み込まれていません");
			}
			return m_characterCount;
		}
	}

	void Awake()
	{
        //最初期の親PlayerDataが落とした後の最初のポイントの値
		this.m_point = 0;
		// Only the first instance persists across scene loads. A later one destroys its own
		// GameObject and returns before it can replace s_instance or allocate data.
		if(s_instance == null)
		{
			DontDestroyOnLoad( this );
		}
		else
		{
			Destroy( gameObject );
			return;
		}
		s_instance = this;
		// Every CharacterData slot and both storage boxes are created here, before any Refresh
		// method can write into them.
		for(int _index = 0 ; _index < m_characterData.Length ; _index ++)
		{
			m_characterData[ _index ] = new CharacterData();
		}
		this.m_itemBox = new ItemBox();
		m_itemBoxWeapon = new ItemBoxWeapon();
	}
	void Start()
    {
		// Assigns the singleton again, repeating the assignment Awake made for the surviving
		// instance.
		s_instance = this;

		//COMMオブジェクトを探して、オンライン機能にアクセス出来るようにする.
		GameObject _gm = GameObject.Find("COMMObject");
		// Without the object, m_onlineBehaviour stays null. Update then returns early every frame,
		// and isOnline stays false.
		if( _gm == null )
		{
			DebugUtil.LogWarning("COMMObject Not Found");
			return;
		}
		// The component is looked up by its type name as a string and cast to OnlineBehaviour.
		m_onlineBehaviour = (OnlineBehaviour)_gm.GetComponent("OnlineBehaviour");
	}

	void Update()
	{
		//オフラインならオンライン設定を行わない.
		if(m_onlineBehaviour == null)
		{
			return;
		}
		//lobby判定
		this.m_debugIsLobby = this.m_onlineBehaviour.isLobby();
		// While the connection level is below 2, the machine is held at Init. Pending flags are
		// kept, so they are served after the reconnect load completes.
		if(this.m_onlineBehaviour.getComm() < 2)
		{
			m_state = State.Init;
			return;
		}
		switch(this.m_state)
		{
		case State.Init:
			this.UpdateInit();
			break;
		case State.PlayerDataLoadStart:
			this.UpdatePlayerDataLoadStart();
			break;
		case State.PlayerDataLoadWait:
			this.UpdatePlayerDataLoadWait();
			break;
		case State.CharacterLoadStart:
			UpdateCharacterLoadStart();
			break;
		case State.CharacterLoadWait:
			UpdateCharacterLoadWait();
			break;
		case State.CharacterEraseStart:
			UpdateCharacterEraseStart();
			break;
		case State.CharacterEraseWait:
			UpdateCharacterEraseWait();
			break;
        case State.CharacterCreateNameWait:
            UpdateCharacterCreateNameWait();
            break;
		case State.CharacterCreateWait:
			UpdateCharacterCreateWait();
			break;
		case State.CregitAndGrowthStart:
			UpdateCregitAndGrowthStart();
			break;
		case State.CregitAndGrowthWait:
			UpdateCregitAndGrowthWait();
			break;
		case State.ItemBagRefreshWait:
			UpdateItemBagRefreshWait();
			break;
		case State.Wait:
			UpdateWait();
			break;
		case State.Main:
			UpdateMain();
			break;
		}
	}
	/// <summary>
	/// Moves straight on, so a player data load starts on the next connected frame.
	/// </summary>
	private void UpdateInit()
	{
		this.m_state = State.PlayerDataLoadStart;
	}

	/// <summary>
	/// プレイヤー情報を読み込む.
	/// </summary>
	private void UpdatePlayerDataLoadStart()
	{
		// Requests the MAKE_ID record; UpdatePlayerDataLoadWait reads the character count from it.
		this.m_onlineBehaviour.getGameDataRequest( category_gamedata.MAKE_ID ) ;
		
		this.m_state = State.PlayerDataLoadWait;
	}
	private void UpdatePlayerDataLoadWait()
    {
		// Wait pattern used by every Wait state: a non-zero queue means replies are still
		// outstanding, so the buffers are read only once it reaches zero.
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
		
		byte[] _byteArray = this.m_onlineBehaviour.getGameData(category_gamedata.MAKE_ID);

		// Deserializes a 32-bit integer from the start of the MAKE_ID buffer into
		// m_characterCount.
		CommPacketUtil.CommReader _reader = new CommPacketUtil.CommReader( _byteArray, 0 );
		CommPacketUtil.CommSerializer _serializer = new CommPacketUtil.CommSerializer( _reader );
		
		_serializer.SerializeInt32( ref this.m_characterCount );
		
		// Returns to Main rather than loading characters; a character load needs
		// m_loadAllCharacterData.
		m_state = State.Main;
		m_enableCharacterCount = true;

		//キャラクター最大数
		this.m_characterCount = 1;
	}


	private void UpdateCharacterLoadStart()
	{
        DebugUtil.LogIxravio("キャラクタデータ読み込み開始");
            // Tells the server which character the requests below refer to, before they are
            // queued.
            this.SendSelectCharacterNo( m_selectCharacterNo );
            //キャラデータ
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.CNAME ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.CHAR_NO ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.ITEM_ELEMENT ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.JOB ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.SEI ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.HEAD ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.FACE ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.BODY ) ;
            this.m_onlineBehaviour.getGameDataRequest( category_gamedata.LEGS ) ;

			//工房武器リストは同じカテゴリを使い回すので、こうしないと最後に結果を返したレシピが読み込まれてしまう
			this.m_onlineBehaviour.setCommQueue( 153, 0 );//1.武器状態
			this.m_onlineBehaviour.setCommQueue( 18, 0 );//2.工房アイテムレシピ

			//1.選択倉庫(倉庫かスロットか)
			this.m_onlineBehaviour.setCommQueue( 48, 0x01 );
			//2.倉庫に格納している装備品
			this.m_onlineBehaviour.setCommQueue( 49, 0x01 );

            this.m_onlineBehaviour.getGameDataRequest(category_gamedata.RECIPEBOX0);
            this.m_onlineBehaviour.getGameDataRequest(category_gamedata.OPE_GROUP);
            this.m_onlineBehaviour.getGameDataRequest(category_gamedata.TUTORIAL);
        // Keeps an inspector-visible reference to the character being loaded; it is not used by
        // the load logic.
        if(m_characterData != null)
        {
            if(m_selectCharacterNo >= 0 && m_selectCharacterNo < m_characterData.Length)
            {
                m_debugActiveCharacter = m_characterData[m_selectCharacterNo];
            }
        }
		// The wait state reads all of the requested buffers once the queue is empty.
		this.m_state = State.CharacterLoadWait;
    }
    private void UpdateCharacterLoadWait()
    {
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
            // Recipe and tutorial state are synced from the connection before the other fields are
            // decoded.
            m_characterData[ m_selectCharacterNo ].SyncRecipeBox( this.m_onlineBehaviour );
            m_characterData[ m_selectCharacterNo ].SyncTutorial(this.m_onlineBehaviour);
            CharacterData _chara = m_characterData[ m_selectCharacterNo ];


			byte[] _byteArray = this.m_onlineBehaviour.getGameData( category_gamedata.CNAME );
			// Any exception while decoding the name or job leaves the name empty. An exception
			// thrown before the job check also leaves the enable flags unchanged.
			try
			{
				_chara.name = StringUtil.GetDataBaseString( _byteArray );
                int _job = ByteArrayToInt(this.m_onlineBehaviour.getGameData(category_gamedata.JOB));
                // A job of 0 marks the slot as having no created character; only a non-zero job
                // runs InitFromComm.
                if(_job == 0)
                {
                    _chara.enableCharacter = false;
                    m_enableCharaData[ m_selectCharacterNo ] = false;
                }
                else
                {
                    _chara.enableCharacter = true;
                    m_enableCharaData[ m_selectCharacterNo ] = true;
                    _chara.InitFromComm( m_onlineBehaviour );
                }

				DebugUtil.LogIxravio( _chara.name );

			}
			catch(System.Exception)
			{
				_chara.name = string.Empty;
			}

			CharacterStatus _status = new CharacterStatus();

			// The four base stats are each decoded from their own buffer and applied together
			// through InitBaseStatus.
			_byteArray = this.m_onlineBehaviour.getGameData( category_gamedata.MAXHP );
			_status.maxHP			= Bytecalc._byte_to_int( _byteArray );

			_byteArray = this.m_onlineBehaviour.getGameData( category_gamedata.HEAL );
			_status.heal			= Bytecalc._byte_to_int( _byteArray );

            _byteArray = this.m_onlineBehaviour.getGameData(category_gamedata.AGILITY);
			_status.agility		= Bytecalc._byte_to_int( _byteArray );

			_byteArray = this.m_onlineBehaviour.getGameData( category_gamedata.ACTION );
			_status.overBoost		= Bytecalc._byte_to_int( _byteArray );

			DebugUtil.LogIxravio("maxHp = " + _status.maxHP +"heal = "+ _status.heal +"agility = "+ _status.agility +"overBoost = "+ _status.overBoost);

			_chara.InitBaseStatus(_status);
			//成長ポイント
			this.RefreshGrowthPoint();
            this.RefreshItemElement(_chara);
        
            byte[] _no = this.m_onlineBehaviour.getGameData(category_gamedata.CHAR_NO);
            for(int _no2 = 0; _no2 < _no.Length; _no2++)
            {
                DebugUtil.LogIxravio("charno[" + _no2 + "];" + _no[_no2]);
            }

		// Storage, equipped weapons and the workshop status are read from buffers that arrived in
		// this same queue.
		RefreshItemBoxAndBag();

		//武器箱とスロット
		RefreshWeaponBoxAndSlot();
		RefreshWeaponCreateStatus();

		_chara.operationManager.Sync();
        _chara.missionTargetManager.Sync();
        // Takes a copy of the server's mission points for inspection.
        m_debugPoints = MissionTargetManager.CloneArray( OnlineBehaviour.Instance().Get_mission_point() );
            
		this.m_characterData[ m_selectCharacterNo ].Dump();
		// With MAX_LOAD_CHARACTER at 1, the index goes 0 to 1, reaches the limit, and is
		// decremented back to 0. Both branches end in Main, so the load finishes after one
		// character.
		m_selectCharacterNo++;
        if(m_selectCharacterNo >= MAX_LOAD_CHARACTER)
        {
            m_selectCharacterNo--;
            m_state = State.Main;
		}
        else
        {
            m_state = State.Main;
            m_selectCharacterNo = 0;
        }
    }

	private void UpdateCharacterEraseStart()
	{
		// Queues command 12, then writes the reduced character count.
		this.m_onlineBehaviour.setCommQueue( 12 , 0 );
		// Lowers the count by one but not below zero: a count of 1 becomes 0, and 0 stays 0.
		if(characterCount > 0)
		{
			this.SendCharacterCount( characterCount - 1 );
		}
        else
        {
			this.SendCharacterCount( 0 );
        }
		m_state = State.CharacterEraseWait;
	}
	private void UpdateCharacterEraseWait()
	{
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
		//キャラ消去通信が終わったので、もう一度キャラデータを取りに行く
		this.m_state = State.PlayerDataLoadStart;
	}

    private void UpdateCharacterCreateNameWait()
    {
        if(this.m_onlineBehaviour.getCommQueue() > 0 )
        {
            return;
        }
        // This result is only logged. The character fields are written next, and command 68 is
        // queued again for the final result.
        int _result_chara = this.m_onlineBehaviour.Get_C_result( 68 );
        DebugUtil.LogIxravio("キャラ作成リクエスト結果 = " + _result_chara.ToString() );
        WriteCharacterData();
        m_state = State.CharacterCreateWait;
    }

	private void UpdateCharacterCreateWait()
	{
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
        // Read after the second command 68 finishes; this decides characterCreateResult.
        int _result_chara = this.m_onlineBehaviour.Get_C_result( 68 );
        DebugUtil.LogIxravio("キャラ作成リクエスト結果 = " + _result_chara.ToString() );

		if(_result_chara != (int)enumERR_CODE.COMMAND_SUCCESS )
		{
			// A duplicate error means the name clash result; any other non-success code means the
			// unknown-error result.
			if(_result_chara == (int)enumERR_CODE.ERR_DUPLICATE )
			{
				m_charaCreateResult = Result.CharaCreate_NameErrorConflict;
			}
			else
			{
				m_charaCreateResult = Result.CharaCreate_NameErrorUnknown;
			}
			m_state = State.Main;
			return;
		}
		m_state = State.Main;
		this.m_charaCreateResult = Result.Success;
	}


	private void UpdateCregitAndGrowthStart()
	{
		// Set before the call so that the failure path below can override it with Main.
		this.m_state = State.CregitAndGrowthWait;
		//通信処理.
		if(!this.m_onlineBehaviour.Add_result( m_getGrowthPoint, m_getItemElement ))
		{
			this.m_state = State.Main;
			return;
		}

        //アイテム結果
        this.ActiveCharacterData.itemElement = this.ActiveCharacterData.itemElement + m_getItemElement;

		//成長ポイント結果
		this.ActiveCharacterData.growthPoint = this.ActiveCharacterData.growthPoint + m_getGrowthPoint;
	}
	private void UpdateCregitAndGrowthWait()
	{
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
		this.m_state = State.Main;
	}
	private void UpdateItemBagRefreshWait()
	{
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
		// The storage refresh runs only after the queued bag reads have completed.
		this.m_state = State.Main;
        this.RefreshItemBoxAndBag();

        //サーバ側にクライアント側のバッグ情報を合わせておく
        this.ActiveCharacterData.operationManager.Sync();
        this.ActiveCharacterData.missionTargetManager.Sync();
        DebugUtil.LogIxravio("サーバ側にクライアント側のバッグ情報を合わせました(ついでにオペレーション進行状況も)");
	}

	private void UpdateWait()
	{
		if( this.m_onlineBehaviour.getCommQueue() > 0 )
		{
			return;
		}
		this.m_state = State.Main;
	}
	private void UpdateMain()
	{
        // Requests are served one per frame in this order: credit/growth, erase, write, load all,
        // select, item bag.
        if(m_getCregitAndMoneyRequest)
        {
            this.m_state = State.CregitAndGrowthStart;
            m_getCregitAndMoneyRequest = false;
			return;
        }

        if(m_characterEraseRequest)
        {
            this.m_state = State.CharacterEraseStart;
            m_characterEraseRequest = false;
			//キャラ一覧も更新する必要がある.
			m_loadAllCharacterData = true;
			return;
        }
        //キャラ作成リクエストあり.
		if(this.m_characterWriteRequest)
		{
			// Sends the selected character number first; the character fields are written in the
			// next state.
			this.WriteCharacterName();
			//作成処理を行う
			this.m_state = State.CharacterCreateNameWait;
			this.m_characterWriteRequest = false;
			//キャラ一覧も更新する必要がある.
			this.m_loadAllCharacterData = true;
            DebugUtil.LogIxravio("CharacterData Write");
			return;
		}

		//キャラ一覧読み込みリクエストあり.
		if(m_loadAllCharacterData)
		{
			this.m_state = State.CharacterLoadStart;
			// The load always starts from slot 0, whatever the last select request set.
			m_selectCharacterNo = 0;
			m_loadAllCharacterData = false;
            DebugUtil.LogIxravio("AllCharacterData Load");
			return;
		}

        if(m_characterSelectRequest)
        {
			m_characterSelectRequest = false;
			// Applied locally and sent to the server; the Wait state returns to Main once the send
			// drains.
			m_selectCharacterNo = m_selectCharacterSendNo;
			this.SendSelectCharacterNo( m_selectCharacterSendNo );
            m_state = State.Wait;
			return;
		}

		// Outside the lobby, the flag stays raised and is tried again every idle frame.
		if(m_itemBagRefreshRequest && OnlineBehaviour.Instance().isLobby() == 1 )
		{
			this.m_state = State.ItemBagRefreshWait;
			DebugUtil.LogIxravio("アイテムバッグ更新開始");
			//1.選択バッグ(任務バッグ、倉庫かスロット)
			this.m_itemBagRefreshRequest = false;
			this.m_onlineBehaviour.setCommQueue( 48, 0x01 );
			this.m_onlineBehaviour.getGameDataRequest( category_gamedata.OPE_GROUP );
		}
		else
		{

		}
	}
		
	private int GetWriteCharacterCount()
	{
		// Always 0, so WriteCharacterName always selects character slot 0.
		return 0;
	}
	private void WriteCharacterName()
	{
		int _charaCount = this.GetWriteCharacterCount();
		this.SendSelectCharacterNo(_charaCount);
	}
    public static int ByteArrayToInt(byte[] _array)
    {
        int _index = 0;
        // Decodes the integer starting at offset 0 of the array.
        return Bytecalc._byte_to_int(ref _array, ref _index);
    }
	private void WriteToByteArrayByte( byte[] _array , byte _value )
	{
		// Writes only the first byte; the rest of the array is unchanged.
		_array[0] = _value;
	}
    private void WriteToByteArrayInt(byte[] _array, int value )
    {
        // A buffer shorter than 4 bytes is left untouched. A longer one gets a warning, and only
        // its first 4 bytes are overwritten.
        if(_array.Length < 4)
        {
            DebugUtil.LogError("byteArray Size = " + _array.Length );
            return;
        }
        if(_array.Length != 4)
        {
            DebugUtil.LogWarning("byteArray Size = " + _array.Length );
        }
        int _index = 0;
        Bytecalc._int_to_byte(value, ref _array, ref _index);
    }
	private void WriteCharacterData()
	{
		DebugUtil.LogIxravio("WriteCharacterData");
		m_writeCharacterData.Dump();


		// The name is encoded as UTF-16 through the .NET Encoding API, which adds no byte-order
		// mark. CopyTo throws if the encoded name is longer than the CNAME buffer.
		byte[] _byteDest = System.Text.Encoding.GetEncoding("UTF-16").GetBytes( this.m_writeCharacterData.name );
		byte[] _byteArray = this.m_onlineBehaviour.getGameData( category_gamedata.CNAME );
        DebugUtil.LogIxravio(string.Format("job={0}, isMale={1}, head={2},face={3}, body={4}, leg={5}", m_writeCharacterData.job,m_writeCharacterData.isMale, m_writeCharacterData.avatarHead, m_writeCharacterData.avatarFace,m_writeCharacterData.avatarBody,m_writeCharacterData.avatarLeg) );
		// The buffer is zeroed first so that a shorter name leaves no bytes from an earlier,
		// longer one.
		for( int _index = 0 ; _index < _byteArray.Length; _index++ )
        {
			_byteArray[_index] = 0;
        }
		_byteDest.CopyTo( _byteArray, 0 );

        int _job = m_writeCharacterData.job;
        int _isMale;
        // Sex is sent as an int: 1 for male, 0 otherwise.
        if(m_writeCharacterData.isMale)
        {
            _isMale = 1;
        }
        else
        {
            _isMale = 0; 
        }
        int _head = m_writeCharacterData.avatarHead;
        int _body = m_writeCharacterData.avatarBody;
        int _legs = m_writeCharacterData.avatarLeg;
        int _face = m_writeCharacterData.avatarFace;
        // The color is always sent as 0.
        int _color = 0;

        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.JOB),_job );
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.SEI), _isMale);

        //キャラ作成バージョンでは、以下のデータもサーバ側に送る 
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.HEAD), _head);
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.BODY), _body);
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.LEGS), _legs);
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.FACE), _face);
        WriteToByteArrayInt(this.m_onlineBehaviour.getGameData(category_gamedata.COLOR), _color);

		// Queues the create command; UpdateCharacterCreateWait reads its result.
		this.m_onlineBehaviour.setCommQueue( 68, 0);
	}

	private void SendCharacterCount( int _count )
	{
        DebugUtil.LogIxravio("SendCharacterCount count:" + _count);
		// The local count changes immediately, before the server write completes.
		m_characterCount = _count;

		byte[] _byteArray = this.m_onlineBehaviour.getGameData(category_gamedata.MAKE_ID);
		
		CommPacketUtil.CommWriter _writer = new CommPacketUtil.CommWriter( _byteArray );
		CommPacketUtil.CommSerializer _serializer = new CommPacketUtil.CommSerializer( _writer );
		
		// Serializes the count into the start of the MAKE_ID buffer, and the following call asks
		// for that buffer to be written to the server.
		_serializer.SerializeInt32( ref _count );
		
		this.m_onlineBehaviour.setGameDataWriteRequest(category_gamedata.MAKE_ID);
	}
    /// <summary>
    /// 選択するキャラクターNoをサーバに送る
    /// </summary>
    /// <param name="_no"></param>
    private void SendSelectCharacterNo(int _no)
    {
        DebugUtil.LogIxravio("SendSelectCharacterNo _no:" + _no);
        byte[] _byteArray = this.m_onlineBehaviour.getGameData(category_gamedata.CHAR_NO);
        // The number is encoded into a 4-byte temporary array and then copied to the start of the
        // CHAR_NO buffer. CopyTo throws if that buffer is shorter than 4 bytes.
        byte[] WriteToByteArrayInt_BeforeArray = new byte[4];
        int _index = 0;
        Bytecalc._int_to_byte(_no, ref WriteToByteArrayInt_BeforeArray, ref _index);
        WriteToByteArrayInt_BeforeArray.CopyTo(_byteArray,0);
        this.m_onlineBehaviour.setGameDataWriteRequest(category_gamedata.CHAR_NO);
    }

	//------------------------------------------

    /// <summary>
    /// 武器倉庫.
    /// </summary>
	private ItemBoxWeapon	m_itemBoxWeapon;
    /// <summary>
    /// アイテム倉庫.
    /// </summary>
	public ItemBox			m_itemBox;
	/// <summary>
	/// ステート.
	/// </summary>
	public State			m_state;
    /// <summary>
    /// キャラデータ.
    /// </summary>
    private CharacterData[] m_characterData = new CharacterData[ 4 ];
    /// <summary>
    /// Parallel to m_characterData: one flag per slot, set from the job value during loading and
    /// cleared by erase requests.
    /// </summary>
    private bool[]			m_enableCharaData = new bool[ 4 ];
	/// <summary>
	/// COMM.
	/// </summary>
	private OnlineBehaviour	m_onlineBehaviour;
	/// <summary>
	/// キャラクター数.
	/// </summary>
	private int				m_characterCount;
	/// <summary>
	/// キャラクター数がロード済みかどうか.
	/// </summary>
	private bool			m_enableCharacterCount = false;
    /// <summary>
    /// キャラクターデータ書き換えリクエスト.
    /// </summary>
    private bool			m_characterWriteRequest = false;
	/// <summary>
	/// キャラクター選択リクエスト.
	/// </summary>
	private bool			m_characterSelectRequest = false;
    /// <summary>
    /// キャラクターデータ削除リクエスト.
    /// </summary>
    private bool			m_characterEraseRequest = false;
    /// <summary>
    /// クレジットとお金をゲットするリクエスト.
    /// </summary>
    private bool			m_getCregitAndMoneyRequest = false;
	/// <summary>
	/// アイテム系(Bag)全てのデータを更新するリクエスト.
	/// </summary>
	private bool			m_itemBagRefreshRequest = false;
	/// <summary>
	/// 読み込む必要のあるキャラクター番号.
	/// </summary>
	private int				m_selectCharacterSendNo = 0;
	/// <summary>
	/// キャラクター作成状況
	/// </summary>
	private Result			m_charaCreateResult = Result.Invalid;
    /// <summary>
    /// Captured when a write is requested and read later by WriteCharacterData, after the name step
    /// has run.
    /// </summary>
    private CharacterData	m_writeCharacterData;
	/// <summary>
	/// Inspector-only copy of the character being loaded.
	/// </summary>
	public CharacterData m_debugActiveCharacter;
	/// <summary>
	/// Inspector-only snapshot of the mission points, refreshed after each character load.
	/// </summary>
	public int[] m_debugPoints;
    /// <summary>
    /// キャラクター毎にロードするデータ.
    /// </summary>
    private int				m_selectCharacterNo = 0;
	/// <summary>
	/// 全てのキャラクターのデータを読み込むリクエスト.
	/// </summary>
	public bool				m_loadAllCharacterData = false;
    /// <summary>
    /// 獲得した成長ポイント.
    /// </summary>
    private int				m_getGrowthPoint = 0;
	/// <summary>
	/// Itemエレメント取得量
	/// </summary>
	private int				m_getItemElement = 0;
	/// <summary>
	/// 最初期の親PlayerDataが落とした後の最初のポイントの値
	/// </summary>
    private int				m_point;
}
