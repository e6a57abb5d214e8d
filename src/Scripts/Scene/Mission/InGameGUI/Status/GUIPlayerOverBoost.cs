/*
 * Draws the over-boost gauge: its fill width tracks how much of maxTime has charged, its base
 * takes m_overHeatColor during overheat, and the full and cursor sprites appear when boostTime has
 * run down to zero. Alongside, a state machine follows overBoost.isActive through Starting, Active
 * and Ending, timing each phase and passing a 0..1 progress to UpdateGaugeScale and
 * UpdateGaugeRotation. Update runs the state step first and the gauge drawing after it. Start
 * removes the component when no player is found.
 */
using UnityEngine;

public sealed class GUIPlayerOverBoost : MonoBehaviour
{
    public UISprite m_spriteGauge;
    public UISprite m_spriteGaugeBase;
    public UISprite m_spriteOverBoostFull; // オーバーブーストが全開
    public UISprite m_spriteOverBoostCursor; // 現在オーバーブッテスト状態表示

    public GUIPlayerController m_playerController;
    private PlayerControl m_player;
    /// <summary>
    /// Last charged amount drawn; seeded with -1 so the first frame normally differs and draws the
    /// fill.
    /// </summary>
    private TrickFloat m_oldTime;

    private float m_firstDispHeight;
    private float m_firstCenterX;

    public float m_noActiveScale;

    public float m_rotationTime;
    public float m_scaleTime;
    public float m_endTime;

    public float m_gaugeSpace;
    public Vector3 m_offset;
    public float m_centerOffsetY;

    private Vector2 m_firstCenterOffset;

    public Color m_overHeatColor;
    public Color m_normalColor;

    private enum State
    {
        Idle,
        Starting,
        Scaling,
        Active,
        Ending,
    }
    private State m_state;
    private float m_timer;

    private float m_gaugeRotation;
    private float m_gaugeFirstScale;

    private Vector3 m_beforeGaugeBasePoint;

	// Use this for initialization
	void Start ()
    {
        m_player = m_playerController.playerControl;

        if (m_player == null)
        {
            DebugUtil.LogError("Player or Sprite is null");
            Destroy(gameObject);
            return;
        }

        m_oldTime = -1.0f;

        m_gaugeFirstScale = m_spriteGauge.transform.localScale.x;

        m_state = State.Idle;
        // Passes 0 to both updaters, the same value Ending leaves them at when it finishes.
        Init();
	}

    void Init()
    {
        UpdateGaugeScale(0.0f);
        UpdateGaugeRotation(0.0f);
    }

    void UpdateGaugeRotation(float _t)
    {
    }

    void UpdateGaugeScale(float _t)
    {
    }

	// Update is called once per frame
    void Update()
    {
        switch (m_state)
        {
            // 何もしない
            case State.Idle:
                UpdateIdle();
                break;
            // 出現開始前音声
            case State.Starting:
                UpdateStarting();
                break;
            // 半拡縮
            case State.Scaling:
                UpdateScaling();
                break;
            // 通常
            case State.Active:
                UpdateActive();
                break;
            // 消滅処理
            case State.Ending:
                UpdateEnding();
                break;
        }

        // ゲージの表示・非表示を切り替える部分
        float time = m_player.overBoost.boostTime;

        if (m_player.isOverHeat)
        {
            m_spriteGaugeBase.color = m_overHeatColor;
        }
        else
        {
            m_spriteGaugeBase.color = m_normalColor;
        }

        if (m_player.overBoost.boostTime <= 0.0f)
        {
            // Zero remaining boostTime shows the full marker and, if assigned, the cursor; both
            // hide otherwise.
            m_spriteOverBoostFull.gameObject.active = true;
            if (m_spriteOverBoostCursor != null)
            {
                m_spriteOverBoostCursor.gameObject.active = true;
            }
        }
		// あと少しゲージがたまるとオーバーブースト状態になる
        else
        {
            m_spriteOverBoostFull.gameObject.active = false;
            if (m_spriteOverBoostCursor != null)
            {
                m_spriteOverBoostCursor.gameObject.active = false;
            }
        }

        // boostTimeは残り時間で使用できる時間が表示されているので
        // 現在ゲージがどのくらい溜まっているかを算出する
        time = m_player.overBoost.maxTime - time;
        // E.g. maxTime 10 and boostTime 4 gives 6 charged and t 0.6, so the fill is 60% of its
        // initial x scale.
        float t = time / m_player.overBoost.maxTime;

        // tの値を制限
        t = Mathf.Clamp(t, 0.0f, 1.0f);

        // Compared on the unclamped charged amount, so the fill is rescaled only on a change;
        // colors and marker visibility above are set every frame regardless.
        if (m_oldTime == time)
        {
            return;
        }

        m_oldTime = time;

        // 現在のゲージの量に応じてスケールを更新
        Vector3 scale = m_spriteGauge.transform.localScale;
        scale.x = m_gaugeFirstScale * t;

        m_spriteGauge.transform.localScale = scale;
    }

    void UpdateIdle()
    {
        // The timer starts from 0 here because each finished phase resets it.
        if (m_player.overBoost.isActive)
        {
            m_state = State.Starting;
        }
    }

    void UpdateStarting()
    {
        m_timer += Time.deltaTime;
        float t = 1.0f;
        // A zero duration gives t 1 at once, so the phase ends on its first frame without dividing
        // by zero.
        if (m_rotationTime != 0.0f)
        {
            t = m_timer / m_rotationTime;
        }

        if (t >= 1.0f)
        {
            t = 1.0f;
            // Starting goes straight to Active; t stays clamped at 1 so the updaters receive the
            // finished value.
            m_state = State.Active;
            m_timer = 0.0f;
        }

        UpdateGaugeRotation(t);
        UpdateGaugeScale(t);
    }

    /// <summary>
    /// Same timing as Starting but over m_scaleTime, updating only the scale before going to
    /// Active.
    /// </summary>
    void UpdateScaling()
    {
        m_timer += Time.deltaTime;
        float t = 1.0f;
        if (m_scaleTime != 0.0f)
        {
            t = m_timer / m_scaleTime;
        }

        if (t >= 1.0f)
        {
            t = 1.0f;
            m_state = State.Active;
            m_timer = 0.0f;
        }

        UpdateGaugeScale(t);
    }

    void UpdateActive()
    {
        // Ending starts once over-boost is no longer active; a new activation is only seen after
        // Ending returns to Idle.
        if (!m_player.overBoost.isActive)
        {
            m_state = State.Ending;
        }
    }

    void UpdateEnding()
    {
        m_timer += Time.deltaTime;

        float t = 1.0f;
        if (m_endTime != 0.0f)
        {
            t = m_timer / m_endTime;
        }

        if (t >= 1.0f)
        {
            t = 1.0f;
            m_state = State.Idle;
            m_timer = 0.0f;
        }

        // Inverted so Ending passes 1 down to 0, e.g. halfway through m_endTime gives 0.5.
        t = 1.0f - t;

        UpdateGaugeScale(t);
        UpdateGaugeRotation(t);
    }
}
