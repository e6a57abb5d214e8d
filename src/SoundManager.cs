/*
 * Keeps one persistent audio object that owns an AudioSource for each loaded sound effect, grouped
 * by SoundGroupID, plus one looping BGM source. Load starts a coroutine that adds one source per
 * frame from the SoundDefine table, and Release destroys a group's sources. Both bump a per-group
 * version, so a load cut short by Release stops without marking the group loaded. The SE calls
 * look the ID up across all groups, while PlayBGM loads its clip from Resources on each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サウンド管理.
/// SEはグループ（SoundGroupID）単位で読み込み・解放し、SoundDefineのテーブルのファイルを再生する。
/// システムSEは常駐。BGMは再生時に読み込む。
/// </summary>
public sealed class SoundManager : MonoBehaviour
{
	const string SE_PATH	= "Sound/se/";		// SEのリソースパス
	const string BGM_PATH	= "Sound/Bgm/";		// BGMのリソースパス

	enum LoadState
	{
		None,		// 未読み込み
		Loading,	// 読み込み中
		Loaded,		// 読み込み済み
	}

	static SoundManager s_instance;
	/// <summary>
	/// Set when the live instance is destroyed, so the getter no longer creates a replacement after
	/// that.
	/// </summary>
	static bool s_destroy = false;

	LoadState[]							m_loadState;		// グループ毎の読み込み状態
	int[]								m_loadVersion;		// グループ毎の読み込み番号（解放で古い読み込みを止める）
	Dictionary<SoundID, AudioSource>[]	m_source;			// グループ毎のSE再生元
	int									m_loadingCount;		// 読み込み中のグループ数
	AudioSource							m_bgmSource;		// BGM再生元
	SoundID								m_currentBGM = SoundID.INVALID;	// 再生中のBGM
	Transform							m_transform;

	/// <summary>
	/// インスタンス取得（なければ作る）
	/// </summary>
	public static SoundManager instance
	{
		get
		{
			if (s_instance == null)
			{
				// 新たに作る前に探してみる
				s_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				// なければ作ります
				if (!s_destroy && s_instance == null)
				{
					GameObject obj = new GameObject("SoundManager");
					s_instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// 読み込み中のグループがあるか
	/// </summary>
	public bool isLoading
	{
		get { return m_loadingCount > 0; }
	}

	/// <summary>
	/// 再生中のBGM（停止中はINVALID）
	/// </summary>
	public SoundID currentBGM
	{
		get { return m_currentBGM; }
	}

	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (s_instance != this)
		{
			// A second copy removes its own GameObject and returns before initialising, leaving
			// the first instance intact.
			Destroy(gameObject);
			return;
		}
		m_transform		= transform;
		m_loadState		= new LoadState[(int)SoundGroupID.MAX];
		m_loadVersion	= new int[(int)SoundGroupID.MAX];
		m_source		= new Dictionary<SoundID, AudioSource>[(int)SoundGroupID.MAX];
		for (int i = 0; i < m_source.Length; i++)
		{
			m_source[i] = new Dictionary<SoundID, AudioSource>();
		}

		GameObject bgm = new GameObject("BGM");
		bgm.transform.parent = m_transform;
		m_bgmSource = bgm.AddComponent<AudioSource>();
		m_bgmSource.loop = true;

		// システムSEは常駐
		Load(SoundGroupID.SYSTEM);
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_destroy = true;
		}
	}

	/// <summary>
	/// グループのサウンドを読み込む（読み込み中・読み込み済みなら何もしない）
	/// </summary>
	public void Load(SoundGroupID _group)
	{
		int group = (int)_group;
		// Groups that are Loading or Loaded are left as they are, so repeated calls start no
		// second coroutine.
		if (m_loadState[group] != LoadState.None)
		{
			return;
		}
		if (SoundDefine.Get(_group) == null)
		{
			DebugUtil.LogWarningSound("サウンドグループがありません " + _group);
			return;
		}
		// Each new load gets a fresh version number that its coroutine carries. For example, Load
		// gives 1, Release bumps it to 2 so the running coroutine holding 1 stops, and a later
		// Load starts a new coroutine with 3.
		m_loadVersion[group]++;
		m_loadState[group] = LoadState.Loading;
		StartCoroutine(LoadGroup(_group, m_loadVersion[group]));
	}

	/// <summary>
	/// グループのサウンドを1フレームに1つずつ読み込む
	/// </summary>
	IEnumerator LoadGroup(SoundGroupID _group, int _version)
	{
		int group = (int)_group;
		// Counted before the first yield and uncounted at the end even when cancelled, so
		// isLoading returns to false in both cases.
		m_loadingCount++;
		foreach (SoundSEInfo info in SoundDefine.Get(_group))
		{
			// Checked before each file, so once Release has run, no further sources are added to
			// the cleared group.
			if (m_loadVersion[group] != _version)
			{
				break;
			}
			AddSource(group, info);
			yield return null;
		}
		if (m_loadVersion[group] == _version)
		{
			m_loadState[group] = LoadState.Loaded;
		}
		m_loadingCount--;
	}

	/// <summary>
	/// SEを読み込んで再生元を作る
	/// </summary>
	void AddSource(int _group, SoundSEInfo _info)
	{
		AudioClip clip = Resources.Load(SE_PATH + _info.fileName, typeof(AudioClip)) as AudioClip;
		// A missing file is logged and skipped. The group can still reach Loaded without it, and
		// its ID will then not be found.
		if (clip == null)
		{
			DebugUtil.LogWarningSound("サウンドがありません " + SE_PATH + _info.fileName);
			return;
		}
		GameObject obj = new GameObject(_info.fileName);
		obj.transform.parent = m_transform;
		AudioSource source = obj.AddComponent<AudioSource>();
		source.clip = clip;
		m_source[_group][_info.soundID] = source;
	}

	/// <summary>
	/// グループのサウンドを解放する（読み込み中なら読み込みを止める）
	/// </summary>
	public void Release(SoundGroupID _group)
	{
		int group = (int)_group;
		if (m_loadState[group] == LoadState.None)
		{
			return;
		}
		// Bumping the version before clearing stops any coroutine still loading this group at its
		// next step.
		m_loadVersion[group]++;
		m_loadState[group] = LoadState.None;
		foreach (AudioSource source in m_source[group].Values)
		{
			Destroy(source.gameObject);
		}
		m_source[group].Clear();
	}

	/// <summary>
	/// 読み込み済みのSEの再生元
	/// </summary>
	AudioSource FindSource(SoundID _id)
	{
		AudioSource source;
		// Searches groups in index order and returns the first match, so an ID present in two
		// groups resolves to the lower group.
		foreach (Dictionary<SoundID, AudioSource> group in m_source)
		{
			if (group.TryGetValue(_id, out source))
			{
				return source;
			}
		}
		DebugUtil.LogWarningSound("読み込まれていないサウンドです " + _id);
		return null;
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void Play(SoundID _id)
	{
		AudioSource source = FindSource(_id);
		if (source != null)
		{
			source.Play();
		}
	}

	/// <summary>
	/// 位置を指定してSE再生
	/// </summary>
	public void Play3D(SoundID _id, Vector3 _position)
	{
		AudioSource source = FindSource(_id);
		if (source != null)
		{
			// Each ID has one shared source, so this moves it for every later play of that ID.
			source.transform.position = _position;
			source.Play();
		}
	}

	/// <summary>
	/// SE停止
	/// </summary>
	public void StopSE(SoundID _id)
	{
		AudioSource source = FindSource(_id);
		if (source != null)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// SEが再生中か
	/// </summary>
	public bool isPlayingSE(SoundID _id)
	{
		AudioSource source = FindSource(_id);
		return source != null && source.isPlaying;
	}

	/// <summary>
	/// BGMを読み込んで最初からループ再生する
	/// </summary>
	public void PlayBGM(SoundID _id)
	{
		SoundSEInfo info = null;
		// Finds the BGM table row by ID, so only IDs in the BGM group are accepted.
		foreach (SoundSEInfo bgm in SoundDefine.Get(SoundGroupID.BGM))
		{
			if (bgm.soundID == _id)
			{
				info = bgm;
				break;
			}
		}
		if (info == null)
		{
			DebugUtil.LogWarningSound("BGMではありません " + _id);
			return;
		}
		AudioClip clip = Resources.Load(BGM_PATH + info.fileName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			DebugUtil.LogWarningSound("サウンドがありません " + BGM_PATH + info.fileName);
			return;
		}
		// Stopped before the clip swap so the new track starts from the beginning. currentBGM
		// changes only when a clip was found.
		m_bgmSource.Stop();
		m_bgmSource.clip = clip;
		m_bgmSource.Play();
		m_currentBGM = _id;
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	public void StopBGM()
	{
		m_bgmSource.Stop();
		m_currentBGM = SoundID.INVALID;
	}
}
