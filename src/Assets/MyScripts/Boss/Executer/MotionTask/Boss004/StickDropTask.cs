/*
 * Runs a drop to the ground like the stick-down task but starts with the down animation and plays
 * the down-end animation on landing. It holds for a fixed 2 seconds, then switches to idle.
 * Completion takes two more Run calls: Finish waits for isLoopConnectAnimation, and End returns
 * true on the following frame. onFinish resets lock positions when BossControl was set and hands
 * over a fresh transition parameter with a 1 second skill wait.
 */
using UnityEngine;

/// <summary>
/// タコ バビル２世：杭突き落とし
/// </summary>
public class Boss004_StickDropTask : BossStateTask {

	//=============================================
	// ステータス
	//=============================================
	public enum State {
		Start,
		Drop,
		Land,
		Finish,
		End
	}

	//=============================================
	// 変数
	//=============================================
	private boss04Control m_control;		// タコ
	private State m_Status = State.Start;	// ステータス
	private float m_time;					// 経過時間

	//=============================================
	// メソッド
	//=============================================
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_motion"></param>
	public Boss004_StickDropTask(BossMotion _motion) : base(_motion) { }

	/// <summary>
	/// タコのコントロール
	/// </summary>
	public boss04Control BossControl { set { m_control = value; } }


	/// <summary>
	/// 初期化
	/// </summary>
	public override void onInit() {
		m_Motion.SetAnimation((int)boss04Motion.AnimeRequestState.Down_St, 0.3f);
	}

	/// <summary>
	/// 攻撃処理
	/// </summary>
	/// <returns></returns>
	public override bool Run() {
		switch (m_Status) {
			case State.Start:		// 開始
				MoveControl.Flying = false;
				m_Status = State.Drop;
				break;
			case State.Drop:		// 落下中
				if (MoveControl.isGround) {
					if (m_control != null) { m_control.InitLockObjectPos(); }
					BossUtil.CameraShake(1f);
					m_Motion.SetAnimation((int)boss04Motion.AnimeRequestState.Down_Ed, 0.3f);
					m_Status = State.Land;
				}
				break;
			case State.Land:		// 着地
				m_time += Time.deltaTime;
				// The hold time is fixed here and cannot be set from outside, unlike m_downtime in
				// the stick-down task.
				if (m_time > 2f) {
					m_Status = State.Finish;
					m_Motion.SetAnimation((int)boss04Motion.AnimeRequestState.Idle, 0.3f);
				}
				break;
			case State.Finish:		// 終了
				if (m_Motion.isLoopConnectAnimation) {
					m_Status = State.End;
				}
				break;

			case State.End:		// 終了
				return true;
		}
		return false;
	}

	/// <summary>
	/// 攻撃終了
	/// </summary>
	public override void onFinish() {
		if (m_control != null) { m_control.InitLockObjectPos(); }
		
		// A new object replaces any earlier TransParam, so only skillWaitSec is set and the other
		// fields keep their constructor values.
		TransParam = new BossStateTransParam();
		TransParam.skillWaitSec = 1f;
	}
}
