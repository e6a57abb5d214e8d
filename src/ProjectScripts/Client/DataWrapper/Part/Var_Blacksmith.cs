/// <summary>
/// Holds an int recipeno and two byte pairs labelled a and b.
/// </summary>
public struct Var_Blacksmith{
	public int   recipeno;

	public byte  no_a;
	public byte  no_box_a;
	public byte  no_b;
	public byte  no_box_b;
};
