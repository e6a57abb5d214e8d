/*
 * Loads an asset bundle file from the Data/TestData folder under the application data path and,
 * once the download is done, instantiates its main asset and one named asset, logging which were
 * found. Start begins the WWW request, and Update polls it each frame through a two-state switch
 * that does the work once and then idles.
 */
using UnityEngine;

internal class TestAssetBundle : MonoBehaviour 
{
    enum State
    { 
        Wait,
        Main,
    }

    WWW download;
    /// <summary>
    /// Starts at Wait, the enum's first and default value, so Update polls the download from the
    /// first frame.
    /// </summary>
    State m_state;

    // Use this for initialization
    void Start () 
    {
        download = new WWW("file://" + Application.dataPath + "/Data/TestData/AssetBundleTest.unity3d");
    }

    void Awake()
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
        switch (m_state)
        { 
            case State.Wait:
                if (download.isDone == true)
                {
                    DebugUtil.LogIxravio("Load Finish");
                    AssetBundle bundle = download.assetBundle;
                    Object mainAsset = bundle.mainAsset;
                    if (mainAsset != null)
                    {
                        Instantiate(mainAsset);
                    }
                    else
                    {
                        Debug.Log("MainAsset Not found");
                    }

                    string assetName = "avt_000_f_leg_s";
                    if (bundle.Contains(assetName))
                    {
                        Object asset = bundle.Load(assetName);
                        Instantiate(asset);
                        Debug.Log(assetName + " Find");
                    }
                    else
                    {
                        Debug.Log(assetName + " Not Find");
                    }
                    // Moving to Main stops the block above from running again, so the assets are
                    // instantiated only once.
                    m_state = State.Main;
                }
                break;
            case State.Main:
                break;
        }
	}
}
