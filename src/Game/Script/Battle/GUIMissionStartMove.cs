/*
 * Waits until every SpriteAnimation under the root finishes, destroying each as it ends. It then
 * calls StartControl on the parent and destroys itself, and it does so at once if either reference
 * is missing.
 */
using UnityEngine;

/*
 * GUIMissionStartMove.cs
 */

public class GUIMissionStartMove : MonoBehaviour
{
	public GameObject m_animationGroupRoot;
	public GUIPlayerController m_parent;

	private SpriteAnimation[] m_animation;
	private int m_animationCount;

	void Start ()
	{
		if (m_animationGroupRoot == null 
			|| m_parent == null) {
			Destroy (gameObject);
			return;
		}

		m_animation = m_animationGroupRoot.GetComponentsInChildren <SpriteAnimation>();
		m_animationCount = m_animation.Length;
	}
	
	void Update ()
	{
		foreach (SpriteAnimation animation in m_animation) {
			if (animation == null) {
				continue;
			}

			// A destroyed component compares equal to null on later frames, so each animation is
			// counted down once.
			if (animation.isEnd) {
				Destroy(animation.gameObject);
				m_animationCount--;
			}
		}

		if (m_animationCount <= 0) {
			m_parent.StartControl();
			Destroy(gameObject);
		}
	}
}
