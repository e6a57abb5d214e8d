/*
 * Static helpers that apply a setting to a GameObject and, by recursion over its Transform
 * children, to every descendant. A null root does nothing. SetActiveArrayGameObject differs: it
 * sets only the array's own non-null entries, with no recursion.
 */
using UnityEngine;

/// <summary>
/// ユニティ用軽量処理
/// </summary>
public sealed class UnityUtil {
	/// <summary>
	/// 親からのActiveをセットする
	/// </summary>
	static public void SetActiveRelativeGameObject(GameObject _parent,bool _b) {
		if(_parent!=null) {
			_parent.active = _b;
			foreach( Transform t in _parent.transform ) {
				if( t.gameObject != null ) {
					SetActiveRelativeGameObject( t.gameObject , _b );
				}
			}
		}
	}
			
	/// <summary>
	/// 配列内をActive処理
	/// </summary>
	static public void SetActiveArrayGameObject(GameObject[] _array,bool _b) {
		if(_array!=null) {
			foreach (GameObject _o in _array) {
				if ( _o != null ) {
					_o.active = _b;
				}
			}
		}
	}
	
	/// <summary>
	/// 親からのLayerをセットする
	/// </summary>
	static public void SetLayerRelativeGameObject(GameObject _parent,int _layer) {
		if(_parent!=null) {
			_parent.layer = _layer;
			foreach( Transform t in _parent.transform ) {
				if( t.gameObject != null ) {
					SetLayerRelativeGameObject( t.gameObject , _layer );
				}
			}
		}
	}
	
	/// <summary>
	/// 親からのMaterialにカラーをセットする
	/// </summary>
	static public void SetMaterialColorRelativeGameObject(GameObject _parent,Color _col) {
		if(_parent!=null) {
			// Objects without a renderer are skipped, but their children are still visited.
			if(_parent.renderer != null) {
				_parent.renderer.material.color = _col;
			}
			foreach( Transform t in _parent.transform ) {
				if( t.gameObject != null ) {
					SetMaterialColorRelativeGameObject( t.gameObject , _col );
				}
			}
		}
	}
	
	/// <summary>
	/// 親からのMaterialにアルファ値をセットする
	/// </summary>
	static public void SetMaterialColorAlphaRelativeGameObject(GameObject _parent,float _alpha) {
		if(_parent!=null) {
			if(_parent.renderer != null) {
				// Only the alpha of "_Color" is replaced. Each material keeps its own red, green
				// and blue, so objects with different tints fade together without their colors
				// becoming the same.
				Color _col = _parent.renderer.material.GetColor("_Color");
				_col.a = _alpha;
				_parent.renderer.material.SetColor("_Color",_col);
			}
			foreach( Transform t in _parent.transform ) {
				if( t.gameObject != null ) {
					SetMaterialColorAlphaRelativeGameObject( t.gameObject , _alpha );
				}
			}
		}
	}
}
