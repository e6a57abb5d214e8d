/*
 * Draws the player's health bar by scaling two sprites horizontally: m_sprite by hit points over
 * maximum and m_spriteHeal by the heal-max value over maximum, each relative to the x scale
 * recorded in Start. Update redraws only when the watched values differ from the last ones seen,
 * and Start seeds those with -1 so the first frame redraws. Start also shows the active
 * character's name when player data exists and removes the component when the sprite or player is
 * missing.
 */
using UnityEngine;

public sealed class GUIPlayerLife : MonoBehaviour
{
    public UISprite m_sprite;
    public UISprite m_spriteHeal;
    public GUIPlayerController m_playerController;

    public PlayerControl m_player;
    private float m_scaleLifeFirst;
    private float m_scaleRedFirst;

    TrickFloat m_playerLifeOld;
    TrickFloat m_playerLifeHealMaxOld;
    TrickFloat m_playerLifeOldForHealMax;

    private SystemFont m_playerName;

    public float m_debug;

	// Use this for initialization
	void Start ()
    {
        // Read before the null check, so m_playerController itself must be assigned.
        m_player = m_playerController.playerControl;

        if (m_sprite == null || m_player == null)
        {
            DebugUtil.LogError("Player or Sprite is null");
            Destroy(gameObject);
            return;
        }

        m_scaleLifeFirst = m_sprite.transform.localScale.x;
        m_scaleRedFirst = m_spriteHeal.transform.localScale.x;

        // Expects a child object named "name" carrying a SystemFont.
        m_playerName = transform.FindChild("name").GetComponent<SystemFont>();

        // プレイヤー名
        if(PlayerData.exist)
        {
            m_playerName.text = PlayerData.instance.ActiveCharacterData.name;
        }

        // Seeded with -1 so the first Update differs from any non-negative hit point value and
        // draws both bars.
        m_playerLifeOld = -1;
        m_playerLifeHealMaxOld = -1;
        m_playerLifeOldForHealMax = -1;
	}
	
	// Update is called once per frame
	void Update ()
    {
        float nowLife = m_player.hitPoint;

	    if(m_playerLifeOld != nowLife)
        {
            m_playerLifeOld = nowLife;
            float maxLife = m_player.hitPointMax;
            float life = nowLife/maxLife;

            // The cached value is already updated, so with a non-positive maximum this frame draws
            // nothing and returns before UpdateHealMax as well.
            if(maxLife <= 0.0f)
            {
                return;
            }
            // E.g. 30 of 120 hit points gives 0.25, so the bar is a quarter of its initial width.
            life = Mathf.Clamp(life, 0.0f, 1.0f);

            m_debug = life;

            Vector3 scale = m_sprite.transform.localScale;
            scale.x = m_scaleLifeFirst * life;
            m_sprite.transform.localScale = scale;
        }

        UpdateHealMax();
	}

    private void UpdateHealMax()
    {
        // Also redraws when hit points change, although only hitPointHealMax and hitPointMax feed
        // the scale.
        if (m_playerLifeHealMaxOld == m_player.hitPointHealMax 
            && m_playerLifeOldForHealMax == m_player.hitPoint)
        {
            return;
        }

        m_playerLifeHealMaxOld = m_player.hitPointHealMax;
        m_playerLifeOldForHealMax = m_player.hitPoint;
        float maxLife = m_player.hitPointMax;
        float life = m_player.hitPointHealMax / maxLife;

        if (maxLife <= 0.0f)
        {
            return;
        }
        life = Mathf.Clamp(life, 0.0f, 1.0f);

        Vector3 scale = m_spriteHeal.transform.localScale;
        scale.x = m_scaleRedFirst * life;
        m_spriteHeal.transform.localScale = scale;
    }
}
