/*
 * Plays the idle motion and reports completion on its first Run, so it lasts one update.
 */
using UnityEngine;

public class Boss008_RunTask : BossStateTask
{
		public Boss008_RunTask(BossMotion _motion) : base(_motion)
		{}
		
		//　実行メソッド
		public override bool Run()
		{
			return true;
		}
		
		//　初期処理
		public override void onInit()
		{
			this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_IDLE, 0.3f);
		}
		
		//　終了処理
		public override void onFinish()
		{}
}
