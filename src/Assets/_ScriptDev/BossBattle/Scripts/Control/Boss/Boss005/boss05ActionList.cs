/*
 * Builds this boss's action list from the state-list rows whose rank matches _rank and whose state
 * pattern is 0, then passes them to AnalizeBaseList as the DINOSAUR boss type.
 */
using UnityEngine;
public class boss05ActionList : BossActionList
{
    public boss05ActionList(int _rank)
    {
        FlexArray<StateListParam> paramList = new FlexArray<StateListParam >();
	    for( int i=0; i< Boss005StateListCollection.GetCount(); i++ )
	    {
		    Boss005StateList data = Boss005StateListCollection.Get(i);

            //ランクが同じで、タイプが0、すなわち部分撃破前かどうか、と判断している。
		    if( data.boss_rank == _rank && data.state_pattern == 0 )
		    {
			    paramList.PushBack( new StateListParam( data ) );
		    }
	    }
	    // The matching rows are copied into a plain array of exactly the collected length.
	    StateListParam[] param = new StateListParam[paramList.length];
	    for(int i=0; i<paramList.length; i++){
		    param[i] = paramList[i];
	    }

        AnalizeBaseList(param, (int)GameConst.BossType.DINOSAUR);
    }
}
