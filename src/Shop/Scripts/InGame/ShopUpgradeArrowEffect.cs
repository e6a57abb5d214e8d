/*
 * Shows an arrow sprite when StartDisp is called and hides it once DISP_TIME (two seconds) of
 * Time.deltaTime has accumulated in Update.
 */
using UnityEngine;

/// <summary>
/// 上昇データを矢印で示すエフェクト
/// </summary>
public sealed class ShopUpgradeArrowEffect : MonoBehaviour 
{
    private const float DISP_TIME = 2f; // 表示時間

    private enum State
    {
        Idle,
        Active
    }


    public UISprite m_sprite;
    private State m_state;

    private float m_timer;

	void Awake () 
    {
        // Replaces any inspector-assigned sprite with the UISprite on this object, so Hide
        // deactivates this object and its Update stops.
        m_sprite = GetComponent<UISprite>();
    }
	
	void Update () 
    {
        switch (m_state)
        {
        case State.Active:
            UpdateActive();
            break;
        }
	}

    // 状態更新
    void UpdateActive()
    {
        m_timer += Time.deltaTime;
        // The timer only advances while the state is Active, and StartDisp resets it to zero.
        if ( m_timer >= DISP_TIME )
        {
            // 表示終わり
            Hide();
        }

    }

    // 非表示に
	public void Hide()
	{
        m_state = State.Idle;
        m_sprite.gameObject.active = false;
	}

    // 表示開始
	public void StartDisp()
	{
        m_state = State.Active;
        m_sprite.gameObject.active = true;
        m_timer = 0;
    }

}
