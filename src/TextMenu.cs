/// <summary>
/// メニューテキスト（TextResourceManager.TextGroup.MENU）の番号.
/// </summary>
public sealed class TextMenu
{
	public enum TextLabel
	{
		/// <summary>
		/// Every label takes its number from MenuText, so changing those constants changes which
		/// MENU text each label reads.
		/// </summary>
		GET_CHARACTER_DATA_WAIT	= MenuText.CHARASEL_WAIT,			// キャラクターデータ取得中
		DELETE_CONFIRM			= MenuText.CHARASEL_CONFIRM_ERASE,	// キャラクター削除確認
		DELETE_WAIT				= MenuText.CHARASEL_WAIT_ERASE,		// キャラクター削除中
		NO_CHARACTER_MESSAGE	= MenuText.CHARASEL_NONE_CHARACTER,	// キャラクターがいない
		DELETE_END				= MenuText.CHARASEL_END_ERASE,		// キャラクター削除終了
		DELETE_CONFIRM2			= MenuText.CHARASEL_CONFIRM_ERASE2,	// キャラクター削除確認2
	}
}
