/*
 * Shows the active character's rank for each of five job abilities on five NGUI labels. Start
 * loads the MENU text group and tries Initialize once. Update keeps retrying until PlayerData and
 * its active character exist. After one success m_initEnd stays true, so later job changes are not
 * shown.
 */
using UnityEngine;

/// <summary>
/// アバター作成-アビリティステータス表示
/// </summary>
[AddComponentMenu("NGUI Script/player/PlayerAbility")]
public sealed class GUIPlayerAbilityNGUI : MonoBehaviour
{
	/// <summary>移動速度</summary>
	public UILabel m_labelMove;
	/// <summary>アイテムエレメント引き出し</summary>
	public UILabel m_labelIEDraw;
	/// <summary>回復速度</summary>
	public UILabel m_labelRecover;
	/// <summary>設置数</summary>
	public UILabel m_labelTrap;
	/// <summary>アクションブースト効果量</summary>
	public UILabel m_labelBoost;
	
	/// 初期化済みか？
	private bool m_initEnd;
	
	
	/// <summary>
	/// 文字列設定
	/// </summary>
	private void Set(UILabel _label, string _text)
	{
		if(_label == null)
		{
			return;
		}
		_label.text = _text;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		Initialize();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
		// 未初期化なら初期化
		if(!m_initEnd)
		{
			Initialize();
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{ 
		// Returning early leaves m_initEnd false, so Update retries next frame.
		if(PlayerData.instance == null)
		{
			return;
		}
		
		if(PlayerData.instance.ActiveCharacterData == null)
		{
			return;
		}
		
		// The rank strings come from the MENU group that Start loaded.
		string rankA_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 28);
		string rankB_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 29);
		string rankC_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 30);
		string rankD_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 31);
		string rankNone_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 32);
		
		// アビリティ表示
		UILabel[] labelArray = { m_labelMove, m_labelIEDraw, m_labelRecover, m_labelTrap, m_labelBoost };
		
		// The label order must follow the JobAbility enum, because the index is cast to it. Labels
		// left unassigned are skipped, and the rest still get their ranks.
		PlayerBaseParam.Job job = (PlayerBaseParam.Job)PlayerData.instance.ActiveCharacterData.job;
		for(int i=0; i<labelArray.Length; ++i)
		{
			if(labelArray[i] == null)
			{
				continue;
			}
			PlayerBaseParam.JobAbility ability = (PlayerBaseParam.JobAbility)i;
			PlayerBaseParam.JobAbilityRank rank = PlayerBaseParam.GetJobAbility(job, ability);
			
			switch(rank)
			{
				case PlayerBaseParam.JobAbilityRank.A:
					labelArray[i].text = rankA_text;
					break;
				case PlayerBaseParam.JobAbilityRank.B:
					labelArray[i].text = rankB_text;
					break;
				case PlayerBaseParam.JobAbilityRank.C:
					labelArray[i].text = rankC_text;
					break;
				case PlayerBaseParam.JobAbilityRank.D:
					labelArray[i].text = rankD_text;
					break;
				case PlayerBaseParam.JobAbilityRank.None:
					labelArray[i].text = rankNone_text;
					break;
			}
		}
		
		// Reached only after every assigned label has been given a rank string or left unchanged
		// for an unknown rank.
		m_initEnd = true;
	}
}
