/*
 * Plays the boss death sequence. onInit tells the stage that the death motion has started,
 * requests Die_St and registers seven repeat effects of the finish prefab on body nodes. Run never
 * returns true. From the frame the death animation stops playing, every Run call reports the boss
 * destroyed to the stage.
 */
using UnityEngine;

public class Boss004_DieTask : BossStateTask
{
	GameObject			m_FinishEffectPrefab = null;
	public Boss004_DieTask( BossMotion _motion ) : base( _motion )
	{
	}

	public GameObject FinishEffect
	{
		set { m_FinishEffectPrefab = value; }
	}

	// NOTE : メソッドをstatic化して、他クラスからでも演出の呼び出しが出来るようにしました.
	// ※ 他クラスから演出の呼び出しをするようにしている処理があったため.
	public static void LinkUtilInit( BossMotion _Motion, BossMotionLinkUtility _MotionLinkUtil, CollectNode _CollectNode, GameObject _finish_prefab )
	{
		// Nothing is registered when either the link utility or the node collection is null.
		// _Motion is used without this check.
		if ( _MotionLinkUtil != null && _CollectNode != null )
		{
			string path;
			Vector3 posOffset = Vector3.zero;
			Transform tr;
			// All seven registrations share the Die_St motion path, the finish prefab and a zero
			// offset. They differ only in the node and the last argument, which runs 0, 0.3, 0.5,
			// 0.7, 0.9, 1.1 and 1.1.
			path = _Motion.MotionStr( (int)boss04Motion.AnimeState.Die_St );
			tr = _CollectNode.GetNodeTransform( "nb_head" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				0f
			);
			tr = _CollectNode.GetNodeTransform( "nb_lowbody04" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				0.3f
			);
			tr = _CollectNode.GetNodeTransform( "nb_attachment" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				0.5f
			);
			tr = _CollectNode.GetNodeTransform( "nb_L_bleg01" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				0.7f
			);
			tr = _CollectNode.GetNodeTransform( "nb_R_bleg01" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				0.9f
			);
			tr = _CollectNode.GetNodeTransform( "nb_L_fleg01" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				1.1f
			);
			tr = _CollectNode.GetNodeTransform( "nb_R_fleg01" );
			_MotionLinkUtil.AddCreateRepeatEffect(
				path,
				0f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				_finish_prefab,
				1,
				posOffset,
				tr,
				LinkUtilInfo.Attach.NO,
				1.5f,
				1.1f
			);
		}
	}

	public override void onInit()
	{
		// Aiming and moving are switched off so the boss stays still while it dies.
		autoAiming.Enable = false;
		autoMoving.Enable = false;
		
        //撃破処理
        if (StageStatic.instance != null)
        {
			StageStatic.instance.OnBossDeadMotionStart();
        }

		m_Motion.SetAnimation((int)boss04Motion.AnimeRequestState.Die_St, boss004Param.ATTACK_CONNECT_TIME);
		// This uses m_FinishEffectPrefab, so FinishEffect must be set before onInit.
		LinkUtilInit( m_Motion, MotionLinkUtil, this.CollectNode, m_FinishEffectPrefab );
	}

	public override bool Run()
	{
		// Because Run never returns true, this check repeats every frame after the animation ends.
		if( m_Motion.isPlaying == false )
		{
			if( StageStatic.instance != null )
			{
				StageStatic.instance.OnBossDestroy();
			}
		}
		return false;
	}

	/// <summary>
	/// There is nothing to clean up, since no attack or effect object is held by this task.
	/// </summary>
	public override void onFinish()
	{

	}
}
