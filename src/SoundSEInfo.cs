using UnityEngine;

/// <summary>
/// サウンド情報（SoundDefineのテーブル1行分）.
/// </summary>
public sealed class SoundSEInfo
{
	string	m_fileName;		// ファイル名（Sound/se/, Sound/Bgm/ 以下のパス）
	SoundID	m_soundID;		// サウンドID
	bool	m_isBundle;		// アセットバンドルで配信されるか（falseはアプリ内蔵）

	/// <summary>ファイル名.</summary>
	public string fileName { get { return m_fileName; } }

	/// <summary>サウンドID.</summary>
	public SoundID soundID { get { return m_soundID; } }

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SoundSEInfo( string _fileName, SoundID _soundID, bool _isBundle )
	{
		m_fileName	= _fileName;
		m_soundID	= _soundID;
		m_isBundle	= _isBundle;
	}
}
