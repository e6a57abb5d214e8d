/*
 * Runs the after-battle result exchange as a state machine that Update steps once per frame. It
 * requests the result data and collects up to five picked-up items and five recipe numbers for
 * display. It then asks the server to move those items into storage, requests the recipe box and
 * operation progress, and resyncs the player data. Start records whether the selected mission was
 * already complete, so the final step can flag a newly completed mission.
 */
using UnityEngine;

public sealed class ResultComm : MonoBehaviour
{
	private static ResultComm s_instance = null;
	
	private struct ItemSet
	{
		public ItemParam.ID id;
		public int count;
		
		public ItemSet(ItemParam.ID _id, int _count)
		{
			id = _id;
			count = _count;
		}
	}
	
	public enum State
	{
		Init,
		WaitGet,
		WaitSendItemBox,
		RecipeUpdateStart,
		RecipeUpdate,
		End,
	}
	
	public State m_state = State.Init;
	private OnlineBehaviour m_onlineBehaviour = null;
	
	private FlexArray<ItemSet> m_set;
	private FlexArray<int> m_recipe;
	
	// ミッション達成
	private bool m_missionCompleteBefore;
	private bool m_needMissionCompleteEffect;
	
	public static ResultComm instance
	{
		get { return s_instance; }
	}
	
	/// <summary>
	/// Unknown state values are logged and also count as finished.
	/// </summary>
	public bool isReceiveEnd
	{
		get 
		{
			switch(m_state)
			{
			    case State.Init:
			    case State.WaitGet:
			    case State.WaitSendItemBox:
			    case State.RecipeUpdateStart:
			    case State.RecipeUpdate:
				return false;
			    
			    case State.End:
				// 　true
				break;
			    
			    default:
				DebugUtil.LogWarning("未知のステータス " + m_state);
				break;
			}
			
			return true;
		}
	}
	
	public bool needMissionCompleteEffect
	{
		get{ return m_needMissionCompleteEffect; }
	}
		
	
	public int count
	{
		get{ return m_set.Length; }
	}
	
	/// <summary>
	/// Out-of-range indexes give INVALID instead of throwing; GetItemCount gives 0 for them.
	/// </summary>
	public ItemParam.ID GetItemID(int _i)
	{
		if(_i < 0 || _i >= count)
		{
			return ItemParam.ID.INVALID;
		}
		
		return m_set[_i].id;
	}
	
	public int GetItemCount(int _i)
	{
		if(_i < 0 || _i >= count)
		{
			return 0;
		}
		
		return m_set[_i].count;
	}
	
	public int recipeCount
	{
		get{ return m_recipe.Length; }
	}
	/// <summary>
	/// Unlike the item getters, the index goes straight to the FlexArray with no range check.
	/// </summary>
	public int GetRecipeID(int _i)
	{
		return m_recipe[_i];
	}
	
	void Awake()
	{
		s_instance = this;
		m_onlineBehaviour = OnlineBehaviour.Instance();
		
		m_set = new FlexArray<ItemSet>();
		m_recipe = new FlexArray<int>();
	}
	
	void Start()
	{
		MissionList.MissionInfo mission = MissionRoomComm.selectMission;
		m_missionCompleteBefore = PlayerData.instance.ActiveCharacterData.missionTargetManager.IsCompleteMission(mission);
		
		if(!m_missionCompleteBefore)
		{
			DebugUtil.LogIxravio("クリア前に未達成なミッション");
		}
	}
	
	void OnDestroy()
	{
		DebugUtil.LogIxravio("ResultComm終了 state = " + m_state);
	}
	
	void Update()
	{
		switch(m_state)
		{
		    case State.Init:
			UpdateInit();
			break;
			
		    case State.WaitGet:
			UpdateWaitGet();
			break;
			
		    case State.WaitSendItemBox:
			UpdateWaitSendItemBox();
			break;
		    
		    case State.RecipeUpdateStart:
			UpdateRecipeUpdateStart();
			break;
			
		    case State.RecipeUpdate:
			UpdateRecipeUpdate();
			break;
			
		    case State.End:
			UpdateEnd();
			break;
		}
	}
	
	/// <summary>
	/// Without an OnlineBehaviour the sequence jumps straight to End with no items. Otherwise two
	/// requests of command 16 are queued together, and WaitGet waits for both.
	/// </summary>
	private void UpdateInit()
	{
		if(m_onlineBehaviour == null)
		{
			DebugUtil.LogWarning("onlineBehaviourがありません");
			m_state = State.End;
			return;
		}
		m_onlineBehaviour.setCommQueue(16, (byte)61);
		m_onlineBehaviour.setCommQueue(16, (byte)37);
		m_state = State.WaitGet;
	}
	
	// 開発仕様変更. 5個移動で良いかと思われる
	int itemPostCount
	{
		// Bag slots read by both UpdateWaitGet and SendItemBox; the two loops share it so every
		// listed item is also the one moved.
		get{ return 5; }
	}
	// 同上 5個分で良いかと思われる
	int resipePostCount
	{
		get{ return 5; }
	}
	
	/// <summary>
	/// An empty first slot with count zero is taken as data not ready, and the state returns to
	/// Init to request again, which can repeat every frame. Slots with a non-positive id, zero
	/// count or an INVALID id are skipped. An exception ends the sequence and keeps any items
	/// already added.
	/// </summary>
	void UpdateWaitGet()
	{
		// 表示していいものが分かるまで処理をしない
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;
		
		for(int i=0;i<itemPostCount;i++)
		{
			try
			{
				Item_Palette item = m_onlineBehaviour.Get_item_bag(i, true);
				if(item.itemid <= 0)
				{
					if(i == 0 && item.itemnum == 0)
					{
						m_state = State.Init;
						return;
					}
					continue;
				}
				
				DebugUtil.LogIxravio("何か拾いました id = " + item.itemid + " count = " + item.itemnum.ToString());
				
				if(item.itemnum == 0)
				{
					DebugUtil.LogWarningIxravio("リザルトで取得したアイテムの数がゼロです id = " + item.itemid);
					continue;
				}
				
				ItemParam.ID getID = (ItemParam.ID)item.itemid;
				
				if(getID == ItemParam.ID.INVALID)
				{
					DebugUtil.LogWarningIxravio("リザルトで取得したIDが異常 id = " + item.itemid);
					continue;
				}
				
				ItemSet set = new ItemSet(getID, item.itemnum);
				
				m_set.PushBack(set);
			}
			catch(System.Exception e)
			{
				DebugUtil.LogIxravio("ResultComm 素材取得表示用ループで例外発生");
				DebugUtil.LogWarning(e.ToString());
				m_state = State.End;
				return;
			}
		}
		
		// Each non-zero byte of the recipe post block, up to five, is kept as a recipe number; a
		// missing block just means no recipes.
		byte[] data = m_onlineBehaviour.getGameData(category_gamedata.RECIPEPOST);
		if(data != null)
		{
			for(int i=0;i<resipePostCount;i++)
			{
				if(i >= data.Length)
					break;
				
				int get = data[i];
				
				if(get <= 0)
					continue;
				
				m_recipe.PushBack(get);
				
				DebugUtil.Log("リザルト報酬　No:" + get + " のレシピを取得");
			}
		}
		else
		{
			DebugUtil.Log("レシピ無し？");
		}
		
		
		SendItemBox();
		
		m_state = State.WaitSendItemBox;
	}
	
	/// <summary>
	/// Uses the same slot filter as UpdateWaitGet and sends one post request per remaining slot; a
	/// failed send is only logged.
	/// </summary>
	private void SendItemBox()
	{
		for(int i=0;i<itemPostCount;i++)
		{
			Item_Palette item = m_onlineBehaviour.Get_item_bag(i, true);
			
			if(item.itemid <= 0 || item.itemnum == 0)
			{
				continue;
			}
			
			ItemParam.ID getID = (ItemParam.ID)item.itemid;
			if(getID == ItemParam.ID.INVALID)
			{
				continue;
			}
			
			if(!m_onlineBehaviour.Gain_item_post(i, true))
			{
				DebugUtil.LogError("取得コマンド送信失敗");
			}
		}
	}
	
	/// <summary>
	/// A non-success result of command 66 is only logged; the sequence moves on either way.
	/// </summary>
	void UpdateWaitSendItemBox()
	{
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;
		
		byte ret = m_onlineBehaviour.Get_C_result(66);
		enumERR_CODE e = (enumERR_CODE)ret;
		if(e != enumERR_CODE.COMMAND_SUCCESS)
		{
			DebugUtil.LogWarning("素材取得エラー " + e.ToString() + "(" + ret.ToString() + ")");
		}
		
		m_state = State.RecipeUpdateStart;
		
		DebugUtil.LogIxravio("倉庫に素材を移しました");
	}
	
	void UpdateRecipeUpdateStart()
	{
		m_onlineBehaviour.getGameDataRequest(category_gamedata.RECIPEBOX0);
		m_onlineBehaviour.getGameDataRequest(category_gamedata.OPE_GROUP);
		m_onlineBehaviour.setCommQueue(16, (byte)57);
		m_state = State.RecipeUpdate;
		
		DebugUtil.LogIxravio("レシピ、オペレーション進行状況の同期開始");
	}
	
	/// <summary>
	/// Recipe box, mission targets and item box are refreshed before the mission check, which reads
	/// the synced targets. The effect flag is set only when the mission was incomplete at Start and
	/// is complete now.
	/// </summary>
	void UpdateRecipeUpdate()
	{
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;
		
		//Sync
		DebugUtil.LogIxravio("レシピ状態更新");
		PlayerData.instance.ActiveCharacterData.SyncRecipeBox(m_onlineBehaviour);
		// ミッションターゲット状態も取得
		PlayerData.instance.ActiveCharacterData.missionTargetManager.Sync();
		
		// アイテムBOXの中身を現状の倉庫の情報に更新する
		PlayerData.instance.RefreshItemElement();
		
		if(!m_missionCompleteBefore)
		{
			MissionList.MissionInfo mission = MissionRoomComm.selectMission;
			m_needMissionCompleteEffect = PlayerData.instance.ActiveCharacterData.missionTargetManager.IsCompleteMission(mission);
			
			if(m_needMissionCompleteEffect)
			{
				DebugUtil.LogIxravio("ミッションを達成しました");
			}
			else
			{
				DebugUtil.LogIxravio("ミッション未達成");
			}
		}
		
		
		m_state = State.End;
	}
	
	void UpdateEnd()
	{
		
	}
	
	
}
