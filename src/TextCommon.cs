/// <summary>
/// コモンテキスト（TextResourceManager.TextGroup.COMMON）の番号.
/// </summary>
public sealed class TextCommon
{
	public enum TextLabel
	{
		/// <summary>
		/// Takes its number from CommonText, so that constant decides which COMMON text is read.
		/// </summary>
		CHAT_SPEAK	= CommonText.CHAT_SEPARATE,		// チャット発言の名前と本文の区切り
	}
}
