/**
 * Boss008 ActionList class.
 */
using UnityEngine;

/// <summary>
/// Builds this boss's action list from Boss008StateParamCollection for one rank.
/// </summary>
public class boss08ActionList : BossActionList {

	public boss08ActionList( int _rank ) {
		FlexArray<StateParam> workList = new FlexArray<StateParam>();

		for( int i=0; i<Boss008StateParamCollection.GetCount(); i++ ) {
			Boss008StateParam workParam = Boss008StateParamCollection.Get(i);
			// Entries for other ranks are skipped.
			if( workParam.boss_rank != _rank ) {
				continue;
			}
			if( workParam.state_pattern != (int)STATE_PATTERN_KIND.NORMAL ) {
				continue;	// ノーマルステート以外は登録しない.
			}

			workList.PushBack( new StateParam( workParam ) );
		}

		// The filtered entries are copied into a plain array because AnalizeBaseList takes an
		// array.
		StateParam[] paramAry = new StateParam[workList.length];
		for( int i=0; i<workList.length; i++ ) {
			paramAry[i] = workList[i];
		}

		AnalizeBaseList( paramAry );
	}

}
