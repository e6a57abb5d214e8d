/*
 * Job selection screen that lets the player pick one of four jobs from a radio button group, shows
 * the matching sprites, detail text and stat values, and tells the parent scene which job is
 * chosen. StartSelect shows the screen and fills every display for the current choice. Update then
 * moves through Init, Start and Main until End or Back, which callers poll through isEnd and
 * isBack. Button callbacks only set flags, which UpdateMain reads. Each radio change casts the
 * group's index to SelectIndex, maps it to a PlayerBaseParam.Job and refreshes every display from
 * it.
 */
using UnityEngine;

//===========================================================================
/// <summary>
/// キャラメイク：職業決定
/// </summary>
//===========================================================================
public sealed class CharaMakeJobSelect : MonoBehaviour
{
    /// <summary>
    /// Init and Back do nothing in Update. Start shows the controls and moves to Main within one
    /// frame. Main watches the button flags. End and Back are final states that only isEnd and
    /// isBack report.
    /// </summary>
    public enum State
    {
        Init = 0,
        Start,
        Main,
        End,
        Back,
    }

    enum AbilityType
    {
        Move = 0,
        ItemDraw,
        Recover,
        Trap,
        Rigid,
        Max,	// 要素数
    }

    /// <summary>
    /// The order must match the radio group's indices, because OnSelectChangeJob casts currentIndex
    /// straight to this type. It is also used as the row of FirstStatus.
    /// </summary>
    enum SelectIndex
    {
        VAN = 0,
        JAG,
        SCO,
        STR,
        MAX,
    }

    enum AbilityRank
    {
        A = 0,
        B,
        C,
        D,
        N,
    }

    private const int ABILITY_TYPE_MAX = 5;
    /// <summary>
    /// The number of columns in each FirstStatus row, and so the number of m_firstStatusText
    /// entries UpdateParameter writes.
    /// </summary>
    private const int STATUS_MAX       = 4;

    public MenuDragButton m_okButton;
    public MenuDragButton m_cancelButton;
    public MenuRadioButtonGroup m_radioButton;

    /// <summary>
    /// Indexed by radio index. UpdateCommonSprite shows only the entry equal to currentIndex, and
    /// null slots are skipped.
    /// </summary>
    public SpriteObject[] m_spriteCommonJob;

    public SpriteObject[] m_spriteLabel;
    
    public SpriteObject m_spriteJobInfoBase;
    public SpriteObject m_spriteAbilityGraphBase;
    /// <summary>
    /// UpdateAbilityGraph shows entry 0, 1, 2 or 3 for Vanguard, Jaganote, Scout or Strider without
    /// a null check, so those four slots must be filled. HideAbilityGraph tolerates nulls.
    /// </summary>
    public SpriteObject[] m_spriteAbilityGraph;

    public MenuDragButton m_jobInfoButton;
    public MenuDragButton m_jobInfoCloseButton;
    public SystemFont m_fontJobInfoDetail;


    public Vector3 m_abilityTextTop;
    public Vector3 m_abilityTextInterval;
    public float m_abilityTextScale;


    /// <summary>
    /// Must hold at least STATUS_MAX entries, written in column order from the FirstStatus row of
    /// the chosen job.
    /// </summary>
    public SystemFont[] m_firstStatusText;
    /// <summary>
    /// Entries 0 to 3 receive the growth rates for MaxHP, Heal, OverBoost and Agility, in that
    /// order.
    /// </summary>
    public SystemFont[] m_growthStatusText;

    public Vector3 m_firstParamTopPos;
    public Vector3 m_firstParamInterval;

    /// <summary>
    /// Set by OnPushButtonNext and OnPushButtonBack. Update clears both at the end of every frame,
    /// so a push only has effect if the next Update finds the state in Main. Otherwise it is
    /// dropped.
    /// </summary>
    private bool m_pushNext = false;
    private bool m_pushBack = false;
    /// <summary>
    /// Not cleared by Update or EndSelect. If the panel was open when the screen closed, UpdateMain
    /// shows it again after the next StartSelect.
    /// </summary>
    private bool m_showJobDetail = false;

    private State m_state = State.Init;
    private SelectIndex m_selectJob = SelectIndex.VAN;
    /// <summary>
    /// May stay null. It is set by Init or StartSelect, and OnSelectChangeJob writes the job to it
    /// only when it is non-null.
    /// </summary>
    private CharaMakeScene m_parent = null;

    /// <summary>
    /// One row per SelectIndex (VAN, JAG, SCO, STR) and one column per status text. For example,
    /// SCO is row 2, so the texts show 5, 10, 20, 10.
    /// </summary>
    private static readonly int[,] FirstStatus = {
               { 10, 20, 10, 5 },
               { 20, 10,  5, 10 },
               {  5, 10, 20, 10 },
               { 10,  5, 10, 20 },
	};

    //===========================================================================
    /// <summary>
    /// セレクト終了かどうか
    /// </summary>
    //===========================================================================
    public bool isEnd
    {
        get { return m_state == State.End; }
    }

    //===========================================================================
    /// <summary>
    /// メニューに戻るボタンが押されたかどうか
    /// </summary>
    //===========================================================================
    public bool isBack
    {
        get { return m_state == State.Back; }
    }

    //===========================================================================
    /// <summary>
    /// 選択している職業
    /// </summary>
    //===========================================================================
    public PlayerBaseParam.Job selectPlayerJob
    {
        get
        {
            // Any value outside the four jobs, such as MAX or an index of -1 or 4 cast from the
            // radio group, falls through to Vanguard.
            switch (m_selectJob)
            {
                case SelectIndex.VAN:
                    return PlayerBaseParam.Job.Vanguard;
                case SelectIndex.JAG:
                    return PlayerBaseParam.Job.Jaganote;
                case SelectIndex.SCO:
                    return PlayerBaseParam.Job.Scout;
                case SelectIndex.STR:
                    return PlayerBaseParam.Job.Strider;
            }

            return PlayerBaseParam.Job.Vanguard;
        }
    }

    //===========================================================================
    /// <summary>
    /// 共通選択を更新
    /// </summary>
    //===========================================================================
    public void UpdateCommonSprite()
    {
        // The radio index is compared directly with the array index. With an index of -1 every
        // entry is hidden.
        DebugUtil.LogIxravio("current = " + m_radioButton.currentIndex);
        for (int i = 0; i < m_spriteCommonJob.Length; ++i)
        {
            if (m_spriteCommonJob[i] == null)
            {
                continue;
            }

            m_spriteCommonJob[i].visible = (m_radioButton.currentIndex == i);
        }
    }

    //===========================================================================
    /// <summary>
    /// 開始
    /// </summary>
    //===========================================================================
    public void StartSelect(CharaMakeScene _parent)
    {
        // The next Update runs UpdateStart, which moves to Main. m_selectJob is kept from any
        // earlier run, so all displays are refreshed for the previous choice.
        m_state = State.Start;
        m_parent = _parent;
        SetVisible(true);

        m_jobInfoButton.visible = true;
        UpdateCommonSprite();
        UpdateAbility();
        UpdateAbilityGraph();
    }

    //===========================================================================
    /// <summary>
    /// 終了
    /// </summary>
    //===========================================================================
    void EndSelect()
    {
        // Hides the radio group and the detail panel but leaves m_showJobDetail and m_selectJob as
        // they are. SetVisible(false) is called after this to hide the labels.
        m_radioButton.visible = false;
        m_jobInfoButton.visible = false;
        m_spriteJobInfoBase.visible = false;
        m_jobInfoCloseButton.visible = false;
        m_fontJobInfoDetail.visible = false;
    }

    //===========================================================================
    /// <summary>
    /// 開始時呼び出し
    /// </summary>
    //===========================================================================
    void Awake()
    {
        // UpdateAbility reads MENU strings, so the text groups must be loaded here, before
        // StartSelect can run.
        m_state = State.Init;
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.CHARA_MAKE);
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.AVATAR_FACE);
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
    }

    //===========================================================================
    /// <summary>
    /// 初回の生存フレーム時に一度だけ呼び出し
    /// </summary>
    //===========================================================================
    void Start()
    {
        // Wires every button to a callback that only changes a flag or the selection. The work
        // happens later in Update or in the Update* helpers.
        m_radioButton.onSelectChange += OnSelectChangeJob;
        m_okButton.onPush += OnPushButtonNext;
        m_cancelButton.onPush += OnPushButtonBack;
        m_jobInfoButton.onPush += OnPushButtonJobDetailShow;
        m_jobInfoCloseButton.onPush += OnPushButtonJobDetailClose;

        m_jobInfoCloseButton.visible = false;

        m_spriteJobInfoBase.visible = false;
        m_fontJobInfoDetail.visible = false;

        for (int i = 0; i < m_spriteCommonJob.Length; ++i)
        {
            if (m_spriteCommonJob[i] == null)
            {
                continue;
            }

            m_spriteCommonJob[i].visible = false;
        }
        
        // Ability
        HideAbilityGraph();
        // If StartSelect ran before this Start, UpdateStart shows the labels and radio group again
        // on the next frame. The common sprites and graph hidden above only come back on the next
        // selection change.
        SetVisible(false);
    }

    //===========================================================================
    //===========================================================================
    private void HideAbilityGraph()
    {
        // Null entries are skipped, so partly filled arrays are tolerated here.
        foreach(var graph in m_spriteAbilityGraph)
        {
            if (graph != null)
            {
                graph.visible = false;
            }
        }
    }

    //===========================================================================
    //===========================================================================
    public void Init(CharaMakeScene _parent)
    {
        // Only records the parent. The state stays unchanged until StartSelect.
        m_parent = _parent;
    }

    //===========================================================================
    /// <summary>
    /// 選択を変更したときコールバック
    /// </summary>
    //===========================================================================
    void OnSelectChangeJob(MenuRadioButtonGroup _radio)
    {
        // The cast is not range-checked. selectPlayerJob maps unknown values to Vanguard. Displays
        // are refreshed before the parent is told the new job.
        m_selectJob = (SelectIndex)_radio.currentIndex;
        DebugUtil.LogIxravio("select Style " + m_selectJob + "(" + selectPlayerJob + ")");
        UpdateAbility();
        UpdateCommonSprite();
        UpdateAbilityGraph();

        if (m_parent != null)
        {
            m_parent.job = selectPlayerJob;
        }
    }

    //===========================================================================
    //===========================================================================
    void SetVisible(bool _enable)
    {
        // Each label is dereferenced without a null check, so the array may not contain empty
        // slots.
        foreach (SpriteObject obj in m_spriteLabel)
        {
            obj.visible = _enable;
        }

        m_radioButton.visible = _enable;
        m_jobInfoButton.visible = _enable;
    }

    //===========================================================================
    /// <summary>
    /// 毎更新処理
    /// </summary>
    //===========================================================================
    void Update()
    {
        // Back and Init have no case, so both states leave the object idle apart from the flag
        // reset below.
        switch (m_state)
        {
            case State.Init:
                break;
            case State.Start:
                UpdateStart();
                break;
            case State.Main:
                UpdateMain();
                break;
            case State.End:
                UpdateEnd();
                break;
        }

        // Resetting here makes each push last at most one Update. Presses that arrive while the
        // screen is not in Main never carry over to a later start.
        m_pushNext = false;
        m_pushBack = false;
    }

    //===========================================================================
    /// <summary>
    /// 始まり
    /// </summary>
    //===========================================================================
    private void UpdateStart()
    {
        SetVisible(true);
        m_state = State.Main;
    }

    //===========================================================================
    /// <summary>
    /// 本処理
    /// </summary>
    //===========================================================================
    private void UpdateMain()
    {
        // If both buttons were pushed before the same Update, Next wins and the state becomes End.
        if (m_pushNext)
        {
            m_state = State.End;
            EndSelect();
            SetVisible(false);
            return;
        }
        if (m_pushBack)
        {
            m_state = State.Back;
            EndSelect();
            SetVisible(false);
            return;
        }

        // Applied every frame, so the detail sprite, close button and text always follow
        // m_showJobDetail while in Main.
        m_spriteJobInfoBase.visible = m_showJobDetail;
        m_jobInfoCloseButton.visible = m_showJobDetail;
        m_fontJobInfoDetail.visible = m_showJobDetail;
    }

    //===========================================================================
    /// <summary>
    /// 終わり
    /// </summary>
    //===========================================================================
    private void UpdateEnd()
    {
    }

    private void UpdateAbilityGraph()
    {
        // Hides all graphs first, so exactly one graph stays visible for a known job and none for
        // any other value.
        HideAbilityGraph();

        switch (selectPlayerJob)
        {
        case PlayerBaseParam.Job.Vanguard:
            m_spriteAbilityGraph[0].visible = true;
            break;

        case PlayerBaseParam.Job.Jaganote:
            m_spriteAbilityGraph[1].visible = true;
            break;

        case PlayerBaseParam.Job.Scout:
            m_spriteAbilityGraph[2].visible = true;
            break;

        case PlayerBaseParam.Job.Strider:
            m_spriteAbilityGraph[3].visible = true;
            break;
        }


    }

    //===========================================================================
    /// <summary>
    /// 能力表示更新
    /// </summary>
    //===========================================================================
    public void UpdateAbility()
    {
        //  job説明
        switch (selectPlayerJob)
        {
            // Each job reads its own MENU string id into the detail text. The ids do not follow
            // the enum order, because Scout uses 190 and Jaganote uses 191.
            case PlayerBaseParam.Job.Vanguard:
                m_fontJobInfoDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 189);
                break;
            case PlayerBaseParam.Job.Jaganote:
                m_fontJobInfoDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 191);
                break;
            case PlayerBaseParam.Job.Scout:
                m_fontJobInfoDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 190);
                break;
            case PlayerBaseParam.Job.Strider:
                m_fontJobInfoDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 192);
                break;
        }
        // Both calls return without doing anything. Only UpdateParameter changes the display here.
        UpdateWeaponSlot();
        UpdateWeaponAction();

        UpdateParameter();
    }

    //===========================================================================
    /// <summary>
    /// 武器スロット数
    /// </summary>
    //===========================================================================
    void UpdateWeaponSlot()
    {
    }

    //===========================================================================
    /// <summary>
    /// 武器アクション数
    /// </summary>
    //===========================================================================
    void UpdateWeaponAction()
    {
    }
    
    /// <summary>
    /// パラメータ表示更新
    /// </summary>
    void UpdateParameter()
    {
        // pos is converted and stepped by m_firstParamInterval in the loop, but the texts are not
        // moved by it.
        Vector3 pos = SpriteObject.ScreenPositionToSpritePosition (m_firstParamTopPos);
        
        // 職性能の初期値
        int idx = (int)m_selectJob;
        for(int i=0; i<STATUS_MAX; ++i)
        {
            // Row idx comes from the cast of m_selectJob. For VAN (row 0) the texts read 10, 20,
            // 10, 5.
            int param = FirstStatus[idx,i];
            m_firstStatusText[i].text = param.ToString();
            pos += m_firstParamInterval;
        }
        
        // 成長値を取得し表示
        m_growthStatusText[0].text = PlayerBaseParam.GrowthRate(selectPlayerJob, GameConst.PlayerParamKind.MaxHP).ToString();
        m_growthStatusText[1].text = PlayerBaseParam.GrowthRate(selectPlayerJob, GameConst.PlayerParamKind.Heal).ToString();
        m_growthStatusText[2].text = PlayerBaseParam.GrowthRate(selectPlayerJob, GameConst.PlayerParamKind.OverBoost).ToString();
        m_growthStatusText[3].text = PlayerBaseParam.GrowthRate(selectPlayerJob, GameConst.PlayerParamKind.Agility).ToString();
    }
    

    //===========================================================================
    //===========================================================================
    void OnPushButtonJobDetailShow(MenuDragButton _button)
    {
        // Only sets the flag. UpdateMain shows or hides the panel on its next Main frame.
        m_showJobDetail = true;
    }
    void OnPushButtonJobDetailClose(MenuDragButton _button)
    {
        m_showJobDetail = false;
    }

    void OnPushButtonNext(MenuDragButton _button)
    {
        // Read by UpdateMain on the next Update and cleared at the end of that Update.
        m_pushNext = true;
    }

    void OnPushButtonBack(MenuDragButton _button)
    {
        m_pushBack = true;
    }
}
