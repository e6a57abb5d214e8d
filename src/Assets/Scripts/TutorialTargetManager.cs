/*
 * Tracks live tutorial targets in a FlexArray and raises allBreak once the last one is removed.
 * Targets add themselves on Start and remove themselves when destroyed, and the tutorial flow code
 * polls allBreak.
 */
using UnityEngine;

public sealed class TutorialTargetManager : MonoBehaviour
{
	private static TutorialTargetManager	s_instance	= null;

	private FlexArray<TutorialTarget>	m_target	= new FlexArray<TutorialTarget>();

	private bool		m_allBreak = false;

	public static TutorialTargetManager instance
	{
		get
		{
			if ( s_instance == null )
			{
				if ( s_instance == null )
				{
					s_instance = FindObjectOfType(typeof(TutorialTargetManager)) as TutorialTargetManager;
				}
			
				if ( s_instance == null )
				{
					GameObject obj = new GameObject("TutorialTargetManager");
					s_instance = obj.AddComponent(typeof(TutorialTargetManager)) as TutorialTargetManager;
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// 全滅フラグ
	/// </summary>
	public bool allBreak {
		get { return m_allBreak; }
	}

	//とりあえず静的参照だけしとくか
	private void Awake () 
	{
		if ( s_instance != null )
		{
			//すでにあったら自身が消える
			Destroy( gameObject );
			
			return;
		}
	}

	/// <summary>
	/// ターゲット追加
	/// </summary>
	/// <param name="_target"></param>
	public void AddTarget( TutorialTarget _target )
	{
		m_target.PushBack( _target );
		
		// Adding a target clears the flag, so spawning a new wave restarts the wait.
		m_allBreak = false;
	}

	/// <summary>
	/// ターゲット削除
	/// 
	/// 本来なら管理リストに残り0になったら全壊宣言したほうが良いんだろうけど
	/// エフェクトとか色々演出することを考えると普通にフラグ立てて良さそうだった
	/// </summary>
	/// <param name="_target"></param>
	public void RemoveTarget( TutorialTarget _target )
	{
		m_target.EraseFindAll( _target );
		
		// This is the only place the flag becomes true; it stays set until the next AddTarget.
		if ( m_target.Length <= 0 )
		{
			m_allBreak = true;
			
			DebugUtil.LogIxravio( "チュートリアルターゲット全滅しました" );
		}
	}
}
