/*
 * Displays the active character's job name on one label. Start loads the CHARA_MAKE text group,
 * and Update retries until player data exists. After the first success m_initEnd stops further
 * lookups, so later job changes are not shown.
 */
using UnityEngine;

/// <summary>
/// アバター作成-ジョブ表示
/// </summary>
[AddComponentMenu("NGUI Script/player/PlayerJob")]
public sealed class GUIPlayerJobNGUI : MonoBehaviour
{
	/// <summary>ジョブ表示ラベル</summary>
	public UILabel m_fontJob;

	/// <summary>
	/// Set only after an active character was found, even if the job matched no case.
	/// </summary>
	private bool m_initEnd;

	/// <summary>
	/// 文字列設定
	/// </summary>
	private void Set(UILabel _label, string _text)
	{
		// An unassigned label is logged and skipped instead of throwing.
		if(_label == null)
		{
			DebugUtil.LogIxravio("ラベル未設定");
			return;
		}
		DebugUtil.LogIxravio("名前設定：" + _text);
		_label.text = _text;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.CHARA_MAKE);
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
		if(PlayerData.instance == null)
		{
			return;
		}

		if(PlayerData.instance.ActiveCharacterData == null)
		{
			return;
		}

		// ジョブ設定 
		PlayerBaseParam.Job job = (PlayerBaseParam.Job)PlayerData.instance.ActiveCharacterData.job;
		// Job names are CHARA_MAKE entries 17 to 20, in case order. An unlisted job leaves the
		// label unchanged, but initialization is still marked done.
		switch(job)
		{
			case PlayerBaseParam.Job.Vanguard:
				Set(m_fontJob, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 17));
				break;
			case PlayerBaseParam.Job.Jaganote:
				Set(m_fontJob, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 18));
				break;
			case PlayerBaseParam.Job.Scout:
				Set(m_fontJob, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 19));
				break;
			case PlayerBaseParam.Job.Strider:
				Set(m_fontJob, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 20));
				break;
		}
		
		// 初期化終了
		m_initEnd = true;
	}
}
