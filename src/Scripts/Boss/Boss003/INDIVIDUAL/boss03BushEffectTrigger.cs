/*
 * When a collider tagged BushEffect enters or leaves this trigger, tells that collider's object to
 * start or stop its bush effect through SendMessage. DontRequireReceiver lets objects without the
 * handler ignore the message without an error.
 */
using UnityEngine;

public class boss03BushEffectTrigger : MonoBehaviour
{
	private const string BUSH_EFF_TAG = "BushEffect";
	
	/// <summary>
	/// 入ったときの判定
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == BUSH_EFF_TAG)
		{
			// 草のエフェクトのコンポーネントがアタッチされているオブジェクトにメッセージを飛ばす
			other.SendMessage( "BushEffectStart", null, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == BUSH_EFF_TAG)
		{
			// 草のエフェクトのコンポーネントがアタッチされているオブジェクトにメッセージを飛ばす
			other.SendMessage( "BushEffectEnd", null, SendMessageOptions.DontRequireReceiver );
		}
	}
}
