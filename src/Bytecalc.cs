/*
 * Static helpers that write and read integers as little-endian bytes, check a buffer for all zeros
 * and read 4-bit values. Methods that take a ref offset advance it by the bytes or nibbles they
 * use, so repeated calls walk through one buffer.
 */
using System.Net.Sockets;


/// <summary>
/// バイト値計算,エンディアン設定/逆変換
/// </summary>
public class Bytecalc {

	// エンディアン変換，バイト値計算
	public static void _int_to_byte(uint _uindata, ref byte[] pByte, ref int _ofst) {
		// Least significant byte first: 0x12345678 is written as 78 56 34 12 at _ofst to _ofst+3.
		pByte[_ofst+3] = (byte)((_uindata >> 24) & 0xff);
		pByte[_ofst+2] = (byte)((_uindata >> 16) & 0xff);
		pByte[_ofst+1] = (byte)((_uindata >> 8) & 0xff);
		pByte[_ofst+0] = (byte)((_uindata >> 0) & 0xff);
		_ofst += 4;
	}

	public static void _int_to_byte(int _indata, ref byte[] pByte, ref int _ofst) {
		pByte[_ofst+3] = (byte)((_indata >> 24) & 0xff);
		pByte[_ofst+2] = (byte)((_indata >> 16) & 0xff);
		pByte[_ofst+1] = (byte)((_indata >> 8) & 0xff);
		pByte[_ofst+0] = (byte)((_indata >> 0) & 0xff);
		_ofst += 4;
	}

	public static int _byte_to_int(ref byte[] pByte, ref int _ofst) {
		// Builds the value from the low 7 bits of the top byte, then restores the sign bit with
		// OR, so bytes FF FF FF FF read back as -1.
		int _intVal = (pByte[_ofst+3] & 0x7F);
		_intVal = (_intVal << 8) + pByte[_ofst + 2]; 
		_intVal = (_intVal << 8) + pByte[_ofst + 1]; 
		_intVal = (_intVal << 8) + pByte[_ofst + 0];
		if ( (pByte[_ofst + 3] & 0x80) > 0 ){
			_intVal = _intVal | unchecked((int)0x80000000);
		}
		_ofst += 4;
		return _intVal;
	}
	/// <summary>
	/// Same decoding fixed at offset 0, with no offset to advance.
	/// </summary>
	public static int _byte_to_int(byte[] pByte ) {
		int _intVal = (pByte[0+3] & 0x7F);
		_intVal = (_intVal << 8) + pByte[0 + 2]; 
		_intVal = (_intVal << 8) + pByte[0 + 1]; 
		_intVal = (_intVal << 8) + pByte[0 + 0];
		if ( (pByte[0 + 3] & 0x80) > 0 ){
			_intVal = _intVal | unchecked((int)0x80000000);
		}
		return _intVal;
	}

	public static ushort _byte_to_ushort(ref byte[] pByte, ref int _ofst) {
		int _intVal = pByte[_ofst+1];	// MSB
		_intVal = (_intVal << 8) + pByte[_ofst + 0];
		_ofst += 2;
		return (ushort)(_intVal);
	}
	/// <summary>
	/// Null gives false, while an empty array gives true.
	/// </summary>
	public static bool _isAll0( byte[] pByte ) {
		if( null == pByte ){
			return false;
		}
		for( int i = 0; i < pByte.Length; i++ ){
			if( pByte[i] != 0 ){
				return false;
			}
		}
		return true;
	}
	
	// バイトの値から、ニブル値を取得
	public static byte get4bit( ref byte[] pByte, ref int _pt4 ) {
		int _tmp = ((int)pByte[_pt4 / 2]);
		if ( (_pt4 % 2) != 0 ) {
			_tmp = _tmp >> 4;
		}
		byte _rtn = (byte)(_tmp & 0x0f);
		_pt4++;
		return _rtn;
	}
}
