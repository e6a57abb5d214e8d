/*
 * Relays player-area and goal-area events from the NPC's detection child to its NpcCharacter,
 * which sets itself as parent in its own Start; player-area events are dropped until that parent
 * is set.
 */
using UnityEngine;

public sealed class NpcCharacterCatch : MonoBehaviour {

	private NpcCharacter m_parent;		//	親オブジェクト

	public	NpcCharacter	parent
	{
		get
		{
			return m_parent;
		}
		set
		{
			m_parent = value;
		}
	}

    // Use this for initialization
    void Start()
    {

    }



	public	void	OnEnterPlayerArea( PlayerControl _player )
	{
		if( m_parent != null )
		{
			m_parent.OnEnterPlayerArea(_player);
		}
	}

	public void OnEnterGoalArea()
	{
		m_parent.OnEnterGoalArea();
	}

}
