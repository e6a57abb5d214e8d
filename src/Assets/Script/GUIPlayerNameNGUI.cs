/*
 * Displays the active character's name on one label once, retrying from Update each frame until
 * PlayerData and its active character are available.
 */
using UnityEngine;

/// <summary>
/// アバター作成-名前表示
/// </summary>
[AddComponentMenu("NGUI Script/player/PlayerName")]
public sealed class GUIPlayerNameNGUI : MonoBehaviour
{
	/// <summary>名前表示ラベル</summary>
    public UILabel m_fontName;
 
    /// <summary>
    /// Becomes true after the name is written, so later renames are not picked up.
    /// </summary>
    private bool m_initEnd;
    
    /// <summary>
    /// 文字列設定
    /// </summary>
    private void Set(UILabel _label, string _text)
    {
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
    void Start()
    {
        Initialize();
    }
	
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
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
        // Returning early leaves m_initEnd false, so Update calls this again next frame.
        if(PlayerData.instance == null)
        {
            return;
        }
		
        if(PlayerData.instance.ActiveCharacterData == null)
        {
            return;
        }
        
        // 名前設定
        Set(m_fontName, PlayerData.instance.ActiveCharacterData.name);
        
        // 初期化終了
        m_initEnd = true;
    }
}
