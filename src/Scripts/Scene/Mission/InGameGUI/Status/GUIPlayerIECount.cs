/*
 * Fades in a numeric counter of StageStatic.localItemElementCount whenever that count changes,
 * keeps it on screen for m_dispTime after the last change, then fades it out. Update drives a
 * four-state machine, Idle, Fade, Main and FadeEnd, in a loop: a handler returns false to let the
 * new state run within the same frame and true to stop for this frame. UpdateSprite turns the
 * count into per-digit sprites and SetAlpha applies one alpha to the base and every digit.
 */
using UnityEngine;

// IE表示クラス
public sealed class GUIPlayerIECount : MonoBehaviour
{
    // 表示数字の最大値
    public int m_maxDisp = 9999;

    // フェード時間
    public float m_fadeTime = 0.5f;
    // 表示時間(ステータスが変化しなかった場合)
    public float m_dispTime = 3.0f;

    // IE画像
    public UISprite m_spriteBase;
    public UISprite[] m_spriteCount;

    // 情報
    private float m_timer;
    /// <summary>
    /// Defaults to Idle, so the counter starts hidden until the count first differs from
    /// m_oldCount.
    /// </summary>
    private State m_state;
    /// <summary>
    /// Last count drawn; comparing against it is how every state detects a change.
    /// </summary>
    private int m_oldCount;

    // 状態
    enum State
    {
        Idle,
        Fade,
        Main,
        FadeEnd,
    }

	// 初期化
	public void Start ()
    {
        m_oldCount = 0;
        // Starts fully transparent; with m_oldCount 0, a count of 0 never triggers a fade-in.
        SetAlpha(0.0f);
	}

	// アップデート
    void Update()
    {
        bool end = false;
	    // Loops until a handler returns true; Idle and FadeEnd return false after switching to
	    // Fade so the fade starts in the same frame.
	    while(!end)
        {
            switch (m_state)
            {
                    // 待機
                case State.Idle:
                    end = UpdateIdle();
                    break;
                    // フェードイン
                case State.Fade:
                    end = UpdateFade();
                    break;
                    // 表示中
                case State.Main:
                    end = UpdateMain();
                    break;
                    // フェードアウト
                case State.FadeEnd:
                    end = UpdateFadeEnd();
                    break;
                default:
                    // Ends the loop on an unknown state value instead of spinning forever.
                    end = true;
                    break;
            }
        }
	}

    // 待機
    private bool UpdateIdle()
    {
        // IE数に変化が無ければ帰る
        if (m_oldCount == StageStatic.localItemElementCount)
        {
            return true;
        }

        // Timer restarts at 0 for the fade-in, and the digits are set before the first alpha step.
        m_timer = 0.0f;
        m_oldCount = StageStatic.localItemElementCount;
        m_state = State.Fade;
        UpdateSprite();

        return false;
    }

    // フェードイン
    private bool UpdateFade()
    {
        // Alpha is timer / m_fadeTime; e.g. with a 0.5 s fade, 0.2 s in gives 0.4.
        m_timer += Time.deltaTime;
        float t = m_timer / m_fadeTime;

        // IE数の変動をチェック
        if (m_oldCount != StageStatic.localItemElementCount)
        {
            m_oldCount = StageStatic.localItemElementCount;
            UpdateSprite();
        }

        // フェード終了判定
        bool end = false;
        if (t >= 1.0f)
        {
            t = 1.0f;
            end = true;
        }

        SetAlpha(t);

        // フェードが終了していたら表示待機状態に移行
        if (end)
        {
            m_state = State.Main;
            // The timer is reused from zero as the display countdown in Main.
            m_timer = 0.0f;
        }

        return true;
    }

    // 表示中
    private bool UpdateMain()
    {
        // IE数に変化があったら初期化して表示状態継続
        if (m_oldCount != StageStatic.localItemElementCount)
        {
            UpdateSprite();
            m_oldCount = StageStatic.localItemElementCount;
            // Each change restarts the m_dispTime countdown, so the counter stays visible while
            // the count keeps changing.
            m_timer = 0.0f;
        }

        m_timer += Time.deltaTime;

        // 待機タイマーを過ぎていたらフェードアウトに移行
        if (m_timer >= m_dispTime)
        {
            m_timer = 0.0f;
            m_state = State.FadeEnd;
        }

        return true;
    }

    // フェードアウト
    private bool UpdateFadeEnd()
    {
        // IE数に変化があったら初期化してフェードイン状態に移行
        if (m_oldCount != StageStatic.localItemElementCount)
        {
            // The timer is not reset, so the fade-in resumes from the fade-out's elapsed time,
            // e.g. 0.1 s into a 0.5 s fade-out (alpha 0.8) continues at about alpha 0.2;
            // UpdateFade records the new count in this same frame.
            m_state = State.Fade;
            return false;
        }

        m_timer += Time.deltaTime;
        float t = m_timer / m_fadeTime;

        // 終了判定
        bool end = false;
        if (t >= 1.0f)
        {
            t = 1.0f;
            end = true;
        }

        // Alpha runs from 1 down to 0 as t goes from 0 to 1.
        SetAlpha(1.0f - t);

        if (end)
        {
            // Back in Idle the counter is fully transparent, though its digit sprites stay
            // enabled.
            m_state = State.Idle;
            m_timer = 0.0f;
        }
        return true;
    }

    // スプライトを更新
    private void UpdateSprite()
    {
        // 表示数字の最大数を超えていたら上限値に変更
        int count = StageStatic.localItemElementCount;
        // Caps the value shown; e.g. 12345 with the default cap shows 9999.
        if(count > m_maxDisp)
        {
            count = m_maxDisp;
        }

        int disp = 0;

        // スプライトを更新
        for (int i = 0; i < m_spriteCount.Length;i++)
        {
            // 指定された数値を表示
            m_spriteCount[i].spriteName = "ie_num_" + (count % 10);
            // Index 0 is the ones place: each step shows count % 10 and then divides by 10, e.g.
            // 305 sets 5, 0, 3 on indices 0, 1, 2.
            m_spriteCount[i].enabled = true;
            count /= 10;

            // 表示中の一番大きい桁数を保存
            disp = i;

            // 表示している必要が無ければここでスプライト表示を中止
            if(count <= 0)
            {
                // Stops after the highest non-zero digit; a count of 0 still shows a single 0 at
                // index 0.
                break;
            }
        }

        // 表示する必要のない桁を非表示にする
        for (int i = (disp + 1); i < m_spriteCount.Length; i++)
        {
            // Digits above the highest one written are disabled, so leading zeros never show.
            m_spriteCount[i].enabled = false;
        }
    }

    // 透明度を変更する
    private void SetAlpha(float _t)
    {
        // One white color with the given alpha is shared, replacing any tint on the base and
        // digits.
        Color color = new Color(1.0f, 1.0f, 1.0f, _t);

        m_spriteBase.color = color;
        foreach (var push in m_spriteCount)
        {
            push.color = color;
        }
    }
}
