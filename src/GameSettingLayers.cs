/// <summary>
/// ゲームで使うレイヤー番号.
/// </summary>
public sealed class GameSettingLayers
{
	public enum Layer
	{
		/// <summary>
		/// Unity layer index, so it must stay within 0 to 31.
		/// </summary>
		PlayerWeapon	= 18,		// メニューでキャラクター（アバターと武器）だけを映すカメラのレイヤー
	}
}
