/*
 * Loads every sound group at start, then offers two buttons that play m_soundID either at this
 * object's position or as a 2D sound. A red gizmo sphere marks the position in the editor.
 */
using UnityEngine;

public class TestPlaySound : MonoBehaviour 
{
  public SoundID m_soundID;

	void Start () 
  {
    for( int loop = 0; loop < (int)SoundGroupID.MAX; ++loop )
    {
      SoundManager.instance.Load( (SoundGroupID)loop );
    }
	}
	
	void Update () {
	
	}

  void OnGUI()
  {
    if( GUI.Button( new Rect( 300.0f, 200.0f, 100.0f, 75.0f ), "Play3D" ) )
    {
      SoundManager.instance.Play3D( m_soundID, this.transform.position );
    }

    if( GUI.Button( new Rect( 300.0f, 280.0f, 100.0f, 75.0f ), "Play2D" ) )
    {
      SoundManager.instance.Play( m_soundID );
    }
  }

  void OnDrawGizmos()
  {
    Gizmos.color = Color.red;
    Gizmos.DrawSphere( transform.position, 6.0f );
  }
}
