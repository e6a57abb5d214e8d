/*
 * Previews a chain of two animation clips on one Animation component, chosen through on-screen
 * buttons. Start records each clip's name and length and sets each to play once, and m_selectIndex
 * holds the clip index for the START and END slots. Update waits out the current slot's clip
 * length, cross-fades to the next slot, and after the last slot waits m_loopWait before StartFade
 * plays the START clip again. OnGUI edits the slot indices and restarts the chain through
 * StartFade.
 */
using UnityEngine;

public sealed class TestMotionChange : MonoBehaviour
{
  private enum Motions
  {
    START,
    END,
    MAX,
  };

  /// <summary>
  /// Number of slots in the chain; each slot is one entry of m_selectIndex, and every entry starts
  /// at clip 0.
  /// </summary>
  private const int SELECT_MAX = (int)Motions.MAX;

  public Animation            m_animation;
  private FlexArray<string>   m_animationArray;
  private FlexArray<float>    m_animationTime;
  public float                m_loopWait   = 0.5f;
  public float                m_fadeTime   = 0.1f;
  private int[]               m_selectIndex = new int[SELECT_MAX];
  private float               m_timer;
  private float               m_animTimer;
  /// <summary>
  /// Slot now playing; it equals SELECT_MAX once the chain has finished and the loop wait is
  /// running.
  /// </summary>
  private int                 m_animStep;

	void Start ()
  {
    if( m_animation == null )
    {
      Destroy( this );
      return;
    }

    m_animationArray  = new FlexArray<string>( 128 );
    m_animationTime		= new FlexArray<float>( 128 );

    foreach( AnimationState animationState in m_animation )
    {
      m_animationArray.PushBack( animationState.name );
      m_animationTime.PushBack( animationState.clip.length );
      // Each clip plays once, so the chain's timing, not clip looping, decides when the next clip
      // starts.
      animationState.wrapMode = WrapMode.Once;
    }
	}
	
	void Update ()
  {
    m_animTimer += Time.deltaTime;

    if( m_animStep < SELECT_MAX )
    {
      // Example: with a 1.2 s START clip, a 0.8 s END clip and an m_loopWait of 0.5, the
      // cross-fade happens at 1.2 s, the chain ends at 2.0 s and the restart comes at 2.5 s.
      if( m_animTimer >= m_animationTime[ m_selectIndex[ m_animStep ] ] )
      {
        m_animStep ++;
        m_animTimer = 0.0f;
        if( m_animStep < SELECT_MAX )
        {
          m_animation.CrossFade( m_animationArray[ m_selectIndex[ m_animStep ] ], m_fadeTime );
          Debug.Log( "change " + m_animationArray[ m_selectIndex[ m_animStep ] ] );
        }
      }
    }
    else
    {
      m_timer += Time.deltaTime;

      if( m_timer >= m_loopWait )
      {
        StartFade();
      }
    }
	}

  void StartFade()
  {
    string  animName0 = m_animationArray[ m_selectIndex[ (int)Motions.START ] ];
    string  animName1 = m_animationArray[ m_selectIndex[ (int)Motions.END ] ];

    float   f0 = m_animationTime[ m_selectIndex[ (int)Motions.START ] ];
    float   f1 = m_animationTime[ m_selectIndex[ (int)Motions.END ] ];

    Debug.Log( animName0 + " time = " + f0.ToString( "F2" ) + " " + animName1 + " time = " + f1.ToString( "F2" ) );
    m_animation.Play( animName0 );

    m_timer     = 0;
    m_animTimer = 0;
    // Resetting both timers and the step makes Update time the START clip from zero.
    m_animStep  = (int)Motions.START;
  }

  void OnGUI()
  {
    int baseX = 30;
    int baseY = 30;
    int btnX  = 40;
    int btnY  = 32;
    int boxX  = 200;
    int parY  = 32;
    int minIndex = 0;
    int max   = m_animationArray.Length;
    bool    bRefresh = false;

    if( max <= 0 ) return;

    for( int loop = 0; loop < SELECT_MAX; ++ loop )
    {
      int x   = baseX;
      int add = 0;

      if( GUI.Button( new Rect( x, baseY, btnX, btnY ), "-" ) )
      {
        add = -1;
      }
      x +=  btnX;
      if( GUI.Button( new Rect( x, baseY, btnX, btnY ), "-10" ) )
      {
        add = -10;
      }
      x +=  btnX;

      GUI.Box( new Rect( x, baseY, boxX, btnY ), m_selectIndex[ loop ].ToString() + ":" + m_animationArray[ m_selectIndex[ loop ] ] );
      x +=  boxX;

      if( GUI.Button( new Rect( x, baseY, btnX, btnY ), "+" ) )
      {
        add = 1;
      }
      x += btnX;
      if( GUI.Button( new Rect( x, baseY, btnX, btnY ), "+10" ) )
      {
        add = 10;
      }
      if( add != 0 )
      {
        int absAdd = System.Math.Abs( add );
        // Steps one at a time with wrap-around, so -10 from index 3 with 20 clips goes 3, 2, 1, 0,
        // 19 and so on, ending at 13.
        for( int loop2 = 0; loop2 < absAdd; ++loop2 )
        {
          if( add > 0 )
          {
            m_selectIndex[ loop ]++;
          }
          else
          {
            m_selectIndex[ loop ]--;
          }
          if( m_selectIndex[ loop ] >= max )
          {
            m_selectIndex[ loop ] = minIndex;
          }
          if( m_selectIndex[ loop ] < minIndex )
          {
            m_selectIndex[ loop ] = max - 1;
          }
        }
        bRefresh = true;
      }
      x += btnX;
      // Copies this row's index to every slot without setting bRefresh, so the preview restarts
      // only on Run or a later index change.
      if( GUI.Button( new Rect( x, baseY, btnX + 40, btnY ), "CopyAll" ) )
      {
        for( int loop2 = 0; loop2 < SELECT_MAX; ++ loop2 )
        {
          m_selectIndex[ loop2 ] = m_selectIndex[ loop ];
        }
      }

      baseY   +=  parY;
    }
    if( GUI.Button( new Rect( baseX, baseY, 100, btnY ), "Run" ) )
    {
      StartFade();
    }
    else if( true == bRefresh )
    {
      StartFade();
    }
  }
}
