/// <summary>
/// Value type of three byte fields: kind, no_c and no_box_c.
/// </summary>
public struct Var_Arms_Str{
	public byte kind;
	public byte no_c;
	public byte no_box_c;

};
