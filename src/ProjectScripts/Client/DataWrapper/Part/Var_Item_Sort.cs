/// <summary>
/// Holds a byte itemnum and two byte pairs labelled a and b.
/// </summary>
public struct Var_Item_Sort{
	public byte itemnum;
	public byte no_a;
	public byte no_box_a;
	public byte no_b;
	public byte no_box_b;
};
