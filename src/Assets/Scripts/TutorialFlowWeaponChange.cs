#define DEBUG_ENABLE

using UnityEngine;

#if DEBUG_ENABLE
public sealed class TutorialFlowWeaponChange : MonoBehaviour	// class TutorialFlowWeaponChange
{
	/// <summary>
	/// 状態.
	/// </summary>
	public enum State 
	{
		/// <summary>
		/// 最初のフェーズ
		/// </summary>
		First,
		/// <summary>
		/// 武器の切り替えを待つ
		/// </summary>
		WaitWeaponChange,
		/// <summary>
		/// 2フェーズ目.
		/// </summary>
		Second,
		/// <summary>
		/// 処理終了.
		/// </summary>
		End,
	}

	public TutorialTarget m_targetPrefab;
	public GameObject[] m_secondPhasePosition;
	public PlayerInitializer m_initializer;
	public State		m_state;

	private int m_secondPhaseWeaponNo;
	private bool m_initEnd = false;

	private void Start()
	{
		PlayerWeaponSetting[] settings = m_initializer.tutorialSetting;

		//2つ目のフェーズで指定する武器の番号を取得する
		m_secondPhaseWeaponNo = settings[1].uniqueNo[0];
	}

	private void Update()
	{
		switch ( m_state )
		{
		case State.First   : UpdateFirst   (); break;
		case State.WaitWeaponChange : UpdateWaitWeaponChange(); break;
		case State.Second  : UpdateSecond  (); break;
		}
	}

	private void UpdateFirst()
	{
		if ( TutorialTargetManager.instance.allBreak )
		{
			//第2フェーズ用のターゲット出現
			foreach ( GameObject secondPhasePosition in m_secondPhasePosition )
			{
				if ( secondPhasePosition != null )
				{
					TutorialTarget target = Instantiate( m_targetPrefab, secondPhasePosition.transform.position, secondPhasePosition.transform.rotation ) as TutorialTarget;
					target.type = TutorialTarget.Type.SpecifyWeapon ;
					target.specifyWeaponNo = m_secondPhaseWeaponNo;
				}
			}
			m_state = State.WaitWeaponChange;
		}
	}

	private void UpdateWaitWeaponChange()
	{
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		if ( player == null )
		{
			return;
		}

		if ( player.weaponManager.activeWeaponIndex == 1 )
		{
			m_state = State.Second;
		}
		else
		{
			//武器変えてね
			TutorialGUI.instance.StartWeaponChangeSprite();
		}
	}

	private void UpdateSecond()
	{
		if ( TutorialTargetManager.instance.allBreak )
		{
			MissionScene.instance.tutorialClear = true;
			m_state = State.End;
		}
	}
}
#endif
