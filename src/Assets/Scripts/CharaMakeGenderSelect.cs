/*
 * Runs a gender-choice step that works out male or female from a radio group. Awake subscribes the
 * radio and next handlers and enters Active at once. Start then syncs the male and female preview
 * sprites to the radio index. StartSelect stores the parent scene and shows the controls. From
 * then on, every radio change also writes the choice into the parent's isMale. A push of the next
 * button, consumed in Update, hides the controls and reaches End, which isEnd reports.
 */
using UnityEngine;

public sealed class CharaMakeGenderSelect : MonoBehaviour
{
    /// <summary>
    /// Radio index 0 means male; any other index means female.
    /// </summary>
    const int MALE_INDEX = 0;
    enum State
    {
        Idle,
        Active,
        End,
    }

    //=============================================================
    public bool isEnd
    {
        get { return m_state == State.End; }
    }

    public bool isMale
    {
        get { return m_isMale; }
    }

    //=============================================================
    public SpriteObject m_spriteCommonMale;
    public SpriteObject m_spriteCommonFemale;
    public SpriteObject m_spriteLabelMale;
    public SpriteObject m_spriteLabelFemale;

    public MenuRadioButtonGroup m_radioButton;
    public MenuDragButton       m_nextButton;
    public MenuDragButton       m_backButton;
    public CharaMakeJobSelect   m_jobSelect;

    //=============================================================
    //=============================================================
    public void StartSelect( CharaMakeScene _parent )
    {
        m_parent = _parent;
        visible = true;
        m_state = State.Active;
    }

    /// <summary>
    /// This property can only be set. It shows or hides the radio group and both labels, but not
    /// the preview sprites, which UpdateGenderTitle controls.
    /// </summary>
    bool visible
    {
        set
        {
            m_radioButton.visible = value;
            m_spriteLabelMale.visible = value;
            m_spriteLabelFemale.visible = value;
        }
    }
    
    private void Awake()
    {   // 起動時
        m_radioButton.onSelectChange += new MenuRadioButtonGroup.ButtonEvent(this.OnRadioChange);
        this.m_nextButton.onPush += new MenuDragButton.ButtonEvent(this.OnPushButtonNext);
        m_isMale = true;
        // Because Awake already enters Active, Next pushes are consumed even before StartSelect is
        // called.
        m_state = State.Active;
    }

    private void Start()
    {
        UpdateGenderTitle();
    }
    

    private void Update()
    {   // 毎フレーム
        switch (m_state)
        {
            case State.Idle:
                UpdateIdle();
                break;
            case State.Active:
                UpdateActive();
                break;
        }
        // The flag is cleared every frame after the switch, so a push is only acted on in the
        // frame that follows it.
        m_pushNext = false;
    }

    private void UpdateIdle()
    {
        
    }
    private void UpdateActive()
    {
        if (m_pushNext)
        {
            // End is final: Update has no case for it, so the step stays finished.
            m_state = State.End;
            visible = false;
        }
    }

    private void OnRadioChange(MenuRadioButtonGroup _radio)
    {
        UpdateGenderTitle();
    }
    
    private void OnPushButtonNext(MenuDragButton _button)
    {
        m_pushNext = true;
    }
    
    void UpdateGenderTitle()
    {
        // For example, with currentIndex 1, m_isMale becomes false, so the female preview shows
        // and the male preview hides.
        m_isMale = (m_radioButton.currentIndex == MALE_INDEX);
        m_spriteCommonMale.visible = m_isMale;
        m_spriteCommonFemale.visible = !m_isMale;

        // m_parent is null until StartSelect runs, so the call made from Start only updates this
        // object's own state.
        if (m_parent != null)
        {
            m_parent.isMale = m_isMale;
        }
    }
    

    //=============================================================
    State m_state = State.Idle;					// 今の状態	

    CharaMakeScene m_parent = null;

    bool	m_isMale = true;
    bool	m_pushNext = false;
}
