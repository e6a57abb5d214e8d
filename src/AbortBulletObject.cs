/*
 * Registers this component with the StageStatic instance when it starts and removes it again when
 * destroyed, skipping either step if no instance exists.
 */
using UnityEngine;

public class AbortBulletObject : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // 念のためnullチェック
        if (StageStatic.instance != null) {
            StageStatic.instance.AddAbortBullet(this);
        }
    }
    
    void OnDestroy()
    {
        // 念のためnullチェック
        if (StageStatic.instance != null) {
            StageStatic.instance.EraseAbortBullet(this);
        }
    }
}
