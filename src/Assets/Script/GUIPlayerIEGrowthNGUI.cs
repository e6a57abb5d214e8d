/*
 * Keeps two labels showing the active character's item element and growth point values. It checks
 * every frame and rewrites a label only when its value differs from the cached copy.
 */
using UnityEngine;

/// <summary>
/// アバター作成-IEと成長ポイント表示
/// </summary>
[AddComponentMenu("NGUI Script/player/IE GrowthPoint")]
public sealed class GUIPlayerIEGrowthNGUI : MonoBehaviour
{
	/// <summary>ItemElement表示ラベル</summary>
    public UILabel m_labelIE;
	/// <summary>成長ポイント表示ラベル</summary>
	public UILabel m_labelGrowthPoint;
	
    private int m_currentIE;
    private int m_currentGrowthPoint;
	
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
    void Start()
    {
        // The caches start at -1 so the first successful SetLabel writes both labels. A real value
        // of -1 would match the cache and leave its label unwritten.
        m_currentIE = -1;
        m_currentGrowthPoint = -1;
        SetLabel();
    }
	
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        SetLabel();
    }
    
    /// <summary>
    /// ラベル内容のアップデート
    /// </summary>
    private void SetLabel()
    {
        // Nothing is cached while data is missing, so the labels are written as soon as the data
        // appears.
        if(PlayerData.instance == null)
        {
            return;
        }
		
        if(PlayerData.instance.ActiveCharacterData == null)
        {
            return;
        }

        // ラベルの内容を更新する     
        if(m_currentIE != PlayerData.instance.ActiveCharacterData.itemElement)
        {
            // The cache is updated even when the label is unassigned, so that label is not
            // retried.
            m_currentIE = PlayerData.instance.ActiveCharacterData.itemElement;
            Set(m_labelIE, PlayerData.instance.ActiveCharacterData.itemElement.ToString());
        }
        
        if(m_currentGrowthPoint != PlayerData.instance.ActiveCharacterData.growthPoint)
        {
            m_currentGrowthPoint = PlayerData.instance.ActiveCharacterData.growthPoint;
            Set(m_labelGrowthPoint, PlayerData.instance.ActiveCharacterData.growthPoint.ToString());
        }
	}
}
