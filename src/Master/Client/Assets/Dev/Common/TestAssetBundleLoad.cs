/*
 * Drives AssetBundleManager from a grid of on-screen test buttons. The buttons fetch, instantiate,
 * play and unload one sound bundle, download every resource, instantiate a BGM bundle, clear the
 * cache and change scene. Start requests the revision list first, and each button then starts a
 * coroutine or calls a method directly. The coroutines pass lambdas to the manager that copy the
 * error and bundle into locals, which are read after the yielded call returns. m_loading and
 * m_allloading are set by buttons and cleared by coroutines, and OnGUI shows the manager's
 * progress while either flag is set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AssetBundleのローダー
/// 開始時に最新のAssetBundleの情報を取得しに行く
/// </summary>
public sealed class TestAssetBundleLoad : MonoBehaviour
{
    /// <summary>
    /// テストロード用のパス
    /// </summary>
    const string TEST_LOAD2_PATH = "Sound/se/btl_attack_warning.unity3d";

    /// <summary>
    /// ロード中フラグ
    /// </summary>
    bool m_loading = false;

    /// <summary>
    /// Set by the TesAlltLoad button and cleared when TestAllLoad finishes. While it is set, OnGUI
    /// shows a progress label and the Instantiate button does nothing.
    /// </summary>
    bool m_allloading = false;

    /// <summary>
    /// These three hold what TestLoad2_Run created, so that TestLoad2_Unload can stop and destroy
    /// it.
    /// </summary>
    Object m_testLoadObject = null;
    GameObject m_testLoadGameObject = null;
    AudioSource m_testAudio = null;

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        VersionDataLoadTest();
    }

    /// <summary>
    /// 毎フレーム
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// GUI上のテスト用ボタン
    /// </summary>
    public void OnGUI()
    {
        // ボタン 羅列の縦方向の位置
        int sizeWidth = 0;
        // Each row of buttons sits 150 pixels below the one before it. sizeWidth is the running
        // vertical offset despite its name, so the rows land at 0, 150, 300, 450 and 600.
        int sizeHeight = 150;


        // 正常のロードをテストするボタン
        if (GUI.Button(new Rect(100, sizeWidth, 100, 100), "TestLoad"))
        {
            m_loading = true;

            DebugUtil.LogIxravio("Test Load ...");
            StartCoroutine(TestLoad());
            // StartCoroutine returns at the coroutine's first yield, so this line logs as soon as
            // the download starts, not when it ends.
            DebugUtil.LogIxravio("Test Load end ...");
        }

        // シーン切り替え
        if (GUI.Button(new Rect(200, sizeWidth, 100, 100), "SceneChange"))
        {
            SceneChange();
        }
        sizeWidth += sizeHeight;

        // TestLoad2
        if (GUI.Button(new Rect(100, sizeWidth, 100, 100), "TestLoad2"))
        {
            StartCoroutine(TestLoad2());
        }

        // TestLoad2　再生
        if (GUI.Button(new Rect(200, sizeWidth, 100, 100), "Run"))
        {
            TestLoad2_Run();
        }

        // TestLoad2  Unload
        if (GUI.Button(new Rect(300, sizeWidth, 100, 100), "Unload"))
        {
            TestLoad2_Unload();
        }

        sizeWidth += sizeHeight;

        // 一括ローディングテスト
        if (GUI.Button(new Rect(100, sizeWidth, 100, 100), "TesAlltLoad"))
        {
            m_allloading = true;
            DebugUtil.LogIxravio("Test AllLoad ...");
            StartCoroutine(TestAllLoad());
            DebugUtil.LogIxravio("Test AllLoad end ...");
        }
        sizeWidth += sizeHeight;

        // インスタンスの生成ができるかどうかチェックする
        if (GUI.Button(new Rect(100, sizeWidth, 100, 100), "Instantiate"))
        {
            // The button is ignored until the bulk download has finished.
            if (!m_allloading)
            {
                StartCoroutine(TestLoadInstantiate());
            }
        }
        sizeWidth += sizeHeight;

        if (GUI.Button(new Rect(100, sizeWidth, 100, 100), "CleanCache"))
        {
            Caching.CleanCache();
        }
        sizeWidth += sizeHeight;


        if (m_loading)
        {
            GUI.Label(new Rect(100, 300, 200, 100), "Loading... progress = " + AssetBundleManager.currentProgress);
        }

        if (m_allloading)
        {
            GUI.Label(new Rect(100, 400, 200, 100), "AllLoading... progress = " + AssetBundleManager.currentProgress);
        }
    }

    /// <summary>
    /// バージョンデータのみのロード
    /// </summary>
    void VersionDataLoadTest()
    {
        AssetBundleManager.LoadRevisionListStart();
    }

    /// <summary>
    /// リソースをダウンロードだけして、ビルドしているシーン上
    /// にロードしているものをインスタンス化させてみる
    /// </summary>
    /// <returns></returns>
    IEnumerator TestAllLoad()
    {
        // リビジョンファイルを最新のものにしたい
        yield return AssetBundleManager.DownloadAllResource(
            ((string e, AssetBundle b) => { }));

        // Runs only after the manager's enumerator completes. The empty callback discards every
        // error and bundle.
        m_allloading = false;
    }

    /// <summary>
    /// 指定したパスをダウンロードして、実体化させる。
    /// </summary>
    /// <returns></returns>
    IEnumerator TestLoadInstantiate()
    {
        string _path = "Sound/Bgm/bgm_lobby.unity3d";
        // Stays null unless the callback reports an error, so null here means the load succeeded.
        string _error = null;

        DebugUtil.LogIxravio("loadResource... start");
        yield return AssetBundleManager.LoadResource(
            ((string e, AssetBundle b) =>
            {
                _error = e;
            }),
            _path);

        DebugUtil.LogIxravio("loadResource... end");

        if (_error != null)
        {
            DebugUtil.LogIxravio("load Error " + _error);
            yield break;
        }

        DebugUtil.LogIxravio("instantiate");
        // The bundle is looked up again by the same path that was passed to LoadResource.
        AssetBundleManager.InstantiateResource(_path);
        yield break;
    }

    /// <summary>
    /// Fetches the bundle at the given path and checks for its main asset, clearing m_loading on
    /// both branches. It follows the same steps as TestLoad, but the caller supplies the path.
    /// </summary>
    IEnumerator LoadCreate(string path)
    {
        DebugUtil.LogIxravio("LoadCreate " + path);

        string error = null;
        AssetBundle bundle = null;

        // バンドるのダウンロード開始
        yield return AssetBundleManager.GetBundleStart(
            ((string e, AssetBundle b) =>
            {
                error = e;
                bundle = b;
            }),
            path);

        if (error != null)
        {
            Debug.LogError("BundleGetError:" + error);
        }
        else
        {
            Debug.Log("BundleGetSuccess:" + bundle.name);
        }

        // ロードしたバンドルの中から、実体を取得
        Object _orig = bundle.mainAsset;
        if (_orig != null)
        {
            DebugUtil.LogIxravio("AssetBundle.Load end ...");
            m_loading = false;
        }
        else
        {
            DebugUtil.LogIxravio("AssetBundle.Load Failed!!");
            m_loading = false;
        }

        yield break;
    }


    /// <summary>
    /// Only fetches and logs the sound bundle. Run and Unload then reach it through the manager by
    /// TEST_LOAD2_PATH.
    /// </summary>
    IEnumerator TestLoad2()
    {
        string path = TEST_LOAD2_PATH;

        DebugUtil.LogIxravio("TestLoad call ");

        string error = null;
        AssetBundle bundle = null;

        // バンドルを取りに行く
        yield return AssetBundleManager.GetBundleStart(
            ((string e, AssetBundle b) =>
            {
                error = e;
                bundle = b;
            }),
            path);

        if (error != null)
        {
            Debug.LogError("BundleGetError:" + error);
        }
        else
        {
            Debug.Log("BundleGetSuccess:" + bundle.name);
        }
    }

    // TestLoad2 再生
    void TestLoad2_Run()
    {
         // The as cast yields null if the instantiated object is not a GameObject, and that skips
         // the AudioSource lookup.
         m_testLoadObject = AssetBundleManager.InstantiateResource(TEST_LOAD2_PATH);
         m_testLoadGameObject = m_testLoadObject as GameObject;
         if (m_testLoadGameObject != null)
         {
             m_testAudio = m_testLoadGameObject.GetComponent<AudioSource>();
             if (m_testAudio != null)
             {
                 m_testAudio.Play();
             }
         }
    }
    /// <summary>
    /// Drops the stored references, destroys the instance, then asks the manager to unload the
    /// bundle with false as the second argument. After this, Run starts from an empty state.
    /// </summary>
    void TestLoad2_Unload()
    {
        m_testAudio = null;
        m_testLoadObject = null;
        Destroy(m_testLoadGameObject);
        AssetBundleManager.UnloadResource(TEST_LOAD2_PATH, false);
    }


    /// <summary>
    /// Fetches the TEST_LOAD2_PATH bundle and inspects its main asset. m_loading is cleared whether
    /// or not a main asset is found, so the progress label set by the TestLoad button goes away.
    /// </summary>
    IEnumerator TestLoad()
    {
        string path = TEST_LOAD2_PATH;

        DebugUtil.LogIxravio("TestLoad call ");

        DebugUtil.LogIxravio("LoadCreate " + path);

        string error = null;
        AssetBundle bundle = null;

        // バンドルのダウンロード開始
        yield return AssetBundleManager.GetBundleStart(
            ((string e, AssetBundle b) =>
            {
                error = e;
                bundle = b;
            }),
            path);

        // それから実体をゲットしてくる命令
        if (error != null)
        {
            Debug.LogError("BundleGetError:" + error);
        }
        else
        {
            Debug.Log("BundleGetSuccess:" + bundle.name);
        }

        // 実体を取りに行く
        Object _orig = bundle.mainAsset;
        if (_orig != null)
        {
            DebugUtil.LogIxravio("AssetBundle.Load end ...");
            m_loading = false;
        }
        else
        {
            DebugUtil.LogIxravio("AssetBundle.Load Failed!!");
            m_loading = false;
        }

        yield break;
    }

    /// <summary>
    /// シーン遷移させるテストコード
    /// </summary>
    void SceneChange()
    {
        string _name = "charaSelect";
        // Application.LoadLevel replaces the current scene, so this object and its running
        // coroutines go away unless something marks it to persist.
        Application.LoadLevel(_name);
    }
}
