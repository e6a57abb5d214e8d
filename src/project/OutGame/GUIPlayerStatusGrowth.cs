/*
 * Shows a character's four current stats and each stat's per-job growth rate on SystemFont labels
 * found under this object's transform. Awake must run before Init: it looks up the labels by child
 * name and packs the four growth labels into an array whose index is later cast to
 * GameConst.PlayerParamKind. Init writes the status values, the active character's phase and the
 * growth rates, then turns the labels on through the visible setter. The rank and phase labels are
 * optional children, while the lookups for the rest throw if their child is absent.
 */
using UnityEngine;

public sealed class GUIPlayerStatusGrowth : MonoBehaviour
{
	// -------------------------------------------
	// private variables.

	private const int PARAM_MAX = 4;

	private SystemFont m_fontRank;

	private SystemFont m_fontPhase;

	private SystemFont m_fontMaxHP;

	private SystemFont m_fontHeal;

	private SystemFont m_fontAgility;

	private SystemFont m_fontOverBoost;

	private SystemFont m_fontMaxHPGrowth;

	private SystemFont m_fontHealGrowth;

	private SystemFont m_fontAgilityGrowth;

	private SystemFont m_fontOverBoostGrowth;

	/// <summary>
	/// Sized by PARAM_MAX, which also bounds both loops, so it must match the four slots filled in
	/// Awake; slot i shows the rate for kind (PlayerParamKind)i.
	/// </summary>
	private SystemFont[] m_fontGrowthArray;

	// -------------------------------------------

	public bool visible
	{
		// Rank and phase are null-checked because Awake leaves them unset when their children are
		// absent; the other labels are dereferenced directly.
		set
		{
			if (m_fontRank != null)
			{
				m_fontRank.enabled = value;
			}
			if (m_fontPhase != null)
			{
				m_fontPhase.enabled = value;
			}
			m_fontMaxHP.enabled = value;
			m_fontHeal.enabled = value;
			m_fontAgility.enabled = value;
			m_fontOverBoost.enabled = value;

			for (int i = 0; i < PARAM_MAX; i++)
			{
				m_fontGrowthArray[i].enabled = value;
			}
		}
	}

	// -------------------------------------------

	public void Init(CharacterStatus _status, PlayerBaseParam.Job _job)
	{
		if (m_fontPhase != null)
		{
			// Phase is read from the player's active character, not from _status.
			m_fontPhase.text = PlayerData.instance.ActiveCharacterData.phase.ToString();
		}

		m_fontMaxHP.text       = _status.maxHP.ToString();
		m_fontHeal.text        = _status.heal.ToString();
		m_fontAgility.text     = _status.agility.ToString();
		m_fontOverBoost.text   = _status.overBoost.ToString();

		for (int i = 0; i < PARAM_MAX; i++)
		{
			// The cast ties the slot order set in Awake to the enum order, so reordering either
			// changes which label shows which rate.
			m_fontGrowthArray[i].text = PlayerBaseParam.GrowthRate(_job, (GameConst.PlayerParamKind)i).ToString();
		}

		visible = true;
	
	}

	private void Awake()
	{
		m_fontGrowthArray = new SystemFont[PARAM_MAX];

		if (transform.FindChild("FontRank") != null)
		{
			m_fontRank = transform.FindChild("FontRank").gameObject.GetComponent<SystemFont>();
		}
		if (transform.FindChild("FontPhase") != null)
		{
			m_fontPhase = transform.FindChild("FontPhase").gameObject.GetComponent<SystemFont>();
		}

		m_fontMaxHP        = transform.FindChild("FontMaxHP").gameObject.GetComponent<SystemFont>();
		m_fontHeal         = transform.FindChild("FontHeal").gameObject.GetComponent<SystemFont>();
		// The agility label is the child named "FontReload", and its growth label below is
		// "FontReloadGrowth".
		m_fontAgility      = transform.FindChild("FontReload").gameObject.GetComponent<SystemFont>();
		m_fontOverBoost    = transform.FindChild("FontOverBoost").gameObject.GetComponent<SystemFont>();
		m_fontMaxHPGrowth  = transform.FindChild("FontMaxHPGrowth").gameObject.GetComponent<SystemFont>();
		m_fontHealGrowth   = transform.FindChild("FontHealGrowth").gameObject.GetComponent<SystemFont>();
		m_fontAgilityGrowth = transform.FindChild("FontReloadGrowth").gameObject.GetComponent<SystemFont>();
		m_fontOverBoostGrowth = transform.FindChild("FontOverBoostGrowth").gameObject.GetComponent<SystemFont>();

		// This order is the index used by Init's cast: slot 2 gets the rate for (PlayerParamKind)2
		// and slot 3 the rate for (PlayerParamKind)3.
		m_fontGrowthArray[0] = m_fontMaxHPGrowth;
		m_fontGrowthArray[1] = m_fontHealGrowth;
		m_fontGrowthArray[2] = m_fontOverBoostGrowth;
		m_fontGrowthArray[3] = m_fontAgilityGrowth;
	}
}
