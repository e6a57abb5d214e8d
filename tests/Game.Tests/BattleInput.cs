using UnityEngine;

/// <summary>
/// The user's finger on the battle HUD (GUIPlayerController of the map's LocalPlayerOnly): the mouse of the input
/// stand-in (Input.SetMouse, read by InputTouchProxy on the editor platform) pressed on the HUD's areas, and the
/// editor's keys (Input.SetAxis / SetButton) where a test wants to walk while the finger does something else.
/// Each call runs the frames the gesture takes (EngineLoop.Step) and ends with the finger lifted.
/// The areas are the HUD's own fields, in sprite-screen coordinates (960 x 640, origin at the middle), which a
/// mouse pixel of the 960 x 640 stand-in screen is offset from by half the screen.
/// </summary>
internal static class BattleInput
{
	/// <summary>Frames a tap is held (well inside InputTouchProxy.pushTime, 0.3 s).</summary>
	const int TAP_FRAMES = 2;

	/// <summary>
	/// The HUD of the map. Null before PlayerInitializer has made it.
	/// </summary>
	public static GUIPlayerController hud
	{
		get { return TestScenes.Find<GUIPlayerController>(); }
	}

	/// <summary>
	/// Runs frames until the mission start animation has handed the HUD control (GUIMissionStartMove); false when
	/// it does not within _frames.
	/// </summary>
	public static bool WaitForControl( int _frames = 300 )
	{
		// Checks the HUD for null first, because until PlayerInitializer has made it Find returns
		// nothing and enableControl cannot be read.
		return EngineLoop.RunUntil( () => hud != null && hud.enableControl, _frames );
	}

	/// <summary>
	/// The mouse pixel of a sprite-screen point.
	/// </summary>
	public static Vector3 ScreenPoint( Vector2 _sprite )
	{
		// A sprite point is offset from the middle of the screen. On the 960 x 640 screen, sprite
		// (0, 150) becomes mouse pixel (480, 470).
		return new Vector3( _sprite.x + Screen.width * 0.5f, _sprite.y + Screen.height * 0.5f, 0f );
	}

	/// <summary>
	/// The finger held on a sprite-screen point for _frames frames (left there: call Lift or another gesture).
	/// </summary>
	public static void Hold( Vector2 _sprite, int _frames )
	{
		for ( int i = 0; i < _frames; ++i ) {
			// The press and position are set again on every frame, so the held finger stays down
			// where it is.
			Input.SetMouse( ScreenPoint( _sprite ), true );
			EngineLoop.Step();
		}
	}

	/// <summary>
	/// The finger lifted where it is, and two frames run (the HUD sees the touch end).
	/// </summary>
	public static void Lift()
	{
		// The finger lifts at the last held pixel, so the touch ends where it was held and does
		// not jump to another point.
		Input.SetMouse( Input.mousePosition, false );
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// A short tap on a sprite-screen point.
	/// </summary>
	public static void Tap( Vector2 _sprite )
	{
		// Two frames is well short of pushTime, so the HUD reads a tap rather than a hold.
		Hold( _sprite, TAP_FRAMES );
		Lift();
	}

	/// <summary>
	/// The finger pressed on _from, then slid by _by over _steps frames, and held there (not lifted).
	/// </summary>
	public static void Slide( Vector2 _from, Vector2 _by, int _steps )
	{
		Hold( _from, 1 );
		for ( int i = 1; i <= _steps; ++i ) {
			// Step i of _steps moves the fraction i / _steps of _by, so the last step lands
			// exactly on _from + _by. With _steps 4 and _by of 100, the finger moves 25, 50, 75,
			// 100.
			Hold( _from + _by * ( (float)i / _steps ), 1 );
		}
	}

	/// <summary>
	/// The move stick held toward _direction (x right, y forward along the camera) for _frames frames, then lifted.
	/// </summary>
	public static void Stick( Vector2 _direction, int _frames )
	{
		GUIPlayerController controller = hud;
		Vector2 center = controller.m_spriteMoveStickPosition;
		// halfway out to the edge of the stick's touch circle
		float reach = InputTouchProxy.instance.ConvertVirtualScreenSizeToSpriteSize( controller.m_moveStickTouchMax ) * 0.5f;
		// A zero _direction normalizes to zero, which presses the stick's centre.
		Hold( center + _direction.normalized * reach, _frames );
		Lift();
	}

	/// <summary>
	/// The editor's direction keys (axes Horizontal, Vertical) held toward _direction until Walk( Vector2.zero ):
	/// walks while the finger does other things.
	/// </summary>
	public static void Walk( Vector2 _direction )
	{
		Input.SetAxis( "Horizontal", _direction.x );
		Input.SetAxis( "Vertical", _direction.y );
	}

	/// <summary>
	/// The direction keys held toward the world point _world from the player, as the active camera shows the way (until
	/// Walk( Vector2.zero )).
	/// </summary>
	public static void WalkTo( Vector3 _world )
	{
		Walk( Toward( _world ) );
	}

	/// <summary>
	/// The way on the ground to the world point _world from the player as the active camera shows it (x right, y into
	/// the screen: along the camera's forward laid flat, as the HUD steers).
	/// </summary>
	public static Vector2 Toward( Vector3 _world )
	{
		Transform camera = hud.m_cameraControl.activeCamera.transform;
		Vector3 to = _world - StageStatic.instance.GetLocalPlayer().attachTransform.position;
		// Forward is flattened and renormalized, so a camera tilted down does not shorten the
		// forward part.
		Vector3 forward = new Vector3( camera.forward.x, 0f, camera.forward.z ).normalized;
		// The result is a unit vector. A point at the player gives Vector2.zero, which stops the
		// walk.
		return new Vector2( Vector3.Dot( to, camera.right ), Vector3.Dot( to, forward ) ).normalized;
	}

	/// <summary>
	/// A swipe across the screen (above the HUD's panels) turning the view until it faces the world point _world
	/// (within some 6 degrees), then the finger lifted.
	/// </summary>
	public static void TurnTo( Vector3 _world )
	{
		Vector2 finger = new Vector2( 0f, 150f );
		// The x of the unit way is the sine of the angle off the view, and 0.1 is about 5.7
		// degrees. The swipe stops after at most 60 frames, which is 600 sprite px.
		for ( int i = 0; i < 60 && Mathf.Abs( Toward( _world ).x ) > 0.1f; ++i ) {
			// Toward is read again on every frame because the last move has already turned the
			// view.
			finger.x += Toward( _world ).x > 0f ? 10f : -10f;
			Hold( finger, 1 );
		}
		Lift();
	}

	/// <summary>
	/// The attack panel held for _frames frames, then lifted: fires the active weapon, and a hold locks on to the
	/// target ahead.
	/// </summary>
	public static void Attack( int _frames )
	{
		Hold( hud.m_spriteAttackPanelPosition, _frames );
		Lift();
	}

	/// <summary>
	/// The special attack (ACT2): a flick up-left from the attack panel.
	/// </summary>
	public static void SpecialAttack()
	{
		// A one-step slide presses the panel and moves 40 up-left in the next frame, which makes
		// the flick.
		Slide( hud.m_spriteAttackPanelPosition, new Vector2( -40f, 40f ), 1 );
		Lift();
	}

	/// <summary>
	/// The charge attack (ACT3): a flick down-right from the attack panel, held _chargeFrames frames to charge,
	/// then lifted to fire.
	/// </summary>
	public static void ChargeAttack( int _chargeFrames )
	{
		Vector2 panel = hud.m_spriteAttackPanelPosition;
		Vector2 by = new Vector2( 40f, -40f );
		Slide( panel, by, 1 );
		// The finger stays at the flick's end point while the charge builds, and the lift fires.
		Hold( panel + by, _chargeFrames );
		Lift();
	}

	/// <summary>
	/// A step: a tap on the jump panel (in the direction the keys of Walk hold, if any).
	/// </summary>
	public static void Step()
	{
		Tap( hud.m_spriteJumpPanelCenterPosition );
	}

	/// <summary>
	/// The over boost: a slide from the jump panel toward the HUD's over boost goal, then lifted.
	/// </summary>
	public static void OverBoost()
	{
		GUIPlayerController controller = hud;
		Vector2 from = controller.m_spriteJumpPanelCenterPosition;
		// This covers 100 sprite px toward the goal, in four moves of 25.
		Slide( from, ( controller.m_overBoostGoal - from ).normalized * 100f, 4 );
		Lift();
	}

	/// <summary>
	/// A weapon change: the select button tapped (the window opens), then the button of _slot.
	/// </summary>
	public static void ChangeWeapon( int _slot )
	{
		GUIPlayerWeaponChange change = hud.GetComponentInChildren<GUIPlayerWeaponChange>();
		Tap( change.m_spriteWeaponSelectButtonPosition );
		// The window opens over a few frames before its buttons take taps.
		EngineLoop.Run( 2 );
		Tap( change.m_spriteWeaponChangeButton[_slot] );
	}

	/// <summary>
	/// A pad item used: the item button tapped (the pad slides in), then the icon of palette slot _order tapped;
	/// the pad closes when the item is used (an empty slot leaves it open until a tap outside it).
	/// </summary>
	public static void UseItem( int _order )
	{
		GUIPlayerController controller = hud;
		GUIItemPad pad = controller.GetComponentInChildren<GUIItemPad>();
		Tap( controller.m_spriteItemUseButtonPosition );
		// Waits the pad's appear time in frames, plus two. With an m_apperTime of 0.5 s at 1/60 s
		// a frame, that is 30 + 2 = 32 frames.
		EngineLoop.Run( (int)( pad.m_apperTime / Time.deltaTime ) + 2 );
		Tap( pad.m_iconSpritePosCenter[_order] );
	}

	/// <summary>
	/// The escape button tapped: returns the warning window it opens (null when escape is not allowed); its OK
	/// (OnOk) leaves the mission.
	/// </summary>
	public static MessageWindowNGUI Escape()
	{
		GUIPlayerEscapeButton escape = hud.GetComponentInChildren<GUIPlayerEscapeButton>();
		Tap( escape.m_sprieEscapePosition );
		// isActive is read after the tap, so null means the tap opened nothing.
		return escape.isActive ? TestScenes.Find<MessageWindowNGUI>() : null;
	}

	/// <summary>
	/// A tap where the world point _world shows in the active camera: picks the enemy shown nearest to it for the
	/// lock (the lock holds while the attack is held: attack within a third of a second).
	/// </summary>
	public static void TapAt( Vector3 _world )
	{
		Vector3 viewport = hud.m_cameraControl.activeCamera.WorldToViewportPoint( _world );
		// Maps a viewport point (0..1) to centred sprite coordinates. Viewport (0.75, 0.5) on a
		// 960-wide screen becomes (240, 0).
		Tap( new Vector2( ( viewport.x - 0.5f ) * Screen.width, ( viewport.y - 0.5f ) * Screen.height ) );
	}
}
