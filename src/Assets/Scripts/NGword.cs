/// <summary>
/// NGワードの一覧（RegularCheck が使う正規表現）
/// </summary>
public class NGword
{
	private NGword()
	{
	}

	// チャット・名前共通のNGワード
	private static readonly string[] NG_WORD =
	{
		"fuck",
		"shit",
		"sex",
		"死ね",
		"殺す",
	};

	// 名前にだけ使えない単語（運営になりすまし）
	private static readonly string[] NG_NAME =
	{
		"admin",
		"^GM",
		"運営",
	};

	// NGワードを含んでいても使ってよい単語（回避用）
	private static readonly string[] OK_WORD =
	{
		"Essex",
		"Sussex",
	};

	// 伏せるドメイン
	private static readonly string[] DOMAIN =
	{
		".com",
		".net",
		".org",
		".jp",
	};

	/// <summary>
	/// Get and GetCount cover only NG_WORD, and Get_name with GetCount_name only NG_NAME, so a name
	/// check needs both pairs.
	/// </summary>
	public static string Get(int _i)
	{
		return NG_WORD[_i];
	}

	public static int GetCount()
	{
		return NG_WORD.Length;
	}

	public static string Get_name(int _i)
	{
		return NG_NAME[_i];
	}

	public static int GetCount_name()
	{
		return NG_NAME.Length;
	}

	/// <summary>
	/// Returns the shared static array itself, so element changes by one caller are seen by every
	/// later caller. Get_domain does the same.
	/// </summary>
	public static string[] Get_ok()
	{
		return OK_WORD;
	}

	public static string[] Get_domain()
	{
		return DOMAIN;
	}
}
