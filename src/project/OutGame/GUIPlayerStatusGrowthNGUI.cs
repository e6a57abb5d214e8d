/*
 * Fills NGUI labels with the active character's current stats, their upgrade caps for the current
 * phase, the job's growth rates and the phase number. Start tries to initialise from PlayerData.
 * If the player data or active character is not ready yet, Update retries every frame until
 * Initialize succeeds once, then stops. Every write goes through Set, which skips labels left
 * unassigned in the inspector, so any subset of labels may be wired. SetParam is a separate static
 * helper that fills a label from a menu text template using a current and a maximum value.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

[AddComponentMenu("NGUI Script/player/PlayerStatus")]
public sealed class GUIPlayerStatusGrowthNGUI : MonoBehaviour
{
	// -------------------------------------------
	// private variables.

	private const int PARAM_MAX = 5;

	public UILabel m_fontPhase;
    public UILabel m_fontMaxHP;
	public UILabel m_fontHeal;
	public UILabel m_fontAction;
	public UILabel m_fontAgility;
    public UILabel m_fontMaxHPMax;
    public UILabel m_fontHealMax;
    public UILabel m_fontActionMax;
    public UILabel m_fontAgilityMax;
	public UILabel m_fontMaxHPGrowth;
	public UILabel m_fontHealGrowth;
	public UILabel m_fontActionGrowth;
	public UILabel m_fontAgilityGrowth;

	/// <summary>
	/// Becomes true after the first successful Init, so Update stops retrying.
	/// </summary>
	private bool m_initEnd = false;

	// -------------------------------------------

	public void Init(CharacterData _data, CharacterStatus _status, PlayerBaseParam.Job _job)
	{
		// The caps use the active character's phase, while the phase label below uses _data.phase;
		// Initialize passes that same character as _data.
		int phase = PlayerData.instance.ActiveCharacterData.phase;

		// 現在値
		Set(m_fontMaxHP,        _status.maxHP.ToString());
		Set(m_fontHeal,         _status.heal.ToString());
		// The action labels show the over-boost stat, its cap and its growth rate.
		Set(m_fontAction,       _status.overBoost.ToString());
		Set(m_fontAgility,      _status.agility.ToString());
        // アップグレード上限
        Set(m_fontMaxHPMax,     MyRoomParamScene.GetParamCap(_job, phase, GameConst.PlayerParamKind.MaxHP).ToString());
        Set(m_fontHealMax,      MyRoomParamScene.GetParamCap(_job, phase, GameConst.PlayerParamKind.Heal).ToString());
        Set(m_fontActionMax,    MyRoomParamScene.GetParamCap(_job, phase, GameConst.PlayerParamKind.OverBoost).ToString());
        Set(m_fontAgilityMax,   MyRoomParamScene.GetParamCap(_job, phase, GameConst.PlayerParamKind.Agility).ToString());

		Set(m_fontMaxHPGrowth,  PlayerBaseParam.GrowthRate(_job, GameConst.PlayerParamKind.MaxHP).ToString());
		Set(m_fontHealGrowth,   PlayerBaseParam.GrowthRate(_job, GameConst.PlayerParamKind.Heal).ToString());
		Set(m_fontActionGrowth, PlayerBaseParam.GrowthRate(_job, GameConst.PlayerParamKind.OverBoost).ToString());
		Set(m_fontAgilityGrowth,PlayerBaseParam.GrowthRate(_job, GameConst.PlayerParamKind.Agility).ToString());

		Set(m_fontPhase,        _data.phase.ToString());

	}

	/// <summary>
	/// Returns before fetching any text when _label is null.
	/// </summary>
	public static void SetParam(UILabel _label, int value, int _max)
	{
		if(_label == null){
			return;
		}
		string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 33);
		Regex regCurrent = new Regex("<Current>");
		Regex regMax = new Regex("<Max>");
		// Regex.Replace substitutes every occurrence; for example, a template "<Current>/<Max>"
		// with value 12 and _max 20 becomes "12/20".
		str = regCurrent.Replace(str, value.ToString());
		str = regMax.Replace(str, _max.ToString());
		Set(_label, str);
	}

	private static void Set(UILabel _label, string _text){
		if(_label == null){
			return;
		}
		_label.text = _text;
	}

	// -------------------------------------------

	void Start(){
		Initialize();
	}

	/// <summary>
	/// Returns without setting m_initEnd when PlayerData or its active character is missing, so the
	/// next Update calls this again.
	/// </summary>
	private void Initialize(){
		if(PlayerData.instance == null){
			return;
		}
		if(PlayerData.instance.ActiveCharacterData == null){
			return;
		}
		CharacterStatus status = PlayerData.instance.ActiveCharacterData.currentStatus;
		// The stored job value is cast straight to PlayerBaseParam.Job.
		PlayerBaseParam.Job job = (PlayerBaseParam.Job)PlayerData.instance.ActiveCharacterData.job;
		Init(PlayerData.instance.ActiveCharacterData, status, job);
		m_initEnd = true;
	}

	void Update(){
		if(!m_initEnd){
			Initialize();
		}
	}
}
