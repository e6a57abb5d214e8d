/*
 * Debug button that asks a BossItemGenerator to drop m_count items, using the angle, speed and
 * interval fields. If no prefab is set, the object destroys itself at start.
 */
using UnityEngine;

// ボスアイテム確認用
public sealed class TestItemGenerator : MonoBehaviour
{
	// 生成するプレハブ
	public Object m_itemPrefab = null;

	public int		m_count = 5;
	public float	m_angle = 45.0f;
	public float	m_speed = 15.0f;
	public float	m_interval = 0.0f;

	// 生成クラス
	public BossItemGenerator	m_generator = null;

	// 計測タイマー
	private float	m_timer = 0.0f;

	// Use this for initialization
	void Start ()
	{
		if( m_itemPrefab == null )
		{
			Object.Destroy( gameObject );
			return;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		m_timer += Time.deltaTime;
		if( m_timer >= m_interval )
		{
			m_timer = 0.0f;
		}
	}

	void OnGUI()
	{
		if( GUI.Button( new Rect( 30, 30, 120, 30 ), "ItemCreate" ) )
		{
			if( m_generator != null )
			{
				m_generator.StartItemDrop( m_count, m_angle, m_speed, m_interval );
			}
		}
	}

	void ItemCreate()
	{
		// Spawns one copy of the prefab at this object's position and gives its BossItem a fixed
		// move vector of (0, 100, 50). It returns without doing anything if the copy is not a
		// GameObject.
		Object	obj = Object.Instantiate( m_itemPrefab, transform.position, Quaternion.identity );
		GameObject	generateObject = obj as GameObject;
		if( generateObject == null )
		{
			return;
		}

		BossItem	item = generateObject.GetComponent<BossItem>();
		item.SetMoveVector( new Vector3( 0, 100, 50 ) );
	}
}
