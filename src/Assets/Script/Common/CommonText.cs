/// <summary>
/// Short constants numbered 0 through 9, with TEXT_MAX set to 10, one past the last, so it can
/// serve as a count or array size.
/// </summary>
public class CommonText{
	public const short ARMOR_PARTS_HEAD = 0;
	public const short ARMOR_PARTS_BODY = 1;
	public const short ARMOR_PARTS_LEG = 2;
	public const short PARAM_TYPE_MAXHP = 3;
	public const short PARAM_TYPE_HEAL = 4;
	public const short PARAM_TYPE_RELOAD = 5;
	public const short PARAM_TYPE_CRITICAL = 6;
	public const short PARAM_TYPE_OVERBOOST = 7;
	public const short PARAM_TYPE_AGILITY = 8;
	public const short CHAT_SEPARATE = 9;
	public const short TEXT_MAX = 10;
}
