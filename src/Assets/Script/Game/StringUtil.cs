/*
 * Decodes a fixed-size UTF-16LE byte field up to its first all-zero two-byte unit.
 */
using UnityEngine;

/// <summary>
/// 文字列の共通処理.
/// </summary>
public sealed class StringUtil
{
	/// <summary>
	/// サーバーのデータベースの文字列（UTF-16LE、後ろはNULで埋められている）を文字列にする。
	/// 最初のNUL文字の手前までを返す。
	/// </summary>
	public static string GetDataBaseString( byte[] _bytes )
	{
		int length = 0;
		// Scans two bytes at a time for a zero code unit. A trailing odd byte is never included,
		// and with no zero the whole even-length span is decoded. For example, six bytes whose
		// third unit is zero give length 4, which is two characters. A null array throws when
		// Length is read.
		while ( length + 1 < _bytes.Length && ( _bytes[length] != 0 || _bytes[length + 1] != 0 ) ) {
			length += 2;
		}
		return System.Text.Encoding.Unicode.GetString( _bytes, 0, length );
	}
}
