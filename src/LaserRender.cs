/*
 * Draws a beam from a stored start point to this object's own position, with separate effect
 * objects for the start, the free end and the impact point. Awake creates the four effect
 * instances from prefabs. Start hides the start, end and hit effects and gathers every
 * LineRenderer under the line effect. Each Update then places the effects and stretches every line
 * between the two points. The caller drives it through StartPos and Hit, supplies base widths once
 * through InitLineWidth, and calls StartEndEffect to shrink the lines to nothing over a set time.
 */
using UnityEngine;

public class LaserRender : MonoBehaviour
{
    public GameObject           m_LaserStartPrefab = null;      //レーザー発射場所の始点演出Prefab
    public GameObject           m_LaserEndPrefab = null;        //レーザー発射場所の終点演出Prefab
    public GameObject           m_LaserLinePrefab = null;       //レーザー発射線の演出Prefab
    public GameObject           m_LaserHitPrefab = null;        //レーザーが当たってた時の演出Prefab
    public BossBeamCylinderHit  m_beamCylinderHit=null;
    private Transform           m_transform = null;             //トランスフォーム

    private Vector3             m_startPos = Vector3.zero;      //レーザー発射場所

    private GameObject          m_LaserStartObj = null;         //レーザー発射場所の始点演出
    private GameObject          m_LaserEndObj = null;           //レーザー発射場所の終点演出
    private GameObject          m_LaserLineObj = null;          //レーザー発射線の演出
    private GameObject          m_LaserHitObj = null;           //レーザーが当たってた時の演出

    private LineRenderer[]      m_lineRenderers = null;
    private bool                m_hit = false;                  //レーザーがあたってるか

    private float[]             m_init_width = null;            //変化前の太さの値
    private bool                m_end = false;                  //終了演出中か
    private float               m_end_time = 0;                 //終了演出の残り時間
    private float               m_max_end_time = 0;             //終了演出の最大時間
    public Vector3 StartPos
    {
        get { return m_startPos; }
        set { m_startPos = value; }
    }
    public bool Hit
    {
        set { m_hit = value; }
    }
	//Use this for initialization and is called when the object becomes enabled and active
	//※ The arguments of this function are defined by its prototype.
	// オブジェクトが有効かつアクティブになったときに1度呼び出され、
	//※ この関数の引数はプロトタイプによって定義されます。
	void Awake ()
    {
        // The start point defaults to this object's own position, so until StartPos is set the
        // line has zero length.
        m_transform = base.gameObject.transform;
        m_startPos = m_transform.position;

        // Four effect instances are made with this transform passed in; OnDestroy destroys each
        // one explicitly when this component goes away.
        m_LaserStartObj = PrefabCreate.Create(m_LaserStartPrefab, Vector3.zero, Quaternion.identity, false, m_transform);
        m_LaserEndObj = PrefabCreate.Create(m_LaserEndPrefab, Vector3.zero, Quaternion.identity, false, m_transform);
        m_LaserLineObj = PrefabCreate.Create(m_LaserLinePrefab, Vector3.zero, Quaternion.identity, false, m_transform);
        m_LaserHitObj = PrefabCreate.Create(m_LaserHitPrefab, Vector3.zero, Quaternion.identity, false, m_transform);
	}

	void Start ()
    {
        
        if (m_LaserStartObj != null)
        {
         
            UnityUtil.SetActiveRelativeGameObject(m_LaserStartObj, false);
        }
        if (m_LaserEndObj != null)
        {
            UnityUtil.SetActiveRelativeGameObject(m_LaserEndObj, false);
        }
   

        if (m_LaserHitObj != null)
        {
            UnityUtil.SetActiveRelativeGameObject(m_LaserHitObj, false);
        }
        
        // Unlike the other effects, the line effect is used without a null check, and every
        // LineRenderer found under it gets the same two endpoints.
        m_lineRenderers = m_LaserLineObj.GetComponentsInChildren<LineRenderer>();
        foreach (LineRenderer renderer in m_lineRenderers)
        {
            renderer.SetPosition(0, m_startPos);
            renderer.SetPosition(1, m_transform.position);
        }
        // This only has an effect if InitLineWidth already ran before Start; otherwise
        // InitLineWidth applies the widths itself when it is called.
        InitWidth();
    }

	void Update ()
    {
        //始点の演出のアクティブ判定と位置更新
        if (m_LaserStartObj != null)
        {
            // Start switched this effect off, so it first becomes visible on the first Update and
            // then follows the start point every frame.
            if (!m_LaserStartObj.active)
            {
                UnityUtil.SetActiveRelativeGameObject(m_LaserStartObj, true);
            }
            m_LaserStartObj.transform.position = m_startPos;
        }

        // The end effect and the hit effect are mutually exclusive: with no hit the free end shows
        // the end effect, and with a hit the same position shows the impact effect instead.
        if (!m_hit)
        {
            //レーザーに何も当たってなかった場合

            //終点に演出を出す
            if (m_LaserEndObj != null)
            {
                //終点の演出のアクティブ判定と位置更新
                if (!m_LaserEndObj.active)
                {
                    UnityUtil.SetActiveRelativeGameObject(m_LaserEndObj, true);
                }
                m_LaserEndObj.transform.position = m_transform.position;
            }
			
            //着点の演出を非アクティブにする
            if (m_LaserHitObj != null)
            {
                //着点の演出のアクティブ判定と位置更新
                if (m_LaserHitObj.active)
                {
                    UnityUtil.SetActiveRelativeGameObject(m_LaserHitObj, false);
                }
            }
        }
        else
        {
            //レーザーになにか当たっていた場合

            //終点に演出を出す
            if (m_LaserEndObj != null)
            {
                //終点の演出のアクティブ判定と位置更新
                if (m_LaserEndObj.active)
                {
                    UnityUtil.SetActiveRelativeGameObject(m_LaserEndObj, false);
                }
             }
			
            //着点の演出を出す
            if (m_LaserHitObj != null)
            {
                //着点の演出のアクティブ判定と位置更新
                if (!m_LaserHitObj.active)
                {
                    UnityUtil.SetActiveRelativeGameObject(m_LaserHitObj, true);
                }
                m_LaserHitObj.transform.position = m_transform.position;
            }
        }

        // Both endpoints are rewritten every frame, so moving StartPos or this object drags the
        // line with it.
        foreach (LineRenderer renderer in m_lineRenderers)
        {
            renderer.SetPosition(0, m_startPos);
            renderer.SetPosition(1, m_transform.position);
        }

        // The shrink factor s runs from 1 down to 0 as time elapses; for example, with a 2 second
        // effect and 0.5 seconds left, s = 0.25, so a base width of 0.8 becomes 0.2. InverseLerp
        // clamps, so once the time goes negative the width stays at 0.
        if (m_end)
        {
            m_end_time -= Time.deltaTime;
            float s = Mathf.InverseLerp(0.0f, m_max_end_time, m_end_time);

            for (int i = 0; i < m_lineRenderers.Length; i++)
            {
                // Renderers beyond the length of the width array keep whatever width they had.
                if (i < m_lineRenderers.Length && i < m_init_width.Length)
                {
                    float Max = m_init_width[i];

                    m_lineRenderers[i].SetWidth(Max * s, Max * s);
                }
            }
        }


    }

    //This function is called when the MonoBehaviour will be destroyed.
	//※ The arguments of this function are defined by its prototype.
	//このMonoBehaviorが破壊時に呼び出されます。
	//※ この関数の引数はプロトタイプによって定義されます。
	void OnDestroy ()
    {
        Destroy(m_LaserStartObj);
        Destroy(m_LaserEndObj);
        Destroy(m_LaserLineObj);
        Destroy(m_LaserHitObj);
	}

    /// <summary>
    /// レーザーに設定されてる値に元に変化前の太さを設定する
    /// </summary>
    void InitWidth()
    {
        // Widths are paired with renderers by index, and nothing happens until both the renderer
        // list from Start and the width array exist.
        if (m_lineRenderers != null && m_init_width != null)
        {
            for (int i = 0; i < m_lineRenderers.Length; i++)
            {
                if (i < m_lineRenderers.Length && i < m_init_width.Length)
                {
                    float Max = m_init_width[i];
                    m_lineRenderers[i].SetWidth(Max, Max);
                }
            }
        }
    }


    /// <summary>
    /// Unityのエディタ上で設定されていた太さを取得
    /// </summary>
    /// <param name="_width_ary"></param>
    public void InitLineWidth(float[] _width_ary)
    {
        // Only the first non-null array is accepted and later calls are ignored; the clone keeps
        // later changes to the caller's array from affecting the base widths.
        if (m_init_width == null && _width_ary != null)
        {
            m_init_width = (float[])_width_ary.Clone();
            InitWidth();
        }
    }

    /// <summary>
    /// 終了演出開始
    /// 太さがだんだん小さくなっていく
    /// </summary>
    /// <param name="_time"></param>
    public void StartEndEffect(float _time)
    {
        // The effect needs Start to have run and the widths to be set, and it starts only once; a
        // second call while it is running only logs a warning and does not restart the timer.
        if (!m_end && m_lineRenderers != null && m_init_width != null)
        {
            m_end = true;
            m_end_time = m_max_end_time = _time;

			// The hit cylinder's whole GameObject is destroyed as soon as the shrink begins.
			if(m_beamCylinderHit!=null){
				Destroy(m_beamCylinderHit.gameObject);
			}
        }
        else
        {
            DebugUtil.LogWarningZalvolio("終了演出が開始できない:" + " end:" + m_end + " Line:" + m_lineRenderers + " width:" + m_init_width);
        }
    }

}
