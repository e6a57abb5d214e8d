/*
 * Runs a face-choice step. A radio group picks which face sprite to show, and the parent scene's
 * faceSetNo is set from it. Awake sets Init, and Start subscribes the handlers and hides the
 * radio, the labels and every face sprite. StartSelect stores the parent, enters Start and
 * refreshes the face preview. The next Update shows the controls, choosing the male or female
 * label set from the parent's isMale, and moves to Main. In Main, pushes recorded by the handlers
 * lead to End or Back, which isEnd and isBack report.
 */
using UnityEngine;

public sealed class CharaMakeHairSelect : MonoBehaviour
{
    /// <summary>
    /// Init lasts until StartSelect, and Start lasts for one frame. End does nothing, and Back has
    /// no case in Update, so both are final.
    /// </summary>
    public enum State
    {
        Init,
        Start,
        Main,
        End,
        Back,
    }

    public bool isEnd
    {
        get { return m_state == State.End; }
    }

    public bool isBack
    {
        get { return m_state == State.Back; }
    }

    //=============================================================
    public MenuRadioButtonGroup m_radioButton;
    public MenuDragButton       m_buttonNext;
    public MenuDragButton       m_buttonBack;
    public SpriteObject[]       m_spriteCommonFace = null;
    public SpriteObject[]       m_spriteLabel = null;
    public SpriteObject[]       m_spriteLabelFemale = null;

    //=============================================================
    //=============================================================
    public void StartSelect( CharaMakeScene _parent )
    {
        m_state = State.Start;
        m_parent = _parent;
        // The preview is refreshed at once, while the radio and labels only appear on the next
        // Update.
        UpdateCommonSprite();
    }

    public void UpdateCommonSprite()
    {
        for (int i = 0; i < m_spriteCommonFace.Length; ++i )
        {
            if (m_spriteCommonFace[i] == null)
            {
                continue;
            }
            // For example, with currentIndex 1, only element 1 is visible.
            m_spriteCommonFace[i].visible = (m_radioButton.currentIndex == i);
        }
    }


    private void Awake()
    {
        m_state = State.Init;
    }
    
    private void Start()
    {
        m_radioButton.onSelectChange            +=new MenuRadioButtonGroup.ButtonEvent(this.OnRadioButtonchange);
        m_buttonNext.onPush += new MenuDragButton.ButtonEvent(this.OnPushButtonNext);
        m_buttonBack.onPush += new MenuDragButton.ButtonEvent(this.OnPushButtonBack);
        // Here m_parent is still null, so isMale defaults to true, but with _enable false every
        // label is hidden anyway.
        SetVisible(false);

        // SetVisible does not touch the face sprites, so they are hidden here one by one; null
        // slots are skipped.
        for(int i = 0; i < m_spriteCommonFace.Length; ++i)
        {
            if(m_spriteCommonFace[i] == null)
            {
                continue;
            }
            m_spriteCommonFace[i].visible = false;
        }
    }

    void SetVisible(bool _enable)
    {
        m_radioButton.visible = _enable;

        bool isMale = true;
        if(m_parent!=null)
        {
            isMale = m_parent.isMale;
        }

        foreach(SpriteObject spriteObject in m_spriteLabel)
        {
            if(spriteObject==null)
            {
                continue;
            }
            // For example, with _enable true and a female parent, the labels in m_spriteLabel hide
            // and those in m_spriteLabelFemale show; with _enable false, both sets hide.
            spriteObject.visible = _enable && isMale;
        }
        foreach(SpriteObject spriteObject in m_spriteLabelFemale)
        {
            if(spriteObject==null)
            {
                continue;
            }
            spriteObject.visible = _enable && (!isMale);
        }
    }

    private void Update()
    {   // 毎フレーム
        switch (m_state)
        {
            case State.Init:
                break;
            case	State.Start:
                UpdateStart();
                break;
            case	State.Main:
                UpdateMain();
                break;
            
            case	State.End:
                UpdateEnd();
                break;
            
		}
        // Clearing the flags after the switch means each push counts for one frame only; pushes
        // that arrive outside Main are lost.
        m_pushNext = false;
        m_pushBack = false;
    }


    void UpdateStart()
    {
        // Showing the controls is put off to this first Update after StartSelect, so the parent's
        // isMale is read at that point.
        SetVisible(true);
        m_state = State.Main;
    }

    void UpdateMain()
    {
        // Next takes priority over Back when both were pushed in the same frame.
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

    void UpdateEnd() 
    {  
    }

    private void OnRadioButtonchange(MenuRadioButtonGroup _radio)
    {
        UpdateCommonSprite();
        // faceSetNo is one-based: index 0 gives 1 and index 2 gives 3. m_parent is used without a
        // null check, so this relies on StartSelect having run before any radio change.
        m_parent.faceSetNo = _radio.currentIndex+1;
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
    CharaMakeScene m_parent = null;
    State m_state = State.Init;
    bool m_pushNext = false;
    bool m_pushBack = false;
}
