/*
 * A single debris piece. It loads a model variant chosen by m_ObjType and a smoke effect, then
 * falls by stage gravity at the same rate as its parent boss01Gareki. On reaching y 0 it stops,
 * and on that first grounded frame it plays an impact sound and scatters smoke. Its collider
 * object stays disabled from Start until the parent sends ActiveCollider on landing.
 */
using UnityEngine;

public class boss01GarekiObj : MonoBehaviour
{
	private const string GAREKI_A_OBJ_PATH = "Effect/Boss/Boss001/Area_atk_obj_a";
	private const string GAREKI_B_OBJ_PATH = "Effect/Boss/Boss001/Area_atk_obj_b";
	private const string GAREKI_C_OBJ_PATH = "Effect/Boss/Boss001/Area_atk_obj_c";
	private const string SMOKE_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_smoke_a";

	/// <summary>
	/// Indexed by GarekiObjType, so this order must match the enum: TYPE_A uses the first path.
	/// </summary>
	private string[] GAREKI_OBJ_PATH = {
		GAREKI_A_OBJ_PATH,
		GAREKI_B_OBJ_PATH,
		GAREKI_C_OBJ_PATH
	};

	public enum GarekiObjType 
	{
		TYPE_A,
		TYPE_B,
		TYPE_C,
	}

	//----------メンバ変数----------
	public GarekiObjType m_ObjType;

	public GameObject m_ObjCollider;
		
	private GameObject m_garekiPrefab;
	private GameObject m_effectPrefab;

	private boss01Gareki m_parent;
	
	private Transform m_Transform;

	private bool m_effect_draw;

	private int m_effcnt = 2;

	//----------メンバ関数----------
	public void Init( boss01Gareki _parent, float _random_size )
	{
		// Init runs right after Instantiate and before Start, so the cached transform has to be
		// set here as well.
		m_Transform = transform;

		m_parent = _parent;
		Vector3 random_pos = Random.insideUnitSphere * _random_size;
		
		transform.position = m_parent.transform.position;
		
		m_Transform.position += random_pos;
		m_Transform.rotation = Random.rotation;
	}
	
	//----------コールバック関数----------
	void Awake()
	{
		m_garekiPrefab = ResourceLoadUtil.Load( GAREKI_OBJ_PATH[(int)m_ObjType] );
		m_effectPrefab = ResourceLoadUtil.Load( SMOKE_EFFECT_PATH );
	}

	//----------メンバ関数----------
	// Use this for initialization
	void Start()
	{
		m_Transform = transform;
		if( m_garekiPrefab != null )
		{
			// The model is spawned at the position Init already offset, then attached under this
			// piece.
			Object obj = Instantiate( m_garekiPrefab, m_Transform.position, Quaternion.identity );
			
			GameObject gobj = obj as GameObject;
			AttachObject.SetParent( gobj.transform, m_Transform );
		}
		if( m_ObjCollider != null )
		{
			m_ObjCollider.SetActive( false );
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Saved before the move so that the landing frame can undo it.
		Vector3 position = m_Transform.position;

		//移動
		Vector3 vec = Vector3.up * Time.deltaTime * StageStatic.instance.gravity;
		m_Transform.Translate( vec, Space.World );

		//上から出てくる
		//下につくと停止
		if( m_Transform.position.y <= 0 )
		{
			//固定
			m_Transform.position = position;

			// m_effect_draw limits the sound and smoke to the first grounded frame.
			if( !m_effect_draw ) 
			{
				SoundManager.instance.Play3D( SoundID.SE_BS001_SHIPIAN_HIT, transform.position );
				m_effect_draw = true;
				CreateEffect();
			}
		}
	}

	void CreateEffect()
	{
		if( m_effectPrefab != null )
		{
			for (int i = 0; i < m_effcnt; ++i) 
			{
				Vector3 random_pos = Random.insideUnitSphere;
				
				// Each smoke lands within 10 units horizontally of the piece, at the piece's own
				// height.
				random_pos *= 10.0f;
				random_pos.y = 0.0f;

				
				Instantiate( m_effectPrefab, transform.position + random_pos, Quaternion.identity );
			}
		}
	}

	/// <summary>
	/// Invoked by name from boss01Gareki when the cluster lands.
	/// </summary>
	void ActiveCollider()
	{
		if( m_ObjCollider != null )
		{
			m_ObjCollider.SetActive( true );
		}
	}
}
