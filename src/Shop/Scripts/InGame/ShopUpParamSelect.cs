/*
 * Declares the data for a screen where the player picks which weapon stat to reinforce. It
 * contains the result and stat enums, a private screen-state enum, white and red font materials, a
 * message window prefab, and ParamButton. ParamButton is a struct that groups one row's text
 * meshes and button with the row's credit and item cost. Its methods switch a row between the
 * at-limit display, the cannot-reinforce display, and back to the normal material.
 */
using System;
using UnityEngine;

/// <summary>
/// 強化項目を選択する画面
/// </summary>
public sealed class ShopUpParamSelect : MonoBehaviour 
{
    //------------------------------------------------------------------------
    // enum
    //------------------------------------------------------------------------
    public enum Result
    {
        Invalid,
        Ok,
        Cancel
    }

    public enum StatusType
    {
        ATTACK,
        RAPID_FIRE,
        RESPONSE,

        /// <summary>
        /// MAX equals 3, the count of stats declared before it.
        /// </summary>
        MAX
    }

    //------------------------------------------------------------------------
    // 内部クラス
    //------------------------------------------------------------------------

    // 各項目表示用ボタン
    private struct ParamButton
    {
        public TextMesh     fontBefore; //強化前
        public TextMesh     fontAfter;  //強化後
        public TextMesh     fontRate;   //成功確率
        public TextMesh     fontCregit; //必要クレジット
        public TextMesh     fontItemPoint;  // 必要ポイント
        public MenuDragButton  button;    //ボタン
        public uint         needCregit; // 強化に必要なクレジット
        public uint         needItem; // 強化に必要なアイテム

        // 上限に達した時の表示
        public void SetMaxDisp(Material _material)
        {
            // Puts MENU text 70 in the after column with the given material, and blanks the rate,
            // credit and point columns.
            fontAfter.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 70);
            fontAfter.renderer.material = _material;
            fontRate.text = string.Empty;
            fontCregit.text = string.Empty;
            fontItemPoint.text = string.Empty;
        }

        // 強化できない時の表示
        public void SetNotReinforceDisp()
        {
            // Copies the current value into the after column so it reads as no change; the
            // material is left as it was.
            fontAfter.text = fontBefore.text;
            fontRate.text = string.Empty;
            fontCregit.text = string.Empty;
            fontItemPoint.text = string.Empty;
        }

        // 上限ではない時の表示戻し
        public void SetNoMaxDisp(Material _material)
        {
            // Only restores the material; the caller must write the texts again, since SetMaxDisp
            // blanked them.
            fontAfter.renderer.material = _material;
        }
    }

    //------------------------------------------------------------------------
    // フィールド
    //------------------------------------------------------------------------

    // メッセージウィンドウプレハブ
    public UnityEngine.Object m_messageBoxPrefab;

    // 文字の色
    public Material m_fontWhiteMaterial;
    public Material m_fontRedMaterial;

    // メッセージウィンドウをカメラからどの程度手間に表示させるか
    private const float MESSAGE_WINDOW_DISP_Z = 5.0f;

    public void CloseRequest()
    {

    }

    //---------------------------------------------------------------------------
    // ステートマシン
    //---------------------------------------------------------------------------
    private enum State
    {
        Init,
        Main,
        ConfirmStart,

        Confirm, // 所持金確認

        ErrorMessageWait,// 所持金不足のエラーメッセージ

        End
    }
}
