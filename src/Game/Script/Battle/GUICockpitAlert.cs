/*
 * Shows cockpit alerts with a three-state machine. In Idle it looks for any stage player with a
 * pending time loss, clears that flag and shows the time-lost sprite for 3 seconds in Active.
 * Otherwise it shows the reload sprite when the parent's player needs a reload. It stays in Reload
 * until that need ends and the sprite fades out, and Init must supply the parent before the reload
 * check runs.
 */
using UnityEngine;

/*
 * GUICockpitAlert.cs
 */

public sealed class GUICockpitAlert : MonoBehaviour
{
	/// <summary>
	/// From full alpha, the fade reaches the 0.1 cutoff in about 0.45 s.
	/// </summary>
	private const float ALPHA_DEC = 2.0f;
	public GUIPlayerController m_parent;
	public UISprite m_spriteTimeLost;
	public UISprite m_spriteReload;

	public SpriteAnimationColor m_animationTimeLost;
	public SpriteAnimationColor m_animationReload;

	enum State {
		Idle,
		Active,
		Reload,
	}
	private State m_state;
	private bool m_needTimeLost;
	private float m_timer;
	
	public void Init(GUIPlayerController _parent)
	{
		m_parent = _parent;
	}
	
	void Awake() {
		
	}
	
	void Start ()
	{
		m_spriteTimeLost.gameObject.active = false;
		m_spriteReload.gameObject.active = false;
	}
	
	void Update ()
	{
		switch (m_state) {
		case State.Idle:
			UpdateIdle();
			break;
		case State.Active:
			UpdateActive();
			break;
		case State.Reload:
			UpdateReload();
			break;
		}
	}

	private void UpdateIdle ()
	{
		
		StageStatic stageStatic = StageStatic.instance;
		if (stageStatic == null) {
			return;
		}
		
		// A pending time loss takes precedence over the reload alert, and only the first flagged
		// player is cleared per frame.
		foreach(PlayerControl player in stageStatic.playerCollection) {
			if (player.needTimeLost) {
				player.ClearTimeLost();
				m_spriteTimeLost.gameObject.active = true;
				
				m_animationTimeLost.Restart();
				
				m_state = State.Active;
				m_timer = 0.0f;

				return;
			}
		}
		
		PlayerControl control = m_parent.playerControl;
		if (control.needReloadAlert) {
			m_state = State.Reload;
			m_spriteReload.gameObject.active = true;
			if (m_animationReload != null) {
				m_animationReload.Restart();
			}
		}
	}

	private void UpdateActive ()
	{
		m_timer += Time.deltaTime;
		if (m_timer >= 3.0f) {
			m_spriteTimeLost.gameObject.active = false;
			m_spriteReload.gameObject.active = false;
			m_timer = 0.0f;
			m_state = State.Idle;
		}
	}

	private void UpdateReload ()
	{
		PlayerControl control = m_parent.playerControl;
		
		if (control.needReloadAlert == false) {
			
			if (m_animationReload != null) {
				m_animationReload.Pause();
			}
			// Below 0.1 alpha the sprite is hidden and the state returns to Idle; the fade below
			// still runs this frame.
			if (m_spriteReload.color.a <= 0.1) {
				m_spriteReload.gameObject.active = false;
				m_timer = 0.0f;
				m_state = State.Idle;
			}

			Color color = m_spriteReload.color;
			float alpha = m_spriteReload.color.a;

			alpha -= ALPHA_DEC * Time.deltaTime;
			alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);

			m_spriteReload.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
