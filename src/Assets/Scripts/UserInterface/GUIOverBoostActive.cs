/*
 * Shows the over-boost percentage counter and gauge for the player taken from the parent
 * GUIPlayerController. Init must supply that parent, or Update does nothing. The state cycle is
 * Hide, Start, Main, End, then back to Hide. Update keeps running state handlers in the same frame
 * until one returns true. This lets a transition that returns false run the next state's handler
 * at once.
 */
using UnityEngine;

public sealed class GUIOverBoostActive : MonoBehaviour
{
	private enum State
	{
		Hide,
		Start,
		Main,
		End
	}

	private const float START_GAGE_TIME = 0.5f;
	private const float START_TIME = 1f;
	private const float END_INTERVAL = 0.8f;
	private const float END_TIME = 2f;
	private GUIPlayerController m_parent;
	private PlayerControl m_player;
	public UISprite m_spriteBase;
	public UISprite m_spriteGauge;
	public UISprite m_spriteNumber_100;
	public UISprite m_spriteNumber_10;
	public UISprite m_spriteNumber_1;
	private GUIOverBoostActive.State m_state;
	private float m_timer;

	public void Init(GUIPlayerController _parent)
	{
		this.m_parent = _parent;
	}

	private void Awake()
	{
	}

	private void Update()
	{
		if (this.m_parent == null)
		{
			return;
		}
		this.m_player = this.m_parent.playerControl;
		if (this.m_player == null)
		{
			return;
		}
		PlayerOverBoost overBoost = this.m_player.overBoost;
		bool flag = false;
		while (!flag)
		{
			switch (this.m_state)
			{
			case GUIOverBoostActive.State.Hide:
				flag = this.UpdateHide(overBoost);
				break;

			case GUIOverBoostActive.State.Start:
				flag = this.UpdateStart(overBoost);
				break;

			case GUIOverBoostActive.State.Main:
				flag = this.UpdateMain(overBoost);
				break;

			case GUIOverBoostActive.State.End:
				flag = this.UpdateEnd(overBoost);
				break;

			default:
				flag = true;
				break;
			}
		}
	}

	private void SetNumberDisp(UISprite _sprite, int _number)
	{
		// Only single digits map to a sprite name; any other value leaves the sprite unchanged.
		if (_number >= 10 || _number < 0)
		{
			return;
		}
		_sprite.spriteName = "OB_num_0" + _number.ToString();
	}

	private void UpdateGauge(UISprite _sprite, int _rate)
	{
		_sprite.gameObject.active = true;
	}

	private bool UpdateHide(PlayerOverBoost _boost)
	{
		// While over-boost is not started, every sprite is hidden and the frame ends here.
		if (!this.m_player.isOverBoostStart)
		{
			this.m_spriteBase.gameObject.active = false;
			this.m_spriteGauge.gameObject.active = false;
			this.m_spriteNumber_100.gameObject.active = false;
			this.m_spriteNumber_10.gameObject.active = false;
			this.m_spriteNumber_1.gameObject.active = false;
			return true;
		}
		this.m_state = GUIOverBoostActive.State.Start;
		this.m_timer = 0f;
		return false;
	}

	/// <summary>
	/// The counter climbs to 100 over the first 0.5 s, then holds until 1 s before Main starts. For
	/// example, at a timer of 0.25 the display shows 50.
	/// </summary>
	private bool UpdateStart(PlayerOverBoost _boost)
	{
		this.m_timer += Time.deltaTime;
		float num = this.m_timer / 0.5f;
		if (num > 1f)
		{
			num = 1f;
		}
		if (this.m_timer >= 1f)
		{
			this.m_state = GUIOverBoostActive.State.Main;
			this.m_timer = 0f;
			return false;
		}
		int num2 = (int)(100f * num);
		this.UpdateSprite(num2);
		return true;
	}

	private bool UpdateMain(PlayerOverBoost _boost)
	{
		// Returning true delays End's first tick to the next frame; End's timer starts at 0
		// because it was reset on leaving Start.
		if (!this.m_player.isOverBoostStart)
		{
			this.m_state = GUIOverBoostActive.State.End;
			return true;
		}
		// Example: a gaugeRate of 0.73 displays 73.
		float num = _boost.gaugeRate;
		int num2 = (int)(100f * num);
		this.UpdateSprite(num2);
		return true;
	}

	private bool UpdateEnd(PlayerOverBoost _boost)
	{
		this.m_timer += Time.deltaTime;
		// Alpha rises from 0 to 1 over 0.8 s and falls back, blinking the digits until the timer
		// reaches 2 s.
		float a = Mathf.PingPong(this.m_timer, 0.8f);
		this.m_spriteNumber_1.color = new Color(1f, 1f, 1f, a / 0.8f);
		this.m_spriteNumber_10.color = new Color(1f, 1f, 1f, a / 0.8f);
		this.m_spriteNumber_100.color = new Color(1f, 1f, 1f, a / 0.8f);
		this.m_spriteGauge.gameObject.active = false;
		if (this.m_timer >= 2f)
		{
			this.m_state = GUIOverBoostActive.State.Hide;
			this.m_timer = 0f;
			// Colours are restored to opaque white so the next activation does not start faded.
			this.m_spriteNumber_1.color = Color.white;
			this.m_spriteNumber_10.color = Color.white;
			this.m_spriteNumber_100.color = Color.white;
		}
		return true;
	}

	private void UpdateSprite(int _rate)
	{
		// Example: 100 shows the digits 1, 0, 0; 42 hides the hundreds digit and shows 4 and 2; 7
		// shows only the ones digit.
		int num = Mathf.Clamp(_rate, 0, 100);
		if (num >= 100)
		{
			this.m_spriteNumber_100.gameObject.active = true;
			this.SetNumberDisp(this.m_spriteNumber_100, num / 100);
		}
		else
		{
			this.m_spriteNumber_100.gameObject.active = false;
		}
		if (num >= 10)
		{
			this.m_spriteNumber_10.gameObject.active = true;
			this.SetNumberDisp(this.m_spriteNumber_10, num % 100 / 10);
		}
		else
		{
			this.m_spriteNumber_10.gameObject.active = false;
		}
		this.m_spriteNumber_1.gameObject.active = true;
		this.SetNumberDisp(this.m_spriteNumber_1, num % 10);
		this.UpdateGauge(this.m_spriteGauge, num);
		this.m_spriteBase.gameObject.active = true;
	}
}
