/*
 * Builds boss weapon parameters and loads effect prefabs on demand. Awake registers the static
 * instance, sizes one prefab cache per path table and calls InitList. InitList wraps every
 * BossWepParamListCollection row in a WeaponParam and prebuilds SIMPLE_HIT_CNT lookup entries for
 * IDs 100 to 115 at the current static BossRank. SkillWepDataList and SkillWepBossDataList filter
 * rows by boss id and rank, and the Get*Prefab/Get*Effect methods map a 1-based type to a path
 * under ROOT_PATH. Awake has to run before instance or any lookup is used, and BossRank has to be
 * set before it to affect the prebuilt entries.
 */
using UnityEngine;

/// <summary>
/// Takes wait seconds and group from one row; array_no is that row's 0-based position among the
/// rows matching the same boss id and rank.
/// </summary>
public sealed class BossWeponSkillParam
{
	public float f_skill_wait_sec;
	public int array_no;
	public int group_no;
	
	public BossWeponSkillParam( BossWepParamList _prmlst, int _array_no ){
		f_skill_wait_sec = _prmlst.skill_wait_sec;
		array_no = _array_no;
		group_no = _prmlst.group_no;
	}
	//攻撃終了後の待機時間
	public float afterSkillWait{
		get{ return f_skill_wait_sec; }
	}
	//該当パラメーター配列No
	public int ParamArrayNo{
		get{ return array_no; }
	}
	//武器グループ
	public int WeaponGroupNo{
		get{ return group_no; }
	}
};

public sealed class BossWepParamCollection : MonoBehaviour {
	public const int INVALID_NO = 0;
	public const int DEFAULT_FA_SIZE = 24;
	/// <summary>
	/// InitList prebuilds IDs SIMPLE_HIT_START_ID to SIMPLE_HIT_START_ID + SIMPLE_HIT_CNT - 1, that
	/// is 100 to 115; ParamBossID.MAX is 116, one past the last.
	/// </summary>
	public const int SIMPLE_HIT_START_ID = 100;
	public const int SIMPLE_HIT_CNT = 16;

	static public BossWepParamCollection instance{
		get{ return s_instance; }
	}

	static private GameConst.BossType boss_id = GameConst.BossType.GORILLA;
	/// <summary>
	/// Read by InitList during Awake; boss_id is read in this class only by the debug log.
	/// </summary>
	static private int boss_rank = 1;
	static public GameConst.BossType BossID{
		get {return boss_id;}
		set {boss_id = value;}
	}
	
	static public int BossRank{
		get { return boss_rank; }
		set { boss_rank = value; }
	}
	/* 音の設定 */
	static public SoundID GetSoundID( int _se_id, int _min, int _last ){
		if ( _se_id == 102 )
			return SoundID.INVALID;

		int se_id = _se_id - 1;
		if ( se_id < _min || _last < se_id )
			return SoundID.INVALID;

		return (SoundID)se_id;
	}

	static private BossWepParamCollection s_instance;
	
	/* 各敵弾設定パラメータ */
	public WeaponParam[] m_param;
	public BossWeponSkillParam[] m_boss_param;

	/// <summary>
	/// Entries can hold null arrays when no row matches their id at the rank used in InitList.
	/// </summary>
	public SimpleParamInfo[] m_simpleHitParam;
	public class SimpleParamInfo{
		public int m_id;
		public WeaponParam[] m_param;
		public BossWeponSkillParam[] m_boss_param;
		public SimpleParamInfo(){
			m_id = -1;
			m_param = null;
			m_boss_param = null;
		}
		public int ParamID{
			get{ return m_id; }
			set{ m_id = value; }
		}
		public WeaponParam[] WeaponParam{
			get{ return m_param; }
			set{ m_param = value; }
		}
		public BossWeponSkillParam[] BossSkillParam{
			get{ return m_boss_param; }
			set{ m_boss_param = value; }
		}
	}
	//上記用新規セットID
	public enum ParamBossID{
		INVALID = -1,
		MISSILE_BOMB = SIMPLE_HIT_START_ID * 1,
		GIMMICK_HIT = SIMPLE_HIT_START_ID * 1 +1,
		WORM_CHILD = SIMPLE_HIT_START_ID * 1 +2,
		PLASMABOMB_EXP = SIMPLE_HIT_START_ID * 1 +3,
		PLASMA_EXP = SIMPLE_HIT_START_ID * 1 +4,
		SMOKE_HIT = SIMPLE_HIT_START_ID * 1 +5,
		MOB = SIMPLE_HIT_START_ID * 1 +6,
		CORE_BOMB = SIMPLE_HIT_START_ID * 1 +7,
		LASTROCKETPUNCH_BOMB = SIMPLE_HIT_START_ID * 1 +8,
		BEE_MOB = SIMPLE_HIT_START_ID * 1 +9,
		BEE_FLASH_BOMB_BLT = SIMPLE_HIT_START_ID * 1 +10,
		DINO_CANNON_BLT = SIMPLE_HIT_START_ID * 1 +11,
		DINO_CANNON_BOMB = SIMPLE_HIT_START_ID * 1 +12,
		DINO_MISSILE_BOMB = SIMPLE_HIT_START_ID * 1 +13,
		IGUANA_STONE_BLT = SIMPLE_HIT_START_ID *1 +14,
		IGUANA_BEAM_BOMB = SIMPLE_HIT_START_ID *1 +15,
		MAX = SIMPLE_HIT_START_ID + SIMPLE_HIT_CNT,
	};

	
	//ロード関連
	private GameObject[] m_bulletObj;
	private GameObject[] m_muzzleObj;
	private GameObject[] m_hitObj;
	private GameObject[] m_anyhitObj;
	private string[] m_bullet_path;
	private string[] m_muzzle_path;
	private string[] m_hit_path;
	private string[] m_anyhit_path;
	const string ROOT_PATH = "Effect/Boss/BossWeapon";
	const string BULLET_PATH = @"Bullet";
	const string MUZZLE_PATH = @"Muzzle";
	const string HIT_PATH = @"Hit";
	const string ANYHIT_PATH = @"AnyHit";
	enum BulletPrefabID{//prefab参照ＤＢのＩＤ定義
		efe_blt_normal,
		Missile,
		Gareki,
		RocketPunch_L,
		RocketPunch_R,
		Beam,
		chBullet,
		PlasmaBomb,
		Thunder,
		Plasma,
		efe_blt_bazooka,
		FlashBomb,
		DinoBeam,
		DinoFlame,
		DinoCannon,
		DinoCannonBlt,
		DinoMissile,
		
		ID_MAX,
	};
	
	/// <summary>
	/// The lookup methods take 1-based positions into these tables, and Awake sizes the caches from
	/// their lengths, so appending a name needs no other change.
	/// </summary>
	public BossWepParamCollection(){
		m_bullet_path = new string[]{
			"efe_blt_normal",
			"Missile",
			"Gareki",
			"RocketPunch_L",
			"RocketPunch_R",
			"Boss002Beam",
			"Boss002chBullet",
			"PlasmaBomb",
			"Thunder",
			"Plasma",
			"efe_blt_bazooka",
			"LastRocketPunch_L",
			"LastRocketPunch_R",
			"boss008FlashBomb",
			"boss008FlashBombBlt",
			"Boss005Beam",
			"Boss005Flame",
			"Boss005Mortar",
			"Boss005MortarBlt",
			"Boss005Grenade",
			"Boss007TornadoBlt",
			"Boss007FallRock",
			"Boss007CycloneBlow",
			"Boss007BlastBlt",
			"Boss007RiseRock",
			"boss008Missile",
			"Boss004Stone",
			"Boss004StoneBlt",
			"Boss004BeamBlt",
		};
		m_muzzle_path = new string[]{
			"MissileFire",
			"efe_bs_gatling",
			"efe_bs_mzl_bullet",
			"efe_bs_mzl_bm",
			"efe_bs005_grenade_shot",
		};
		m_hit_path = new string[]{
			"HitTest",
			"efe_bom",
		};
		m_anyhit_path = new string[]{
			"MissileBomb",
			"Boss02chBulletHit",
			"Plasma_Exp",
			"PlasmaBomb_Exp",
			"boss008FlashBombHit",
			"Boss005MissileBomb",
			"Boss005MortarBomb",
			"efe_bs007_cyclone_hit",
			"Boss005GrenadeBomb",
			"Boss004BeamBomb",
		};
	}
	public void Awake(){
		// The cache sizes rely on the path tables filled in the constructor, and InitList needs
		// m_simpleHitParam allocated first.
		s_instance = this;
		m_simpleHitParam = new SimpleParamInfo[SIMPLE_HIT_CNT];

		m_bulletObj = new GameObject[m_bullet_path.Length];
		m_muzzleObj = new GameObject[m_muzzle_path.Length];
		m_hitObj = new GameObject[m_hit_path.Length];
		m_anyhitObj = new GameObject[m_anyhit_path.Length];

		InitList();
	}

	//prefab参照関連
	public GameObject GetBulletPrefab(int _type){
		if ( _type > 0 && _type <= m_bullet_path.Length ){
			int idx = _type - 1;
			if ( m_bulletObj[idx] == null ){
				m_bulletObj[idx] = Resources.Load( ROOT_PATH + "/" + BULLET_PATH + "/" + m_bullet_path[idx] ) as GameObject;
			}
			return m_bulletObj[idx];
		}
		return null;
	}
	public GameObject GetMuzzlePrefab(int _type){
		if ( _type > 0 && _type <= m_muzzle_path.Length ){
			int idx = _type - 1;
			if ( m_muzzleObj[idx] == null ){
				m_muzzleObj[idx] = Resources.Load( ROOT_PATH + "/" + MUZZLE_PATH + "/" + m_muzzle_path[idx] ) as GameObject;
			}
			return m_muzzleObj[idx];
		}
		return null;
	}
	/// <summary>
	/// Same scheme as the bullet lookup; GetHitEffect(2) loads
	/// "Effect/Boss/BossWeapon/Hit/efe_bom".
	/// </summary>
	public GameObject GetHitEffect( int _type ){
		if ( _type > 0 && _type <= m_hit_path.Length ){
			int idx = _type - 1;
			if ( m_hitObj[idx] == null ){
				m_hitObj[idx] = Resources.Load( ROOT_PATH + "/" + HIT_PATH + "/" + m_hit_path[idx] ) as GameObject;
			}
			return m_hitObj[idx];
		}
		return null;
	}
	public GameObject GetAnyHitEffect( int _type ){
		if ( _type > 0 && _type <= m_anyhit_path.Length ){
			int idx = _type - 1;
			if ( m_anyhitObj[idx] == null ){
				m_anyhitObj[idx] = Resources.Load( ROOT_PATH + "/" + ANYHIT_PATH + "/" + m_anyhit_path[idx] ) as GameObject;
			}
			return m_anyhitObj[idx];
		}
		return null;
	}

	private void InitList(){
		// m_param has to be complete before the simple-hit loop, because SkillWepDataList reads it
		// by row index.
		m_param = new WeaponParam[BossWepParamListCollection.GetCount()];
		for(int i = 0; i < BossWepParamListCollection.GetCount(); i++){
			m_param[i] = new WeaponParam( BossWepParamListCollection.Get(i) );
		}
		
		for ( int i = 0; i < SIMPLE_HIT_CNT; i++ ){
			int boss_id = SIMPLE_HIT_START_ID + i;
			// Uses the static boss_rank as it is during Awake; changing BossRank later does not
			// rebuild these entries.
			WeaponParam[] wepParam = SkillWepDataList(boss_id, boss_rank);
			BossWeponSkillParam[] b_param = SkillWepBossDataList(boss_id, boss_rank);
			m_simpleHitParam[i] = new SimpleParamInfo();
			m_simpleHitParam[i].ParamID = boss_id;
			m_simpleHitParam[i].WeaponParam = wepParam;
			m_simpleHitParam[i].BossSkillParam = b_param;
		}
	}
	/// <summary>
	/// Remember the last requested pair so the warning is logged only when the pair changes; the
	/// value is shared by every instance.
	/// </summary>
	static int st_last_boss_id = -1;
	static int st_last_boss_rank = -1;

	public WeaponParam[] SkillWepDataList(int _boss_id, int _boss_rank){	//(_boss_rank1～）
		//デバッグ用
		if ( _boss_id != st_last_boss_id || _boss_rank != st_last_boss_rank ){
			DebugUtil.LogWarningBoss("### boss_id=" + _boss_id + " boss_rank=" + _boss_rank + " BossID=" + BossWepParamCollection.BossID + " BossRank=" + BossRank );
			st_last_boss_id = _boss_id;
			st_last_boss_rank = _boss_rank;
		}

		// The log above still runs for ids or ranks of zero or below, but the result is null.
		if(_boss_id <= 0 || _boss_rank <= 0) return null;
		FlexArray<WeaponParam> faList = new FlexArray<WeaponParam>(DEFAULT_FA_SIZE);
		for(int i = 0; i < BossWepParamListCollection.GetCount(); i++){
			if(BossWepParamListCollection.Get(i).boss_id == _boss_id){
				if(BossWepParamListCollection.Get(i).boss_rank == _boss_rank){
					faList.PushBack( m_param[i] );
				}
			}
		}
		// No match yields null rather than an empty array, so callers must check for it.
		if(faList.length <= 0) {
			return null;
		}

		// Copies the growable list into an array of exact length.
		WeaponParam[] ret = new WeaponParam[faList.length];
		for(int i = 0; i < faList.length; i++){
			ret[i] = faList[i];
		}
		return ret;
	}

	public BossWeponSkillParam[] SkillWepBossDataList(int _boss_id, int _boss_rank){	//(_boss_rank1～）
		if ( _boss_id <= 0 || _boss_rank <= 0 ) return null;

		FlexArray<BossWeponSkillParam> fa_list = new FlexArray<BossWeponSkillParam>(DEFAULT_FA_SIZE);
		// Counts matches so the k-th matching row gets array_no k. Both list methods scan in the
		// same order with the same filter, so if rows 3, 7 and 9 match, they get array_no 0, 1 and
		// 2, and SkillWepDataList returns m_param[3], [7] and [9] at those same indexes.
		int param_id_no = 0;
		for( int i = 0; i < BossWepParamListCollection.GetCount(); i++ ){
			BossWepParamList bwpl = BossWepParamListCollection.Get(i);
			if ( bwpl.boss_id == _boss_id && bwpl.boss_rank == _boss_rank ){
				fa_list.PushBack(
					new BossWeponSkillParam( bwpl, param_id_no )
					);
				param_id_no++;
			}
		}
		
		// Null when nothing matches, as in SkillWepDataList.
		if( fa_list.length <= 0 ) return null;

		BossWeponSkillParam[] ret = new BossWeponSkillParam[fa_list.length];
		for(int i = 0; i < fa_list.length; i++){
			ret[i] = fa_list[i];
		}
		return ret;
	}

	/// <summary>
	/// Linear search over the prebuilt entries. It returns null for an id outside 100..115 or an
	/// entry with no rows, and it depends on Awake having allocated m_simpleHitParam.
	/// </summary>
	public WeaponParam[] GetSimpleParam( int _boss_id ){
		WeaponParam[] wepParam = null;

		for ( int i = 0; i < SIMPLE_HIT_CNT; i++ ){
			if ( m_simpleHitParam[i].ParamID == _boss_id ){
				wepParam = m_simpleHitParam[i].WeaponParam;
				break;
			}
		}
		return wepParam;
	}

	/// <summary>
	/// Same search as GetSimpleParam, returning the skill array whose ParamArrayNo values index
	/// that entry's WeaponParam array.
	/// </summary>
	public BossWeponSkillParam[] GetSimpleBossSkillParam( int _boss_id ){
		BossWeponSkillParam[] wepParam = null;
		
		for ( int i = 0; i < SIMPLE_HIT_CNT; i++ ){
			if ( m_simpleHitParam[i].ParamID == _boss_id ){
				wepParam = m_simpleHitParam[i].BossSkillParam;
				break;
			}
		}
		return wepParam;
	}
}
