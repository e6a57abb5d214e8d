/*
 * Exposes the PlayerControl assigned in m_playerInfo through a read-only property.
 */
using UnityEngine;

public sealed class PlayerReviveTarget : MonoBehaviour
{
	public PlayerControl m_playerInfo;

	public PlayerControl playerControl
	{
		get { return m_playerInfo; }
	}
}
