using UnityEngine;

/// <summary>
/// Starts at 1 and each later member counts up by one, so inserting or moving a member renumbers
/// every member after it.
/// </summary>
public enum category_gamedata{
	//キャラ編集
	CHAR_NO = 1,
	CT_FREQ,		// i2split 穴掘り回数(ループ回数)
	CT_TIME,		// i2split.FD 穴掘り時間
	MONEY,			// i2 お金
	MAKE_ID,
	/// <summary>
	/// Box groups are runs of ten: ITEMBOX0-9 are 6-15, ARMSBOX 16-25 and PARAMBOX 26-35, so slot n
	/// is ITEMBOX0 + n.
	/// </summary>
	ITEMBOX0,
	ITEMBOX1,
	ITEMBOX2,
	ITEMBOX3,
	ITEMBOX4,
	ITEMBOX5,
	ITEMBOX6,
	ITEMBOX7,
	ITEMBOX8,
	ITEMBOX9,
	ARMSBOX0,
	ARMSBOX1,
	ARMSBOX2,
	ARMSBOX3,
	ARMSBOX4,
	ARMSBOX5,
	ARMSBOX6,
	ARMSBOX7,
	ARMSBOX8,
	ARMSBOX9,
	PARAMBOX0,
	PARAMBOX1,
	PARAMBOX2,
	PARAMBOX3,
	PARAMBOX4,
	PARAMBOX5,
	PARAMBOX6,
	PARAMBOX7,
	PARAMBOX8,
	PARAMBOX9,
	CNAME,
	RECIPEPOST,		// i2 レシピの棚(レシピはいつでも持っている)
	MS_ACHIVE,
	TM_STAGE,		// アドベンチャー音楽のステージ番号(未実装)
	SC_STAGE,		// アドベンチャー音楽のシーンシーン番号(未実装)
	ITEMBAG,		// i2split 鞄の武器No.
	ARMSBAG,		// i2split 鞄の武器No.
	PARAMBAG,		// i2 採集の役にたったパラメータの合計値
	JOB,			// i2 JOB番号
	SEI,			// i2 性別
	HEAD,			// i2 頭
	BODY,			// i2 体
	LEGS,			// i2 足
	FACE,			// i2 顔
	COLOR,			// i2 色
	OPE_GROUP,		// i4c 操作グループ
	GROWTH_POINT,	// i2split 拡張ポイント
	MAXHP,
	HEAL,
	AGILITY,
	ACTION,
	ITEM_ELEMENT ,
	RECIPE_NO,		// 作成時のレシピNo(独自コード番号) ITEMS NGRECIPE
	COMPTIME ,
	//temp
	RECIPEBOX0,		// パラメータ書き換えの際の一時コード: レシピ選択  ITEMS POSTRECIPE
	ITEMPOST,
	ARMSPOST,
	TUTORIAL,		// チュートリアルのフラグ
	COMBINE_NO ,	// 作成時の配合いちNo(独自置く番号)
	/// <summary>
	/// Equals 65, one past COMBINE_NO. Numbering starts at 1, so a table indexed by these values
	/// needs GAMEDATAMAX entries, and index 0 is unused.
	/// </summary>
	GAMEDATAMAX,
};

enum chatKind{
	CHAT_SYSTEM   = 0x0080,		// システムチャット
	CHAT_SYSTEM1   = 0x0081,		// システムチャット
	CHAT_SYSTEMM  = 0x0090,		// システムチャット(移動用)
	CHAT_DUMMY    = 0x00ff,		// システムチャット(ダミー)
};

//コマンドリスト
enum commandList{
	cNop			=0x00,		//"Nop"/* Nop */
	cLogin		=0x01,		//"Login"/* Login */
	cChkin		=0x02,		//"Chkin"/* Chkin */
	cRmsel		=0x03,		//"Rmsel"/* Rmsel */
	cCharreset	=0x0c,		//"Charreset"	/* キャラクターリセット */
	cGetst		=0x10,		//"Getst"		/* ステータスデータ取得 */
	cGetall		=0x11,		//"Getall"		/* オールデータ取得 */
	cGetgro		=0x12,		//"Getgro"		/* 成長ポイント取得 */
	cGetrm		=0x13,		//"Getrm"		/* マップデータ取得(レベル、エリアNoで指定) */
	cGetmm		=0x14,		//"Getmm"		/* メモリカード内へのセーブ */
	cGetmemberlist=0x16,	//"Getmemverlist"/* フレンドリスト */
	cGetmembersub=0x17,
	cItlist		=0x20,		//"Itlist"		/* アイテムBOX、レアリティ(使用目的) */
	cItembuy_s	=0x21,		//"Itembuy_s"	/* アイテム購入 */
	cArmsbuy_s	=0x22,		//"Armsbuy_s"	/* 武器購入 */
	cItembuy_l	=0x23,		//"Itembuy_l"	/* アイテム購入(一括) */
	cArmsbuy_l	=0x24,		//"Armsbuy_l"	/* 武器購入(一括) */
	cRecipebuy_l =0x25,		//"Recipebuy_l"	/* レシピ購入(一括) */
	cTutorialflg_l =0x26,	//"Tutorialflg_l"	/* チュートリアル中1代目会話後に一回押す 1で受け取ってください */
	cItemreload	=0x30,		//'Itemreload'	/* アイテムリロード */
	cArmsreload	=0x31,		//'Armsreload'	/* 武器リロード */
	cItemsort	=0x40,		//"Itemsort"	/* アイテムBOX(鞄の入れ換え) */
	cArmssort	=0x41,		//"Armssort"	/* 装備武器入れ換え */
	cItempost	=0x42,		//"Itempost"	/* 使用アイテムセット */
	cArmspost	=0x43,		//"Armspost"	/* 使用武器セット強化時 */
	//Makemyなど						/* ミッション */
	cCmake		=0x44,		//'Cmake'		/* 合成コマンド */
	cGrowthreq	=0x92,		//"Growthreq"	/* 成長依頼 */
	cArmsstr	=0x95,		//"Armsstr"		/* 武器強化依頼 */
	cGetHiscore	=0x96,		//"GetHiscore"	/* スコア取得 */
	cGetHiscsub	=0x97,		//"GetHiscsub"	/* きままにっくデータ取得依頼 */
	cBlacksmith	=0x98,		//"Blacksmith"	/* 鍛冶屋じっさんに確認する */
	cInquiry	=0x99,		//"Inquiry"		/* ゲンゾウじいさんに確認する */
	cReceipt	=0x9a,		//"Receipt"		/* レシピ参照/ NOCNVRECIPEを問い合わせる */
	cItemAdjust	=0xa3,		//"ItemAdjust"	 アイテムポストを開いてパラメータ調整 */
	cArmsAdjust	=0xa4,		//"ArmsAdjust"	 武器ポストを開いてパラメータ調整 */
	cItemsell_s	=0xa5,		//"Itemsell_s"	/* アイテム1個売却 */
	cArmssell_s	=0xa6,		//"Armssell_s"	/* 武器1個売却 */
	cItemsell_l	=0xa7,		//"Itemsell_l"	/* アイテム一括売却 */
	cArmssell_l	=0xa8,		//"Armssell_l"	 武器一括売却 */
	/// <summary>
	/// Values are decimal from here: 128-131 are 0x80-0x83, and 144, 145 and 147 are 0x90, 0x91 and
	/// 0x93. C# allows duplicate values without error, so check a new code against both notations.
	/// </summary>
	cChat		=128,		//"Chat"		/* チャット */
	cLogout		=129,		//"Logout"		/* ログアウト */
	cChkout		=130,		//"Chkout"		/* ルーム内キャラクタ Logout */
	cChkout_one	=131,		//"Chkout_one"	/* オフライン時の離脱 */
	cSetst		=144,		//"Setst"		/* ステータスデータ設定 */
	cAdd_result	=145,		//"Add_result"	/* 成長結果登録 */
	cSetrm		=147,		//"Setrm"		/* マップデータ設定(レベル、エリアNoで指定) */
} ;

/// <summary>
/// Same codes as commandList, except that 0x01 is named C_Init, 0x02, 0x17 and 0x97 have no member
/// here, and C_Term (0xff) is added.
/// </summary>
public enum setComm_command{
	C_Nop			=0x00,	//"Nop"/* Nop */
	C_Init			=0x01,	//"Init(登録)"/* Login */
	C_Rmsel			=0x03,	//"Rmsel"/* Rmsel */
	C_Charreset		=0x0c,	//"Charreset"	/* キャラクターリセット */
	C_Getst			=0x10,	//"Getst"		/* ステータスデータ取得 */
	C_Getall		=0x11,	//"Getall"		/* オールデータ取得 */
	C_Getgro		=0x12,	//"Getgro"		/* 成長ポイント取得 */
	C_Getrm			=0x13,	//"Getrm"		/* マップデータ取得(レベル、エリアNoで指定) */
	C_Getmm			=0x14,	//"Getmm"		/* メモリカード内へのセーブ */
	C_Getmemberlist	=0x16,	//"Getmemverlist"/* フレンドリスト */
	C_Itlist		=0x20,	//"Itlist"		/* アイテムBOX、レアリティ(使用目的) */
	C_Itembuy_s		=0x21,	//"Itembuy_s"	/* アイテム購入 */
	C_Armsbuy_s		=0x22,	//"Armsbuy_s"	/* 武器購入 */
	C_Itembuy_l		=0x23,	//"Itembuy_l"	/* アイテム購入(一括) */
	C_Armsbuy_l		=0x24,	//"Armsbuy_l"	/* 武器購入(一括) */
	C_Recipebuy_l	=0x25,	//"Recipebuy_l"	/* レシピ購入(一括) */
	C_Tutorialflg_l	=0x26,	//"Tutorialflg_l"
	C_Itemreload	=0x30,	//'Itemreload'	/* アイテムリロード */
	C_Armsreload	=0x31,	//'Armsreload'	/* 武器リロード */
	C_Itemsort		=0x40,	//"Itemsort"	/* アイテムBOX(鞄の入れ換え) */
	C_Armssort		=0x41,	//"Armssort"	/* 装備武器入れ換え */
	C_Itempost		=0x42,	//"Itempost"	/* 使用アイテムセット */
	C_Armspost		=0x43,	//"Armspost"	/* 使用武器セット強化時 */
							//Makemyなど	/* ミッション */
	C_Cmake			=0x44,	//"Cmake"		/* 合成コマンド */
	C_Growthreq		=0x92,	//"Growthreq"	/* 成長依頼 */
	C_Armsstr		=0x95,	//"Armsstr"		/* 武器強化依頼 */
	C_GetHiscore	=0x96,	//"GetHiscore"	/* スコア取得 */
	C_Blacksmith	=0x98,	//"Blacksmith"	/* 鍛冶屋じっさんに確認する */
	C_Inquiry		=0x99,	//"Inquiry"		/* ゲンゾウじいさんに確認する */
	C_Receipt		=0x9a,	//"Receipt"		/* NOCNVRECIPEを問い合わせる */
	C_ItemAdjust	=0xa3,	//"ItemAdjust" アイテムポストを開いてパラメータ調整 */
	C_ArmsAdjust	=0xa4,	//"ArmsAdjust" 武器ポストを開いてパラメータ調整 */
	C_Itemsell_s	=0xa5,	//"Itemsell_s"	/* アイテム1個売却 */
	C_Armssell_s	=0xa6,	//"Armssell_s"	/* 武器1個売却 */
	C_Itemsell_l	=0xa7,	//"Itemsell_l"	/* アイテム一括売却 */
	C_Armssell_l	=0xa8,	//"Armssell_l" 武器一括売却 */
	C_Chat			=128,	//"Chat"		/* チャット */
	C_Logout		=129,	//"Logout"		/* ログアウト */
	C_Chkout		=130,	//"Chkout"		/* ルーム内キャラクタ Logout */
	C_Chkout_one	=131,	//"Chkout_one"	/* オフライン時の離脱 */
	C_Setst			=144,	//"Setst"		/* ステータスデータ設定 */
	C_Add_result	=145,	//"Add_result"	/* 成長結果登録 */
	C_Setrm			=147,	//"Setrm"		/* マップデータ設定(レベル、エリアNoで指定) */
	C_Term			=0xff	//終わり
};

public enum setComm_data{			// Ystring(分解)時のデータ位置
	BELONG_ROOM	=1,			// 所属室
};

//アイテムBOX、レアリティ(使用目的)
enum enumTCP_SORT{			//ソートsplit位置
	/// <summary>
	/// Split positions 0-4: the count first, then item number and box for side a, then the same
	/// pair for side b.
	/// </summary>
	e_itemnum		,
	e_itemno_a		,
	e_no_box_a		,
	e_itemno_b		,
	e_no_box_b		,
};

//ステータスデータ取得
enum enumTCP_STR{			//使用鞄split位置
	e_kind			,
	e_no_c			,
	e_no_box_c		,
} ;

public enum enumERR_CODE{
	ERR_OUTOFRANGE     = 1,		/* 引数の値域エラー */
	ERR_LESSMONEY      = 2,		/* 所持金不足 */
	ERR_LESSPOINT      = 3,		/* 未成長ポイント不足 */
	ERR_MAXIMUM        = 4,		/* MAXに付き処理しない */
	ERR_NO_TABLE       = 5,		/* テーブルデータなし */
	ERR_RARE_RANK      = 6,		/* 強化素材にRARE以上投入*/
	ERR_MAX_STRDATA    = 7,		/*  OPEに武器をセットした数 */
	ERR_BAG_FULL       = 8,		/* 合成結果保存用の鞄がいっぱい*/
	ERR_PRICELESS      = 9,		/* 売却品の売値がゼロ */
	ERR_SEARCH_FAIL    =10,		/* ファイル検索失敗 */
	ERR_NO_ONETIME     =11,		/* 一括処理でパラメータ不足 */
	ERR_NOT_LOGIN      =12,		/* 未ログイン */
	ERR_DB_REFUSED     =13,		/* DB拒否 */
	ERR_ROOM_FULL      =14,		/* ルーム満杯 */
	ERR_ROOM_LOCK      =15,		/* ルームロック */
	ERR_GARNOREX_ATT    =16,
	ERR_TIME_RESTRIC   =17,		/* 時間制限(利用不可時間) */
	ERR_NO_SCORE       =18,		/* スコアのデータ未登録 */
	ERR_NO_JOB         =19,		/* 職業の設定がない */
	ERR_NO_ID          =20,		/* IDの登録がない */
	ERR_NO_CHARACTER   =21,		/* キャラクタの登録なし */
	ERR_ALREADYBOUGHT  =22,		/* すでに購入済 */
	ERR_EMPTY          =23,		/* 該当なし */
	ERR_UNDER_DEVELOP  =24,		/* 未実装(工事中) */
	ERR_INSUFFICIENT   =25,		/* 足りない */
	ERR_INCOMPLETE     =26,		/* 不十分 */
	ERR_NO_CHAR_NO     =27,		/* キャラクター番号がない */
	ERR_NOT_EMPTYCHAR  =28,		/* ログアウトしていないキャラクター */
	ERR_DUPLICATE      =29,		/* キャラ名重複 */
	STR_NO_PROC        =30,		/* 武器強化:承認処理未完了 */
	STR_NO_IE          =31,		/* 武器強化:IEトークン不正 */
	STR_NO_ARMS        =32,		/* 武器強化:対象武器なし */
	STR_NO_GOLD        =33,		/* 武器強化:ゴールド不足 */
	RE_NO_IEP          =34,		/* 武器強化:IEトークン再取得 */
	/// <summary>
	/// 96-104 are strengthening results, not failures, although they share this enum with error
	/// codes 1-34 and 192-255.
	/// </summary>
	STR_RE_ARMS        =96,		/* 武器強化成功 */
	STR_RE_ARMS_G      =97,
	STR_RE_ARMS_HM     =98,
	STR_RE_ARMS_G_HM   =99,
	STR_RE_ARMS_HM2    =100,
	STR_RE_ARMS_G_HM2  =101,
	STR_RE_ARMS_HM3    =102,
	STR_RE_ARMS_G_HM3  =103,
	STR_RE_ARMS_KAKO   =104,
	COMMAND_SUCCESS    =127,	/* 成功 */
	ERR_UNKNOWN        =192,		/* 不明なエラー */
	/// <summary>
	/// Alias of 192, as ERR_IN_MAINTENANCE is of 253. Enum.ToString may return either name for such
	/// a value, so compare values, not names.
	/// </summary>
	ERR_UNKOWN         =ERR_UNKNOWN,
	ERR_UNKNOWNCMD     =193,		/* 不明なコマンド */
	ERR_NO_SOCKET      =208,		/* ソケット使用不可 */
	ERR_QUEUE_FULL     =209,		/* キューフル */
	ERR_MAINTENAMCE    =253,		/* メンテナンス中 */
	ERR_IN_MAINTENANCE =ERR_MAINTENAMCE,
	ERR_ACCOUNT_BAN    =254,		/* アカウントBAN */
	ERR_GR_FAILED      =255,	/* 成長に失敗した */
};

//武器強化
public enum enumARMSSTR{
	/// <summary>
	/// Bits 5-6 (mask 0x60), where a_success_force is 0x20 | 0x40. enumGROWTH uses 0x80 for forced
	/// failure, so the two sets are not interchangeable.
	/// </summary>
	a_normal            = 0x00,
	a_failed_force      = 0x20,		/* 強制失敗 */
	a_ticket_use        = 0x40,		/* 失敗無し */
	a_success_force     = 0x60,		/* 強制成功 */
}

public enum enumGROWTH{			//成長
	g_normal            = 0x00,
	g_failed_force      = 0x80,		/* 強制失敗 */
	g_ticket_use        = 0x40,		/* 失敗無し */
	g_success_force     = 0xc0,		/* 強制成功 */
};

public enum enumCOMBINE{			//合成
	e_a_xbc            = 0xfd,
	e_ac_xb            = 0xfe,
	e_ab_xc            = 0xff,
};

public enum enumAVATAR{			//アバター
	e_job              = 0x0000,		// 職業
	e_sei              = 0x0004,
} ;

enum enumTCP_ROOM{			//ルーム情報
	e_rd_ver           = 0x0000,	// フォーマットバージョン
	e_memnum           = 0x0001,	// 人数
	e_boss             = 0x0010,	// 親名
	e_rank             = 0x0011,	// 難易度
	e_mission_no       = 0x0012,	// 進行完了ミッション
	/// <summary>
	/// The gaps give the room name 0x40-0x5F and the password 0x60-0x7F, 32 positions each.
	/// </summary>
	e_roomname         = 0x0040,	// 部屋名
	e_roompass         = 0x0060,	// パスワード
	e_roommax          = 0x0080,	// ルーム上限
} ;

public enum enumRECIPE{		//レシピ
	e_nothing          = 0x0,			// 不存在
	e_reserved         = 0x1,			// 予約
	e_beforereg        = 0x2,			// (職業違い)
	e_registration     = 0x3,			// 登録済み
} ;

public enum enumMEMBERLIST{		// フレンドリスト
	MEMBERpagesize     = 0x7,			// ページサイズ
	MEMBERLISTpage     = 0xf,			// 最大ページ
} ;

public enum enumROOM{		// 部屋の状態
	/// <summary>
	/// Roomnum and Onlynewroom share the value 32, so Enum.ToString may return either name.
	/// </summary>
	Roomnum            = 32,			// 部屋の数
	Onlynewroom        = 32,			// 新規入室制限
	OutofLobby         = 128,			// ロビー参照
	IntoLobby          = 255,			// ロビーへ入室
} ;

enum enumSCORE_SYUBETU
{		// スコア集計種別
	/// <summary>
	/// Jobs occupy bits 2-4 (mask 28, e_alljob) but are not single bits: 12 is 4 | 8. Match a job
	/// by (v &amp; 28) == job, because a nonzero &amp; test for 12 also matches 4 and 8.
	/// </summary>
	e_lower            = 1,			// 以下
	e_myjun            = 2,			// 自分の順位
	e_Vanguard         = 4,			// 勇者
	e_Jaganote         = 8,			// 賢人
	e_Scout            = 12,		// 忍
	e_Strider          = 16,		// 海賊
	e_alljob           = 28,		// 全ての職業
} ;

enum enumSTR_KIND
{		// 使用鞄選択位置
	/// <summary>
	/// Three bags of three kinds, starting at 128: bag = (v - 128) / 3 and kind = (v - 128) % 3.
	/// For example, 134 gives bag 2 (C) and kind 0 (attack).
	/// </summary>
	e_attack_a         = 128,		// A鞄
	e_rapidfire_a      = 129,
	e_response_a       = 130,
	e_attack_b         = 131,		// B鞄
	e_rapidfire_b      = 132,
	e_response_b       = 133,
	e_attack_c         = 134,		// C鞄
	e_rapidfire_c      = 135,
	e_response_c       = 136,
} ;
