/*
 * Singleton registry for boss child units and for hit effects, filled by Add/Del calls from those
 * objects. It answers queries over the children by CommNo and isDead, and broadcasts commands to
 * every child through SendMessage. It also stores three jagged action tables for the children.
 */
using UnityEngine;

public sealed class boss02chCollection : MonoBehaviour {
	/// <summary>
	/// Initial capacities only; the arrays grow as items are pushed.
	/// </summary>
	private const int	ALLOC_INIT = 3;
	private const int	HItALLOC_INIT = 6;
	private FlexArray<boss02chControl>	m_boss02chArray;
	private FlexArray<boss02chBulletHitEffect> m_boss02chBulletHitArray;
	/// <summary>
	/// Stays null until Awake runs, which is why hit effects check it before use.
	/// </summary>
	private static boss02chCollection	m_instance = null;
	public static boss02chCollection instance { get { return m_instance; } }
	public FlexArray<boss02chControl>	boss02chObjAll { get { return m_boss02chArray; } }
	public FlexArray<boss02chBulletHitEffect>	boss02chBulletHitObjAll { get { return m_boss02chBulletHitArray; } }
	public int			boss02ChildCount { get { return m_boss02chArray.length; } }
	public int			boss02chBulletHitCount { get { return m_boss02chBulletHitArray.length; } }

	private BossActionDecide.ActionDecide[][]	Child_FirstAction  = null;
	private BossActionDecide.ActionDecide[][]	Child_MiddleAction = null;
	private BossActionDecide.ActionDecide[][]	Child_LastAction   = null;

	/// <summary>
	/// True as soon as any one of the three action tables is unset.
	/// </summary>
	public bool	isChildActionEmpty { get { return 
		(ChildFirstAction  == null ||
		 ChildMiddleAction == null ||
		 ChildLastAction   == null); } }
	public BossActionDecide.ActionDecide[][] ChildFirstAction  { get { return Child_FirstAction;  } set { Child_FirstAction  = value; } }
	public BossActionDecide.ActionDecide[][] ChildMiddleAction { get { return Child_MiddleAction; } set { Child_MiddleAction = value; } }
	public BossActionDecide.ActionDecide[][] ChildLastAction   { get { return Child_LastAction;   } set { Child_LastAction   = value; } }
	
	// Use this for initialization
	void Awake () {
		// The latest collection to wake replaces any earlier one as the shared instance.
		m_instance = this;
		m_boss02chArray = new FlexArray<boss02chControl>(ALLOC_INIT);
		m_boss02chBulletHitArray = new FlexArray<boss02chBulletHitEffect>(HItALLOC_INIT);
	}
	
	// リストに追い加する.
	// <param name="_child">追加される子機</param>
	public void	AddBoss02Child(boss02chControl _child) {
		m_boss02chArray.PushBack(_child);
	}
	// リストから削除する.
	// <param name="_child">削除される子機</param>
	public void	DelBoss02Child(boss02chControl _child) {
		m_boss02chArray.EraseFindAll(_child);
	}
	/**
	 * @~japanese
	 * すべての子機を削除する
	 */
	public void	AllDeleteBoss02Child() {
		foreach (var instance in m_boss02chArray) {
			instance.Delete();
		}
	}

	/**
	 * @~japanese
	 * 子機処理用
	 */
	public bool isChildDead() {
		// True if at least one listed child is dead; false for an empty list.
		bool flg = false;
		foreach (var instance in m_boss02chArray) {
			if (instance.isDead) {
				flg = true;
			}
		}
		return flg;
	}

	/**
	 * @~japanese
	 * _no番の子機が存在するかどうか
	 */
	public bool isChildAlive(int _no) {
		bool flg = false;
		foreach (var instance in m_boss02chArray) {
			if (instance.CommNo == _no) { flg = true; }
		}
		return flg;
	}

	/**
	 * @~japanese
	 * _no番の子機を取得する
	 */
	public boss02chControl GetChild(int _no) {
		// The loop does not stop at a match, so with duplicate CommNo values the last one wins;
		// returns null if none matches.
		boss02chControl child = null;
		foreach (var instance in m_boss02chArray) {
			if (instance.CommNo == _no) {
				child = instance;
			}
		}
		return child;
	}
	
	/**
	 * @~japanese
	 * 子機が出てる逃げてる状態
	 */
	public bool IsChildSet() { return (!isChildDead() && boss02ChildCount == 0); }
	
	/**
	 * @~japanese
	 * 子機が収納されてる状態
	 */
	public bool IsChildCollect() { return (isChildDead() && boss02ChildCount > 0); }

	/**
	 * @~japanese
	 * 全子機を死亡させる
	 */
	public void AllChildDie() {
		foreach (var child in m_boss02chArray) {
			// DontRequireReceiver lets children without a ForceDie handler be skipped without an
			// error.
			child.SendMessage("ForceDie", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/**
	 * @~japanese
	 * ラスト時の子機による爆弾制御
	 */
	public void CreateLastCoreBomb() {
		foreach (var child in m_boss02chArray) {
			child.SendMessage("CreateLastCoreBomb", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	/**
	 * @~japanese
	 * 格納されてる子機を呼び出す
	 */
	public boss02chControl GetCollectChild() {
		// Unlike GetChild, this returns the first match, here the first dead child, or null.
		boss02chControl child = null;
		foreach (var instance in m_boss02chArray) {
			if (instance.isDead) { child = instance; break; }
		}
		return child;
	}

	//ちぇこ用特殊攻撃
	public void AddBoss02BulletHitEffect(boss02chBulletHitEffect _obj) {
		// Hit effects add themselves in their Start and remove themselves in OnDestroy.
		m_boss02chBulletHitArray.PushBack(_obj);
	}

	public void DelBoss02BulletHitEffect(boss02chBulletHitEffect _obj) {
		m_boss02chBulletHitArray.EraseFindAll(_obj);
	}
}
