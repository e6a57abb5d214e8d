/*
 * Shows where a member is next to their name: either a lobby icon, or a room icon with a one- or
 * two-digit number. It does this by switching sprite names and turning the three sprites' game
 * objects on or off.
 */
using UnityEngine;

/// <summary>
/// Name横状態表示
/// </summary>
public sealed class GUILoginUserNameIcon : MonoBehaviour
{
	public UISprite m_spriteRoomIcon;
	public UISprite m_spriteRoomNo_1;
	public UISprite m_spriteRoomNo_10;

	// 可視化設定
	public bool visible
	{
		set
		{
			SetVisible(m_spriteRoomIcon, value);
			SetVisible(m_spriteRoomNo_1, value);
			SetVisible(m_spriteRoomNo_10, value);
		}
	}

	// 可視化ヘルパー
	private void SetVisible(UISprite _sprite, bool _visible)
	{
		if(_sprite != null)
		{
			// A sprite reference left unset is ignored here instead of throwing.
			_sprite.gameObject.active = _visible;
		}
	}
	
	// ヘルパー 移動
	public void Move(Vector3 _move)
	{
	}

	public void SetRoom(int _roomNo)
	{
		visible = true;
		// The digits come from integer division. For example, room 12 shows ones "2" and tens "1".
		// Room 7 gets a tens sprite of "0", which is then hidden.
		m_spriteRoomNo_1.spriteName = "user_status_num_" + (_roomNo % 10).ToString();
		m_spriteRoomNo_10.spriteName = "user_status_num_" +(_roomNo / 10).ToString();
		
		m_spriteRoomIcon.spriteName = "user_status_room";
		
		// 10番台は表示しない
		if(_roomNo < 10)
		{
			SetVisible(m_spriteRoomNo_10, false);
		}
		

	}

	// LOBBY表示
	public void SetLobby()
	{
		// This hides all three sprites first, then shows only the room icon with the lobby sprite,
		// so no digits remain from an earlier room.
		visible = false;
		SetVisible(m_spriteRoomIcon, true);
		m_spriteRoomIcon.spriteName = "user_status_lobby";
	}


	void Awake () {



	}
	
	void Start () {
	
	}

	void Update () {
	
	}
}
