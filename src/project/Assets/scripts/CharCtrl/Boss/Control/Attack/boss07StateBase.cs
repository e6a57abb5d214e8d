/*
 * Shared shell for boss07 states that holds the control, forwarding Update to Exec and LateUpdate
 * to LateExec.
 */
using UnityEngine;

public class boss07StateBase
{
	protected boss07Control		m_Control;

	public boss07StateBase( boss07Control _control )
	{
		m_Control = _control;
	}

	public virtual void Init()
	{
	}

	public virtual void Finish()
	{
	}

    public virtual void Exec()
    {
    }

    public virtual void LateExec()
    {
    }

	public void Update()
	{
		Exec();
	}

	public void LateUpdate()
	{
		LateExec();
	}
}
