/*
 * Tracks the NPCs and goal areas of a scene, decides which goals may be cleared now and reports
 * when all goals are done. Goals register in their Start. Each Update, once any goal has a
 * positive order, the smallest order among remaining goals becomes active, and IsEnableGoal lets
 * only goals of that order trigger. NpcCharacter polls isGoalAll every frame. Access goes through
 * a singleton that is found or created on first use and cleared in OnDestroy.
 */
using UnityEngine;

public sealed class NpcGoalManager : MonoBehaviour {

    //--------------------------------------------------------------------------------------------
    //	定数定義部
    //--------------------------------------------------------------------------------------------
    private const int   ALLOC_DEFAULT = 4;          //  確保数の初期値

    //--------------------------------------------------------------------------------------------
    //	変数定義部
    //--------------------------------------------------------------------------------------------
    //  自分自身
    static NpcGoalManager s_instance = null;

	private FlexArray<NpcCharacter> m_character;	//	登録されているNPCのリスト
	private FlexArray<NpcGoalArea> m_goal;			//	登録されているゴールエリアのリスト

	private int m_totalCount;						//	登録全部数（NPCの数）
	/// <summary>
	/// Counts every goal ever added and is never decremented, so it tells "no goals yet" apart from
	/// "all goals cleared".
	/// </summary>
	private int m_totalGoalCount;                   //  ゴールする数
	/// <summary>
	/// Starts at 1 in Awake and is recomputed every Update while ordering is on.
	/// </summary>
	private int m_activeOrder;						//	有効なオーダー
	private bool m_enableOrder;						//	順番が有効


    //--------------------------------------------------------------------------------------------
    //	プロパティ
	// 
	// instance				： インスタンス取得
	// isGoalAll			： オールゴールチェック
    //--------------------------------------------------------------------------------------------
    private static object s_lock = new object();
    public static NpcGoalManager instance
    {
        get
        {
            if( s_instance == null )
            {
                lock( s_lock )
                {
                    if( s_instance == null )
                    {
                        // An instance already in the scene is preferred; a new GameObject is
                        // created only if none is found.
                        s_instance = FindObjectOfType( typeof( NpcGoalManager ) ) as NpcGoalManager;
                    }

                    //  シーン上に存在していない場合の対処
                    if( s_instance == null )
                    {
                        GameObject obj = new GameObject( "NpcGoalManager" );
                        s_instance = obj.AddComponent( typeof( NpcGoalManager ) ) as NpcGoalManager;
                    }
                
                }
            }
            return s_instance;
        }
    }
	public bool isGoalAll
	{
		get
		{
			//	ゴール数が0はまだ何も指定していないのでfalse
			if( m_totalGoalCount <= 0 )
			{
				return false;
			}
			//	登録ゴール数がなくなっていたら true
			foreach( NpcGoalArea goal in m_goal )
			{
				// Cleared goals are erased from the list; Unity's null comparison also treats
				// destroyed goals as gone.
				if( goal != null )
				{
					return false;
				}
			}
			return true;
		}
	}

	//	初期化
	void Awake()
	{
		m_character = new FlexArray<NpcCharacter>(ALLOC_DEFAULT);
		m_goal = new FlexArray<NpcGoalArea>(ALLOC_DEFAULT);
		m_activeOrder = 1;
		m_enableOrder = false;
	}
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        if( s_instance == this )
        {
            s_instance = null;
        }
    }
    // Update is called once per frame
    void Update()
    {
		//	有効な順番チェック
		//	※指定しているオブジェクトが途中で破棄される可能性があるため
		//	　毎フレーム検査で取得
		if (m_enableOrder)
		{
			// E.g. goals with orders 1, 2 and 3: after the order-1 goal is erased, the active
			// order becomes 2. With no goals left it stays int.MaxValue.
			int order = int.MaxValue;
			foreach( NpcGoalArea goal in m_goal )
			{
				if (goal.order < order)
				{
					order = goal.order;
				}
			}
			m_activeOrder = order;
		}
    }






    //
    //  NPCキャラクター登録
    //
    public void AddCharacter( NpcCharacter _chara )
	{
		// 末尾に追加
		m_character.PushBack(_chara);

	}

    //
    //  ゴール登録
    //
    public void AddGoal( NpcGoalArea _goal )
	{
		//	ユーザー順指定かどうか
		if (_goal.order > 0)
		{
			// One positive order turns ordering on for all goals, and nothing turns it off.
			m_enableOrder = true;
		}
		else if( m_enableOrder )
		{
			// Logged only when an order-0 goal is added after ordering is already on.
			Debug.LogError("ゴールする順番を指定するタイプとそうでないタイプが混在しています");
		}
		// 末尾に追加
		m_goal.PushBack(_goal);
        m_totalGoalCount++;


	}
    //
    //  ゴール削除
	//	　条件クリアした場合
    //
    public	void	EraseGoal( NpcGoalArea _goal )
	{
		//	一致する物を検出して消す
		for( int i=0;i<m_goal.Length;++i )
			{
				// Matched by reference, so only that exact goal object is removed.
				if( System.Object.ReferenceEquals(m_goal[i], _goal) )
				{
					m_goal.EraseIndex(i);
				}
			}

	}

    //
    //  NPC Goalが有効かどうか
    //  順番による
    //
	public bool IsEnableGoal(NpcGoalArea _goal)
	{
		if (!m_enableOrder)
		{
			return true;
		}
		// While ordering is on, only goals whose order equals the current minimum may be cleared.
		if (_goal.order == m_activeOrder)
		{
			return true;
		}

		return false;
	}

}
