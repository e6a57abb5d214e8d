/*
 * TrickInt and TrickFloat hold an int or float whose bytes live XOR-masked inside a TrickBase,
 * instead of in a plain field. Every Value get converts the masked bytes back through
 * BitConverter, and every set masks the new bytes. Operators and implicit conversions go through
 * Value, so these types can stand in for int and float. Each result is a new struct written
 * through the setter. As structs, copies carry their own masked bytes.
 */
using UnityEngine;

public struct TrickInt
{
	public int Value
	{
		get
		{
			// Read returns a fresh unmasked array, and ClearArray zeroes it once the value has
			// been converted.
			byte[] _array = m_base.Read();
			int _value = System.BitConverter.ToInt32( _array, 0 );
			m_base.ClearArray( _array );

			return _value;
		}
		set
		{
			// GetBytes on an int always gives four bytes, matching the size TrickBase.Write
			// expects.
			byte[] _array = System.BitConverter.GetBytes( value );
			m_base.Write( _array );
			m_base.ClearArray( _array );
		}
	}

	// Object.Equals() オーバーライド
	public override bool Equals( object _obj ) {
		// キャスト可能か確認
		if( !( _obj is float ) )
		{
			return false;
		}
		float _com = ( float )_obj;
		return Value == _com;
	}

	// Object.GetHashCode() オーバーライド
	public override int GetHashCode() {
		return Value.GetHashCode();
	}

	// Object.ToString() オーバーライド
	public override string ToString()
	{
		return Value.ToString();
	}
	
	public string ToString( string _param )
	{
		return Value.ToString( _param );
	}

	public static bool operator==( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value == _v2.Value;
	}
	
	public static bool operator!=( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value != _v2.Value;
	}

	public static bool operator>( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value > _v2.Value;
	}
	
	public static bool operator>=( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value >= _v2.Value;
	}
	
	public static bool operator<( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value < _v2.Value;
	}
	
	public static bool operator<=( TrickInt _v1, TrickInt _v2 )
	{
		return _v1.Value <= _v2.Value;
	}

	/// <summary>
	/// Arithmetic runs on plain int values. Overflow wraps, as in the default unchecked context.
	/// </summary>
	public static TrickInt operator+( TrickInt _v1, int _v2 )
	{
		TrickInt _ret = new TrickInt();

		_ret.Value = _v1.Value + _v2;

		return _ret;
	}

	public static TrickInt operator+( TrickInt _v1, TrickInt _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value + _v2.Value;
		
		return _ret;
	}

	public static TrickInt operator-( TrickInt _v1, int _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value - _v2;
		
		return _ret;
	}

	public static TrickInt operator-( TrickInt _v1, TrickInt _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value - _v2.Value;
		
		return _ret;
	}

	public static TrickInt operator*( TrickInt _v1, int _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value * _v2;
		
		return _ret;
	}

	public static TrickInt operator*( TrickInt _v1, TrickInt _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value * _v2.Value;
		
		return _ret;
	}

	/// <summary>
	/// Integer division truncates toward zero (7/2 = 3, -7/2 = -3), and a zero divisor throws
	/// DivideByZeroException.
	/// </summary>
	public static TrickInt operator/( TrickInt _v1, int _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value / _v2;
		
		return _ret;
	}

	public static TrickInt operator/( TrickInt _v1, TrickInt _v2 )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _v1.Value / _v2.Value;
		
		return _ret;
	}
	
	/// <summary>
	/// Returns a new struct. C# assigns it back to the operand for both prefix and postfix use.
	/// </summary>
	public static TrickInt operator++( TrickInt _c )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _c.Value + 1;
		
		return _ret;
	}

	public static TrickInt operator--( TrickInt _c )
	{
		TrickInt _ret = new TrickInt();
		
		_ret.Value = _c.Value - 1;
		
		return _ret;
	}

	public static implicit operator int( TrickInt _src )
	{
		return _src.Value;
	}

	/// <summary>
	/// Lets an int literal or expression be assigned directly, with the bytes masked as they are
	/// stored.
	/// </summary>
	public static implicit operator TrickInt( int _src )
	{
		TrickInt _ret = new TrickInt();
		_ret.Value = _src;
		
		return _ret;
	} 
	
	/// <summary>
	/// The stored value exists only as these masked bytes.
	/// </summary>
	private TrickBase m_base;
}

public struct TrickFloat
{
	public float Value
	{
		get
		{
			byte[] _array = m_base.Read();
			float _value = System.BitConverter.ToSingle( _array, 0 );
			m_base.ClearArray( _array );
			
			return _value;
		}
		set
		{
			// A float also converts to four bytes, and ToSingle in the getter reverses this on the
			// same platform.
			byte[] _array = System.BitConverter.GetBytes( value );
			m_base.Write( _array );
			m_base.ClearArray( _array );
		}
	}
	
	// Object.Equals() オーバーライド
	public override bool Equals( object _obj ) {
		// キャスト可能か確認
		if( !( _obj is float ) )
		{
			return false;
		}
		float _com = ( float )_obj;
		return Value == _com;
	}
	
	// Object.GetHashCode() オーバーライド
	public override int GetHashCode()
	{
		return Value.GetHashCode();
	}
	
	// Object.ToString() オーバーライド
	public override string ToString()
	{
		return Value.ToString();
	}
	
	public string ToString( string _param )
	{
		return Value.ToString( _param );
	}
	
	/// <summary>
	/// Standard float equality, so a NaN value compares unequal even to itself.
	/// </summary>
	public static bool operator==( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value == _v2.Value;
	}
	
	public static bool operator!=( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value != _v2.Value;
	}
	
	public static bool operator>( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value > _v2.Value;
	}
	
	public static bool operator>=( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value >= _v2.Value;
	}
	
	public static bool operator<( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value < _v2.Value;
	}
	
	public static bool operator<=( TrickFloat _v1, TrickFloat _v2 )
	{
		return _v1.Value <= _v2.Value;
	}
	
	public static TrickFloat operator+( TrickFloat _v1, float _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value + _v2;
		
		return _ret;
	}
	
	public static TrickFloat operator+( TrickFloat _v1, TrickFloat _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value + _v2.Value;
		
		return _ret;
	}
	
	public static TrickFloat operator-( TrickFloat _v1, float _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value - _v2;
		
		return _ret;
	}
	
	public static TrickFloat operator-( TrickFloat _v1, TrickFloat _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value - _v2.Value;
		
		return _ret;
	}
	
	public static TrickFloat operator*( TrickFloat _v1, float _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value * _v2;
		
		return _ret;
	}
	
	public static TrickFloat operator*( TrickFloat _v1, TrickFloat _v2 )
	{
		TrickFloat _ret = new TrickFloat();
		
		_ret.Value = _v1.Value * _v2.Value;
		
		return _ret;
	}
	
	public static implicit operator float( TrickFloat _src )
	{
		return _src.Value;
	}

	public static implicit operator TrickFloat( float _src )
	{
		TrickFloat _ret = new TrickFloat();
		_ret.Value = _src;

		return _ret;
	}

	private TrickBase m_base;
}

/**
 * トリックチート対策として，簡易暗号を組み込んだクラス.
 */
public struct TrickBase
{
	/// <summary>
	/// Each of the four stored bytes is XORed with its own constant. XOR with the same constant
	/// twice restores the byte, so Read exactly undoes Write.
	/// </summary>
	private const byte key1 = 0x7b;
	private const byte key2 = 0x05;
	private const byte key3 = 0xff;
	private const byte key4 = 0x57;

	private const int ARRAY_SIZE = 4;

	// 簡易的に，intとfloatで使うことを想定
	private byte m_byte1;
	private byte m_byte2;
	private byte m_byte3;
	private byte m_byte4;

	public void Write( byte[] _array )
	{
		// A wrong size is only logged. Only indexes 0 to 3 are stored afterward.
		if( _array.Length != ARRAY_SIZE )
		{
			DebugUtil.LogError( "ArraySize = " + _array.Length.ToString() );
		}

		m_byte1 = ( byte )( _array[ 0 ] ^ key1 );
		m_byte2 = ( byte )( _array[ 1 ] ^ key2 );
		m_byte3 = ( byte )( _array[ 2 ] ^ key3 );
		m_byte4 = ( byte )( _array[ 3 ] ^ key4 );	
	}
	
	public byte[] Read()
	{
		// Returns a new array on every call, and callers are expected to clear it with ClearArray
		// after use.
		byte[] _array = new byte[ 4 ];

		_array[ 0 ] = ( byte )( m_byte1 ^ key1 );
		_array[ 1 ] = ( byte )( m_byte2 ^ key2 );
		_array[ 2 ] = ( byte )( m_byte3 ^ key3 );
		_array[ 3 ] = ( byte )( m_byte4 ^ key4 );

		return _array;
	}

	public void ClearArray( byte[] _work )
	{
		// Overwrites the first four entries with zero so the unmasked bytes do not remain in the
		// temporary array.
		_work[0] = _work[1] = _work[2] = _work[3] = 0;
	}
}
