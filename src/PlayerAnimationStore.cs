/*
 * Holds one base model that every player avatar is built from, reached through a static instance
 * that is resolved on first use. The first access reuses a component already in the scene, or else
 * creates a new GameObject carrying one.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのアバターを作るベースモデルを全プレイヤーで共有して持っておく
/// </summary>
public sealed class PlayerAnimationStore : MonoBehaviour
{
	private static PlayerAnimationStore s_instance = null;

	/// <summary>
	/// アバターのパーツを持つベースモデル
	/// </summary>
	public Object m_baseModel = null;

	/// <summary>
	/// シーンにあればそれを、なければ作って返す
	/// </summary>
	public static PlayerAnimationStore instance
	{
		get
		{
			// A destroyed Unity object compares equal to null, so once OnDestroy clears the field,
			// the next access searches for an instance or creates one again.
			if( s_instance == null )
			{
				s_instance = FindObjectOfType( typeof( PlayerAnimationStore ) ) as PlayerAnimationStore;

				if( s_instance == null )
				{
					GameObject obj = new GameObject( "PlayerAnimationStore" );
					s_instance = obj.AddComponent( typeof( PlayerAnimationStore ) ) as PlayerAnimationStore;
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// アバターのパーツを持つベースモデル
	/// </summary>
	public Object baseModel
	{
		get	{ return m_baseModel; }
		set	{ m_baseModel = value; }
	}

	void OnDestroy()
	{
		if( s_instance == this )
		{
			s_instance = null;
		}
	}
}
