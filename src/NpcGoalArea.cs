/*
 * Registers a goal trigger with NpcGoalManager. When an object tagged "npc" with an
 * NpcCharacterCatch enters while this goal is currently allowed, it notifies that NPC, unregisters
 * and destroys itself. With m_order 0 a goal is unordered; positive orders must be cleared lowest
 * first.
 */
using UnityEngine;

public sealed class NpcGoalArea : MonoBehaviour {

	public	int	m_order = 0;		//	順番

	//	順番プロパティ
	public	int	order{ get{ return m_order;} }


	//	初期化
	void Start()
	{
		NpcGoalManager.instance.AddGoal( this );
	}

	//	衝突判定（エリア）
	void OnTriggerEnter(Collider other)
	{
		//	順番判定が無効の場合はスルー
		if( !NpcGoalManager.instance.IsEnableGoal(this) )
		{
			return;
		}

		//	判定オブジェクトがない場合はスルー
		GameObject obj = other.gameObject;
		if (obj == null)
		{
			return;
		}
		//	オブジェクト情報確認
		if (obj.tag != "npc")
		{
			return;
		}
		//	Npcキャラクターオブジェクトの判定用オブジェクトの管理情報を取得
		NpcCharacterCatch catchCtrl = obj.GetComponent<NpcCharacterCatch>();
		if (catchCtrl == null)
		{
			return;
		}
		//	ゴール判定範囲に入った
		catchCtrl.OnEnterGoalArea();



		// Erasing before Destroy removes the goal from the manager's list, so the next order scan
		// and isGoalAll no longer count it.
		NpcGoalManager.instance.EraseGoal(this);

		//	もう不要
		Destroy(this.gameObject);
	}







}
