/*
 * Loads and owns an attachment model from Weapon/parts_a, exposing its muzzle node as a fire
 * point. LoadModel first destroys any previous model, mounts the new one through its joint node,
 * and leaves its renderer disabled. UpdateEnable then shows or hides that renderer, and drawLayer
 * moves it to another layer.
 */
using UnityEngine;

/// <summary>
/// 武器に装着するアタッチメント
/// </summary>
internal class PlayerWeaponAttachment : MonoBehaviour
{
    private const string ROOT_DIR           = "Weapon";
    private const string PARTS_A_DIR        = "parts_a";
    private const string PARTS_JOINT_IN_PARTS = "wepon_join";
    private const string FIRE_POINT_IN_PARTS = "wepon_join/w_p_muzzle";

    private MeshRenderer                m_render;
    private Transform                   m_firePoint;
    private GameObject                  m_attach;
    private GameObject                  m_attachScene;
    /// <summary>
    /// Set in the inspector or through the two-argument LoadModel; when it is empty, no attachment
    /// is loaded.
    /// </summary>
    public  string                      m_filePath = string.Empty;

    void Start()
    {

    }

    /// <summary>
    /// The references are cleared so that a later load or UpdateEnable never touches destroyed
    /// objects.
    /// </summary>
    public void DestroyModel()
    {
        if (m_render != null)
        {
            Destroy(m_render);
        }
        if (m_attachScene != null)
        {
            Destroy(m_attachScene);
        }
        if (m_attach != null)
        {
            Destroy(m_attach);
        }
        m_attachScene = null;
        m_attach = null;
        m_render = null;
        m_firePoint = null;
    }

    public int drawLayer
    {
        set
        {
            if (m_render != null)
            {
                m_render.gameObject.layer = value;
            }
        }
    }

    public Transform firePoint
    {
        get { return m_firePoint; }
    }

    public void LoadModel(Transform _parent, string _filePath)
    {
        m_filePath = _filePath;
        LoadModel(_parent);
    }

    public void LoadModel(Transform _parent)
    {
        // パーツが無い場合は検索しない
        if (m_filePath == null || m_filePath == string.Empty)
        {
            DebugUtil.LogIxravio("PartsAが指定されていないので読み込みません");
            return;
        }

        DebugUtil.LogIxravio( "PartsA = " + m_filePath );

        string filePath = ROOT_DIR + "/" + PARTS_A_DIR + "/" + m_filePath;


        DestroyModel();

        Object obj        = Resources.Load(filePath);
        GameObject attach = Instantiate(obj) as GameObject;
        m_attach = attach;

        // 装着場所
        Transform attachNode = attach.transform.Find( PARTS_JOINT_IN_PARTS );

        // 発射場所
        m_firePoint = attach.transform.Find( FIRE_POINT_IN_PARTS );    

        // The joint node is mounted when it exists; otherwise the whole instance is mounted.
        Transform scene = attach.transform;

        if (attachNode != null)
        {
            scene = attachNode;
        }
        else
        {
            DebugUtil.LogWarning("Aパーツからwepon_join が発見できません");
        }

        MeshRenderer render = attach.GetComponentInChildren<MeshRenderer>();

        AttachObject.SetParent( scene, _parent);
        m_attachScene = scene.gameObject;

        if (render != null)
        { 
            // The model starts hidden until UpdateEnable(true) is called.
            render.enabled = false;   
        }

        m_render = render;
    }

    public void UpdateEnable(bool _enable)
    {
        if (m_render != null)
        {
            m_render.enabled = _enable;
        }
    }

}
