/*
 * Shows a character's job name, whether each of two weapon slots and two trap slots is usable, and
 * the rank of five job abilities, all on text labels found under this object. Awake looks up the
 * child labels by name, groups them into arrays and loads the MENU and CHARA_MAKE text groups.
 * Init then fills those labels from a CharacterData, so it must run after Awake. The visible
 * setter turns every one of these labels on or off together and also relies on the arrays Awake
 * built.
 */
using UnityEngine;

/// <summary>
/// アバター作成・カスタマイズ－ジョブステートメニュー
/// </summary>
public sealed class GUIJobStatus : MonoBehaviour
{
	private SystemFont m_fontSlotWeapon1;
	private SystemFont m_fontSlotWeapon2;
	private SystemFont m_fontSlotTrap1;
	private SystemFont m_fontSlotTrap2;
	private SystemFont m_fontJob;

	/// <summary>
	/// The ability array is indexed by the JobAbility enum value, because Init casts the loop index
	/// to that enum. Awake therefore fills it in the order move, item element draw, recover, trap,
	/// action.
	/// </summary>
	private SystemFont[] m_fontSlotWeaponArray;
	private SystemFont[] m_fontSlotTrapArray;
	private SystemFont[] m_fontAbilityArray;
	private SystemFont m_fontAbilityMove;
	private SystemFont m_fontAbilityItemElementDraw;
	private SystemFont m_fontAbilityRecover;
	private SystemFont m_fontAbilityTrap;
	private SystemFont m_fontAbilityAction;

	/// <summary>
	/// DISP_SLOT_MAX sizes both slot arrays and bounds the loops in visible and Init. Awake fills
	/// exactly indices 0 and 1, so a larger value needs matching labels, or those loops hit null
	/// entries.
	/// </summary>
	private const int DISP_SLOT_MAX = 2;
	private const int DISP_ABILITY_MAX = 5;

	/// <summary>
	/// 可視化設定
	/// </summary>
	public bool visible
	{
		// Setter only. It dereferences the arrays built in Awake, so setting it before Awake
		// throws a NullReferenceException.
		set
		{
			// スロット
			for(int i=0;i<DISP_SLOT_MAX;++i)
			{
				m_fontSlotWeaponArray[i].enabled = value;
				m_fontSlotTrapArray[i].enabled = value;
			}
			// アビリティ
			for(int i=0;i<DISP_ABILITY_MAX;++i)
			{
				m_fontAbilityArray[i].enabled = value;
			}
			
			m_fontJob.enabled = value;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_charaData">キャラクターデータ</param>
	public void Init(CharacterData _charaData)
	{
		// The stored int is cast straight to the job enum. A value outside the four cases below
		// leaves the job label's previous text in place.
		PlayerBaseParam.Job job = (PlayerBaseParam.Job)_charaData.job;
		
		// ジョブを表示
		switch(job)
		{
		case PlayerBaseParam.Job.Vanguard:
			m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 17);
			break;
		case PlayerBaseParam.Job.Jaganote:
			m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 18);
			break;
		case PlayerBaseParam.Job.Scout:
			m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 19);
			break;
		case PlayerBaseParam.Job.Strider:
			m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 20);
			break;
		}
		
		// The enabled and disabled strings are fetched once and shared by every weapon and trap
		// slot label.
		string enableText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 24);
		string disableText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 25);
		
		// 武器トラップスロット表示
		for(int i=0; i<DISP_SLOT_MAX; ++i)
		{
			// Usability is decided per job and slot index, with the same index for weapon and
			// trap. For example, slot 1 can be enabled for weapons and disabled for traps.
			if(PlayerBaseParam.EnableSlotWeapon(job, i))
			{
				m_fontSlotWeaponArray[i].text = enableText;
			}
			else
			{
				m_fontSlotWeaponArray[i].text = disableText;
			}
			
			if(PlayerBaseParam.EnableSlotTrap(job, i))
			{
				m_fontSlotTrapArray[i].text = enableText;
			}
			else
			{
				m_fontSlotTrapArray[i].text = disableText;
			}
		}
		
		
		string rankA_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 28);
		string rankB_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 29);
		string rankC_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 30);
		string rankD_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 31);
		string rankNone_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 32);

		// アビリティ表示
		for(int i=0; i<m_fontAbilityArray.Length; ++i)
		{
			// Index i maps to a JobAbility value, e.g. i = 2 is the third enum member, which is
			// shown on the recover label. A rank outside the five cases leaves that label
			// unchanged.
			PlayerBaseParam.JobAbility ability = (PlayerBaseParam.JobAbility)i;
			PlayerBaseParam.JobAbilityRank rank = PlayerBaseParam.GetJobAbility(job, ability);
			
			switch(rank)
			{
			case PlayerBaseParam.JobAbilityRank.A:
				m_fontAbilityArray[i].text = rankA_text;
				break;
			case PlayerBaseParam.JobAbilityRank.B:
				m_fontAbilityArray[i].text = rankB_text;
				break;
			case PlayerBaseParam.JobAbilityRank.C:
				m_fontAbilityArray[i].text = rankC_text;
				break;
			case PlayerBaseParam.JobAbilityRank.D:
				m_fontAbilityArray[i].text = rankD_text;
				break;
			case PlayerBaseParam.JobAbilityRank.None:
				m_fontAbilityArray[i].text = rankNone_text;
				break;
			}
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// オブジェクトの配列化
		m_fontSlotWeaponArray = new SystemFont[DISP_SLOT_MAX];
		m_fontSlotTrapArray = new SystemFont[DISP_SLOT_MAX];
		m_fontAbilityArray = new SystemFont[DISP_ABILITY_MAX];
		
		// Every child is found by its exact name. If a name is missing, FindChild returns null and
		// the GetComponent call throws.
		m_fontJob = transform.FindChild("FontJob").GetComponent<SystemFont>();
		m_fontSlotWeapon1 = transform.FindChild("FontSlotWeapon1").gameObject.GetComponent<SystemFont>();
		m_fontSlotWeapon2 = transform.FindChild("FontSlotWeapon2").gameObject.GetComponent<SystemFont>();
		m_fontSlotTrap1 = transform.FindChild("FontSlotTrap1").gameObject.GetComponent<SystemFont>();
		m_fontSlotTrap2 = transform.FindChild("FontSlotTrap2").gameObject.GetComponent<SystemFont>();
		m_fontAbilityMove = transform.FindChild("FontJobMove").gameObject.GetComponent<SystemFont>();
		m_fontAbilityItemElementDraw = transform.FindChild("FontJobIEDraw").gameObject.GetComponent<SystemFont>();
		m_fontAbilityRecover = transform.FindChild("FontJobRecovery").gameObject.GetComponent<SystemFont>();
		m_fontAbilityTrap = transform.FindChild("FontJobTrap").gameObject.GetComponent<SystemFont>();
		m_fontAbilityAction = transform.FindChild("FontJobAction").gameObject.GetComponent<SystemFont>();
		
		// The arrays hold the same objects as the individual fields, so text set through either
		// reaches the same label.
		m_fontSlotWeaponArray[0] = m_fontSlotWeapon1;
		m_fontSlotWeaponArray[1] = m_fontSlotWeapon2;
		m_fontSlotTrapArray[0] = m_fontSlotTrap1;
		m_fontSlotTrapArray[1] = m_fontSlotTrap2;
		m_fontAbilityArray[0] = m_fontAbilityMove;
		m_fontAbilityArray[1] = m_fontAbilityItemElementDraw;
		m_fontAbilityArray[2] = m_fontAbilityRecover;
		m_fontAbilityArray[3] = m_fontAbilityTrap;
		m_fontAbilityArray[4] = m_fontAbilityAction;
		
		// Both groups must be loaded here because Init reads strings from MENU and from
		// CHARA_MAKE.
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.CHARA_MAKE);
	}
}
