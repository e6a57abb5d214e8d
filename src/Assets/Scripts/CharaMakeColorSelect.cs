/*
 * Runs a color-choice step driven by a radio group and next and back buttons. Start subscribes the
 * handlers, syncs the color preview to the current radio index and hides the controls. StartSelect
 * then shows them and enters Main, where Update turns recorded button pushes into the End or Back
 * state. A caller polls isEnd or isBack to learn the outcome. If StartSelect runs before Start,
 * Start's SetVisible(false) hides the controls again.
 */
using UnityEngine;

public sealed class CharaMakeColorSelect : MonoBehaviour
{
    /// <summary>
    /// The object stays in Idle until StartSelect is called; End and Back are final, because
    /// nothing in Update moves out of them.
    /// </summary>
    enum State
    {
        Idle,
        Main,
        End,
        Back,
    }

    //=============================================================
    public bool isEnd
    {
        get { return m_state == State.End; }
    }

    public bool isBack
    {
        get { return m_state == State.Back; }
    }

    //=============================================================
    public MenuRadioButtonGroup	m_radioButton;
    public MenuDragButton			  m_nextButton;
    public MenuDragButton			  m_backButton;
    public SpriteObject[]			  m_spriteCommonColor = null;
    public SpriteObject[]			  m_spriteLabel = null;

    //=============================================================
    //=============================================================
    public void StartSelect()
    {
        SetVisible(true);
        m_state = State.Main;
    }
	public void UpdateCommonSprite()
    {
        // Only the element at the radio's current index stays visible. For example, with index 2,
        // element 2 is shown and the rest are hidden; an index outside the array hides them all.
        for (int i = 0; i < m_spriteCommonColor.Length; ++i)
        {
            if (m_spriteCommonColor[i] == null)
            {
                continue;
            }
            m_spriteCommonColor[i].visible = (i == m_radioButton.currentIndex);
        }
    }
    /// <summary>
    /// The color preview sprites are left alone here, so hiding the step does not change which
    /// preview is shown.
    /// </summary>
    public void SetVisible(bool _visible)
    {
        m_radioButton.visible = _visible;
        foreach (SpriteObject spriteObject in m_spriteLabel)
        {
            if (spriteObject != null)
            {
                spriteObject.visible = _visible;
            }
        }
    }

    public void Start()
    {
        m_radioButton.onSelectChange += new MenuRadioButtonGroup.ButtonEvent(OnSelectChange);
        m_nextButton.onPush += new MenuDragButton.ButtonEvent(this.OnPushButtonNext);
        m_backButton.onPush += new MenuDragButton.ButtonEvent(this.OnPushButtonBack);

        UpdateCommonSprite();
        SetVisible(false);
    }

    private void Update()
    {   // 毎フレーム
        switch (m_state)
        {
            case State.Idle:
                break;
            case	State.Main:
                UpdateMain();
                break;

            case State.End:
                break;

            case State.Back:
                break;
            
		}
        // The flags are cleared after the switch, so each push is read in at most one frame, and a
        // push that arrives outside Main is dropped.
        m_pushNext = false;
        m_pushBack = false;
    }
 
    void UpdateMain()
    {
        // Next is checked before Back, so if both are pushed in the same frame, the step ends in
        // End.
        if (m_pushNext)
        {
            m_state = State.End;
            this.SetVisible(false);
            return;
        }
        
        if (m_pushBack)
        {
            m_state = State.Back;
            this.SetVisible(false);
            return;
        }
    }

    void OnSelectChange(MenuRadioButtonGroup _radio)
    {
        UpdateCommonSprite();
    }

    public void OnPushButtonNext(MenuDragButton _button)
    {
        m_pushNext = true;
    }

    public void OnPushButtonBack(MenuDragButton _button)
    {
        m_pushBack = true;
    }
    

    //=============================================================
    State m_state = State.Idle;
    private bool m_pushNext;
    private bool m_pushBack;
}
