/*
 * Writes a score into NGUI digit sprites, with the ones digit at index 0, naming each "socre_num_"
 * plus its digit and deactivating slots past the digit count.
 */
using UnityEngine;

public sealed class ResultScoreNGUI : MonoBehaviour
{
	//-------------------------------------------------------
	//	const.
	//-------------------------------------------------------
	const int		MAX_NUMBER	= 99999999;						//!< 表示できる最大の数.
	
	public UISprite[] m_socre;
	
	public int m_setScore;

    public int GetKeta(int _score)
    {
        // Gives the same digit count as ResultScore.GetKeta: 0 gives 1, 100 gives 3.
        if (_score > MAX_NUMBER)
        {
            _score = MAX_NUMBER;
        }

        int keta = 1;
        int decs = 10;

        while (_score >= decs)
        {
            decs *= 10;
            keta++;
        }

        return keta;
    }

    public void SetScore(int _score)
    {
        m_setScore = _score;

        int keta = GetKeta(_score);

        int score = _score;

        for (int i = 0; i < m_socre.Length; i++)
        {
            // A null slot is skipped without taking a digit, so the next slot shows the digit this
            // one would have shown.
            if (m_socre[i] == null)
            {
                continue;
            }

            if (i >= keta)
            {
                m_socre[i].gameObject.active = false;
                continue;
            }
            else
            {
                m_socre[i].gameObject.active = true;

                int tmpScore = score % 10;

                score /= 10;

                m_socre[i].spriteName = "socre_num_" + tmpScore;
            }
        }
    }
}
