/*
 * Shows the health gauge and name of one remote player. It starts hidden. In Idle, each frame
 * scans the stage's player collection and picks the non-local player whose position among
 * non-local players equals m_localDispOrder. It then records that player's commNo and switches to
 * Active. Active reads the name once from OnlineBehaviour member data and passes it to
 * StageStatic. Each frame it then scales the gauge width by that player's hit-point ratio. Nothing
 * leaves Hide, so a hidden gauge stays hidden.
 */
#define DEBUG_ENABLE
using UnityEngine;

public sealed class GUIOtherPlayerLife : MonoBehaviour
{
	public enum State
	{
		Idle,
		Active,
		Hide
	}

	public string m_dummyName;
	public UISprite m_spriteBase1;
	public UISprite m_spriteGauge;
	public UILabel m_label;
	/// <summary>
	/// Zero-based index counted over non-local players only, in collection order; for example, 1
	/// selects the second remote player found.
	/// </summary>
	public int m_localDispOrder;
	private OnlineBehaviour m_onlineBehaviour;
	public GUIOtherPlayerLife.State m_state;
	public int m_commNo;
	/// <summary>
	/// Full gauge width captured in Start; Active multiplies it by the HP ratio, so Start must run
	/// before the first Active frame.
	/// </summary>
	private float m_gaugeFirstScaleX;
	private PlayerControl m_player;
	/// <summary>
	/// Makes the name lookup and ReceiveResultName call happen once per Active phase.
	/// </summary>
	private bool m_nameInitEnd;
	public string m_oldName;
	public bool m_needDump;

	public int[] m_testCommNo = new int[4];

	public PlayerControl[] m_testPlayer = new PlayerControl[8];

	private void Start()
	{
		this.m_onlineBehaviour = OnlineBehaviour.Instance();
		this.SetVisible(false);
		this.m_label.text = string.Empty;
		this.m_gaugeFirstScaleX = this.m_spriteGauge.transform.localScale.x;
		this.m_oldName = string.Empty;
		this.m_nameInitEnd = false;
	}

	private void Update()
	{
		switch (this.m_state)
		{
		case GUIOtherPlayerLife.State.Idle:
			this.UpdateIdle();
			break;

		case GUIOtherPlayerLife.State.Active:
			this.UpdateActive();
			break;

		case GUIOtherPlayerLife.State.Hide:
			this.UpdateHide();
			break;
		}
	}

	private void UpdateIdle()
	{
		// Without a GameComm instance there are no remote players to show, so the gauge goes
		// straight to Hide.
		if (!GameComm.instance)
		{
			this.SetVisible(false);
			this.m_state = GUIOtherPlayerLife.State.Hide;
		}
		else
		{
			PlayerControl playerControl = null;
			int num = 0;
			int num2 = 0;
			foreach (PlayerControl playerControl2 in StageStatic.instance.playerCollection)
			{
				if (!(playerControl2 == null))
				{
					if (this.m_needDump)
					{
						DebugUtil.LogIxravio("Check Player commNo = " + playerControl2.commNo);
					}
					this.m_testPlayer[num2] = playerControl2;
					num2++;
					if (playerControl2.isLocalPlayer)
					{
						if (this.m_needDump)
						{
							DebugUtil.LogIxravio("Player is Local commNo = " + playerControl2.commNo);
						}
					}
					else
					{
						this.m_testCommNo[num] = playerControl2.commNo;
						if (this.m_needDump)
						{
							DebugUtil.LogIxravio(string.Concat(new object[]
							{
								"Player commNo = ",
								playerControl2.commNo,
								" order = ",
								num
							}));
						}
						// Only non-local players advance num, so the local player never shifts the
						// order.
						if (num == this.m_localDispOrder)
						{
							playerControl = playerControl2;
						}
						num++;
					}
				}
			}
			// The debug dump covers a single scan and then turns itself off.
			this.m_needDump = false;
			// No match yet means the gauge stays Idle and rescans next frame.
			if (playerControl == null)
			{
				return;
			}
			this.m_commNo = playerControl.commNo;
			playerControl.otherPlayerGaugeInitialized = true;
			this.SetVisible(true);
			this.m_state = GUIOtherPlayerLife.State.Active;
			this.m_player = playerControl;
		}
	}

	private void UpdateActive()
	{
		if (StageStatic.instance == null)
		{
			return;
		}
		if (this.m_player == null)
		{
			this.SetVisible(false);
			this.m_state = GUIOtherPlayerLife.State.Hide;
			return;
		}
		if (this.m_player.destroyCommPlayer)
		{
			this.SetVisible(false);
			this.m_state = GUIOtherPlayerLife.State.Hide;
			return;
		}
		// Even when getMember returns null, the empty name is still shown and reported.
		if (this.m_onlineBehaviour != null && !this.m_nameInitEnd)
		{
			this.m_nameInitEnd = true;
			string text = string.Empty;
			byte[] member = this.m_onlineBehaviour.getMember((byte)this.m_commNo);
			if (member != null)
			{
				text = System.Text.Encoding.GetEncoding("UTF-16").GetString(member);
			}
			if (text != this.m_oldName)
			{
				this.m_oldName = text;
				this.m_label.text = text;
			}
			StageStatic.instance.ReceiveResultName(this.m_commNo, text);
		}
		// The player is looked up again by commNo each frame, and the gauge keeps its last width
		// for any frame where no match is found.
		PlayerControl playerControl = null;
		foreach (PlayerControl playerControl2 in StageStatic.instance.playerCollection)
		{
			if (!(playerControl2 == null))
			{
				if (playerControl2.commNo == this.m_commNo)
				{
					playerControl = playerControl2;
					break;
				}
			}
		}
		if (playerControl == null)
		{
			return;
		}
		float num = playerControl.hitPoint;
		float num2 = playerControl.hitPointMax;
		// Example: 30 HP of 120 gives 0.25, so the gauge is a quarter of its initial width; the
		// clamp keeps it between zero and full width.
		float num3 = num / num2;
		num3 = Mathf.Clamp(num3, 0f, 1f);
		Vector3 localScale = this.m_spriteGauge.transform.localScale;
		localScale.x = this.m_gaugeFirstScaleX * num3;
		this.m_spriteGauge.transform.localScale = localScale;
	}

	private void UpdateHide()
	{
	}

	private void SetVisible(bool _visible)
	{
		this.m_spriteBase1.gameObject.active = _visible;
		this.m_spriteGauge.gameObject.active = _visible;
		this.m_label.gameObject.active = _visible;
	}
}
