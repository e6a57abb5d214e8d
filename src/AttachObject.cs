using UnityEngine;

public class AttachObject : MonoBehaviour {
	
	public Transform m_parent;

	/// Use this for initialization
	void Start()
	{
		if( m_parent!=null )
		{
			SetParent( gameObject.transform, m_parent );
		}
	}

	
	//--- static ---//
	/// <summary>
	/// 指定座標やめてparentにアタッチする
	/// </summary>
	/// <param name="_object">Attach object.</param>
	/// <param name="_parent">Attach parent.</param>
	public static void SetParent(Transform _object , Transform _parent )
	{
		if( _object!=null && _parent!=null )
		{
			// Moving to the parent's world position before parenting leaves a zero local offset,
			// because assigning parent keeps the world position.
			_object.transform.position = _parent.position;
			_object.parent = _parent;
			// Rotation is reset after parenting so the object takes the parent's orientation.
			_object.transform.localRotation = Quaternion.identity;
		}
	}
}
