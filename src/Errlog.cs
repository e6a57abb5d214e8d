/// <summary>
/// エラーログ出力
/// </summary>
public class Errlog {
	/// <summary>
	/// Maps a one-byte result code to its name for log output; codes 1 to 28 run in sequence and a
	/// few high codes are named too.
	/// </summary>
	public static string Err_string( byte e_code )
	{
		switch(e_code)
		{
		case 1:		return "ERR_OUTOFRANGE";
		case 2:		return "ERR_LESSMONEY";
		case 3:		return "ERR_LESSPOINT";
		case 4:		return "ERR_MAXIMUM";
		case 5:		return "ERR_NO_TABLE";
		case 6:		return "ERR_RARE_RANK";
		case 7:		return "ERR_MAX_STRDATA";
		case 8:		return "ERR_BAG_FULL";
		case 9:		return "ERR_PRICELESS";
		case 10:	return "ERR_SEARCH_FAIL";
		case 11:	return "ERR_NO_ONETIME";
		case 12:	return "ERR_NOT_LOGIN";
		case 13:	return "ERR_DB_REFUSED";
		case 14:	return "ERR_ROOM_FULL";
		case 15:	return "ERR_ROOM_LOCK";
		case 16:	return "ERR_GARNOREX_ATT";
		case 17:	return "ERR_TIME_RESTRIC";
		case 18:	return "ERR_NO_SCORE";
		case 19:	return "ERR_NO_JOB";
		case 20:	return "ERR_NO_ID";
		case 21:	return "ERR_NO_CHARACTER";
		case 22:	return "ERR_ALREADYBOUGHT";
		case 23:	return "ERR_EMPTY";
		case 24:	return "ERR_UNDER_DEVELOP";
		case 25:	return "ERR_INSUFFICIENT";
		case 26:	return "ERR_INCOMPLETE";
		case 27:	return "ERR_NO_CHAR_NO";
		case 28:	return "ERR_NOT_EMPTYCHAR";

		case 127:	return "COMMAND_SUCCESS";
		case 192:	return "ERR_UNKNOWN";
		case 193:	return "ERR_UNKNOWNCMD";
		case 209:	return "ERR_QUEUE_FULL";

		case  208:	return "ERR_NO_SOCKET";

		case 253:	return "ERR_MAINTENAMCE";
		case 254:	return "ERR_ACCOUNT_BAN";
		case 255:	return "ERR_GR_FAILED";
		// Reached by 0, 29 to 126 and every other byte without a case.
		default:	return "UNKNOWN";
		}
	}

	/// <summary>
	/// Maps a one-byte command number to its name for log output; the numbers fall in blocks (0 to
	/// 3 and 12, 16 to 23, 32 to 37, 48 and 49, 64 to 68, 128 to 131, 144 to 168), and not every
	/// value in a block has a name.
	/// </summary>
	public static string Cmd_string( byte cmdlist )
	{
		switch(cmdlist)
		{
		case	0:		return "cNop";//			0	/* なにもしません */
		case	1:		return "cLogin";//			1
		case	2:		return "cChkin";//			2
		case	3:		return "cRmsel";//			3
		case	12:		return "cCharreset";//		12
		
		case 	16:		return "cGetst";//			16
		case 	17:		return "cGetall";//			17
		case 	18:		return "cGetgro";//			18
		case	19:		return "cGetrm";//			19
		case	20:		return "cGetmm";//			20
		case	22:		return "cGetmemberlist";//	22
		case	23:		return "cGetmembersub";//	23
		
		case	32:		return "cItlist";//			32
		case	33:		return "cItembuy_s";//		33
		case	34:		return "cArmsbuy_s";//		34
		case	35:		return "cItembuy_l";//		35
		case	36:		return "cArmsbuy_l";//		36
		case	37:		return "cRecipebuy_l";//	37
		
		case	48:		return "cItemreload";//		48
		case	49:		return "cArmsreload";//		49
		
		case	64:		return "cItemsort";//		64
		case	65:		return "cArmssort";//		65
		case	66:		return "cItempost";//		66
		case	67:		return "cArmspost";//		67
		case	68:		return "cCmake";//			68
		
		// 146 and 149 are written here beside 150 to 152, while 144, 145 and 147 come later; only
		// the value decides the result, not where its case is written.
		case	146:	return "cGrowthreq";//		146
		case	149:	return "cArmsstr";//		149
		
		case	150:	return "cGetHiscore";//		150
		case	151:	return "cGetHiscsub";//		151
		case	152:	return "cBlacksmith";//		152
		
		case	153:	return "cInquiry";//		153
		case	154:	return "cReceipt";//		154
		
		case	163:	return "cItemAdjust";//		163
		case	164:	return "cArmsAdjust";//		164
		
		case	165:	return "cItemsell_s";//		165
		case	166:	return "cArmssell_s";//		166
		
		case	167:	return "cItemsell_l";//		167
		case	168:	return "cArmssell_l";//		168
		
		case 128:	return "cChat";//			128
		case 129:	return "cLogout";//			129
		case 130:	return "cChkout";//			130
		case 131:	return "cChkout_one";//		131
			
		case 144:	return "cSetst";//			144
		case 145:	return "cAdd_result";//		145
		case 147:	return "cSetrm";//			147
		// Reached by unnamed values such as 4 to 11, 21, 148 and 155 to 162.
		default:	return "UNKNOWN";
		}
	}
}
