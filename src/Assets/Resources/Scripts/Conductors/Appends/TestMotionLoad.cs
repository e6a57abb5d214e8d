/*
 * Adds the named clip from m_motionModel to m_attachAnimation under a new name and plays it there,
 * logging both states; if either component is missing, the whole object is destroyed.
 */
using UnityEngine;

public sealed class TestMotionLoad : MonoBehaviour 
{
  public Animation m_attachAnimation;
  public Animation m_motionModel;

	void Start () 
  {
    if( null == m_attachAnimation || null == m_motionModel )
    {
      Destroy( this.gameObject );
      return;
    }

    string animName = "aslt_footwork";
    string attachname = "hoge";
    AnimationClip   animationClip = m_motionModel[ animName ].clip;

    m_attachAnimation.AddClip( animationClip, attachname );
    m_attachAnimation.Play( attachname );

    Debug.Log( "src = " + m_motionModel[ animName ].ToString() );
    Debug.Log( "clone = " + m_attachAnimation[ attachname ].ToString() );
	}

  public void Update()
  {}
}
