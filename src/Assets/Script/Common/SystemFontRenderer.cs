/*
 * Keeps one instance alive across scenes. It estimates text widths for system-font drawing and
 * signals when font textures must be rebuilt after the app resumes. The instance property finds or
 * creates the object. Awake keeps the first instance with DontDestroyOnLoad and destroys the
 * GameObject of any later copy. needRefresh is raised on resume and cleared in LateUpdate, so it
 * is visible for one frame.
 */
using UnityEngine;

/// <summary>
/// システムフォント描画の管理（シーンをまたいで常駐）.
/// 文字列の表示幅を求め、アプリ復帰でテクスチャが失われたときに再構築を知らせる。
/// </summary>
public sealed class SystemFontRenderer : MonoBehaviour
{
	// 半角文字の幅（文字サイズ比）。全角文字は文字サイズと同じ幅。
	const float HALF_WIDTH_RATE = 0.5f;

	static SystemFontRenderer s_instance;
	/// <summary>
	/// Set when the registered instance is destroyed, so instance then stops creating a new object
	/// and returns null.
	/// </summary>
	static bool s_destroy = false;

	string	m_text = string.Empty;		// 描画中の文字列
	bool	m_needRefresh = false;		// フォントの再構築が必要か

	/// <summary>
	/// インスタンス取得（なければ作る）
	/// </summary>
	public static SystemFontRenderer instance
	{
		get
		{
			if ( s_instance == null ) {
				// 新たに作る前に探してみる
				s_instance = FindObjectOfType( typeof(SystemFontRenderer) ) as SystemFontRenderer;
				// なければ作ります
				if ( !s_destroy && s_instance == null ) {
					// Reached only when no instance exists in any loaded scene and the live one
					// was never destroyed.
					GameObject obj = new GameObject( "SystemFontRenderer" );
					s_instance = obj.AddComponent( typeof(SystemFontRenderer) ) as SystemFontRenderer;
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// このフレームでフォントの再構築が必要か
	/// </summary>
	public bool needRefresh
	{
		get { return m_needRefresh; }
	}

	/// <summary>
	/// 描画中の文字列
	/// </summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value; }
	}

	/// <summary>
	/// 1行の文字列を文字サイズ_textSizeで描いたときの幅（ピクセル、テクスチャ幅まで）
	/// </summary>
	public float GetDispWidth( string _text, float _textureWidth, float _textureHeight, float _textSize )
	{
		float width = 0.0f;
		foreach ( char c in _text ) {
			// A width estimate, not glyph metrics: each full-width character counts one text size,
			// and any other character counts half. At size 24, two half-width characters plus one
			// kanji give 12 + 12 + 24 = 48.
			width += IsFullWidth( c ) ? _textSize : _textSize * HALF_WIDTH_RATE;
		}
		// Capped at the texture width. _textureHeight does not affect the result.
		return Mathf.Min( width, _textureWidth );
	}

	/// <summary>
	/// 全角幅の文字か（漢字・かな・ハングル・全角英数記号）
	/// </summary>
	static bool IsFullWidth( char _c )
	{
		return ( _c >= '\u1100' && _c <= '\u115F' )
			|| ( _c >= '\u2E80' && _c <= '\uA4CF' )
			|| ( _c >= '\uAC00' && _c <= '\uD7A3' )
			|| ( _c >= '\uF900' && _c <= '\uFAFF' )
			|| ( _c >= '\uFE30' && _c <= '\uFE4F' )
			|| ( _c >= '\uFF00' && _c <= '\uFF60' )
			|| ( _c >= '\uFFE0' && _c <= '\uFFE6' );
	}

	void Awake()
	{
		if ( s_instance == null ) {
			s_instance = this;
			DontDestroyOnLoad( this );
		}
		else if ( s_instance != this ) {
			// Destroys the whole GameObject of a later copy and keeps the first instance.
			Destroy( gameObject );
		}
	}

	void OnDestroy()
	{
		if ( s_instance == this ) {
			s_destroy = true;
		}
	}

	/// <summary>
	/// アプリ復帰時はテクスチャの中身が失われるので、全フォントに再構築させる
	/// </summary>
	void OnApplicationPause( bool _pause )
	{
		if ( !_pause ) {
			// Raised only on resume (_pause false), not when pausing.
			m_needRefresh = true;
		}
	}

	/// <summary>
	/// 全フォントのUpdateが終わったら再構築要求を下げる
	/// </summary>
	void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so fonts that check needRefresh in
		// Update see it as true for exactly one frame.
		m_needRefresh = false;
	}
}
