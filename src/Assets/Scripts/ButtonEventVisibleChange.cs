/*
 * Shows or hides a GameObject when Hide or Disp is invoked by message, acting on m_target or, when
 * that is unset, on the object carrying this component.
 */
using UnityEngine;

#region ボタンアクションにView切り替え入れた

/// <summary>
/// 表示と非表示をNGUIのボタンから切り替える処理
/// 専用のスクリプトだから位置づけ的にこっちのが妥当い感じ
/// 
/// 表示・非表示させたいものにこれをアタッチする？
/// Inspectorでボタンを呼ばれた時にこのゲームオブジェクトが一番判定が強いから
/// </summary>
[AddComponentMenu( "NGUI Script/VisibleChange" )]
public sealed class ButtonEventVisibleChange : MonoBehaviour
{
	/// <summary>
	/// Object to toggle; leave it empty to toggle this component's own GameObject.
	/// </summary>
	public GameObject	m_target;

	/// <summary>
	/// 非表示.
	/// </summary>
	/// <param name="_sender">SendMessageなので使わないけど引数は固定.</param>
	private void Hide( GameObject _sender )
	{
		//SendMessageの引数がなんかぬるぽブロック
		if ( m_target == null )
		{
			UnityUtil.SetActiveRelativeGameObject( gameObject, false );
		}
		else
		{
			UnityUtil.SetActiveRelativeGameObject( m_target, false );
		}
	}

	/// <summary>
	/// 表示.
	/// </summary>
	/// <param name="_sender">SendMessageなので使わないけど引数は固定.</param>
	private void Disp( GameObject _sender )
	{
		if ( m_target == null )
		{
			// Both methods share the same fallback rule, so Disp and Hide always act on the same
			// object.
			UnityUtil.SetActiveRelativeGameObject( gameObject, true );
		}
		else
		{
			UnityUtil.SetActiveRelativeGameObject( m_target, true );
		}
	}
}
#endregion
