using System;

[Serializable]
public struct Score_info{
	public int   					m_jun;		// Level
	public byte  					m_syubetu;	// クエスト種別
	/// <summary>
	/// Null in a default instance. Each m_name is raw bytes, so the reader picks the text encoding.
	/// </summary>
	public Score_info_pc[] m_pc;		// プレイヤー情報
}

[Serializable]
public struct Score_info_pc{
	public byte[] m_name;		// name
	public byte   m_job;		// job
	public byte   m_isMale;		// isMale
	public int    m_score;		// 総合評価
}
