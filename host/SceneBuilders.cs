using System;
using UnityEngine;

/// <summary>
/// One builder per scene name that SceneManager loads: each creates the scene's root object with its root
/// component, plus only the objects and inspector fields that the root's own code looks up (blank placeholders).
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>
	/// Registers every builder whose root is in the build.
	/// </summary>
	public static void Register()
	{
		RegisterStart();
		RegisterFlow();
		RegisterShop();
		RegisterBoss01();
		RegisterBoss0203();
		RegisterBoss0405();
		RegisterBoss0708();
	}

	/// <summary>
	/// Creates an inactive object under _parent (a scene root when null) carrying _components.
	/// Callers activate the root when its fields are set, so Awake sees a finished scene, as in Unity.
	/// </summary>
	public static GameObject Node( string _name, GameObject _parent, params Type[] _components )
	{
		GameObject _obj = new GameObject( _name );
		if ( _parent != null ) {
			_obj.transform.parent = _parent.transform;
		} else {
			_obj.active = false;
		}
		foreach ( Type _type in _components ) {
			_obj.AddComponent( _type );
		}
		return _obj;
	}
}
