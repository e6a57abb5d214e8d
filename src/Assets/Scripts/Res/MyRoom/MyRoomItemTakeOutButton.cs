/**
	MyRoomItemTakeOutButton.cs
	マイルーム取り出しボタン
*/

//#################################################################################################
// ▼インポート
//#################################################################################################

using UnityEngine;
using System;

//#################################################################################################
// ▼クラス定義
//#################################################################################################

// マイルームの取り出し専用ボタン
public sealed class MyRoomItemTakeOutButton : MonoBehaviour 
{

	// エラータイプ
	public int ERROR_TYPE_INVALID;					// エラーなし
	/// <summary>
	/// These fields are public, so values set in the inspector override these defaults.
	/// ERROR_TYPE_INVALID defaults to 0.
	/// </summary>
	public int ERROR_TYPE_TAKE_MATERIAL = 1;		// マテリアルを取り出した

	// スクリプトに設置するパラメータ
	public GameObject m_warningObject = null;							// ワーニングオブジェクト
	public string m_warningFunction = string.Empty;						// ワーニング関数

	//---------------------------------------------------------------------
	// ドロップを受けたら、取り出し（アイテムボックス→手持ち）
	//---------------------------------------------------------------------
	private void OnDropItemBoxSingle( ItemBoxSingle _itemSingle )
	{
		// _itemSingle.index is what MoveFromItemBox receives as its first argument.
		int paletteNo = _itemSingle.index;
		switch(_itemSingle.itemParam.type)
		{
		// Armor and materials are never moved. Instead, the configured warning handler is sent
		// ERROR_TYPE_TAKE_MATERIAL; with no handler configured, the drop does nothing.
		case ItemParam.Type.ARMOR:
		case ItemParam.Type.MATERIAL:
			if(m_warningObject != null && !string.IsNullOrEmpty(m_warningFunction))
			{
				m_warningObject.SendMessage( m_warningFunction, ERROR_TYPE_TAKE_MATERIAL );
			}
			break;
		default:
			// Any other item type is moved from the item box into the active character's palette.
			PlayerDataItemPalette id = PlayerData.instance.ActiveCharacterData.itemPalette;
			id.MoveFromItemBox( paletteNo, PlayerData.instance.itemBox, OnlineBehaviour.Instance() );
			break;
		}
	}
	//---------------------------------------------------------------------
	// ドロップを受けたら、アイテムボックスに残す（手持ち→アイテムボックス）
	//---------------------------------------------------------------------
	private void OnDropItemBagSingle( int _paletteNo )
	{
		// This is the opposite direction: the palette entry at _paletteNo goes back into the item
		// box.
		PlayerData.instance.ActiveCharacterData.itemPalette.MoveToItemBox( _paletteNo, PlayerData.instance.itemBox, OnlineBehaviour.Instance() );
	}
}
