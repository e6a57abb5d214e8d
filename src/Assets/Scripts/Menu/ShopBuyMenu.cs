/*
 * Runs a four-button shop selection as a small state machine. StartSelect arms it, the next Update
 * shows the buttons and enters Main, and a push on a button or the back button ends it. Callers
 * then poll isEnd and read result.
 */
using UnityEngine;

public sealed class ShopBuyMenu : MonoBehaviour
{
	private const int SELECT_MAX = 4;

	public enum Select
	{
		Entry,
		Middle,
		HighEnd,
		Item,

		Max,

		Back,

		Invalid,
	}
	
	private enum State
	{
		Init,
		Start,
		Main,
		
		End,
	}
	private MenuDragButton[] m_button;
	private MenuDragButton m_backButton;
	private SpriteObject[] m_buttonSprite;
	
	private State m_state;
	private Select m_result;
	
	private bool m_pushBackButton;
	
	// Use this for initialization
	void Awake()
	{
		m_button = new MenuDragButton[SELECT_MAX];
		m_buttonSprite = new SpriteObject[SELECT_MAX];

        // The back button is found by name across the scene; the four selection buttons are
        // children of this object.
        m_backButton = GameObject.Find("ButtonBack").GetComponent<MenuDragButton>();

        string[] names = new string[] { "Entry", "Middle", "HighEnd", "Item" };

		for(int i=0;i<SELECT_MAX;i++)
		{
			m_button[i] = this.transform.FindChild("Button"+names[i]).GetComponent<MenuDragButton>();
			m_buttonSprite[i] = this.transform.FindChild("SpriteButton" + names[i]).GetComponent<SpriteObject>();
		}
	}
	
	void Start()
	{
		SetVisible(false);
		
		for(int i=0;i<SELECT_MAX;i++)
		{
			// itemNo is the button's index, so OnPushButton casts it straight to Select; index 2
			// gives HighEnd.
			m_button[i].itemNo = i;
		}
		
		m_backButton.onPush += OnPushBackButton;
	}
	
	void SetVisible(bool _visible)
	{
		for(int i=0;i<SELECT_MAX;i++)
		{
			m_button[i].visible = _visible;
			m_buttonSprite[i].visible = _visible;
			m_button[i].onPush += OnPushButton;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(m_state)
		{
		case State.Start:		UpdateStart();	break;
		case State.Main:		UpdateMain();	break;
		}
		
		// The flag is cleared every frame after the state step, so a back push that arrives
		// outside Main is dropped rather than kept.
		m_pushBackButton = false;
	}
	
	void UpdateStart()
	{
		SetVisible(true);
		
		m_state = State.Main;
	}
	
	void UpdateMain()
	{
		if(m_pushBackButton)
		{
			m_result = Select.Back;
		}
		
		// Invalid means nothing has been chosen yet; any other value, Back included, hides the
		// buttons and ends the menu.
		if(m_result != Select.Invalid)
		{
			m_state = State.End;
			
			SetVisible(false);
			
			return;
		}
	}
	
	public void StartSelect()
	{
		m_state = State.Start;
		m_result = Select.Invalid;
	}
	
	public bool isEnd
	{
		get{ return m_state == State.End; }
	}
	
	public Select result
	{
		get{ return m_result; }
	}
	
	void OnPushButton(MenuDragButton _button)
	{
		if(m_state != State.End)
		{
			m_result = (Select)_button.itemNo;
		}
	}
	
	void OnPushBackButton(MenuDragButton _button)
	{
		m_pushBackButton = true;
	}
}
