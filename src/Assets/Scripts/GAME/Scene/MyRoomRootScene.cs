/*
 * Runs the my-room hub menu. It starts the room BGM, waits for a menu button press and fades for
 * FADE_TIME seconds. It then pops the scene for Back or pushes the chosen weapon, item, parameter
 * or armor screen. Only the first press is kept, and after dispatching, the scene stays in
 * WaitBreak, which Update does not handle.
 */
using UnityEngine;

public sealed class MyRoomRootScene : MonoBehaviour {
	public const float FADE_TIME = 0.5f;
	private float 		  m_timer = 0.0f;
		
	private enum State
	{
		Init = 0,
		Fade,
		End,
		WaitBreak,
	}	// State
	
	private State 	m_state;
	
	private enum PushButton
	{
		Invalid = 0,
		Back,							// メインメニューへ
		WeaponSetting,					// 武器設定
		ItemSetting,					// アイテム設定
		ParameterSetting,				// パラメーターアップ設定
		ArmorSetting,					// 防具設定
	}	// PushButton

	// ボタン押してないときに入る値
	private PushButton m_pushButton_NoTouch = PushButton.Invalid;

	/// <summary>
	/// The setter stores a value only while Invalid is stored, so the first press wins and later
	/// presses, even in the same frame, are ignored; nothing resets it.
	/// </summary>
	private PushButton pushButton
	{
		get{ return this.m_pushButton_NoTouch; }
		set{if(this.m_pushButton_NoTouch==PushButton.Invalid){this.m_pushButton_NoTouch = value;}}
	}
	
	private void Awake() {
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		
		//BGMはこのシーンだけ違う曲
		SoundManager.instance.PlayBGM(SoundID.BGM_MY_ROOM);
	}
	
	private void Start() {
		LoadingDisp.needDispRequest = false;
		
		SceneManager.instance.OnStartMyRoomScene();
	}
	
	/// <summary>
	/// Nothing advances while PlayerData.instance is null.
	/// </summary>
	private void Update() {
		if(PlayerData.instance == null) {
			return;
		}
		switch(this.m_state) {
		case State.Init:
			this.UpdateInit();
			break;
		case State.Fade:
			this.UpdateFade();
			break;
		case State.End:
			this.UpdateEnd();
			break;
		}
	}
	
	private void UpdateInit() {
		if (this.pushButton != PushButton.Invalid){
			this.m_state = State.Fade;
			LoadingDisp.needDispRequest = true;
			this.m_timer = (0.0f);
		}
	}
	
	private void UpdateFade() {
		this.m_timer = this.m_timer + (Time.deltaTime);
		
		// Example: with FADE_TIME 0.5 and frames of 0.2 seconds, the third frame reaches 0.6 and
		// ends the fade.
		if (this.m_timer >= FADE_TIME) {
			this.m_state = State.End;
		}
	}
	
	/// <summary>
	/// Sets WaitBreak before dispatching so the push or pop runs only once.
	/// </summary>
	private void UpdateEnd() {
		this.m_state = State.WaitBreak;
		
		switch(this.pushButton) {
		case PushButton.Back:
			SceneManager.instance.PopScene();
			break;
		case PushButton.WeaponSetting:
			//BGMはループなので変える必要ない
			SceneManager.instance.PushRoomWeapon();
			break;
		case PushButton.ItemSetting:
			//BGMはループなので変える必要ない
			SceneManager.instance.PushRoomItem();
			break;
		case PushButton.ParameterSetting:
			//BGMはループなので変える必要ない
			SceneManager.instance.PushRoomParam();
			break;
		case PushButton.ArmorSetting:
			//BGMはループなので変える必要ない
			SceneManager.instance.PushRoomArmor();
			break;
		}
	}
	
	private void OnButtonBackPush(GameObject _sender) {
		this.pushButton = PushButton.Back;
	}
	
	private void OnButtonWeaponSettingPush(GameObject _sender) {
		this.pushButton = PushButton.WeaponSetting;
	}
	
	private void OnButtonItemSettinPush(GameObject _sender) {
		this.pushButton = PushButton.ItemSetting;
	}

	private void OnButtonParamPush(GameObject _sender) {
		this.pushButton = PushButton.ParameterSetting;
	}
	
	private void OnButtonArmorSettingPush(GameObject _sender) {
		this.pushButton = PushButton.ArmorSetting;
	}
}
