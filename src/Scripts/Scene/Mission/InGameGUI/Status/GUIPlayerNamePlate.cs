/*
 * Shows another player's name as screen-space text over that player's character. Awake finds the
 * child font, Start destroys the plate for the local player and detaches the font so it does not
 * rotate with the character, and Update runs the Init, Main and Destroy states. Init waits until
 * the online session returns the member's name bytes for the target's comm number, decoded as
 * UTF-16; Main then projects the target's name plate transform through the main camera each frame
 * and hides the text when it is behind the camera, while the escape warning shows, or once the
 * target is gone.
 */
using UnityEngine;
using System.Text;

public sealed class GUIPlayerNamePlate : MonoBehaviour
{
    public float m_fontPosZ = 8.0f;

	// Use this for initialization
	void Awake ()
    {
        m_font = transform.FindChild("font").GetComponent<SystemFont>();
	}

    // プレイヤーが死んだときの通知
    public void OnDestroyPlayer()
    {
        // Both this and the destroyCommPlayer check in UpdateMain end in Destroy, after which
        // Update does nothing.
        m_font.enabled = false;
        m_state = State.Destroy;
    }

    // プレイヤの更新タイミング初期化用
    void Start()
    {
        // ローカルプレイヤの場合キャラ名は表示しない
        if (m_target != null)
        {
            // Only a set m_target is checked; a null target keeps the plate.
            if (PlayerData.exist && m_target.isLocalPlayer)
            {
                Destroy(gameObject);
                return;
            }
        }

        // 親から切り離す(キャラと一緒に回転してたら見辛い)
        m_font.transform.parent = null;
        // Once detached the font no longer follows the character, so UpdateMain must place it
        // every frame.
        m_font.transform.rotation = Quaternion.identity;
    }

	// Update is called once per frame
    void Update()
    {
        switch (m_state)
        {
            // 初期化中
            case State.Init:
                UpdateInit();
                break;
            // 通常稼働中
            case State.Main:
                UpdateMain();
                break;
            // もういないから更新しない
            case State.Destroy:
                break;
        }
    }

    private void UpdateInit()
    {
        OnlineBehaviour oline = OnlineBehaviour.Instance();
        bool isPlayerDataExist = PlayerData.exist;
        if (isPlayerDataExist && oline != null)
        {
            // Init dereferences m_target once player data and the online session exist, so the
            // target must be assigned by then.
            int commNo = m_target.commNo;

            string str = string.Empty;
            if (oline != null)
            {
                byte[] bytes = oline.getMember((byte)commNo);
                if (bytes != null)
                {
                    // Until member data arrives the state stays Init and the font keeps its prior
                    // text.
                    str = Encoding.GetEncoding("UTF-16").GetString(bytes);
                    m_font.text = str;
                    m_state = State.Main;
                }
            }
        }
    }
    private void UpdateMain()
    {
        Camera cam = Camera.main;

        // 毎フレームリソースがあるかをチェック
        if (m_target.destroyCommPlayer)
        {
            m_font.enabled = false;
            m_state = State.Destroy;
            return;
        }

        // プレイヤーのネームプレート座標を取得する
        if (m_targetTransform == null && m_target != null)
        {
            // The transform is looked up once; the frame that finds it returns early, and
            // positioning begins next frame.
            if (m_target.namePlateObject != null && m_target.namePlateObject.transform != null)
            {
                m_targetTransform = m_target.namePlateObject.transform;
            }
            return;
        }

        // カメラがない→表示しない
        if (cam == null || m_targetTransform == null)
        {
            m_font.text = string.Empty;
            m_font.enabled = false;
            return;
        }

        // ビューポート座標を求める
        Vector3 viewPos = cam.WorldToViewportPoint(m_targetTransform.position);

        // ビューポート座標を利用して表示位置を決める
        if (viewPos.z <= 0.0f)
        {
            // A z of zero or less means behind the camera, so the text is hidden rather than drawn
            // at a mirrored position.
            m_font.enabled = false;
        }
        else
        {
            // エスケープボタン押した時は非表示
            if (GUIPlayerEscapeButton.IsActive)
            {
                m_font.enabled = false;
                return;
            }
            else
            {
                m_font.enabled = true;
            }

            // Viewport coordinates are converted to sprite space and z replaced with m_fontPosZ
            // for draw depth.
            Vector3 pos = SpriteObject.ViewPortToSpritePosition(viewPos);
            pos.z = m_fontPosZ;
            m_font.position = pos;
        }
    }

	// 状態
    public enum State
    {
        Init,
        Main,
        Destroy,
    }

    public State m_state;

    // 表示する文字
    private SystemFont m_font;

    // 対象
    public PlayerControl m_target;
    private Transform m_targetTransform;

    private bool m_initEnd;
}
