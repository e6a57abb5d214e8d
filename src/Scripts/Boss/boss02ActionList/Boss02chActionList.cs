/// <summary>
/// Builds the first, middle and last action tables for a child unit of the given rank and copies
/// them into this list. The tables are computed only when the shared boss02chCollection reports
/// none stored. They come from each Boss002chStateParam with a matching boss_rank and a
/// state_pattern of 0, and are stored on the collection for reuse. Without a collection instance
/// nothing is set.
/// </summary>
public class boss02chActionList : BossActionList
{	

	public boss02chActionList(int _rank)
	{
		boss02chCollection _chCollect = boss02chCollection.instance;
		
		if (_chCollect != null) {
			
			if (_chCollect.isChildActionEmpty) {
				FlexArray<StateParam> tFlexArray = new FlexArray<StateParam>();
				for (int i = 0; i < Boss002chStateParamCollection.GetCount(); i++){
					Boss002chStateParam tType = Boss002chStateParamCollection.Get(i);
					if (tType.boss_rank == _rank && tType.state_pattern == 0) {
						tFlexArray.PushBack(new StateParam(tType));
					}
				}
				StateParam[] tTypeArray = new StateParam[tFlexArray.length];
				for (int i = 0; i < tFlexArray.length; i++){
					tTypeArray[i] = tFlexArray[i];
				}

				_chCollect.ChildFirstAction = AnalizeList(tTypeArray,0);
				_chCollect.ChildMiddleAction = AnalizeList(tTypeArray,1);
				_chCollect.ChildLastAction = AnalizeList(tTypeArray,2);
			}
			FirstAction = _chCollect.ChildFirstAction;
			MiddleAction = _chCollect.ChildMiddleAction;
			LastAction = _chCollect.ChildLastAction;
		}
	}
}
