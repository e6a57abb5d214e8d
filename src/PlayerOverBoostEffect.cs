using UnityEngine;

/// <summary>
/// オーバーブースト中のエフェクトをプレイヤーに付けて出す
/// </summary>
public sealed class PlayerOverBoostEffect : MonoBehaviour
{
	private PlayerControl	m_player;
	private GameObject		m_effect;

	public void Init( PlayerControl _player )
	{
		m_player = _player;
	}

	void Update()
	{
		if( m_player == null )
		{
			return;
		}

		bool active = m_player.overBoost.isActive;

		// m_effect guards against spawning a new effect every frame of one boost.
		if( active && m_effect == null && m_player.overBoostEffectPrefab != null )
		{
			m_effect = Instantiate( m_player.overBoostEffectPrefab ) as GameObject;
			AttachObject.SetParent( m_effect.transform, m_player.attachTransform );
		}
		else if( !active && m_effect != null )
		{
			// A missing prefab means nothing was spawned, so nothing is destroyed.
			Destroy( m_effect );
			m_effect = null;
		}
	}
}
