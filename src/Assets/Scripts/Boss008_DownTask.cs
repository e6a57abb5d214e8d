/*
 * Drives the boss's down sequence through three states. The down-start motion drops it out of
 * flight, the loop holds it for DownTime seconds, and the down-end motion raises its root
 * transform back to the boss object's InitY. Each state change waits for the motion's loop-connect
 * point. Run returns true only when the end motion reaches that point, after snapping the height
 * to InitY.
 */
using UnityEngine;

public class Boss008_DownTask : BossStateTask
{
	/// <summary>
	/// 1.5 seconds into the down-end motion, the point from which the rise begins.
	/// </summary>
	private const float UP_FRAME = 15f/10f;
	
		private enum State
		{
			DownStart = 0,
			DownLoop = 1,
			DownEnd = 2
		}
		
		private State m_State;

		//　ダウン時間
		float m_downtime;

		//　経過時間
		float m_time;

		// ボスオブジェクト
		boss08Control m_bossObject;
		Transform m_AttachTransform;
		float m_downY;
		
		//　コンストラクタ1
		public Boss008_DownTask(BossMotion _motion) : base(_motion)
		{}
		
		//　プロパティ
		public float DownTime
		{
			set { m_downtime = value;}
		}
		
		public boss08Control BossObject
		{
			set { m_bossObject = value; }
		}

		//　初期処理
		public override void onInit()
		{
			m_AttachTransform = m_bossObject.gameObject.transform;
			autoAiming.Enable = false;
			autoMoving.Enable = false;
			this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_DOWNSTART, 0.3f);
			
			if( this.MotionLinkUtil != null )
			{
				string motName = m_Motion.MotionStr(BossMotionInfo.MOT_BST008_DOWNSTART);
				this.MotionLinkUtil.AddCameraShake(motName, (8f/10f), LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, 1f, string.Empty);
			}
		}
		
		//　実行処理
		public override bool Run()
		{
			switch(m_State)
			{
			case State.DownStart:
				// From 0.5 seconds onward, flight is turned off and the hovering effect deleted on
				// every frame until the loop is reached.
				if (m_Motion.NowMotion.time >= 0.5f)
				{
					MoveControl.Flying = false;
					if (m_bossObject != null)
					{
						m_bossObject.DeleteHoveringEffect();
					}
				}
				
				// ダウン急降下開始
				if (m_Motion.isLoopConnectAnimation)
				{
					m_State = State.DownLoop;
				}
				break;

			case State.DownLoop:
				// ダウン中
				m_time += Time.deltaTime;
				if (m_time >= m_downtime)
				{
					m_State = State.DownEnd;
					
					MoveControl.Flying = true;
					// The grounded height is stored as the start point of the rise.
					m_downY = m_AttachTransform.position.y;
					
					this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_DOWNEND, 0.3f);
				}
				break;
				
			case State.DownEnd:
				if(m_Motion.NowMotion.time >= UP_FRAME)	//ジャンプ発生フレーム15
				{
					float totaltime = m_Motion.NowMotion.length;
					float leaktime = (totaltime - UP_FRAME);
					float nowtime = (m_Motion.NowMotion.time - UP_FRAME);
					
					// Maps the time after UP_FRAME onto 0..1 over the rest of the clip: a 3-second
					// clip at 2.25 seconds gives 0.75 / 1.5 = 0.5, halfway to InitY.
					float lerp = Mathf.InverseLerp(0, leaktime, nowtime);
					float nowY = Mathf.Lerp(m_downY, m_bossObject.InitY, lerp);
					m_AttachTransform.position = new Vector3(
						m_AttachTransform.position.x, 
						nowY, 
						m_AttachTransform.position.z);
					
					if( lerp > 0.3f && m_bossObject != null )
					{
						m_bossObject.CreateHoveringEffect();
					}
				}
				
				if( m_Motion.isLoopConnectAnimation)
				{
					m_AttachTransform.position = new Vector3(
						m_AttachTransform.position.x, 
						m_bossObject.InitY, 
						m_AttachTransform.position.z);
					
					return (true);
				}
				break;
			}
			return (false);
		}
		
		//　終了処理
		public override void onFinish()
		{
			if( this.MotionLinkUtil != null )
			{
				this.MotionLinkUtil.ListClear();
			}
			this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_IDLE, 0.3f);
		}
}
