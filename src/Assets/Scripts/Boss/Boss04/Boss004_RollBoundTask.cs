/*
 * When the inherited straight-roll task finishes, this task replaces its transition parameters so
 * that the boss AI is forced into the roll-jump state.
 */
using UnityEngine;

/// <summary>
/// ボス004用バウンド移動タスク. バウンド経路(BoundMove*)のノードを転がり, 終わるとジャンプへつなぐ.
/// </summary>
public class Boss004_RollBoundTask : Boss004_RollStraightTask
{
	public Boss004_RollBoundTask( BossMotion _motion ) : base( _motion )
	{
	}

	public override void onFinish()
	{
		base.onFinish();

		TransParam = new BossStateTransParam();
		TransParam.stateForceLink = (int)boss04Control.AIState.RollJump;
	}
}
