using UnityEngine;

/// <summary>
/// AndroidデバイスのメモリをGUI上に表示するテストスクリプト
/// </summary>
public sealed class TestAndroidMemory : MonoBehaviour
{
    /// <summary>
    /// メモリ使用量 表示色 通常
    /// </summary>
    public Material m_fontMaterialWhite = null;
    /// <summary>
    /// メモリ使用量 表示色 危険
    /// </summary>
    public Material m_fontMaterialRed = null;

    /// <summary>
    /// メモリ表示の更新間隔秒
    /// </summary>
    public float m_interval = 1.0f;

	#if DEBUG_ENABLE
    private const string DEBUG_MENU_NAME = "MemoryInfo";

    private float m_timer = 0.0f;
    private string m_dispMessage = string.Empty;

    private AndroidJavaClass m_unityPlayerClass = null;
    private static TestAndroidMemory s_instance = null;
    private bool m_isLowMemory = false;
    #endif

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
#if DEBUG_ENABLE
		if (s_instance == null) {
			s_instance = this;
			DontDestroyOnLoad(this);
		}
		else {
			Destroy(this.gameObject);
			return;
		}

        m_unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        enabled = false;
#endif
    }

	#if DEBUG_ENABLE
    /// <summary>
    /// デバッグメニューを呼び出した時に呼ばれる
    /// </summary>
    /// <param name="_param">パラメータ（DEBUG.FUNCTIONの仕様を参照）</param>
    /// <param name="_paramObject">パラメータに水位オブジェクト（DEBUG.FUNCTIONの仕様を参照）</param>
    /// <returns>戻り値</returns>
    private bool DebugFunction(int _param, Object _paramObject)
    {
        enabled = !enabled;
        return true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        m_timer += Time.deltaTime;
        if (m_timer < m_interval)
        {
            return;
        }

        m_timer = 0.0f;

        AndroidJavaObject activity = m_unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if(activity == null)
        {
            DebugUtil.LogIxravio("currentActivity が null");
            return;
        }

        activity.Call("UpdateLinuxHeapInfo");
        int availableSize = activity.Call<int>("GetLinuxHeapAvailableSize");
        int thresholdSize = activity.Call<int>("GetLinuxHeapThresholdSize");
        float availableSizeMB = availableSize / 1048576.0f; 
        float thresholdSizeMB = thresholdSize / 1048576.0f; 
        bool isLowMemory = activity.Call<bool>("IsLinuxHeapLow");

        m_dispMessage = string.Format(
            "{0}({1})",
            availableSizeMB.ToString("F2"),
            thresholdSizeMB.ToString("F2"));

        m_isLowMemory = isLowMemory;
    }

    /// <summary>
    /// GUI表示
    /// </summary>
    private void OnGUI()
    {
        if (m_isLowMemory)
        {
            GUI.color = Color.red;
        }

        if (GUI.Button(new Rect(0, 0, Screen.width / 3, 32), m_dispMessage))
        {
            enabled = false;
        }
    }
	#endif
}
