/*
 * Loads a GameObject prefab with Resources.Load, using a path relative to a Resources folder, and
 * hands it to PrefabCreate.Create to instantiate and optionally parent it. An empty path yields
 * null at every level.
 */
using UnityEngine;


public sealed class ResourceLoadUtil
{
	public static GameObject Create( string _filePath, Vector3 _pos, Quaternion _rot,
										bool _attach, Transform _attach_base )
	{
		GameObject _create = null;
		if( _filePath != string.Empty )
		{
			GameObject _prefab = Load( _filePath );
			// If Load returned null, PrefabCreate.Create skips instantiation and returns null.
			_create = PrefabCreate.Create( _prefab, _pos, _rot, _attach, _attach_base );
		}
		return _create;
	}

	public static GameObject Create( string _filePath, Transform _base, bool _attach )
	{
		if( _base != null )
		{
			// Spawns at the base's world position and rotation, and the base becomes the parent
			// when attaching.
			return Create( _filePath, _base.position, _base.rotation, _attach, _base );
		}
		else
		{
			return Create( _filePath );
		}
	}

	public static GameObject Create( string _filePath )
	{
		return Create( _filePath, Vector3.zero, Quaternion.identity, false, null );
	}

	public static GameObject Load( string _filePath )
	{
		GameObject _load = null;
		if( _filePath != string.Empty )
		{
			// The as-cast yields null when the asset is missing or is not a GameObject.
			_load = Resources.Load( _filePath ) as GameObject;
		}
		return _load;
	}
}
