/// <summary>
/// キャラクターごとに保存される状態の定義
/// </summary>
public class SaveDataPlayerData
{
	/// <summary>
	/// 武器の作成・カスタムの状態 (CharacterData.weaponCreateStatus / weaponCustomStatus と比べる)
	/// </summary>
	public static class CharacterStatus
	{
		public const CharacterData.WeaponCreateStatus UNLOCK = CharacterData.WeaponCreateStatus.NONE;	// 何も作っていない: 新しく始められる
	}
}
