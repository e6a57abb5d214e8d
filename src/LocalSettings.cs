/// <summary>
/// ローカルの設定のクラス
/// </summary>
public class LocalSettings
{
    // 開発サーバのHostName
    public static readonly string HostName = System.Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "203.0.113.10";

    // タイトルのシーンのアセット名
    public const string TitleLevelName = "Title";

	// 開発サーバの通信Port
	public const ushort HostPort = 51510;

    /// <summary>
    /// Read only through isDevelopDebug, which also requires isDevelopServer.
    /// </summary>
    public static bool stb_isDebugEnable = false;

    public static bool stb_isDebugBossInfo = false;

    // 開発ビルドならtrue
    public static bool isDevelopServer
    {
        get
        {
            // Always false, so isDevelopDebug stays false whatever stb_isDebugEnable holds.
            return false;
        }
    }

    // 開発ビルドでかつデバッグ中だったらtrue
    public static bool isDevelopDebug
    {
        get
        {
            return isDevelopServer && stb_isDebugEnable;
        }
    }

    // デバッグ時にボスの情報を表示するかとうか
    public static bool isDebugBossInfo
    {
        get
        {
            // Unlike isDevelopDebug, this does not depend on isDevelopServer.
            return stb_isDebugBossInfo;
        }
        set
        {
            stb_isDebugBossInfo = value;
        }
    }
}
