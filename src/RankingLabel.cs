/*
 * Draws one row of a ranking list using sprites and system fonts. Start and SetLoadingDisp hide
 * the row's content and show only the loading sprite, and Init fills in name, score, rank and job
 * before showing them. Ranks 1 to 10 are shown as sprites from a sheet and higher ranks as text,
 * and the base sprite is picked for the player's own row, the top three, or any other row.
 * InitOffset moves every part by the same vector.
 */
using UnityEngine;

public sealed class RankingLabel : MonoBehaviour
{
	public SpriteObject m_spriteBase;
	public SpriteObject m_spriteRank;
	public SpriteObject m_spriteLoading;

	public SpriteObject m_spriteJob;

	public SystemFont m_fontName;
	public SystemFont m_fontRank;
	public SystemFont m_fontScore;
	
	void Start()
	{
	SetVisibleNormal(false);
	}

	public void SetLoadingDisp()
	{
		SetVisibleNormal(false);

	}
	private void SetVisibleNormal(bool _visible)
	{
		// The loading sprite is always the opposite of the content; the base sprite is not
		// touched, so it stays visible in both cases.
		m_spriteLoading.visible = !_visible;
		m_spriteRank.visible = _visible;
		m_fontName.visible = _visible;
		m_fontRank.visible = _visible;
		m_fontScore.visible = _visible;
		m_spriteJob.visible = _visible;
	}
	public void InitOffset(Vector3 _offset)
	{
		m_spriteBase.position = m_spriteBase.position + _offset;
		m_spriteRank.position = m_spriteRank.position + _offset;
		m_spriteJob.position = m_spriteJob.position + _offset;

		m_fontName.position = m_fontName.position + _offset;
		m_fontRank.position = m_fontRank.position + _offset;
		m_fontScore.position = m_fontScore.position + _offset;

		m_spriteLoading.position = m_spriteLoading.position + _offset;
	}
	public void Init(string _name, int _rank, int _score, bool _isMyRank, PlayerBaseParam.Job _job)
	{
		SetVisibleNormal(true);

		m_fontName.text = _name;
		// "#,0" groups thousands, so 1234567 shows as "1,234,567".
		m_fontScore.text = _score.ToString("#,0");
		DebugUtil.LogIxravio("rank = " + _rank.ToString());
		const int RANK_PIXEL_X = 840;
		// Rank sprites are 64 pixels apart on the sheet; rank 3 reads RANK_PIXEL_Y[2] = 128 at x
		// 840.
		int[] RANK_PIXEL_Y = new int[] { 0, 64, 128, 192, 256, 320, 384, 448, 512, 576 };

		// Jobs not listed here keep the previous topPixelY.
		switch (_job)
		{
			case PlayerBaseParam.Job.Vanguard:
				m_spriteJob.topPixelY = 680;
				break;
			case PlayerBaseParam.Job.Jaganote:
				m_spriteJob.topPixelY = 744;
				break;
			case PlayerBaseParam.Job.Scout:
				m_spriteJob.topPixelY = 776;
				break;
			case PlayerBaseParam.Job.Strider:
				m_spriteJob.topPixelY = 712;
				break;
		}

		// Ranks of 0 or below pass this test but fail the next one, so both the rank sprite and
		// the rank text stay visible as SetVisibleNormal(true) left them.
		if (_rank <= 10)
		{
			if (1 <= _rank)
			{
				m_fontRank.visible = false;
				m_spriteRank.visible = true;

				m_spriteRank.leftPixelX = RANK_PIXEL_X;
				m_spriteRank.topPixelY = RANK_PIXEL_Y[_rank - 1];
			}
		}
		else
		{
			m_fontRank.visible = true;
			m_spriteRank.visible = false;

			m_fontRank.text = _rank.ToString("#,0");
		}
		// The player's own row takes priority over the top-three base.
		if (_isMyRank)
		{
			m_spriteBase.leftPixelX = 0;
			m_spriteBase.topPixelY = 224;
		}
		else if (_rank <= 3)
		{
			m_spriteBase.leftPixelX = 0;
			m_spriteBase.topPixelY = 112;
		}
		else
		{
			m_spriteBase.leftPixelX = 0;
			m_spriteBase.topPixelY = 0;
		}
	}
}
