/*
 * Moves the virtual stick knob sprite toward the finger while a move touch is held and returns it
 * to its rest position when the touch ends. The parent controller supplies both the touch resource
 * and the point where that touch began, so parent must be set through its property before Update
 * runs. While moving, the knob sits m_spriteMoveRange away from its rest point in the direction of
 * the finger.
 */
using UnityEngine;

public class GUIPlayerMoveStick : MonoBehaviour
{
    // ステレンコの移動範囲
    public float m_spriteMoveRange;

    public UISprite m_sprite;
    private GUIPlayerController m_parent;

    private Vector3 m_firstCenter;

    enum  State
    {
        Idle,
        Move,
    }
    private State m_state;

    public GUIPlayerController parent
    {
        set
        {
            m_parent = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_sprite == null)
        {
            Destroy(gameObject);
            return;
        }

        // World position at start, used as the rest point the knob returns to.
        m_firstCenter = m_sprite.transform.position;

        m_state = State.Idle;
    }

    // Update is called once per frame
    void Update()
    {
        InputTouchResource resource = m_parent.moveInput;

        switch (m_state)
        {
                // 何も触っていない状態
            case State.Idle:
                // Entering Move does not reposition the knob until the next frame.
                if (resource != null)
                {
                    m_state = State.Move;
                }
                break;
                // 移動タッチ中
            case State.Move:
                // リソースがnullになった
                if(resource == null)
                {
                    m_sprite.transform.position = m_firstCenter;
                    m_state = State.Idle;
                    return;
                }
                bool isTime;
                CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource(resource, out isTime);

                // リソースがタッチ終了状態になった
                if (!isTime)
                {
                    m_sprite.transform.position = m_firstCenter;
                    m_state = State.Idle;
                    return;
                }

                // Offset from where the move touch began, in virtual screen coordinates.
                Vector2 offset = touch.virtualPosition - m_parent.moveStickTouchPos;
                // 現在のタッチ位置方向に決定
                offset = offset.normalized;

                // 移動範囲分だけ移動させる
                Vector3 move = new Vector3(offset.x * m_spriteMoveRange,offset.y * m_spriteMoveRange,0.0f);

                // Only direction matters: a finger 10 or 100 units away in the same direction
                // gives the same knob position; a zero offset normalizes to zero and leaves the
                // knob at rest.
                m_sprite.transform.position = m_firstCenter + move;

                break;
        }
    }
}
