/*
 * One row of the achievement list: a TextMesh name and a base sprite that move and show together.
 * The name comes from the ACHIEVEMENT_NAME text group, using index 0 for an achievement not yet
 * earned and the achievement number otherwise.
 */
using UnityEngine;

public sealed class AchievementLabel : MonoBehaviour
{
	private TextMesh m_fontName;
	private SpriteObject m_spriteBase;
	public Vector3 offset
	{
		set
		{
			// Adds to the current positions, so each assignment shifts the row further.
			m_fontName.transform.position	+= value;
			m_spriteBase.position			+= value;
		}
	}

	// Visible
	public bool visible
	{
		set
		{
			m_fontName.renderer.enabled = value;
			m_spriteBase.visible = value;
		}
	}

	// Use this for initialization
	void Awake()
	{
		m_fontName = transform.FindChild("name").GetComponent<TextMesh>();
		m_spriteBase = transform.FindChild("SpriteAchievementBase").GetComponent<SpriteObject>();
	}
	
	void Start()
	{
	}

	public void InitNotGet()
	{
		m_fontName.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ACHIEVEMENT_NAME, 0);
	}

	public void InitGet(int _achievementNo)
	{
		m_fontName.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ACHIEVEMENT_NAME, _achievementNo);
	}
}
