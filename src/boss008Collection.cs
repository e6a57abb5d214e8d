/*
 * Keeps a scene-wide list of boss generators behind a static instance. Awake sets the instance and
 * creates an empty list, so it must run before any generator registers. Generators are added and
 * removed one by one. The whole list can be sent Delete or ForceBrake. Queries report whether the
 * list is empty and which generator first allows collection.
 */
using UnityEngine;

/// <summary>
/// boss008の管理.
/// </summary>
public class boss08Collection : MonoBehaviour {
	
	/// <summary>
	/// Holds the most recent boss08Collection to run Awake. It stays null until one does.
	/// </summary>
	private static boss08Collection m_instance = null;
	/// <summary>
	/// インスタンスの取得.
	/// </summary>
	public static boss08Collection instance
	{
		get{return m_instance;}
	}
	
	FlexArray<boss08GenCreate> m_boss008GeneArray;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake() {
		m_instance = this;
		m_boss008GeneArray = new FlexArray<boss08GenCreate>();
	}

	/// <summary>
	/// ジェネレータを登録する.
	/// </summary>
	/// <param name="_obj">ジェネレータオブジェクト</param>
	public void AddGenerator(boss08GenCreate _obj)
	{
		m_boss008GeneArray.PushBack(_obj);
	}

	/// <summary>
	/// ジェネレータを登録解除.
	/// </summary>
	/// <param name="_obj">ジェネレータオブジェクト</param>
	public void DelGenerator(boss08GenCreate _obj)
	{
		// EraseFindAll is called with the generator, so it may drop more than one entry if the
		// same generator was added twice.
		m_boss008GeneArray.EraseFindAll( _obj );
	}

	/// <summary>
	/// ジェネレータをすべて削除.
	/// </summary>
	public void AllDeleteGenerator()
	{
		foreach (boss08GenCreate gene in m_boss008GeneArray)
		{
			gene.Delete();
		}
	}
	public void AllGeneratorForceBreak()
	{
		foreach (boss08GenCreate gene in m_boss008GeneArray)
		{
			gene.ForceBrake();
		}
	}

	public FlexArray<boss08GenCreate> GeneratorArray{
		get{return m_boss008GeneArray;}
	}

	/// <summary>
	/// ジェネレータがないか.
	/// </summary>
	/// <returns>true：ない</returns>
	public bool isSetupGenerator()
	{
		// True when no generator is registered, despite the method's name.
		return (m_boss008GeneArray.Length == 0);
	}

	/// <summary>
	/// 回収演出が可能か.
	/// </summary>
	/// <param name="_generator">対象のジェネレータ</param>
	/// <returns>true：可能</returns>
	public bool isCollectGenerator(ref boss08GenCreate _generator)
	{
		// Returns the first collectable generator in list order. When none qualifies, false is
		// returned and _generator keeps its previous value.
		bool ret = false;
		foreach (boss08GenCreate gene in m_boss008GeneArray)
		{
			if (gene.isCollect())
			{
				ret = true;
				_generator = gene;
				break;
			}
		}

		return ret;
	}
}
