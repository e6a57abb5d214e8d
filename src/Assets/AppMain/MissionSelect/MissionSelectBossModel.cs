/*
 * Loads the boss models for mission select and shows at most the one whose index was passed to
 * SetVisible. Each frame, Update takes any newly created object from the asset bundle or Resources
 * creator of the same slot, plays its animation, moves it to layer 25 and hides it. It then
 * reapplies visibility whenever the selection changed or something loaded. Passing -1 hides every
 * model.
 */
using UnityEngine;

public sealed class MissionSelectBossModel
	: MonoBehaviour
{
	public AssetBundleCreate[]	m_bossCreateBundle;		// モデル読み出し
	public ResourceCreate[]		m_bossCreatePrefab;		// Resource読み出し
	public string[]				m_animationName;

	public GameObject[]			m_bossModel;			// 作成したモデル
	
	private bool[]				m_initEnd;				// モデルの作成終了
	public int					m_select;				// 選択
	private int					m_selectOld;			// 前回フレームの選択

	public void SetVisible( int _boss )
	{
		m_select = _boss;
	}
	
	private void Awake()
	{
		// Slot counts come from m_bossCreateBundle, and m_bossCreatePrefab and m_animationName are
		// indexed against this length.
		m_initEnd				= new bool[m_bossCreateBundle.Length];
		m_bossModel				= new GameObject[m_bossCreateBundle.Length];

		m_select				= -1;
		m_selectOld				= -1;
	}
    
	private void Update()
	{
		//-------------------
		// リソースの読み込み
		//-------------------
		bool isLoaded = false;
		for ( int i = 0; i < m_bossCreateBundle.Length; i++ ) {
			if ( m_bossCreateBundle[i] == null ) {
				continue;
			}
			if ( m_bossCreateBundle[i].createObject == null ) {
				continue;
			}
			if ( m_initEnd[i] == true ) {
				continue;
			}
			
			// Marking the slot first makes the Resources loop below skip it, so when both creators
			// are ready in the same frame the bundle object is used.
			m_initEnd[i] = true;
			m_bossModel[i] = m_bossCreateBundle[i].createObject;
			isLoaded = true;
			
			if ( m_animationName[i] != string.Empty ) {
				m_bossCreateBundle[i].createObject.animation.Play( m_animationName[i] );
			}
			
			UnityUtil.SetLayerRelativeGameObject( m_bossCreateBundle[i].createObject, 25 );
			m_bossCreateBundle[i].createObject.SetActiveRecursively( false );
		}

		for ( int i = 0; i < m_bossCreatePrefab.Length; i++ ) {
			if ( m_bossCreatePrefab[i] == null ) {
				continue;
			}
			if ( m_initEnd[i] == true ) {
				continue;
			}
			if ( m_bossCreatePrefab[i].createObject == null ) {
				continue;
			}
			
			m_initEnd[i] = true;
			m_bossModel[i] = m_bossCreatePrefab[i].createObject;
			isLoaded = true;
			
			m_bossModel[i].SetActiveRecursively( false );
			UnityUtil.SetLayerRelativeGameObject( m_bossModel[i], 25 );
		}
		
		for ( int i = 0; i < m_bossModel.Length; i++ ) {
			if ( m_bossModel[i] == null ) {
				continue;
			}
			if ( m_initEnd[i] == false ) {
				continue;
			}
			
			bool isVisible = ( i == m_select );
			// A load forces a refresh, so a model that finishes loading while already selected is
			// shown at once; its animation is restarted only when it becomes visible.
			bool isChange = ( m_select != m_selectOld ) || isLoaded;

			if ( isChange ) {
				m_bossModel[i].SetActiveRecursively( isVisible );
				if ( m_animationName[i] != string.Empty ) {
					
					if ( isVisible ) {
						m_bossModel[i].animation.Play( m_animationName[i] );
					}
				}
			}
		}
		
		m_selectOld = m_select;
	}
}
