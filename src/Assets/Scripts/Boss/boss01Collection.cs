/*
 * Scene-wide singleton that keeps a list of boss01LastRocketPunch objects; Awake sets the instance
 * and creates the list, and callers register and remove punches through it.
 */
using UnityEngine;

public class boss01Collection : MonoBehaviour
{
  // mec_stx ロケットパンチ
  private FlexArray<boss01LastRocketPunch> m_lastRocketPunch = null;
  public FlexArray<boss01LastRocketPunch> lastRocketPunchCollection
  {
      get { return m_lastRocketPunch; }
  }

  private static boss01Collection m_instance = null;
  public static boss01Collection instance
  {
    get
    {
      return m_instance;
    }
  }

	void Awake()
	{
	   m_instance = this;

    // mec_stx ロケットパンチ
    m_lastRocketPunch = new FlexArray<boss01LastRocketPunch>();
	}

  // ロケットパンチ登録
  public void AddLastRocketPunch(boss01LastRocketPunch _obj)
  {
    m_lastRocketPunch.PushBack(_obj);
	}

  // ロケットパンチ削除
	public void EraseLastRocketPunch(boss01LastRocketPunch _obj)
	{
		// Removes every entry matching the object, so a punch added twice is cleared at once.
		m_lastRocketPunch.EraseFindAll(_obj);
	}
}
