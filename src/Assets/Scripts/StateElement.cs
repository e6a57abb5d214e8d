/// <summary>
/// Describes one state and decides whether it may be replaced. IsEnableChange denies null input,
/// and allows a same-state change when the current element has overwrite set. Otherwise it goes by
/// attribute. From Move: any non-Move target, or Move only with overwrite. From Damage: only a
/// heavier Damage. From Skill or Special: any Damage and no Move; a Skill target only from a
/// lighter overwriting Skill; a Special target only from a lighter Skill. Weights outside 0 to 16
/// become 8, so 20 is stored as 8.
/// </summary>
public class StateElement
{
	public enum Attr
	{
		Move,
		Damage,
		Skill,
		Special,
		
		Attr_MAX
	};
	
	public const int CHANGE_WEIGHT_MIN = 0;
	public const int CHANGE_WEIGHT_MAX = 16;
	public const int CHANGE_WEIGHT_AVE = (CHANGE_WEIGHT_MAX/2);
	
	public const int STATE_INVALID		= 0;
	
	private int state;
	private Attr attr;
	private int weight;
	private bool overwrite;
	
	//----[ インスタンス生成メソッド ]----------------
	public StateElement(int _state, Attr _attr)
	{
		state = _state;
		attr = _attr;
		weight = CHANGE_WEIGHT_AVE;
		overwrite = false;
	}
	
	public StateElement(int _state, Attr _attr, int _weight, bool _b_overwrite)
	{
		state = _state;
		attr = _attr;
		Weight = _weight;
		overwrite = _b_overwrite;
	}
	
	
	//----[ メソッド ]--------------------------------
	
	// 状態値取得メソッド
	public int ElemState
	{
		get { return state; }
	}
	
	// 強行動フラグ判別メソッド
	public bool isSkill
	{
		get { return	( Attr.Skill == attr ); }
	}
	
	private int Weight
	{
		set
		{
			// 値域チェック
			weight = ((CHANGE_WEIGHT_MIN <= value && value <= CHANGE_WEIGHT_MAX)?
						value : (CHANGE_WEIGHT_AVE));
		}
	}
	
	public override string ToString()
	{
		return "State:" + state + " Attr:" + attr + " Weight:" + weight + " OW:" + overwrite;
	}
	
	// 状態遷移可否判定メソッド
	public static bool IsEnableChange(StateElement _ebase, StateElement _eto)
	{
		// 引数が無効値の場合、遷移不可
		if( _ebase == null || _eto == null ) { return false; }
		
		// 同一状態値への遷移で、オーバーライドフラグがtrueの場合、
		// 無条件に遷移可
		if( _ebase.state == _eto.state &&
			_ebase.overwrite == true )	{ return true; }
		
		
		switch( _ebase.attr )
		{
			case Attr.Move:
				return ( _eto.attr == Attr.Move )? _ebase.overwrite : true;
				
			case Attr.Damage:
				return ( _eto.attr == Attr.Damage ) && ( _ebase.weight < _eto.weight );
				
			case Attr.Skill:
			case Attr.Special:
				switch( _eto.attr )
				{
					case Attr.Damage:
						return true;
						
					case Attr.Move:
						return false;
						
					case Attr.Skill:
						return ( _ebase.weight < _eto.weight ) &&
								( _ebase.attr == Attr.Skill ) && _ebase.overwrite;
					
					case Attr.Special:
						return ( _ebase.weight < _eto.weight ) && ( Attr.Skill == _ebase.attr );
				}
				return false;
		}
		return false;
	}
	
	public bool IsEnableChange(StateElement _eto)
	{
		return IsEnableChange(this, _eto);
	}
}
