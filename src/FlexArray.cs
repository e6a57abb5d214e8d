/*
 * Growable array made of a backing array, its allocated size and a count of used slots. PushBack
 * adds DEFAULT_SIZE slots whenever the array is full, and erasing shifts later items down without
 * shrinking the array. Reads by index are checked only against the backing array, not the used
 * count.
 */
using System;

/// <summary>
/// ArrayList的な動的配列
/// 独自クラスなのは、世代やユーザーごとに使い方が違っている部分などもあるから。
/// </summary>
public sealed class FlexArray<Type>
{
	//--- 定数 ---//
	private const int DEFAULT_SIZE					= 4;	// 4/8, 16 size etc..
	//--- 変数 ---//
	private Type[] m_array;
	private int m_allocateSize;
	private int m_useSize;

	public FlexArray()
	{
		Init( DEFAULT_SIZE );
	}
	public FlexArray( int _allocSize )
	{
		Init( _allocSize );
	}

	/// <summary>
	/// 主に使用しているサイズを返す
	/// </summary>
	public int Length
	{
		get
		{
			return m_useSize;
		}
	}

	public int length
	{
		get
		{
			return Length;
		}	
	}

	/// <summary>
	/// いま確保してあるサイズを返す。
	/// 使用している数は含まないので注意
	/// </summary>
	public int capacity
	{
		get
		{
			return m_allocateSize;
		}
	}
	

	/// <summary>
	/// Setting an index at or past the used count raises the count to index+1, so any slots skipped
	/// count as used and keep whatever they held; the index must still be below capacity.
	/// </summary>
	public Type this[int _i]
	{
		get
		{
			return m_array[_i];
		}
		set
		{
			if( _i >= m_useSize )
			{
				m_useSize = _i+1;
			}
			m_array[_i] = value;
		}
	}

	public System.Collections.Generic.IEnumerator<Type> GetEnumerator()
	{
		int _i = 0;
		while( _i < m_useSize )
		{
			yield return m_array[ _i ];
			++_i;
		}
	}

	// 末尾にｐｕｓｈ追加
	public void PushBack( Type _value )
	{
		// Grows by 4 each time: ten pushes into a new FlexArray() resize at the 5th and 9th,
		// ending at capacity 12.
		if( m_useSize >= m_allocateSize )
		{
			// リサイズ必要
			Resize( m_allocateSize+DEFAULT_SIZE );
		}
		m_array[ m_useSize ] = _value;
		++m_useSize;
	}

	// Pop
	public Type Pop()
	{
		// On an empty array the read at index -1 throws.
		Type t = m_array[ m_useSize-1 ];
		EraseIndex(m_useSize-1);
		return t;
	}

	public void EraseAll()
	{
		// Only resets the count; old values stay in the backing array until overwritten.
		m_useSize = 0;
	}

	// 指定indexを削除
	public void EraseIndex( int _index )
	{
		// Only an empty array is guarded; an index at or past the last used slot shifts nothing
		// but still lowers the count by one.
		if( m_useSize <= 0 )
		{
			return;
		}
		for( int i = _index; i < (m_useSize-1); ++i )
		{
			m_array[i] = m_array[i+1];
		}
		--m_useSize;
	}

	public void EraseFindFirst( Type _t )
	{
		for( int i = 0; i < m_useSize; ++i ){
			// Equals is called on the stored item, so a null element of a reference type throws
			// NullReferenceException.
			if( m_array[i].Equals(_t)){
				EraseIndex(i);
				break;
			}
		}
	}
	
	public void EraseFindAll( Type _t )
	{
		for( int i = 0; i < m_useSize; ++i ){
			if( m_array[i].Equals(_t)){
				EraseIndex(i);
				// Steps back so the item just shifted into slot i is checked too.
				--i;
			}
		}
	}
	
	public int Find( Type _t )
	{
		for( int i = 0; i < m_useSize; ++i ){
			if( m_array[i].Equals(_t)){
				return i;
			}
		}
		return -1;
	}
	
	// 使用している数に関係なく指定数値で埋める
	public void Fill( Type _t )
	{
		// Fills the whole capacity and leaves the used count unchanged.
		for( int i = 0; i < m_allocateSize; ++i )
		{
			m_array[i] = _t;
		}
	}

	public void Resize( int _size )
	{
		Type[] array = new Type[ _size ];
		// Copies only the used slots; a size below the used count makes Array.Copy throw.
		Array.Copy( m_array, array, m_useSize );
		m_array = array;
		m_allocateSize = _size;
	}

	//--- private ---//

	// 初期化
	private void Init( int _allocSize )
	{
		m_array = new Type[_allocSize];
		m_allocateSize = _allocSize;
		m_useSize = 0;
	}

};
