/*
 * Hides an obstacle's renderers while an object tagged CameraHide overlaps its trigger and shows
 * them again when it leaves. The private OnCameraHideEnter and OnCameraHideExit can also be
 * reached by name through SendMessage, which calls private methods. Both routes end in
 * ChangDrawToggle.
 */
using UnityEngine;

/// <summary>
/// 障害物.
/// </summary>
public class CameraHideObj : MonoBehaviour
{
	//! アニメーションがある場合は、アニメーションのコンポーネントを接続する.
	public Animation m_animation;

	//! GameObjectを設定する場合は、ここから下を非表示にする.
	public GameObject m_gameObject;

	//! Meshがある場合は、メッシュのコンポーネントを接続する.
	public MeshRenderer m_mesh;

	// Use this for initialization
	void Start ()
	{
	}

	void OnTriggerEnter( Collider collision )
	{
		GameObject collisionObject = collision.gameObject;
		// The tag must match exactly; other colliders are ignored.
		if( string.Equals( collisionObject.tag , "CameraHide" ) == true )
		{
			Debug.Log("OnTriggerEnter From " + collisionObject.name + " this = " + gameObject.name );
			OnCameraHideEnter();
		}
	}
	
	void OnTriggerExit( Collider collision )
	{
		GameObject collisionObject = collision.gameObject;
		if( string.Equals( collisionObject.tag , "CameraHide" ) == true )
		{
			Debug.Log("OnTriggerExit From " + collisionObject.name + " this = " + gameObject.name );
			OnCameraHideExit();
		}
	}


	/// <summary>
	/// 描画をオンオフ.
	/// </summary>
	/// <param name="_enable"></param>
	private void ChangDrawToggle( bool _enable )
	{
		// The object's own renderer and legacy animation component are switched first, then the
		// optional referenced components.
		if( gameObject.renderer != null )
		{
			gameObject.renderer.enabled = _enable;
		}

		if( gameObject.animation != null )
		{
			gameObject.animation.enabled = _enable;
		}
		
		if( m_animation != null && m_animation.renderer != null )
		{
			m_animation.renderer.enabled = _enable;
		}
		
		if( m_mesh != null )
		{
			m_mesh.enabled = _enable;
		}
		
		// Renderers under m_gameObject are switched when it is set; otherwise those under this
		// object, a set that includes its own renderer again.
		if( m_gameObject != null ){
			Renderer[] renderer = m_gameObject.GetComponentsInChildren<Renderer>();
			foreach( Renderer rend in renderer )
			{
				rend.enabled = _enable;
			}
		}
		else
		{
			Renderer[] renderer = gameObject.GetComponentsInChildren<Renderer>();
			foreach( Renderer rend in renderer )
			{
				rend.enabled = _enable;
			}
		}
	}

	/// <summary>
	/// カメラに重なる.
	/// </summary>
	private void OnCameraHideEnter()
	{
		Debug.Log("OnCameraHideEnter this = " + gameObject.name );
		ChangDrawToggle(false);
	}

	/// <summary>
	/// カメラから離れた.
	/// </summary>
	private void OnCameraHideExit()
	{
		Debug.Log("OnCameraHideExit this = " + gameObject.name );
		ChangDrawToggle(true);
	}

}
