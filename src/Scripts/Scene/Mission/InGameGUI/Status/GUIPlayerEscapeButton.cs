/*
 * Runs the in-mission escape button: a circular touch area that, when tapped briefly while escape
 * is allowed, opens an OK/Cancel warning window and on OK asks the mission scene to escape. One
 * instance is published through a static property between Start and OnDestroy so other UI can ask
 * whether the warning is showing. The states do not advance by themselves: a caller must invoke
 * UpdateEscapeButton each frame, which dispatches on m_state across Idle, Active and Exit.
 */
using UnityEngine;

public sealed class GUIPlayerEscapeButton : MonoBehaviour
{
    const float DISP_Z = 5.0f;

    public MessageWindowNGUI m_messageBoxPrefab;

    public SpriteObject m_spriteEscapeButton;
    public Vector3 m_sprieEscapePosition;
    public float m_escapeButtonSize;
    private InputTouchResource m_escapeButtonInput;

    private MessageWindowNGUI m_message;

    public enum State
    {
        Idle,     // ボタンが押せる
        Active,   // 警告メッセージが出てる
        Exit,     // 脱出確定
    }

    public State m_state;
    /// <summary>
    /// Seconds since the touch area was registered, used to reject presses held longer than
    /// InputTouchProxy.pushTime.
    /// </summary>
    private float m_escapeButtonTimer;

    public bool isActive { get { return m_state == State.Active; } }

    private static GUIPlayerEscapeButton s_instance;
    public static GUIPlayerEscapeButton instance { get { return s_instance; } }
    /// <summary>
    /// Returns false when no instance is registered, so callers need no null check of their own.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            if (instance == null)
            {
                return false;
            }
            return instance.isActive;
        }
    }

	// Use this for initialization
	void Start ()
    {
        // Loads the menu text group that UpdateIdle later reads the warning string from.
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);

        s_instance = this;
	}

    void OnDestroy()
    {
        s_instance = null;
    }

    public void  UpdateEscapeButton()
    {
	    switch (m_state)
        {
            case State.Idle:
                UpdateIdle();
                break;
            case State.Active:
                UpdateActive();
                break;
            case State.Exit:
                UpdateExit();
                break;
        }
	}

    private void UpdateIdle()
    {
        // A touch area is registered once and kept across frames until a press on it finishes; if
        // registration returns null the method exits and retries next frame.
        if (m_escapeButtonInput == null)
        {
            Vector2 pos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen(m_sprieEscapePosition);
            float size = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize(m_escapeButtonSize);

            m_escapeButtonInput = InputTouchProxy.instance.RegistCircleTouchFinger(pos, size, "escapeButton");
            m_escapeButtonTimer = 0.0f;
        }

        if (m_escapeButtonInput == null)
        {
            return;
        }

        m_escapeButtonTimer += Time.deltaTime;

        bool timeOut;
        // While the proxy reports timeOut as true the press is treated as unfinished and nothing
        // happens yet.
        InputTouchProxy.instance.GetTouchWithResource(m_escapeButtonInput, out timeOut);

        if (timeOut)
        {
            return;
        }

        // Clearing the resource makes the next Idle frame register a fresh touch area, whatever
        // the outcome below.
        m_escapeButtonInput = null;

        // 一定時間経過してたらやめる
        if (m_escapeButtonTimer > InputTouchProxy.pushTime)
        {
            // Timed from registration, so a press lasting beyond pushTime counts as a hold and is
            // ignored.
            return;
        }

        // ミッション脱出許可判定
        if (!MissionScene.instance.enableMissionEscape)
        {
            SoundManager.instance.Play(SoundID.SE_SYSTEM_CANCEL);
            return;
        }

        string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 121);

        // The window created here is destroyed by UpdateActive once it reports isEnd.
        m_message = Instantiate(m_messageBoxPrefab) as MessageWindowNGUI;
        m_message.StartWindow(str, MessageWindowNGUI.MessageLevel.Warning, MessageWindowNGUI.MessageType.OkCancel);
        m_message.dispZ = DISP_Z;

        m_state = State.Active;

        SoundManager.instance.Play(SoundID.SE_SYSTEM_DECIDE);
    }

    private void UpdateActive()
    {
        if (!m_message.isEnd)
        {
            return;
        }

        MessageWindowNGUI.Result res = m_message.result;

        // The window is destroyed on every outcome; only the copied result decides the next state.
        Destroy(m_message.gameObject);

        switch (res)
        {
                // 終了おｋ
            case MessageWindowNGUI.Result.Ok:
                // Exit does nothing in UpdateExit, so the button stays inert after the escape
                // request.
                m_state = State.Exit;
                MissionScene.instance.MissionEscapeRequest();
                DebugUtil.LogIxravio("途中抜けでOK押した");
                break;
                // 終了おｋでない
            case MessageWindowNGUI.Result.Cancel:
            default:
                // Any result other than Ok returns to Idle, where a new touch area is registered
                // next frame.
                m_state = State.Idle;
                break;
        }
    }

    private void UpdateExit()
    {

    }
}
