/*
 * Keeps one persistent component that downloads, caches and hands out Unity asset bundles from a
 * server URL chosen by platform and by the develop or release setting. LoadRevisionListStart must
 * run first: it reads a CSV of bundle paths and revision numbers into versionTable, loads the
 * common bundles from Resources, and only then sets the flag that loadResource waits on. Downloads
 * go through getBundleTask and loadWWWFromPath, and each successful WWW stays in loadedBundle
 * until unloadResource removes it. loadingBundle keeps two loadResource calls from fetching the
 * same path at once.
 */
#define DEBUG_ENABLE
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//--- 使用するadditional-resources ---//
// CommonAssetBundle*

/// <summary>
/// ＡｓｓｅｔＢｕｎｄｌｅを利用したリソース管理
/// </summary>
public class AssetBundleManager : MonoBehaviour {
	public const string BUNDLE_EXT = ".unity3d";
	// 使用するコモンバンドルはここから増やします
	private static readonly string[] commonBundleResoucePathS = new string[]
	{
		"CommonAssetBundle",		// 共通で使う素材集
	};

	/// <summary>
	/// キャッシュしていないリソースをすべてダウンロードする
	/// </summary>
	public static Coroutine DownloadAllResource( Action<string, AssetBundle> dst )
	{
		// Goes through the singleton, so calling this creates the manager object if none exists
		// yet.
		return instance.StartCoroutine( instance.downloadAllResource( dst ) );
	}
	/// <summary>
	/// Makes two passes over versionTable: the first counts uncached entries into m_downloadAllMax,
	/// the second downloads them one at a time and raises m_downloadAllCurrent before each, so
	/// downloadAllCurrent over downloadAllMax can drive a progress display.
	/// </summary>
	private IEnumerator downloadAllResource( Action<string, AssetBundle> dst )
	{
		// キャッシュしていないファイルの数を数える
		m_downloadAllMax = 0;
		foreach( KeyValuePair<string,int> pair in versionTable )
		{
			string _path = pair.Key;
			// The cache is checked with the full URL and the revision from the table, the same
			// pair loadWWWFromPath passes to LoadFromCacheOrDownload.
			if( !Caching.IsVersionCached( currentUrl + _path, versionTable[_path] ) )
			{
				m_downloadAllMax++;
			}
		}

		// キャッシュしていないものを順にダウンロード
		m_downloadAllCurrent = 0;
		string error;
		AssetBundle bundle;
		foreach( KeyValuePair<string,int> pair in versionTable )
		{
			// Reset for each entry so the error or bundle from the previous download is not
			// reported again.
			error = null;
			bundle = null;
			string _path = pair.Key;
			if( !Caching.IsVersionCached( currentUrl + _path, versionTable[_path] ) )
			{
				m_downloadAllCurrent++;
				DebugUtil.LogIxravio( "Download -> " + pair.Key );
				// Waits for the whole download; on success getBundleTask has also stored the WWW
				// in loadedBundle.
				yield return GetBundleStart( ( e, b ) =>
				{
					error = e;
					bundle = b;
				}, pair.Key );
				if( error!=null )
				{
					DebugUtil.LogWarning( "Load Error[" + pair.Key + "] (" + error + ")" );
				}
				// キャッシュできたら開放しておく
				if( bundle!=null )
				{
					// Unloading with false frees the loaded bundle but keeps any objects already
					// created from it.
					bundle.Unload( false );
				}
				// Drops the entry getBundleTask added, so a later loadResource fetches the bundle
				// again instead of handing out the unloaded one.
				if( loadedBundle.ContainsKey( pair.Key ) )
				{
					loadedBundle.Remove( pair.Key );
				}
				DebugUtil.LogIxravio( "Download End -> " + pair.Key );
			}
		}
	}

	/// <summary>
	/// 指定パスのリソースを利用可能になるまでロードして渡す
	/// </summary>
	public static Coroutine LoadResource( Action<string, AssetBundle> dst, string _path )
	{
		return instance.StartCoroutine( instance.loadResource( dst, _path ) );
	}
	/// <summary>
	/// Polls until the revision list is ready, then until no other loadResource is fetching this
	/// path, and fetches only when the path is not in loadedBundle. dst always runs once, with the
	/// error (null on success or when already loaded) and the bundle, or null if nothing ended up
	/// loaded.
	/// </summary>
	private IEnumerator loadResource( Action<string, AssetBundle> dst , string _path )
	{
		// リビジョンチェックが終わるまで待つ
		while( !versionDataGetEnd )
		{
			yield return new WaitForSeconds( 0.1f );
		}

		// 被らないように処理
		while( loadingBundle.Contains( _path ) )
		{
			yield return new WaitForSeconds( 0.3f );
		}

		// 指定パス(ファイル名)のバンドルがなければ読み込み
		string error = null;
		if( !loadedBundle.ContainsKey( _path ) ){
			// Marked as in flight before the first yield, so a second call arriving now waits in
			// the loop above.
			loadingBundle.Add( _path );
			yield return GetBundleStart( ( e, b ) => { error = e; }, _path );
			if( error!=null )
			{
				// エラーだった場合
				DebugUtil.LogWarning( "Load Error[" + _path + "] (" + error + ")" );
			}
			// Removed even after an error, so waiting callers go on; finding no loadedBundle
			// entry, they start their own attempt.
			loadingBundle.Remove( _path );
		}

		// ロード済みのバンドルからAssetBundleを取り出して送る
		dst( error, loadedBundle.ContainsKey( _path ) ? loadedBundle[_path].assetBundle : null );
	}

	/// <summary>
	/// 指定パスのリソースをロード済みのものから取り出し、Instantiateして返す。
	/// </summary>
	public static UnityEngine.Object InstantiateResource( string _path )
	{
		return instance.instantiateResource( _path );
	}
	/// <summary>
	/// The path must already be loaded; an unknown path makes the dictionary lookup throw
	/// KeyNotFoundException. Only the bundle's main asset is instantiated.
	/// </summary>
	private UnityEngine.Object instantiateResource( string _path )
	{
		var www = loadedBundle[_path];
		AssetBundle assetBundle = www.assetBundle;
		var mainObject = assetBundle.mainAsset;
		return Instantiate( mainObject );
	}
	/// <summary>
	/// 指定パスのリソースを開放する
	/// </summary>
	/// <param name="_unloadAllLoadedObjects">falseでロードしたものだけ開放。trueで広域で使っているものも全部開放</param>
	public static void UnloadResource( string _path, bool _unloadAllLoadedObjects=false )
	{
		instance.unloadResource( _path,_unloadAllLoadedObjects );
	}
	/// <summary>
	/// Does nothing for a path not in loadedBundle; the entry is removed before unloading, so it is
	/// gone even when the WWW or its bundle is null.
	/// </summary>
	public void unloadResource( string _path, bool _unloadAllLoadedObjects=false )
	{
		// del onlyみたいなんでfalseでロードしたものだけ開放。
		if( !loadedBundle.ContainsKey(_path) ){
			return;
		}
		WWW tempWWW = loadedBundle[_path];
		loadedBundle.Remove(_path);
		
		// このwwwで取得しているアセットを削除
		if( tempWWW!=null )
		{
			AssetBundle bundle = tempWWW.assetBundle;
			if( bundle!=null )
			{
				bundle.Unload(_unloadAllLoadedObjects);
			}
		}
	}

	/// <summary>
	/// 次のバージョン管理ファイルパス
	/// </summary>
	private const string revisionListPath		= "RevisionInfo.csv";
	/// <summary>
	/// ロードしたデータは保持しておく
	/// </summary>
	private Dictionary<string,WWW> loadedBundle = new Dictionary<string,WWW>();
	/// <summary>
	/// Paths that a loadResource call is fetching right now, used as a per-path lock.
	/// </summary>
	private List<string> loadingBundle = new List<string>();
	/// <summary>
	/// パスごとのバージョンの一覧
	/// </summary>
	Dictionary<string,int>	versionTable					= new Dictionary<string,int>();
	/// <summary>
	/// リビジョン確認のタスクが終わったらたつフラグ
	/// </summary>
	public bool m_versionDataGetEnd = false;
	/// <summary>
	/// 常に読み込んでおくコモンバンドル
	/// </summary>
	private List<AssetBundle> commonBundleS	= new List<AssetBundle>();
	private const string baseUrl = "http://assets.example/resources/asset_bundle/beta/";
	private const string developDir= "develop/";
	private const string releaseDir= "release/";
	
	/// <summary>
	/// Joins the base URL, a platform folder, then develop/ or release/ from
	/// LocalSettings.isDevelopServer; for example an Android build on the develop server gives base
	/// + "Android/develop/". Platforms not listed get the base URL with no platform or server
	/// folder.
	/// </summary>
	private string currentUrl{
		get{
			string temp = developDir;
			if(LocalSettings.isDevelopServer == false){
				temp = releaseDir;
			}
			string tempBase = baseUrl;
			switch(Application.platform){
			case RuntimePlatform.Android:
				return tempBase+"Android/"+temp;
			case RuntimePlatform.IPhonePlayer:
				return tempBase+"iOS/"+temp;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				return "http://assets.example/resources/asset_bundle/beta/Standalone/"+temp;
			default:
				return baseUrl;
			}
		}
	}

	// =================================================
	// AssetBundleManagerのシングルトンインスタンス
	// =================================================
	private static AssetBundleManager s_instance;
	/// <summary>
	/// Creates a GameObject with this component on first use; AddComponent runs Awake, which
	/// already sets s_instance to the same component.
	/// </summary>
	public static AssetBundleManager instance
	{
		get
		{
			//	存在してなければ作成する
			if( s_instance == null )
			{
				GameObject obj = new GameObject("AssetBundleManager");
				s_instance = obj.AddComponent(typeof(AssetBundleManager)) as AssetBundleManager;
			}
			return s_instance;
		}
	}
	public static bool versionDataGetEnd{
		get{
			return instance.m_versionDataGetEnd;
		}
	}
	/// <summary>
	/// 今回キャッシュしていないファイルの数を取得する
	/// </summary>
	public static int downloadAllMax{
		get{return instance.m_downloadAllMax;}
	}
	/// <summary>
	/// 現在キャッシュしているファイル番号
	/// </summary>
	public static int downloadAllCurrent{
		get{return instance.m_downloadAllCurrent;}
	}
	private int m_downloadAllMax = 0;
	private int m_downloadAllCurrent = 0;

	/// <summary>
	/// A second manager loaded later destroys its whole GameObject and leaves the existing instance
	/// in place.
	/// </summary>
	private void Awake()
	{
		m_versionDataGetEnd = false;
		// 自分自身がInstanceだったら抜ける
		if( s_instance!=null )
		{
			Destroy(this.gameObject);
			return;
		}

		// バックグラウンドでリソース読み込みを行うよう設定
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		
		// Keeps the manager and its loaded bundles alive across scene changes.
		DontDestroyOnLoad(this);
		s_instance = this;
	}

	/// <summary>
	/// リビジョンリストをとってくる
	/// internal
	/// </summary>
	public static Coroutine LoadRevisionListStart()
	{
		return instance.StartCoroutine( instance.loadRevisionListTask() );
	}
	/// <summary>
	/// Clears and refills versionTable from the CSV, then builds every common bundle; the flag is
	/// set only after both steps, so loadResource never starts before the common bundles exist.
	/// </summary>
	private IEnumerator loadRevisionListTask()
	{
		DebugUtil.Log( "定義ファイルＤＬ開始 new WWW("+currentUrl+"RevisionInfo.csv)" );
		WWW revisionWWW = new WWW( currentUrl+revisionListPath );
		yield return revisionWWW;
		DebugUtil.LogIxravio( "new WWW end" );
		versionTable.Clear();
		using( StringReader reader = new StringReader( revisionWWW.text ) )
		{
			// 1行目はヘッダ
			reader.ReadLine();

			// 2行目以降は 1列目ファイル名 2列目リビジョン番号のCSV形式
			string line;
			while( (line = reader.ReadLine()) != null )
			{
				var colS = line.Split(new char[]{ ',' });
				// Lines with fewer than two columns, such as a blank last line, are logged and
				// skipped; columns past the second are ignored.
				if( 2 > colS.Length ){
					DebugUtil.Log("skip "+line.ToString() + " separate count = " + colS.Length);
					continue;
				}
				string path = colS[0];
				// Int32.Parse throws on a non-numeric revision and Add throws on a repeated path;
				// either ends the coroutine before the flag is set.
				int  revision = System.Int32.Parse(colS[1]);
				versionTable.Add( path, revision );

				DebugUtil.Log( string.Format("{0},{1}",path,revision) );
			}
		}
		DebugUtil.LogIxravio( string.Format( "{0}RevisionFound", versionTable.Count ) );

	
		// 常に読み込むコモンバンドルを生成
		DebugUtil.LogIxravio( "共有バンドル読み込み開始" );
		foreach( string commonBundlePath in commonBundleResoucePathS )
		{
			// Each common bundle is stored in Resources as a TextAsset; its bytes are turned into
			// a bundle asynchronously and kept in commonBundleS.
			AssetBundleCreateRequest bufRequest = AssetBundle.CreateFromMemory( ( Resources.Load( commonBundlePath, typeof(TextAsset) ) as TextAsset ).bytes );
			yield return bufRequest;
			commonBundleS.Add( bufRequest.assetBundle );
		}
		DebugUtil.LogIxravio( "共有バンドル読み込み終了" );
		
		m_versionDataGetEnd = true;
	}

	//--- バンドルの取得 ---//
	/// <summary>
	/// 指定パスのバンドルをDLの終了まで待つ
	/// </summary>
	/// <returns>The bundle start.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="assetPath">Asset path.</param>
	public static Coroutine GetBundleStart(Action<string,AssetBundle> dst,string assetPath)
	{
		// Starts getBundleTask directly, with no wait for the revision list and no per-path guard,
		// unlike LoadResource.
		return instance.StartCoroutine(instance.getBundleTask(dst,assetPath));
	}
	
	/// <summary>
	/// シーンの移動の画面遷移用 バンドル取得の進捗
	/// </summary>
	public static float currentProgress
	{
		// Reports 1 when nothing is downloading, otherwise the progress of the WWW that
		// getBundleTask started last; it returns to 1 as soon as any download finishes.
		get
		{
			var mng = instance;
			if( mng == null )
			{
				return 1.0f;
			}
			if( mng.m_nowLoadwww == null )
			{
				return 1.0f;
			}
			return mng.m_nowLoadwww.progress;
		}
	}
	/// <summary>
	/// 現在ロード中のWWW
	/// </summary>
	WWW m_nowLoadwww;
	//--- サブルーチン ---//
	/// <summary>
	/// 指定パスのバンドルをＤＬする
	/// </summary>
	/// <returns>The bundle task.</returns>
	/// <param name="dst">Dst.</param>
	/// <param name="assetPath">Asset path.</param>
	private IEnumerator getBundleTask(Action<string,AssetBundle> dst,string assetPath)
	{
		// On success the WWW goes into loadedBundle and dst receives its bundle; on error dst
		// receives the message and null.
		WWW sceneLoadWWW = loadWWWFromPath (assetPath);
		
		m_nowLoadwww = sceneLoadWWW;
		yield return sceneLoadWWW;
		m_nowLoadwww = null;
		// ローディングが終わったら
		if( sceneLoadWWW.error==null ){
			// The first WWW stored for a path is kept; a later download of the same path is passed
			// to dst but not stored.
			if( !loadedBundle.ContainsKey(assetPath) ){
				loadedBundle.Add(assetPath,sceneLoadWWW);
			}
			dst(null, sceneLoadWWW.assetBundle);
		}else{
			DebugUtil.Log( "シーンデータファイル読み込み失敗:" + sceneLoadWWW.error );
			dst( sceneLoadWWW.error, null );
		}
	}
	
	/// <summary>
	/// シーンを取得して利用できるまでする
	/// </summary>
	public static WWW LoadWWWFromPath( string assetPath )
	{
		return instance.loadWWWFromPath( assetPath );
	}
	private WWW loadWWWFromPath(string assetPath)
	{
		// ダウンロードしようとしているファイル名
		string loadPath = currentUrl+assetPath;
		
		// リビジョンリストに登録されたファイルかどうか
		if( versionTable.ContainsKey( assetPath ) ){
			if(!Caching.IsVersionCached( loadPath, versionTable[assetPath])){
				// Only logs; the call below both downloads and caches.
				Debug.Log( "wwwLoad:"+assetPath );
			}
			return WWW.LoadFromCacheOrDownload(loadPath,versionTable[assetPath]);
		}

		Debug.LogError( assetPath + " is notRevisioned." );
		return new WWW( loadPath );
	}




	//--- コードのサンプルメソッド ---//
	private static IEnumerator SampleCode()
	{
		string path = "aaaa/bbbb.unity3d";
		GetBundleStart(( e, b ) =>
	        {
				if(e!=null)
				{
				Debug.LogError("BundleGetError:"+ e );
				}else{
				Debug.Log("BundleGetSuccess:"+ b.name );
				}
			}, path );
		string error = null;
		AssetBundle bundle = null;
		yield return GetBundleStart(( e,b ) =>
		{
			error = e;
			bundle = b;
		}, path );
		if( error != null )
		{
			Debug.LogError("BundleGetError:"+ error );
		}
		else
		{
			Debug.Log("BundleGetSuccess:"+ bundle.name );
		}
	}
}
