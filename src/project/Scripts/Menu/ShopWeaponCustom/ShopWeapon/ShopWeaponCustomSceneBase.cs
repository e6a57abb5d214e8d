/*
 * Base for the weapon-custom menu's scene steps. Update runs Exec and then drops the button
 * recorded by OnPushButtonMessage, so each press reaches at most one Exec call.
 */
using UnityEngine;

public class ShopWeaponCustomSceneBase
{
	public ShopWeaponCustom		m_Manager;
	public GameObject			m_Button;

	public ShopWeaponCustomSceneBase( ShopWeaponCustom _manager ) {
		m_Manager = _manager;
	}

	public virtual void Init() {

	}

	public virtual void Finish() {

	}

	public virtual void Exec() {

	}

	public virtual void LateExec() {

	}



	public void Update() {
		Exec();

		m_Button = null;
	}

	public void LateUpdate()
	{
		LateExec();
	}

	public void OnPushButtonMessage( GameObject _button ) {
		m_Button = _button;
	}

}
