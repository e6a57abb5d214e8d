/*
 * Wraps a rank button made of child sprites and a MenuDragButton. Awake caches the children by
 * name, Start hides every sprite, and Init shows the rank digits and stores the rank as the
 * button's item number. SetLockDisp switches the base sprite to the lock texture coordinates and
 * makes the button inactive.
 */
using UnityEngine;

public sealed class MissionRankButton : MonoBehaviour {
  //------------------------------
  // インスペクタ指定可能変数
  public int m_texNormalLeft;   // 通常テクスチャ座標
  public int m_texNormalTop;
  public int m_texLockLeft;     // ロック時テクスチャ座標
  public int m_texLockTop;
  public SpriteObject m_spriteBase;
  private MenuDragButton m_button;

  //------------------------------
  // フィールド変数
  private SpriteObject[] m_spriteAll;
  private SpriteObject m_spriteRank_1;
  private SpriteObject m_spriteRank_10;

  //------------------------------
  // プロパティ
  public bool visible
  {
    set
    {
      foreach (SpriteObject sprite in m_spriteAll)
      {
        sprite.visible = value;
      }
    }
  }

  //------------------------------

  public void Move(Vector3 _offset)
  {
    foreach (SpriteObject sprite in m_spriteAll)
    {
      sprite.position += _offset;
    }
  }

  public void Init(int _rank)
  {
    MissionSelectRoomButton.InitMissionRankSprite(_rank, m_spriteRank_1, m_spriteRank_10);
    // itemNo then carries the rank number, and it stays readable and writable through the itemNo
    // property.
    m_button.itemNo = _rank;
  }

  public void SetLockDisp()
  {
    m_spriteBase.leftPixelX = m_texLockLeft;
    m_spriteBase.topPixelY = m_texLockTop;
    m_button.isActive = false;
  }

  //------------------------------
  // ボタンタップ時のイベントハンドラ
  public MenuDragButton.ButtonEvent onPush
  {
    set
    {
      m_button.onPush = value;
    }

    get
    {
      return m_button.onPush;
    }
  }

  public int itemNo
  {
    get
    {
      return m_button.itemNo;
    }
    set
    {
      m_button.itemNo = value;
    }
  }

  //------------------------------
  // 初期化
  void Awake()
  {
    m_button = transform.FindChild("Button").GetComponent<MenuDragButton>();
    // This collects every SpriteObject under this object, including both rank digit sprites, so
    // visible and Move act on the whole button at once.
    m_spriteAll = transform.GetComponentsInChildren<SpriteObject>();
    m_spriteRank_1 = transform.FindChild("SpriteRank_1").GetComponent<SpriteObject>();
    m_spriteRank_10 = transform.FindChild("SpriteRank_10").GetComponent<SpriteObject>();
  }

  void Start()
  {
    visible = false;
  }
}
