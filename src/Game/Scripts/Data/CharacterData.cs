/*
 * Holds one player character's state: base status points, armor item ids for three slots, four
 * weapon slots, recipe and tutorial progress arrays, and timers for weapon creation and weapon
 * customization. The effective status is the base status plus the item parameters of the equipped
 * armor. Armor and weapon changes are allowed only when every weapon that the current gear can
 * already use stays usable. Accepted changes are sent through OnlineBehaviour, using Sort_item for
 * weapons and game-data write requests for armor. The constructor must run first because it sizes
 * the arrays that InitFromComm, SyncRecipeBox and SyncTutorial later fill from the server.
 */
using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public sealed class CharacterData
{

    // 防具スロットの種類
    public enum ArmorSlotKind : int
    {
        HEAD,
        BODY,
        LEG,
        MAX,

    }
    /// <summary>
    /// Equals 3, because MAX follows the three real slot kinds.
    /// </summary>
    public const int ARMOR_SLOT_SIZE = (int)ArmorSlotKind.MAX; // 防具スロットの数

	public enum ArmorSetResult : int
	{
		/// <summary>
		/// Returned by SetArmorSlot and ArmorSlotToItemBox. Only SUCCESS means that the armor slot
		/// changed.
		/// </summary>
		SUCCESS,
		ERROR_POSITION,	// スロット指定がおかしい
		ERROR_NOT_ARMOR, // 防具ではないものを指定
		ERROR_WEAPON_PARAM, // 武器の装備制限に引っかかる

	}

    // レシピ
    public enum RecipeStatus : int
    {
        /// <summary>
        /// The same enum is used for both the recipe box and the tutorial box. NONE means not held.
        /// ENABLE_NEW means held and still marked new. ENABLE means held with the mark cleared.
        /// </summary>
        NONE,
        ENABLE_NEW,
        ENABLE,
    }

	public enum WeaponCreateStatus : int
	{
		/// <summary>
		/// Shared by the creation state and the customization state.
		/// </summary>
		NONE,
		CREATING,
		END,
		
	}

    // キャラクター有効化フラグ
    public bool enableCharacter {
        get { return m_enableCharacter; }
        set { m_enableCharacter = value; }
    }

    public CharacterAchievementData achievementData {
        get { return m_achievement;  }
    }

    public OperationOpenManager operationManager {
        get { return m_operationManager; }
    }

    public MissionTargetManager missionTargetManager {
        get { return m_missionTargetManager;  }
    }

	// 武器入手（作成）
	// ---------------
	public WeaponCreateStatus weaponCreateStatus {
		get {
			return m_weaponCreateStatus;
		}
	}

	public int weaponCreateRecipeNo {
		get {
			return m_createRecipeNo;
		}
	}

	public int weaponCreateLostTime {
		get { return m_weaponCreateLostTime; }
	}

	public DateTime weaponCreateCompeteTime {
		get { return m_weaponCreateCompleteTime; }
	}

	public WeaponCreateStatus weaponCustomStatus {
		get {
			return m_weaponCustomStatus;
		}
	}

	public int weaponCustomRecipeNo {
		get {
			return m_customRecipeNo;
		}
	}

	public int weaponCustomLostTime {
		get { return m_weaponCustomLostTime; }
	}
	
	public DateTime weaponCustomCompeteTime {
		get { return m_weaponCustomCompleteTime; }
	}

	public Arms_Palette weaponArmsInfo {
		get { return m_weaponCustomInfo; }
	}

    public int phase {
	    // Read straight from the operation manager, so it is only as current as that object's
	    // phase.
	    get { return operationManager.phase; }
    }

	public void SetWeaponCreateStatus(WeaponCreateStatus _status, int _recipeNo, int _lostTime)
	{
		// The completion time is the local clock plus _lostTime seconds. For example, 300 gives a
		// time five minutes after this call.
		m_weaponCreateStatus = _status;
		m_createRecipeNo = _recipeNo;
		m_weaponCreateLostTime = _lostTime;
		m_weaponCreateCompleteTime = DateTime.Now;
		m_weaponCreateCompleteTime = m_weaponCreateCompleteTime.AddSeconds( _lostTime );
	}

	public void SetWeaponCustomStatus(WeaponCreateStatus _status, int _recipeNo, int _lostTime, Arms_Palette _arms)
	{
		// Same as the creation setter, but it also stores the palette returned by weaponArmsInfo.
		m_weaponCustomStatus = _status;
		m_customRecipeNo = _recipeNo;
		m_weaponCustomLostTime = _lostTime;
		m_weaponCustomInfo = _arms;
		m_weaponCustomCompleteTime = DateTime.Now;
		m_weaponCustomCompleteTime = m_weaponCustomCompleteTime.AddSeconds(_lostTime);
	}

    public CharacterData()
    {
		// Four weapon slots. The count 4 is also written directly into the loops and range checks
		// below.
		m_weaponSlot = new ItemBoxWeaponSingle[4];
		// The +1 makes the largest recipe id a valid index. For example, a maximum id of 40 gives
		// 41 entries, 0 to 40.
		m_recipeBox = new RecipeStatus[RecipeCollection.GetMaxRecipeID() + 1];
		// 32 entries. The help methods use only indices 16 to 31, through HELP_START.
		m_tutorialBox = new RecipeStatus[TUTORIAL_MAX];
        m_itemPalette = new PlayerDataItemPalette();
        m_status = new CharacterStatus();
        m_achievement = new CharacterAchievementData();
        m_missionTargetManager = new MissionTargetManager();
        // The mission target manager must exist before this line, because the operation manager
        // receives it here.
        m_operationManager = new OperationOpenManager( m_missionTargetManager );

		// Every base stat except agility starts at 1. Agility keeps the default that
		// CharacterStatus gives it.
		m_status.maxHP = 1;
		m_status.heal = 1;
		m_status.reload = 1;
		m_status.criticalHit = 1;
		m_status.overBoost = 1;
		m_avatarSkinColor = 0;

		// 初期インベントリ
		m_itemElement = 1234;

        m_createRecipeNo = -1; 
		m_weaponCreateStatus = WeaponCreateStatus.NONE;

		///開発中発明品
		for( int i = 0; i < 4; ++i ) {
			// Each slot gets body id -1 and its own position i.
			m_weaponSlot[i] = new ItemBoxWeaponSingle( -1, i );
		} // for

		if ( DebugEnvironment.ixravio ) {
        }

		//レシピユーザーデータ
		m_recipeBox[2] = RecipeStatus.ENABLE_NEW;
		m_recipeBox[28] = RecipeStatus.ENABLE_NEW;
		
		// Default creation state: recipe 2, status NONE, 300 seconds lost time, and a completion
		// time 600 seconds from now, set directly rather than through SetWeaponCreateStatus.
		m_createRecipeNo = 2;
		m_weaponCreateStatus = WeaponCreateStatus.NONE;
		m_weaponCreateLostTime = 300;
		m_weaponCreateCompleteTime = DateTime.Now;
		m_weaponCreateCompleteTime = m_weaponCreateCompleteTime.AddSeconds(600);
	}

    public int GetDevelopRecipeCount()
    {
        int count = 0;
        // Walks the recipe collection by position from 0 to Count - 1 and counts recipes whose id
        // is held in any non-NONE state.
        for (int i = 0; i < WeaponRecipeCollection.GetCount(); i++) {
            WeaponRecipe recipe = WeaponRecipeCollection.Get(i);
            if (CanDevelopRecipe(recipe)) {
                count++;
            }
        } // for

	    return count;
    }

    public int GetDevelopRecipeCountPhase(int _phase)
    {
        int count = 0;
        for (int i = 0; i < WeaponRecipeCollection.GetCount(); i++) {
            WeaponRecipe recipe = WeaponRecipeCollection.Get(i);
            // Counts only recipes whose phase matches exactly.
            if (recipe.phase != _phase) {
                continue;
            }

            if (CanDevelopRecipe(recipe)) {
                count++;
            }
        } // for

	    return count;
    }

    public bool CanDevelopRecipe(WeaponRecipe _recipe)
    {
        return CanDevelopRecipeNo(_recipe.id);
    }

    public bool ClearDevelopRecipeNewMark(int _no) {
         // Returns true only when this call changes ENABLE_NEW to ENABLE. A recipe that is not
         // held, is out of range or is already cleared returns false and stays unchanged.
         if ( !CanDevelopRecipeNo( _no ) ) {
             DebugUtil.LogIxravio( "開発されていないレシピなのでnewマークをクリアできません" );
             return false;
         }

        if ( m_recipeBox[ _no ] == RecipeStatus.ENABLE_NEW ) {
            DebugUtil.LogIxravio( "newマークを正常にクリア" );
            m_recipeBox[ _no ] = RecipeStatus.ENABLE;
            return true;
        } else {
            DebugUtil.LogIxravio( "既にnewマークがクリアされたレシピなので何もしません" );
            return false;
        }
    }

	public bool NeedDevelopRecipeNewMark(int _no) {
		// True only for a held recipe that is still ENABLE_NEW. The range and null checks come
		// from CanDevelopRecipeNo.
		if ( !CanDevelopRecipeNo( _no ) ) {
			return false;
		}
		
		if ( m_recipeBox[ _no ] == RecipeStatus.ENABLE_NEW ) {
			return true;
		}

		return false;
	}

    public bool CanDevelopRecipeNo(int _no)
    {
	    // A null box or an index outside 0 to Length - 1 logs a warning and counts as not held
	    // instead of throwing. Both ENABLE_NEW and ENABLE count as held.
	    if ( m_recipeBox == null ) {
		    DebugUtil.LogWarningIxravio( "m_recipeBox == null" );
		    return false;
	    }

        if ( _no < 0 || _no >= m_recipeBox.Length ) {
            DebugUtil.LogWarningIxravio( "レシピ番号が異常です(" + _no.ToString() + ")" );
            return false;
        }

        if ( m_recipeBox[ _no ] == RecipeStatus.NONE ) {
            return false;
        }
        
        return true;
    }

    public void OnBuyRecipe(int _no)
    {
	    if ( m_recipeBox == null ) {
		    DebugUtil.LogWarningIxravio( "m_recipeBox == null" );
		    return;
	    }
	    
        if ( _no < 0 || _no >= m_recipeBox.Length ) {
            DebugUtil.LogWarningIxravio( "レシピ番号が異常です(" + _no.ToString() + ")" );
            return;
        }

        DebugUtil.LogIxravio( "レシピ番号" + _no + "を買いました" );
        // Sets ENABLE_NEW even if the recipe was already ENABLE, so buying it again brings the new
        // mark back.
        m_recipeBox[ _no ] = RecipeStatus.ENABLE_NEW;
    }

    /// <summary>
    /// チュートリアルメッセージを見終わったかを取得
    /// </summary>
    /// <param name="_no">メッセージ番号（数値は16からスタート）</param>
    /// <returns></returns>
    public bool IsEndHelp( int _no ) // チュートリアルメッセージ専用
    {
        // Valid help numbers are 0 to 15. They are shifted by HELP_START into the upper half of
        // the tutorial box, so _no 3 reads index 19. ENABLE_NEW and ENABLE both count as viewed.
        if ( _no < 0 || _no >= HELP_NO_MAX ) {
            DebugUtil.LogError( "ヘルプ番号が" + _no + "は有効なヘルプ番号ではありません" );
            return false;
        }

        _no += HELP_START;

        if ( m_tutorialBox[ _no ] == RecipeStatus.NONE ) {
            return false;
        }
        
        return true;
    }

    public void OnViewHelp( int _no ) // チュートリアルメッセージ専用
    {
        if ( _no < 0 || _no >= HELP_NO_MAX ) {
            DebugUtil.LogError( "ヘルプ番号が" + _no + "は有効なヘルプ番号ではありません" );
            return;
        }

	    int no = _no + HELP_START;
        // The local flag is set before the server command, so it stays set even if Chk_tutorial
        // returns false. A failure is only logged.
        m_tutorialBox[no] = RecipeStatus.ENABLE;
        if ( !OnlineBehaviour.Instance().Chk_tutorial( ( uint )no ) ) {
            DebugUtil.LogWarning( "チュートリアル用コマンド発行に失敗しました" );
        }
    }

    // --------［ステータス］---------

    /// <summary>
    /// 素のステータスを取得
    /// </summary>
    /// <value>The base status.</value>
    public CharacterStatus baseStatus
    {
        get {
            // Builds a new object field by field, so changing the result never changes m_status.
            return new CharacterStatus() {
                maxHP = m_status.maxHP,
                heal = m_status.heal,
                reload = m_status.reload,
                criticalHit = m_status.criticalHit,
                overBoost = m_status.overBoost,
                agility = m_status.agility,
            };
        }
    }

    /// <summary>
    /// 現在のステータスを取得
    /// </summary>
    /// <value>The current status.</value>
    public CharacterStatus currentStatus
    {
        get {
            // Starts from that fresh copy and adds the parameter changes of the head, body and leg
            // armor in turn.
            CharacterStatus cs = baseStatus;

            cs.AddItemParamChange( armorHeadParam );
            cs.AddItemParamChange( armorBodyParam );
            cs.AddItemParamChange( armorLegParam );

			return cs;
        }
    }

	public void OnParamUpSuccess( GameConst.PlayerParamKind _kind )
	{
		// Only MaxHP, Heal, Agility and OverBoost are raised here. Any other kind logs an error
		// and changes nothing.
		switch ( _kind ) {
		    case GameConst.PlayerParamKind.MaxHP:
			    m_status.maxHP++;
			    break;
		    case GameConst.PlayerParamKind.Heal:
			    m_status.heal++;
			    break;
		    case GameConst.PlayerParamKind.Agility:
			    m_status.agility++;
			    break;
		    case GameConst.PlayerParamKind.OverBoost:
			    m_status.overBoost++;
			    break;
		    default:
			    DebugUtil.LogError( "未知のパラメータ" );
			    break;
		}
	}

    /// <summary>
    /// 性別・装備・防具セットオンラインに接続したときの初期情報
    /// </summary>
    /// <param name="_info"></param>
    public void InitFromAbatarInfo( Avatar_Info _info )
    {
        m_isMale = false;
        // Any nonzero value in the packet means male.
        if ( _info.m_isMale != 0 ) {
            m_isMale = true;
        }

        m_avatarHead = _info.m_avatarHead;
        m_avatarBody = _info.m_avatarBody;
        m_avatarLeg = _info.m_avatarLeg;

	    // Each ushort id is cast to short when stored, so ids above 32767 become negative.
	    ushort[] weaponids = new ushort[]{
		    _info.weaponid_0,
		    _info.weaponid_1, 
		    _info.weaponid_2,
		    _info.weaponid_3,
	    };

	    for (int i = 0; i < 4; i++) {
		    m_weaponSlot[i].idBody = (short)weaponids[i];
	    } // for
    }

    /// <summary>
    /// 初回に基礎ステータスポイントを指定する
    /// </summary>
    /// <param name="_status"></param>
    public void InitBaseStatus( CharacterStatus _status )
    {
		// Stores the reference that was passed in, not a copy. Later changes made by the caller to
		// that object change this character.
		m_status = _status;
    }

    /// <summary>
    /// 武器使用に必要なステータスポイントをクリアしているかをチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckWeaponNeedParam( CharacterStatus _status )
    {
        // Weapons that the current gear already cannot use are skipped. The check fails only if a
        // weapon that is usable now would become unusable under _status. For example, a weapon
        // needing heal 3, with heal 4 now and heal 2 after the change, gives false.
        CharacterStatus gearStatus = currentStatus;

        foreach ( ItemBoxWeaponSingle single in m_weaponSlot ) {
            if ( single.isEmpty ) {
                continue;
            }

            WeaponParam param = WeaponParamCollection.instance.GetData( single.idBody, WeaponData.ActionType.ACT1 );

            if ( !CheckWeaponStatus( param, gearStatus ) ) { // そもそも装備できない
                continue;
            }

            if ( !CheckWeaponStatus( param, _status ) ) { // 変更した席のパラメータで装備できない
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 防具を外せるかどうか（リアルタイム判定）
    /// </summary>
    /// <returns><c>true</c> if this instance enable remove armor; otherwise, <c>false</c>.</returns>
    public bool EnableRemoveArmor( ArmorSlotKind _kind )
    {
        // Checks the status the character would have without that slot's armor against the
        // equipped weapons.
        CharacterStatus cs = GetArmorRemoveStatus( _kind );
        return CheckWeaponNeedParam( cs );
    }

    /// <summary>
    /// 防具を変更できるかどうか（リアルタイム判定）
    /// </summary>
    /// <returns><c>true</c> if this instance enable change armor; otherwise, <c>false</c>.</returns>
    public bool EnableChangeArmor( ItemParam _newArmor )
    {
        // Checks the status the character would have with this armor in its slot against the
        // equipped weapons.
        CharacterStatus cs = GetArmorChangeStatus( _newArmor );
        return CheckWeaponNeedParam( cs );
    }

    /// <summary>
    /// 防具を外した場合のステータスを取得
    /// </summary>
    /// <returns></returns>
    public CharacterStatus GetArmorRemoveStatus( ArmorSlotKind _kind )
    {
        CharacterStatus cs = baseStatus;

        // The named slot is left out and the other two armor pieces are added. For MAX, all three
        // are added.
        if ( _kind != ArmorSlotKind.HEAD ) {
            cs.AddItemParamChange( armorHeadParam );
        }
        if ( _kind != ArmorSlotKind.BODY ) {
            cs.AddItemParamChange( armorBodyParam );
        }
        if ( _kind != ArmorSlotKind.LEG ) {
            cs.AddItemParamChange( armorLegParam );
        }

        return cs;
    }

    /// <summary>
    /// 防具を装着した場合のステータスを取得
    /// </summary>
    /// <returns></returns>
    /// <param name="_param"></param>
    public CharacterStatus GetArmorChangeStatus( ItemParam _param )
    {
        // A non-armor item logs a warning and returns the base status, as if no armor were worn at
        // all.
        ArmorSlotKind kind = ( ArmorSlotKind )_param.armorSlotKind;

        if ( _param.type != ItemParam.Type.ARMOR ) {
            DebugUtil.LogWarning( _param.id + "は防具じゃありません" );
            return baseStatus;
        }

        // Swaps out the armor in the same slot by removing it first and then adding the new item.
        CharacterStatus cs = GetArmorRemoveStatus( kind );
        cs.AddItemParamChange( _param );
        return cs;
    }

    public ItemParam armorHeadParam
    {
        // Looks up the id exactly as stored. Only GetArmorSlotParam turns id 0 into
        // ItemParam.ID.INVALID.
        get { return ItemParamCollection.instance.GetParam( ( ItemParam.ID )m_avatarHead ); }
    }

    public ItemParam armorBodyParam
    {
        get { return ItemParamCollection.instance.GetParam( ( ItemParam.ID )avatarBody ); }
    }

    public ItemParam armorLegParam
    {
        get { return ItemParamCollection.instance.GetParam( ( ItemParam.ID )avatarLeg ); }
    }

    public ItemParam armorParam( ArmorSlotKind _slot )
    {
	    switch ( _slot ) {
			// An unknown slot logs an error and falls back to the head armor.
			default:
				DebugUtil.LogError( "Unknown SlotKind " + _slot );
				return armorHeadParam;
			case ArmorSlotKind.HEAD:
				return armorHeadParam;
			case ArmorSlotKind.BODY:
				return armorBodyParam;
			case ArmorSlotKind.LEG:
				return armorLegParam;
	    }
    }

    // 名前
    public string name {
        get { return m_name; }
        set {
            m_name = value;
            // Stores the name's length in UTF-16 bytes, two for each UTF-16 code unit, so "abc"
            // gives 6. GetBytes throws on a null value.
            byte[] nameBytes = Encoding.GetEncoding( "UTF-16" ).GetBytes( value );
            m_nameByteArrayLength = nameBytes.Length;
        }
    }

    public int nameByteLength {
        get { return m_nameByteArrayLength ; }
    }

    // 職業
    public int job {
        get { return m_job; }
        set { m_job = value; }
    }

    // 性別
    public bool isMale {
        get { return m_isMale; }
        set { m_isMale = value; }
    }

    // 肌色
    public int avatarSkinColor {
        get { return m_avatarSkinColor; }
    }

    // 表情
    public int avatarFace {
        get { return m_avatarFace; }
        set { m_avatarFace = value; }
    }

    // 装備 頭
    public int avatarHead {
        get { return m_avatarHead; }
        set { m_avatarHead = value; }
    }

    // 装備 胴体
    public int avatarBody {
        get { return m_avatarBody; }
        set { m_avatarBody = value; }
    }

    // 装備 脚
    public int avatarLeg {
        get { return m_avatarLeg; }
        set { m_avatarLeg = value; }
    }

    /// <summary>
    /// 武器スロットを取得
    /// </summary>
    /// <param name="_index">Index.</param>
    public ItemBoxWeaponSingle GetWeaponSlot( int _index )
    {
		// No range check is done, so an index outside 0 to 3 throws.
		return m_weaponSlot[_index];
    }

    /// <summary>
    /// アイテムボックスエレメントを取得
    /// </summary>
    /// <value>The item element.</value>
    public int itemElement
    {
        get { return m_itemElement; }
        set {
            DebugUtil.LogIxravio( "アイテムエレメントの数変更：" + value );
            m_itemElement = value;
        }
    }

    /// <summary>
    /// 成長ポイントを取得
    /// </summary>
    /// <value>The growth point.</value>
    public int growthPoint {
        get { return m_growthPoint; }
        set { m_growthPoint = value; }
    }

    // --------［ギア］---------

    /// <summary>
    /// 指定したステータスが武器の使用条件を満たしているかどうか判定
    /// </summary>
    /// <returns><c>true</c> if this instance check weapon can equip the specified status; otherwise, <c>false</c>.</returns>
    /// <param name="_param">Parameter.</param>
    /// <param name="_status">Status.</param>
    private bool CheckWeaponStatus( WeaponParam _param, CharacterStatus _status )
    {
        // All five requirements must be met, and agility is not checked. For example, reload 2
        // against a needed reload of 3 fails, whatever the other stats are.
        if ( _status.maxHP < _param.needStatusMaxHp
            || _status.heal < _param.needStatusHeal
            || _status.reload < _param.needStatusReload
            || _status.criticalHit < _param.needStatusCriticalHit
            || _status.overBoost < _param.needStatusOverBoost
        ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 武器スロットに装着できるかチェック
    /// </summary>
    /// <returns><c>true</c> if this instance enable carablw; otherwise, <c>false</c>.</returns>
    /// <param name="_itemIndex">Item index.</param>
    public bool EnableEquipWeapon( ItemBoxWeapon _itemBox, int _itemIndex )
    {
        ItemBoxWeaponSingle single = _itemBox.Get( _itemIndex );

        // Rejects, in order: an empty box entry, a weapon with no parameter data, a trap that this
        // job cannot place at this index, and a status below the weapon's needs.
        if ( single.isEmpty ) {
            DebugUtil.LogIxravio( "empty _itemIndex = " + _itemIndex );
            return false;
        }

        WeaponParam param = WeaponParamCollection.instance.GetData( single.idBody, WeaponData.ActionType.ACT1 );

        if ( param == null ) {
            DebugUtil.LogIxravio( "null?" );
            return false;
        }

	    if ( param.isTrap ) {
			// Only trap weapons depend on the index and the job. The same _itemIndex is passed on
			// to EnableSlotTrap.
			if ( !PlayerBaseParam.EnableSlotTrap( ( PlayerBaseParam.Job )m_job, _itemIndex ) ) {
				return false;
			}
	    }

        // パラメータ不足で装備不可
        CharacterStatus cs = currentStatus;
        if ( !CheckWeaponStatus( param, cs ) ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 武器スロットにアイテムボックスにある武器を装着する
    /// </summary>
    /// <param name="_slotNo">Slot no.</param>
    /// <param name="_itemIndex">Item index.</param>
    public void SetWeaponSlot( int _slotNo, int _itemIndex, ItemBoxWeapon _itemBoxWeapon, OnlineBehaviour _onlineBehaviour )
    {
        // Slot numbers outside 0 to 3, and weapons that fail EnableEquipWeapon, return with
        // nothing changed and nothing sent.
        if ( _slotNo < 0 || _slotNo >= 4 ) {
            return;
        }

	    if ( !EnableEquipWeapon( _itemBoxWeapon, _itemIndex ) ) {
		    DebugUtil.LogWarning( "装備不可能な武器を装備しようとしたため装備をキャンセルしました" );
		    return;
	    }

		ItemBoxWeaponSingle single = _itemBoxWeapon.Get( _itemIndex );
	    DebugUtil.LogIxravio( "Slot " + _slotNo + " に武器を装備 倉庫内インデックス = " + _itemIndex + " idBody = " + single.idBody );

		// Exchanges the contents of the slot and the box entry in place. The slot's array element
		// keeps the same object.
		ItemBoxWeaponSingle.SwapData( m_weaponSlot[_slotNo], single );
	    DebugUtil.LogIxravio( "after slotWeaponId = " + m_weaponSlot[ _slotNo ].idBody );

        // ネットワーク同期
        if ( _onlineBehaviour != null ) {
            int no;
            int index;
            // Sort_item takes a container number and a local index, so the flat box index is split
            // first. The -1 goes with the weapon slot side.
            ItemBoxWeapon.GetIndexToContainer( _itemIndex, out no, out index );
            _onlineBehaviour.Sort_item(
                _slotNo, -1,
                index, no,
                0, false );
        }

    }

    /// <summary>
    /// 武器スロットの位置を入れ替える
    /// </summary>
    /// <param name="_slotNo1">Slot no1.</param>
    /// <param name="_slotNo2">Slot no2.</param>
    public void SwapWeaponSlot( int _slotNo1, int _slotNo2, OnlineBehaviour _onlineBehaviour )
    {
        ItemBoxWeaponSingle single = m_weaponSlot[ _slotNo1 ];
        m_weaponSlot[ _slotNo1 ] = m_weaponSlot[ _slotNo2 ];
        m_weaponSlot[ _slotNo2 ] = single;

        // Besides the array swap above, this also calls ItemBoxWeaponSingle.Swap on the two slot
        // objects. Neither slot number is range checked.
        ItemBoxWeaponSingle.Swap( m_weaponSlot[ _slotNo1 ], m_weaponSlot[ _slotNo2 ] );
        // ネットワーク同期
        if ( _onlineBehaviour != null ) {
	        _onlineBehaviour.Sort_item( _slotNo1, -1, _slotNo2, -2, 0, false );
        }
    }

    /// <summary>
    /// 空きのある武器スロットが存在するか取得
    /// </summary>
    /// <returns><c>true</c>, if empty weapon slot was existed, <c>false</c> otherwise.</returns>
    public bool ExistEmptyWeaponSlot()
    {
        // True while fewer than four slots are non-empty.
        if ( GetEquipWeaponCount() >= 4 ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 武器スロット使用個数を取得
    /// </summary>
    /// <returns>The weapon slot count.</returns>
    public int GetEquipWeaponCount()
    {
		int count = 0;
        for ( int i = 0; i < 4; i++) {
            ItemBoxWeaponSingle box = m_weaponSlot[ i ];
            if ( !box.isEmpty ) {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 武器スロットから武器を解除
    /// </summary>
    /// <param name="_slotNo">Slot no.</param>
    public void RemoveFromWeaponSlot( int _slotNo, ItemBoxWeapon _weaponBox, int _containerNo, int _containerLocalIndex, OnlineBehaviour _onlineBehaviour )
    {
        if ( _slotNo < 0 || _slotNo >= 4 ) {
            return;
        }

        // 最低１つは装着しておく
        int count = GetEquipWeaponCount();
        // At least one weapon must stay equipped. With one or none equipped, the call returns
        // silently.
        if ( count <= 1 ) {
            return;
        }

        // The container number and local index are joined into the flat box index that Get
        // expects. Sort_item receives the original pair.
        int idx = ItemBoxWeapon.GetContainerToIndex( _containerNo, _containerLocalIndex );
	    ItemBoxWeaponSingle single = _weaponBox.Get( idx );

		DebugUtil.LogIxravio( "武器スロから解除 解除先インデックス = " + idx );

        ItemBoxWeaponSingle.SwapData( m_weaponSlot[ _slotNo ], single );

        // ネットワーク同期
        if ( _onlineBehaviour != null ) {
	        DebugUtil.LogIxravio( "Sort_item(" + _slotNo + ", -1, " + _containerLocalIndex + ", " + _containerNo );
            _onlineBehaviour.Sort_item( _slotNo, -1, _containerLocalIndex, _containerNo, 0, false );
        }
    }

    /// <summary>
    /// アイテムボックスから装備を強制的に装着する
    /// </summary>
    /// <param name="_itemIndex">Item index.</param>
    public ArmorSetResult SetArmorSlot( int _itemIndex, ItemBox _itemBox, OnlineBehaviour _onlineBehaviour )
    {
        // Checks in order: that the item is armor, that the slot is not MAX, and that
        // EnableChangeArmor passes. Only after all three does it store the id and send it. The box
        // entry is not changed here.
        ItemBoxSingle single = _itemBox.Get( _itemIndex );

        // 防具ではない
        ItemParam param = ItemParamCollection.instance.GetParam( ( ItemParam.ID )single.id );
	    if ( param.type != ItemParam.Type.ARMOR ) {
		    return ArmorSetResult.ERROR_NOT_ARMOR;
	    }

        ArmorSlotKind kind = ( ArmorSlotKind )param.armorSlotKind;

        // スロット指定がおかしい
        if ( kind == ArmorSlotKind.MAX ) {
            return ArmorSetResult.ERROR_POSITION;
        }

        // 装着できない
        if ( !EnableChangeArmor( param ) ) {
			DebugUtil.LogIxravio( "武器制限値に引っかかるため防具変更をキャンセルしました" );
            return ArmorSetResult.ERROR_WEAPON_PARAM;
        }

        // 防具設定
        switch ( kind ) {
            case ArmorSlotKind.HEAD:
            m_avatarHead = single.id;
            SendArmorSlot( category_gamedata.HEAD, m_avatarHead, _onlineBehaviour );
            break;
            case ArmorSlotKind.BODY:
            m_avatarBody = single.id;
            SendArmorSlot( category_gamedata.BODY, m_avatarBody, _onlineBehaviour );
            break;
            case ArmorSlotKind.LEG:
            m_avatarLeg = single.id;
            SendArmorSlot( category_gamedata.LEGS, m_avatarLeg, _onlineBehaviour );
            break;
            default:
            return ArmorSetResult.ERROR_POSITION;
        }

        return ArmorSetResult.SUCCESS;
    }

    /// <summary>
    /// 防具スロットからアイテムボックスに強制的に収納する
    /// </summary>
    /// <param name="_slotNo">Slot no.</param>
    public ArmorSetResult ArmorSlotToItemBox( ItemBox _itemBox, int _itemIndex, int _slotNo, OnlineBehaviour _onlineBehaviour )
    {
        // The slot number is cast straight to a kind. Clearing stores id 0, which
        // GetArmorSlotParam maps to ItemParam.ID.INVALID.
        ArmorSlotKind kind = ( ArmorSlotKind )_slotNo;

        // 装着できない
        if ( !EnableRemoveArmor( kind ) ) {
            DebugUtil.Log( "防具によるパラメータの底上げのおかげで装備できている武器があるので防具を外すことができません" );
            return ArmorSetResult.ERROR_WEAPON_PARAM;
        }

        switch ( kind ) {
            case ArmorSlotKind.HEAD:
            m_avatarHead = 0;
            SendArmorSlot( category_gamedata.HEAD, m_avatarHead, _onlineBehaviour );
            break;
            case ArmorSlotKind.BODY:
            m_avatarBody = 0;
            SendArmorSlot( category_gamedata.BODY, m_avatarBody, _onlineBehaviour );
            break;
            case ArmorSlotKind.LEG:
            m_avatarLeg = 0;
            SendArmorSlot( category_gamedata.LEGS, m_avatarLeg, _onlineBehaviour );
            break;
        }

        return ArmorSetResult.SUCCESS;
    }

    /// <summary>
    /// 防具スロットの防具をサーバに送る
    /// </summary>
    void SendArmorSlot( category_gamedata _category, int _id, OnlineBehaviour _onlineBehaviour )
    {
        // ネットワーク同期
        if ( _onlineBehaviour != null ) {
            // Writes the id from index 0 of the array that getGameData returns, then asks for a
            // write of the same category. With no OnlineBehaviour, the local change is kept and
            // nothing is sent.
            byte[] _byteArray = _onlineBehaviour.getGameData( _category );
            int _index = 0;
            Bytecalc._int_to_byte( _id, ref _byteArray, ref _index );
            _onlineBehaviour.setGameDataWriteRequest( _category );
        }
    }

    public ItemParam GetArmorSlotParam( ArmorSlotKind _slotKind )
    {
        // An unrecognized slot leaves id at 0, which returns the INVALID parameter.
        int id = 0;
        switch( _slotKind ) {
            case ArmorSlotKind.HEAD: id = m_avatarHead; break;
            case ArmorSlotKind.BODY: id = m_avatarBody; break;
            case ArmorSlotKind.LEG: id = m_avatarLeg; break;
        }

        if ( id == 0 ) {
            return ItemParamCollection.instance.GetParam( ItemParam.ID.INVALID );
        }

        ItemParam param = ItemParamCollection.instance.GetParam( ( ItemParam.ID )id );
        return param;
    }


    /// <summary>
    /// 通信機能で取得する
    /// </summary>
    /// <param name="_onlineBehaviour"></param>
    public void InitFromComm(OnlineBehaviour _onlineBehaviour)
    {
        // Reads six game-data categories. Any nonzero sex value means male.
        int isMale = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.SEI));
        m_isMale = isMale != 0 ? true : false;
        m_job           = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.JOB));
        m_avatarFace    = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.FACE));
        m_avatarHead    = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.HEAD));
        m_avatarBody    = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.BODY));
        m_avatarLeg     = PlayerData.ByteArrayToInt(_onlineBehaviour.getGameData(category_gamedata.LEGS));
    }

    /// <summary>
    /// 送受信シリアライザ
    /// </summary>
    public void CommSerialize( CommPacketUtil.CommSerializer _serialize )
    {
	}

	public void SyncRecipeBox(OnlineBehaviour _onlineBehaviour) {
        DebugUtil.LogWarningIxravio( "レシピ情報をサーバと同期 GetCount = " + WeaponRecipeCollection.GetCount() );

        // Loops over collection positions from 1 and uses each recipe's id as the box index. Any
        // state other than before-registration or registration clears the entry to NONE.
        for ( int i = 1; i < WeaponRecipeCollection.GetCount(); i++ ) {
            WeaponRecipe recipe = WeaponRecipeCollection.Get( i );
            int recipeNo = recipe.id;

            enumRECIPE st = _onlineBehaviour.Get_state_recipe( ( uint )recipeNo ); // OnlineTaskで全コンテナから取得できる
            switch ( st ) {
                case enumRECIPE.e_beforereg:
                    m_recipeBox[ recipeNo ] = RecipeStatus.ENABLE_NEW;
					DebugUtil.LogIxravio( "レシピ番号[" +  recipeNo  + "]を購入済み(New!!)" );
                    break;
                case enumRECIPE.e_registration:
                    m_recipeBox[ recipeNo ] = RecipeStatus.ENABLE;
                    DebugUtil.LogIxravio( "レシピ番号[" +  recipeNo  + "]を購入済み" );
                    break;
                case enumRECIPE.e_nothing:
                case enumRECIPE.e_reserved:
                default:
                    m_recipeBox[ recipeNo ] = RecipeStatus.NONE;
                    break;
            }
        }
    }

    public void SyncTutorial( OnlineBehaviour _onlineBehaviour ) // チュートリアルの達成状況を復元
    {
        // Tutorial numbers 0 to 31 are used directly as indices, with the same state mapping as
        // the recipe box.
        for ( int i = 0; i < TUTORIAL_MAX; i++ ) {
            DebugUtil.LogIxravio( "チュートリアル状態[" + i + "] = " + _onlineBehaviour.Get_state_tutorial( ( uint )i ).ToString() );
            enumRECIPE st = _onlineBehaviour.Get_state_tutorial( ( uint )i ); // OnlineTaskで全コンテナから取得できる
            switch ( st ) {
                case enumRECIPE.e_beforereg:
                    m_tutorialBox[ i ] = RecipeStatus.ENABLE_NEW;
                    break;
                case enumRECIPE.e_registration:
                    m_tutorialBox[ i ] = RecipeStatus.ENABLE;
                    break;
                case enumRECIPE.e_nothing:
                case enumRECIPE.e_reserved:
                default:
                    m_tutorialBox[ i ] = RecipeStatus.NONE;
                    break;
            }
        }
    }

    //! デバッグ
    public void Dump()
    {
        DebugUtil.LogIxravio( "name = " + name );
        DebugUtil.LogIxravio( "job = " + job );
        DebugUtil.LogIxravio( "isMale = " + isMale );
        DebugUtil.LogIxravio( "avatarHead = " + m_avatarHead );
        DebugUtil.LogIxravio( "avatarBody = " + avatarBody );
        DebugUtil.LogIxravio( "avatarLeg = " + avatarLeg );
    }

    // 基礎ステータス
    private CharacterStatus m_status;

    private bool m_enableCharacter;

    // 名前
    private string m_name;

    // 職業
    private int m_job;

    // 性別
    private bool m_isMale;

    // 表情
    private int m_avatarFace;

    // 肌色
    private int m_avatarSkinColor;

    // 名前のバイトサイズ
    private int m_nameByteArrayLength;

    // 防具 頭
    private int m_avatarHead;

    // 防具 胴体
    private int m_avatarBody;

    // 防具 足 
    private int m_avatarLeg;

    /// <summary>
    /// HELP_START + HELP_NO_MAX equals TUTORIAL_MAX, so help numbers fill the upper 16 entries
    /// exactly.
    /// </summary>
    private const int TUTORIAL_MAX = 32;
    private const int HELP_START = 16;
    private const int HELP_NO_MAX = 16;


	private int m_itemElement;

    // 成長ポイント
    private int m_growthPoint;

	// 武器スロット
	private ItemBoxWeaponSingle[] m_weaponSlot;
    
    // 武器作成レシピNo
    public int m_createRecipeNo;
    /// <summary>
    /// These fields are public and can be set directly. Only SetWeaponCreateStatus also recomputes
    /// the completion time.
    /// </summary>
    public WeaponCreateStatus m_weaponCreateStatus;	
	public int m_weaponCreateLostTime;
    private DateTime m_weaponCreateCompleteTime;
        
    // カスタム武器の情報
    public int m_customRecipeNo;
    public WeaponCreateStatus m_weaponCustomStatus;
    public int m_weaponCustomLostTime;
    private DateTime m_weaponCustomCompleteTime;
    /// <summary>
    /// Set only by SetWeaponCustomStatus and read through weaponArmsInfo.
    /// </summary>
    private Arms_Palette m_weaponCustomInfo;

    private PlayerDataItemPalette m_itemPalette;

    // 成長レシピ取得ボックス
    private RecipeStatus[] m_recipeBox;

    // チュートリアルのヘルプ閲覧ボックス
    private RecipeStatus[] m_tutorialBox;

    public OperationOpenManager m_operationManager;

    //クリスタルメッセージ達成状況ボックス
    public MissionTargetManager m_missionTargetManager;

    //キャラクターアチーブメントデータ
    private CharacterAchievementData m_achievement;


    public PlayerDataItemPalette itemPalette
    {
        get { return m_itemPalette; }
    }

}
