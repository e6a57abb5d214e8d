/*
 * Orbits this camera around a target object each frame and lets one held touch steer it: dragging
 * rotates the camera, while a touch that starts inside one of two screen zones changes the
 * distance or the height offset instead, and one that starts near a fixed point resets the view.
 * Update first places the camera from the state left by the previous frame, then UpdateTouchInput
 * claims or keeps one exclusive finger and converts its drag and position, and TouchCountroll
 * picks and runs a touch state from them. While touch_state is not StateNone, dragging does not
 * rotate the camera. pos_text is overwritten in Update and appended to by the later calls, so it
 * shows one frame's debug output.
 */
using UnityEngine;
using System;

/// <summary>
/// モデルビューアーのテスト用クラス.
/// </summary>
public class TestModelViewer : MonoBehaviour
{
  public const float stf_target_dist = 25f; //カメラからターゲット地点までの初期距離.
  public const float rot_per_sec = 22.5f; //1秒間にカメラが回転する角度.
  public const float stf_min_distance = 5f; //カメラからターゲット地点までの最小距離.
  /// <summary>
  /// This and stf_height_speed turn a frame's drag into a change of target_dist or offset_y, after
  /// multiplying by Time.deltaTime.
  /// </summary>
  public const float stf_dist_speed = 875f;
  public const float stf_height_speed = 400f;
  /// <summary>
  /// A squared drag length at or below this counts as no camera movement.
  /// </summary>
  public const float stf_threshold = 1.0000001e-06f;

  public float target_dist = stf_target_dist; //カメラからターゲット地点までの距離.
  public GameObject target_obj = null; // ターゲットとする地点.
  public float offset_y = 0f; //ターゲットの高さオフセット.
  /// <summary>
  /// Holds last frame's camera height without offset_y; Update puts it back into the position
  /// before working out the orbit direction, so changing offset_y does not tilt the orbit.
  /// </summary>
  public float cam_pos_y = 0f; //カメラのターゲットの高さ.
  public float rotate_speed = 0; //カメラを回す速度.

  public GUIText pos_text = null; //テスト用のテキスト表示.

  //デバッグ用.
  public PlayerControl.PlayerControlInfo player_ctrl_info;

  //キャラクターの移動スティック用タッチ情報.
  private InputTouchResource input_touch_res = null;
  public Vector2 mov_stick_touch_pos; //中心座標.
  public float mov_stick_touch_max; //最大指定範囲.

  //カメラ移動用のタッチ情報.
  private InputTouchResource input_camera = null;
  private Vector2 v_camera_move; //カメラの移動方向.
  public float f_cam_multiply = 100f; //倍率.
  public bool b_is_move_cam = false; //カメラ移動中か.
  public bool b_is_touch = false; //カメラ移動時にタッチ中か.
  public bool b_is_touch_prev = false; //フレームが変わってもタッチ中か.
  private Vector2 v_touch_pos; //タッチ中の座標.
  /// <summary>
  /// Touch position in a -1 to 1 screen range; it is not cleared when the finger lifts, so
  /// TouchCountroll can still test where the last touch ended.
  /// </summary>
  private Vector2 v_vir_touch_pos; //タッチ中の座標の仮想値.

  //一定座標以内をタッチしたとき、通常のカメラ移動を行わずにカメラの値を変更する.
  //ステートが求められる.
  private enum TouchState {
    StateNone, //通常のカメラ移動.
    StateDistance, //距離を変更する.
    StateHeight, //高さを変更する.
    StateClear, //環境を初期化する.
    StateMAX,
  }
  private TouchState touch_state = TouchState.StateNone;
  /// <summary>
  /// Counts frames without a touch while in the distance or height state; a count of 3 ends the
  /// state.
  /// </summary>
  private int touch_clear_count = 0;

  //指GUI
  Rect rectDist = new Rect( -0.97f, -0.95f, 0.8f, 0.19f );
  /// <summary>
  /// Together with rectDist, these use the coordinates of v_vir_touch_pos: rectDist spans x -0.97
  /// to -0.17 and y -0.95 to -0.76, rectHeight spans x 0.84 to 0.98 and y -0.27 to 0.99, and the
  /// reset point is hit within 0.2 of posClear.
  /// </summary>
  Rect rectHeight = new Rect( 0.84f, -0.27f, 0.14f, 1.26f );
  Vector2 posClear = new Vector2( 0.92f, -0.86f );

  /// <summary>
  /// When false, only the reset point can start a special state, and touches in the two zones
  /// rotate the camera.
  /// </summary>
  public Boolean m_fingerGUICtrl = true;

  void Start()
  {
  }

  void Awake()
  {
    mov_stick_touch_pos  = new Vector2( 0.05f, 0.147f ); //中心座標.
    mov_stick_touch_max  = 0.2f; //最大指定範囲.
    b_is_move_cam        = false;
    b_is_touch           = false;
    b_is_touch_prev      = false;
    v_camera_move        = Vector2.zero;
    touch_state          = TouchState.StateNone;
  }

  //ステートが通常か.
  public bool IsStateNone()
  {
    return TouchState.StateNone == touch_state;
  }

  //## 更新系 ##//

  void Update()
  {
    Vector3 target_pos = Vector3.zero;

    // Without a target, the orbit centre is the world origin.
    if( null != target_obj )
    {
      target_pos = target_obj.transform.position;
    }

    Vector3 cam_pos = this.transform.position;
    
    // Restores the stored height, which leaves out offset_y, so the orbit is computed around the
    // unraised target.
    cam_pos.y = cam_pos_y;
                                          

    Vector3 offset = cam_pos - target_pos;
    // Keeps the current direction but forces the radius to target_dist, so a changed distance
    // applies at once.
    Vector3 nor_cam = offset.normalized * target_dist;

    //カメラと注視点で外積を取ることによって、カメラの上下を取得。
    Vector3 rotaxis = Vector3.Cross( Vector3.up, offset.normalized );

    //カメラの移動を求める.
    Vector2 cam_move = Vector2.zero;
    // v_camera_move and b_is_move_cam come from the previous frame, because UpdateTouchInput runs
    // later in this method. For example, a drag of (0.01, 0) with a multiplier of 100 and a
    // deltaTime of 0.02 gives 0.01 * 100 * 0.02 * 22.5 = 0.45 degrees.
    if( true == b_is_move_cam && IsStateNone() )
    {
      cam_move = v_camera_move * f_cam_multiply * Time.deltaTime * rot_per_sec;
    }
    //反転.
    cam_move.x = -cam_move.x;

    // The x flip just above undoes the one in UpdateTouchInput, so the yaw follows the raw drag x.
    Quaternion qHolizontal = Quaternion.AngleAxis( cam_move.x, Vector3.up );
    Quaternion qVertical = Quaternion.AngleAxis( cam_move.y, rotaxis );

    // quat * v applies qVertical first, so the pitch around rotaxis happens before the yaw around
    // world up.
    Quaternion quat = qHolizontal;
    quat *= qVertical;

    nor_cam = quat * nor_cam;
    
    // Stored before offset_y is added, so the next frame restores the unraised height.
    cam_pos_y = target_pos.y + nor_cam.y;

    
    // The offset raises both the camera and the look-at point by the same amount, which shifts the
    // view without changing its angle.
    target_pos.y += offset_y;

    this.transform.position = target_pos + nor_cam;

    this.transform.LookAt( target_pos );

    if( null != pos_text )
    {
      pos_text.text = "CameraPos" + this.transform.position.ToString() + "\ndist=" + target_dist.ToString() + " offsetY=" + offset_y.ToString( "F1" );
    }
    
    UpdateTouchInput();
    // b_first is true only on the frame a touch begins, and that is the only frame on which
    // TouchCountroll may pick a new state.
    bool b_first = false;
    if( false == b_is_touch_prev && true == b_is_touch )
    {
      b_first = true;
    }
    TouchCountroll( b_first );
  }

  //キャラクター移動スティック：更新.
  private void UpdateMoveStick()
  {
    //デバッグ用キー移動.
    player_ctrl_info.moveVec = new Vector2( Input.GetAxis("Horizontal"), Input.GetAxis("Vertical") );

    //制限妖怪移動スティック
    if( null == input_touch_res )
    {
      for( int iLoop = 0; iLoop < InputTouchProxy.instance.touchCount; ++iLoop )
      {
        CommonTouch touch = InputTouchProxy.instance.GetTouch( iLoop );
        Vector2 a = touch.virtualPosition;
        Vector2 b = mov_stick_touch_pos;
        Vector2 sa = a - b;
        float mag = sa.magnitude;

        if( mag > mov_stick_touch_max )
        {
          continue;
        }
        if( true == InputTouchProxy.instance.IsExclusiveFinger( touch.fingerId ) )
        {
          continue;
        }
        input_touch_res = InputTouchProxy.instance.GetTouchExclusiveFinger( touch.fingerId );
      }
    }
    //確保していない
    if( null == input_touch_res )
    {
      if( null != pos_text )
      {
        pos_text.text += "\nNot touched.";
      }
      return;
    }
    
    bool b_touch_catch = false;

    Vector2 v_finger_pos = InputTouchProxy.instance.GetPositionFinger( input_touch_res.fingerId, ref b_touch_catch );
    if( false == b_touch_catch )
    {
      input_touch_res.Release();
      input_touch_res = null;
      if( null != pos_text )
      {
        pos_text.text += "\n touchFind" + b_touch_catch.ToString();
      }
      return;
    }
    Vector2 direction = v_finger_pos - mov_stick_touch_pos;
    player_ctrl_info.moveVec = direction.normalized;

    if( null != pos_text )
    {
      pos_text.text += "\nInput" + player_ctrl_info.moveVec.ToString();
    }
  }

  //入力情報を更新.
  private void UpdateTouchInput()
  {
    //変化検知用.
    b_is_touch_prev = b_is_touch;
    // Each frame starts with no touch and no movement, so a frame without a held finger reports
    // neither; v_vir_touch_pos is left as it was.
    b_is_touch      = false;

    v_camera_move = Vector2.zero;
    v_touch_pos   = new Vector2( -1, -1 );
    //カメラ操作が無い.
    if( null == input_camera )
    {
      // Claims the first touch that is not already held exclusively and keeps it across frames
      // until it is lost.
      for( int iLoop = 0; iLoop < InputTouchProxy.instance.touchCount; ++iLoop )
      {
        CommonTouch touch = InputTouchProxy.instance.GetTouch( iLoop );
        if( true == InputTouchProxy.instance.IsExclusiveFinger( touch.fingerId ) )
        {
          continue;
        }
        input_camera = InputTouchProxy.instance.GetTouchExclusiveFinger( touch.fingerId );
        break;
      }
    }
    //移動中か.
    b_is_move_cam = ( stf_threshold < v_camera_move.sqrMagnitude ); 

    //制御を行っている.
    if( null != input_camera )
    {
      bool b_touch_catch = false;
      // When b_touch_catch comes back false the finger is gone, so the claim is released and a
      // later frame may claim another finger.
      CommonTouch fingerPos = InputTouchProxy.instance.GetTouchFinger( input_camera.fingerId, out b_touch_catch );
      //指の制御を失った.
      if( false == b_touch_catch )
      {
        input_camera.Release();
        input_camera = null;

        //念の為.
        b_is_move_cam = ( stf_threshold < v_camera_move.sqrMagnitude ); 
      }
      //指の制御ができた.
      else
      {
        b_is_touch      = true;
        // The drag x is negated here and again in Update, so rotation uses the raw x while the
        // distance state uses the negated x.
        v_camera_move   = fingerPos.virtualDeltaPosition;
        //反発させる.
        //こうしないと逆になるので.
        v_camera_move.x = -v_camera_move.x;
        v_touch_pos     = fingerPos.position;
        float calcX = 2.0f;
        // Maps pixels to -1 to 1 around the screen centre: with a width of 1280, x = 960 gives 2 *
        // (0.75 - 0.5) = 0.5. y is then negated, so a higher pixel y gives a lower virtual y.
        v_vir_touch_pos.x = calcX * ( ( fingerPos.position.x / Screen.width ) - 0.5f );
        float calcY = 2.0f;
        v_vir_touch_pos.y = calcY * ( ( fingerPos.position.y / Screen.height ) - 0.5f );
        v_vir_touch_pos.y = -( v_vir_touch_pos.y );

        b_is_move_cam = ( stf_threshold < v_camera_move.sqrMagnitude ); 

        if( null != pos_text )
        {
          pos_text.text += "\nInput" + v_camera_move.ToString( "F3" )
            + "Pos" + v_touch_pos.ToString() + "\nVirtual" + v_vir_touch_pos.ToString( "F4" );
        }
      }
    }
  }

  //タッチによるカメラ関連調整.
  private void TouchCountroll( bool _b_first )
  {
    //初回＆通常ステート.
    if( true == _b_first && true == IsStateNone() )
    {
      // Zones are tested only on a touch's first frame, so a drag that later crosses a zone keeps
      // rotating the camera.
      if( true == m_fingerGUICtrl && true == rectDist.Contains( v_vir_touch_pos ) )
      {
        touch_state      = TouchState.StateDistance;
        touch_clear_count = 0;
      }
      else if( true == m_fingerGUICtrl && true == rectHeight.Contains( v_vir_touch_pos ) )
      {
        touch_state      = TouchState.StateHeight;
        touch_clear_count = 0;
      }
      else
      {
        // This test runs even with m_fingerGUICtrl off. A touch at (0.8, -0.9) lies about 0.126
        // from posClear, so it starts the reset state.
        Vector2 sa = v_vir_touch_pos - posClear;
        if( sa.magnitude < 0.2f )
        {
          touch_state      = TouchState.StateClear;
          touch_clear_count = 0;
        }
      }
    }

    switch( touch_state )
    {
      case TouchState.StateDistance:
        // Because v_camera_move.x is negated, a raw drag x of -0.02 with a deltaTime of 0.016 adds
        // 0.02 * 0.016 * 875 = 0.28, and the result never drops below stf_min_distance.
        target_dist += v_camera_move.x * Time.deltaTime * stf_dist_speed;
        //中心に行きすぎるのを禁止
        if( target_dist < stf_min_distance ){
          target_dist = stf_min_distance;
        }
        bool b_release = false;
        // With no touch, v_camera_move is zero, so the value stops changing. The count is not
        // reset if touching resumes, so the third untouched frame in this state ends it.
        if( false == b_is_touch )
        {
          ++touch_clear_count;
          if( touch_clear_count > 2 )
          {
            b_release = true;
          }
        }
        // Sliding out of the zone also ends the state, and further drag then rotates the camera.
        if( true == b_release || false == rectDist.Contains( v_vir_touch_pos ) )
        {
          touch_state      = TouchState.StateNone;
          touch_clear_count = 0;
        }
        break;
      case TouchState.StateHeight:
        // The height offset has no limit in either direction.
        offset_y += v_camera_move.y * Time.deltaTime * stf_height_speed;
        bool b_release2 = false;
        if( false == b_is_touch )
        {
          ++touch_clear_count;
          if( touch_clear_count > 2 )
          {
            b_release2 = true;
          }
        }
        if( true == b_release2 || false == rectHeight.Contains( v_vir_touch_pos ) )
        {
          touch_state      = TouchState.StateNone;
          touch_clear_count = 0;
        }
        break;
      case TouchState.StateClear:
        // Acts only on release. The last touch position must still be within 0.2 of posClear, so
        // sliding off before lifting cancels the reset.
        if( false == b_is_touch )
        {
          Vector2 sa = v_vir_touch_pos - posClear;
          if( sa.magnitude < 0.2f )
          {
            ResetEnvroment();
          }
          touch_state      = TouchState.StateNone;
          touch_clear_count = 0;
        }
        break;
    }

    if( null != pos_text )
    {
      pos_text.text += "\nState:" + touch_state.ToString();
    }
  }

  //環境を初期化する.
  private void ResetEnvroment()
  {
    offset_y    = 0.0f;
    cam_pos_y   = 0.0f;
    target_dist = TestModelViewer.stf_target_dist;

    // The next Update keeps only this position's direction from the target and sets the radius to
    // stf_target_dist; its LookAt replaces this rotation.
    this.transform.position = new Vector3( -25.0f, 0.0f, 20.0f );
    this.transform.rotation = new Quaternion( 0.0f, 90.0f, 0.0f, 0.0f );

    Debug.Log( "Reseted Camera parameters." );
  }
};
