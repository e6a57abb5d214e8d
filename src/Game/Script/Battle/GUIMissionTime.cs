/*
 * Shows the remaining mission time as one of twelve clock sprites when the mission has a
 * TIME_UP_SECOND factor; without one, it hides the sprites and destroys itself.
 */
using UnityEngine;

/*
 * GUIMissionTime.cs 
 */

public sealed class GUIMissionTime : MonoBehaviour
{
	private const int MAX_DEVIDE = 12;
	public UISprite m_sprite;
	public UISprite m_spriteBase;

	public float m_divideTime = 60.0f;

	private MissionFactor m_dispFactor;

	void Start ()
	{
		MissionScene missionScene = MissionScene.instance;
		MissionFactor factor = missionScene.SearchFactorType(MissionFactor.FactorType.TIME_UP_SECOND);
		if (factor == null || m_sprite == null) {
			if (m_sprite != null) {
				m_sprite.gameObject.active = false;
			}
			if (m_spriteBase != null) {
				m_spriteBase.gameObject.active = false;
			}
			Destroy(gameObject);

			return;
		}
		if (m_divideTime <= 0.0f) {
			m_divideTime = 60.0f;
		}

		m_dispFactor = factor;
	}
	
	void Update ()
	{
		StageStatic stage = StageStatic.instance;
		MissionScene missionScene = MissionScene.instance;

		float max = m_dispFactor.missionMaxTime;
		float time = stage.stageTime;
		time = max - time;

		if (missionScene != null) {
			// A failed result hides the clock and stops updating it.
			if (missionScene.isResultDecide) {
				if (missionScene.result.result == MissionResult.Result.Failed) {
					m_sprite.gameObject.active = false;
		
					return;
				}
			}
		}

		m_sprite.gameObject.active = true;


		// Each m_divideTime seconds left is one step; e.g. with 60 and 150 s left, rate 2.5 gives
		// divide 2, reversed to 9, showing time_10. At 0.5 s or less, time_12 is shown.
		float rate = time/m_divideTime;

		int divide = (int)rate;
		if (divide >= MAX_DEVIDE) {
			divide = MAX_DEVIDE - 1;
		}
		if (divide < 0) {
			divide = 0;
		}
		divide = (MAX_DEVIDE - 1) - divide;

		if (time <= 0.5f) {
			m_sprite.spriteName = "time_12";
		}else {
			m_sprite.spriteName = "time_" + (divide + 1).ToString("D2");
		}
	}
}
