/*
 * Follows m_traceObject's position and rotation each frame, and sends the objects entering and
 * leaving its trigger an OnCameraHideEnter or OnCameraHideExit message. DontRequireReceiver lets
 * objects without those methods pass silently.
 */
using UnityEngine;

/// <summary>
/// カメラのデトラ化用クラス.
/// </summary>
public class CameraHide : MonoBehaviour
{
	//=========================================================================
	// public変数
	//=========================================================================
	//! 追従するターゲットオブジェクト.
	public GameObject m_traceObject;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	public void Update ()
	{
		// m_traceObject must be assigned, because it is read every frame without a check.
		transform.position = m_traceObject.transform.position;
		transform.rotation = m_traceObject.transform.rotation;
	}

	void OnTriggerEnter( Collider collision )
	{
		GameObject collisionObject = collision.gameObject;
		collisionObject.SendMessage("OnCameraHideEnter" , SendMessageOptions.DontRequireReceiver );
	}

	void OnTriggerExit( Collider collision )
	{
		GameObject collisionObject = collision.gameObject;
		collisionObject.SendMessage("OnCameraHideExit" , SendMessageOptions.DontRequireReceiver );
	}

}
