/*
 * Builds boss seven's action list from the Boss007StateListCollection entries whose rank equals
 * _rank and whose state_pattern is 0.
 */
using UnityEngine;

/** ボス７専用パターン */
public class boss07ActionList : BossActionList
{
    public boss07ActionList(int _rank)
    {
        FlexArray<StateListParam> list = new FlexArray<StateListParam>();
        for (int i = 0; i < Boss007StateListCollection.GetCount(); i++)
        {
            Boss007StateList pattern = Boss007StateListCollection.Get(i);
            if (pattern.boss_rank == _rank && pattern.state_pattern == 0)
            {
                list.PushBack(new StateListParam(pattern));
            }
        }

        // Copies the matches into an array in collection order. That array and 7 go to
        // AnalizeBaseList.
        StateListParam[] stateList = new StateListParam[list.length];
        for (int i = 0; i < list.length; i++)
        {
            stateList[i] = (StateListParam)list[i];
        }

        AnalizeBaseList(stateList, 7);
    }
}
