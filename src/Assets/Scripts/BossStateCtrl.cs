/// <summary>
/// Holds the state table indexed by state number. For any out-of-range index such as -1, GetElement
/// falls back to entry 0, a Move element with overwrite set.
/// </summary>
public class BossStateCtrl
{
	public StateElement[]	ElemList =	{
		new StateElement(
			StateElement.STATE_INVALID,	//マジックナンバー排除の為のstate参照渡し
			StateElement.Attr.Move,
			0,
			true
		),
		
	};
	
	public StateElement[] ElementList
	{
		get { return this.ElemList; }
		set { this.ElemList = value; }
	}
	
	public StateElement GetElement(int _state)
	{
		return ((0 <= _state && _state < ElemList.Length)? ElemList[_state] : ElemList[0]);
	}
	
	public bool IsEnableChange(StateElement _ebase, StateElement _eto)
	{
		return StateElement.IsEnableChange(_ebase, _eto);
	}
}
