/*
 * Keeps the list of live targets, reports when every registered target is broken, and, when
 * targets carry positive break orders, makes only the lowest-ordered remaining targets damageable.
 * Targets register in Start and unregister when broken. Update recomputes which targets can take
 * damage every frame. Awake claims the singleton directly, and the instance getter otherwise finds
 * or creates one; OnDestroy clears it.
 */
using UnityEngine;


public sealed class TargetObjectManager : MonoBehaviour
{

    //------------------------------------------------------------------------------------------
    //	定数
    //------------------------------------------------------------------------------------------
    

    private const int ALLOC_DEFAULT = 4;          //  確保数の初期値

    //------------------------------------------------------------------------------------------
    //	変数
    //------------------------------------------------------------------------------------------
    //  自分自身
    static private TargetObjectManager s_instance = null;
    
	private FlexArray<TargetObject> m_targetList;	//	現在のシーンに存在するターゲットのリスト


	/// <summary>
	/// Fixed by the first target registered: a positive order turns ordering on.
	/// </summary>
	private bool m_enableOrder;						//	順番が有効
	/// <summary>
	/// Never decremented, so isAllBreak can tell "none registered yet" apart from "all broken".
	/// </summary>
	private int m_targetTotalCount;					//	ターゲットオブジェクト登録数




    //------------------------------------------------------------------------------------------
    //	プロパティ
	// 
	//	instance			： オブジェクト登録情報の取得
	//	isAllBreak			： オールブレイク判定
    //------------------------------------------------------------------------------------------
    private static object s_lock = new object();
    public static TargetObjectManager instance
    {
        get
        {
            if( s_instance == null )
            {
                lock( s_lock )
                {
                    if( s_instance == null )
                    {
                        s_instance = FindObjectOfType( typeof( TargetObjectManager ) ) as TargetObjectManager;
                    }

                    //  シーン上に存在していない場合の対処
                    if( s_instance == null )
                    {
                        GameObject obj = new GameObject( "TargetObjectManager" );
                        s_instance = obj.AddComponent( typeof( TargetObjectManager ) ) as TargetObjectManager;
                    }
                
                }
            }
            return s_instance;
        }
    }

	public	bool	isAllBreak
	{
		get
		{
			//	登録数が0はまだ何も指定していないのでfalse
			if( m_targetTotalCount <= 0 )
			{
				return false;
			}
			//	登録ターゲットがなくなっていたら true
			if( m_targetList.Length <= 0 )
			{
				return true;
			}
			return false;
		}
	}



    // スクリプトのインスタンスがロードされたとき呼ばれるAwake
    void Awake()
    {
        // A manager placed in the scene takes the singleton slot in Awake, ahead of any target's
        // Start lookup.
        s_instance = this;
		m_targetList = new FlexArray<TargetObject>(ALLOC_DEFAULT);


    }


    //------------------------------------------------------------------------------------------
    //  登録
    //------------------------------------------------------------------------------------------
	public	void	AddTarget( TargetObject _target )
	{
		// The first target sets the ordering mode; later targets that differ only log an error and
		// are still added.
		if (m_targetTotalCount == 0)
		{
			if (_target.targetOrder > 0)
			{
				m_enableOrder = true;
			}
		}
		else
		{
			bool enableOrder = false;
			if (_target.targetOrder > 0)
			{
				enableOrder = true;
			}
			if( enableOrder != m_enableOrder )
			{
				Debug.LogError("ターゲットの破壊順が有効なものと無効なものが混在しています");
			}
		}
		m_targetList.PushBack(_target);
        m_targetTotalCount++;
	}

    //------------------------------------------------------------------------------------------
    //  登録解除
    //------------------------------------------------------------------------------------------
	public	void	EraseTarget( TargetObject _target )
	{
		// The length is read once; this is safe because the loop returns right after erasing.
		int max = m_targetList.Length;
		for (int i = 0; i < max; ++i)
		{
			if (System.Object.ReferenceEquals(m_targetList[i], _target))
			{
				m_targetList.EraseIndex(i);
				if (m_targetList.Length == 0)
				{
					Debug.Log("全破壊");
				}
				
				return;
			}
		}
		// Reached when the target was not in the list, e.g. on a second erase of the same target.
		Debug.LogWarning("登録解除失敗");
	}


	//	毎フレームの更新
    void Update()
	{
		// Nothing to do until some target registers.
		if (m_targetTotalCount == 0)
		{
			return;
		}
		// In unordered scenes enableNoDamage is never touched, so every target stays damageable.
		if (m_enableOrder)
		{
			UpdateBreakOrder();
		}

	}

	void	UpdateBreakOrder()
	{
		//	登録された最小の優先順番を取得
		int minOrder = int.MaxValue;
		// E.g. remaining orders 2, 2 and 5 give a minimum of 2: both order-2 targets become
		// damageable and the order-5 target invulnerable. After both order-2 targets break, order
		// 5 unlocks on the next frame.
		foreach (TargetObject tar in m_targetList)
		{
			if (tar.targetOrder < minOrder)
			{
				minOrder = tar.targetOrder;
			}
		}
		//	最小値だけダメージを判定して他は無効にする
		foreach (TargetObject tar in m_targetList)
		{
			if (tar.targetOrder == minOrder)
			{
				tar.enableNoDamage = false;
			}
			else
			{
				tar.enableNoDamage = true;
			}
		}

	}

	//	オブジェクトが無くなってしまった時の処理
	void	OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}



}
