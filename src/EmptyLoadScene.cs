/*
 * Frees memory on entry with a collect, a finalizer wait and a second collect, then starts
 * Resources.UnloadUnusedAssets. Update polls it and pops back to the previous scene once it is
 * done.
 */
using UnityEngine;
using System;

/// <summary>
/// 空ロードシーン
/// 
/// シーン切り替え遷移時などに使用する空の状態
/// 未使用アセットを解放してから前のシーンに戻る
/// </summary>
public sealed class EmptyLoadScene : MonoBehaviour
{
	private enum State
	{
		First,		// 待機中
		End,		// 終了
	}

	private AsyncOperation m_asyncOperation;
	private State m_state;
	
	void Start()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();

		m_asyncOperation = Resources.UnloadUnusedAssets();
	}
	
	void Update()
	{
		switch( m_state ){
		case State.First:
			if( m_asyncOperation.isDone ){
				// Moving to End makes the PopScene call happen only once.
				m_state = State.End;
				SceneManager.instance.PopScene();
			}
			break;
		case State.End:
			break;
		}
	}
}
