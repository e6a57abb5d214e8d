using UnityEngine;

public sealed class PlayerRespawn : MonoBehaviour
{
	// Use this for initialization
    void Start()
    {
		// StageStatic.instance must already exist when this Start runs.
		StageStatic.instance.PlayerRespawnAdd( this );
	}
	
}
