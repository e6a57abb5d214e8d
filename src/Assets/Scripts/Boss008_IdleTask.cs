/*
 * Plays the idle motion and never reports completion, so it runs until its owner replaces it.
 */
using UnityEngine;

public class Boss008_IdleTask : BossStateTask
{
		public Boss008_IdleTask(BossMotion _motion) : base(_motion)
		{}
		
		//　実行メソッド
		public override bool Run()
		{
			return false;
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
