/*
 * Shows four edge-of-screen danger indicators, one per direction, and plays a warning sound when
 * an alert begins. Each frame Update reads the four need flags from the player control and passes
 * each to UpdateAlertControl, which moves that direction's timer toward m_fadeTime or zero and
 * derives alpha and visibility from it. Start must run first: it fills the four AlertControl
 * structs with the child sprites of each group, or destroys the object when the player controller
 * or top group is missing. One sound timer is shared by all four directions.
 */
using UnityEngine;

public sealed class GUIPlayerDangerAlert : MonoBehaviour
{
    public float m_soundInterval = 3.0f;

	public GUIPlayerController m_playerController;
	public GameObject m_spriteGroupTop;
	public GameObject m_spriteGroupBottom;
	public GameObject m_spriteGroupLeft;
	public GameObject m_spriteGroupRight;
    public SpriteObject m_spriteAllowTop;
    public SpriteObject m_spriteAllowLeft;
    public SpriteObject m_spriteAllowRight;
    public SpriteObject m_spriteAllowBottom;

    /// <summary>
    /// These are structs passed by ref, so the timer, alpha and visibility written by
    /// InitAlertControl and UpdateAlertControl persist in these fields rather than in a copy.
    /// </summary>
    private AlertControl m_top, m_left, m_bottom, m_right;

    public float m_fadeTime = 0.5f;

    private float m_soundTimer;
    /// <summary>
    /// Whether any alert was needed on the previous frame; the sound countdown runs only while this
    /// is false.
    /// </summary>
    private bool m_beforeSound;

	// Use this for initialization
	void Start ()
    {
        // Without the controller Update would have no flags to read, so the component removes
        // itself.
        if (m_playerController == null || m_spriteGroupTop == null)
        {
            DebugUtil.LogError("m_playerController or spriteGroup is null");
            Destroy(gameObject);
            return;
        }

        InitAlertControl(ref m_top, m_spriteGroupTop, m_spriteAllowTop);
        InitAlertControl(ref m_left, m_spriteGroupLeft, m_spriteAllowLeft);
        InitAlertControl(ref m_bottom, m_spriteGroupBottom, m_spriteAllowBottom);
        InitAlertControl(ref m_right, m_spriteGroupRight, m_spriteAllowRight);
	}

    private void InitAlertControl(ref AlertControl _control,GameObject _spriteRoot, SpriteObject _arrowSprite)
    {
        // Collects every UISprite under the group root, nested ones included, so fading and
        // showing act on the whole group.
        _control.spriteGroup = _spriteRoot.GetComponentsInChildren<UISprite>();
        _control.arrowSprite = _arrowSprite;
        _control.timer = 0.0f;
        _control.alpha = 0.0f;
        _control.visible = false;
        // Starts hidden with alpha 0 to match timer 0, so display changes only once the timer
        // rises.
        SetDisp(_control.spriteGroup,false);

        if (_arrowSprite != null)
        {
            _arrowSprite.visible = false;
        }
    }
    private void UpdateAlertControl(ref AlertControl _control,bool _enable)
    {
        if (_enable)
        {
            _control.timer += Time.deltaTime;
        }
        else
        {
            _control.timer -= Time.deltaTime;
        }
        // Clamping keeps the timer in 0..m_fadeTime, so alpha = timer / m_fadeTime stays in 0..1;
        // e.g. with m_fadeTime 0.5 and 0.25 s of alert, alpha is 0.5.
        _control.timer = Mathf.Clamp(_control.timer, 0.0f, m_fadeTime);

        // Previous visibility, compared below so the sprite objects and arrow are toggled only on
        // a change.
        bool temp = _control.visible;
        float alpha = _control.timer / m_fadeTime;
        _control.visible = true;
        // The group stays visible while any fade remains; only a timer clamped to exactly zero
        // hides it.
        if (_control.timer == 0.0f)
        {
            _control.visible = false;           
        }
        // Colors are rewritten only when alpha changed, which skips the work while the timer sits
        // at either clamp limit.
        if (_control.alpha != alpha)
        {
            SetAlpha(_control.spriteGroup, alpha);
            _control.alpha = alpha;
        }
        if (_control.visible != temp)
        {
            SetDisp(_control.spriteGroup, _control.visible);

            if (_control.arrowSprite != null)
            {
                _control.arrowSprite.visible = _control.visible;
            }
        }
    }
    // Update is called once per frame
    void Update ()
    {
        PlayerControl controller =  m_playerController.playerControl;

        bool top = controller.needDangerAlertTop;
        bool left = controller.needDangerAlertLeft;
        bool bottom = controller.needDangerAlertBottom;
        bool right = controller.needDangerAlertRight;

        UpdateAlertControl(ref m_top, top);
        UpdateAlertControl(ref m_left, left);
        UpdateAlertControl(ref m_bottom, bottom);
        UpdateAlertControl(ref m_right, right);

        // 警告音再生中
        bool needSound = (top || left || bottom || right);
        if(needSound)
        {
            // m_beforeSound is updated every frame, so the countdown runs only on an alert's first
            // frame; since the timer is zero then, the sound plays once at the start of each
            // alert.
            if(!m_beforeSound)
            {
                m_soundTimer -= Time.deltaTime;

                if(m_soundTimer <= 0.0f)
                {
                    SoundManager.instance.Play(SoundID.SE_BATTLE_ATTACK_WARNING);
                    m_soundTimer = m_soundInterval;
                }
            }
        }
        else
        {
            // Zeroed so the next alert plays the sound on its first frame.
            m_soundTimer = 0.0f;
        }

        m_beforeSound = needSound;
	}

    void SetDisp(UISprite[] _array,bool _visible)
    {
        foreach (var push in _array)
        {
            // Uses the GameObject active flag, so hidden sprites are deactivated, not just made
            // transparent.
            push.gameObject.active = _visible;
        }
    }

    void SetAlpha(UISprite[] _array, float _alpha)
    {
        foreach (var push in _array)
        {
            // Color is forced to white with the given alpha, replacing any tint set on these
            // sprites.
            push.color = new Color(1.0f, 1.0f, 1.0f, _alpha);
        }
    }

    struct AlertControl
    {
        public UISprite[] spriteGroup;
        public SpriteObject arrowSprite;
        public float timer;
        public bool visible;
        public float alpha;
    }
}
