/*
 * Fixed-capacity circular FIFO. front indexes the oldest element and tail the next slot to write,
 * and tail of -1 means empty. tail equal to front means full, and PushBack then overwrites the
 * oldest element. foreach works through the GetEnumerator method, which walks from front for Count
 * elements.
 */
using UnityEngine;
using System.Collections;

/**
*
* RingBuffer.cs
*
*/
public sealed class RingBuffer<Type>
{
	public static bool stb_enable_dump = false;
	//------------------------------------------------------------
	public RingBuffer()
	{
		Init( DEFAULT_SIZE );
	}
	
	public RingBuffer( int _size )
	{
		Init( _size );
	}

	//------------------------------------------------------------
	public int Next()      { return _next( tail ); }
	/// <summary>
	/// When front &lt; tail, Count is tail minus front. Otherwise it wraps: with size 16, front 14
	/// and tail 2, it gives 2+16-14 = 4. When full, tail equals front, so Count equals the
	/// capacity.
	/// </summary>
	public int Count()     { return tail < 0 ? 0 : (front < tail ? (tail-front) : (tail+alloc_size-front)); }
	public int FrontIndex() {return front; }
	//------------------------------------------------------------
	public bool PushBack( Type _obj )
	{
		bool _pushed = false;
		
		// Full: front advances past the oldest element, which this write then overwrites. The
		// return value reports the loss.
		if( tail == front )
		{
			_pushed = true;
			front = _next( front );
		}
		
		// First push after empty starts at slot 0, matching front, which Init and PopFront reset
		// to 0.
		if( tail < 0 )
		{
			tail = 0;
		}
		
		array[tail] = _obj;
		tail = Next();
		
		return _pushed;
	}

	public bool PopFront( ref Type _obj )
	{
		if( tail < 0 )
		{
			return false;
		}

		_obj = array[front];

		front = _next( front );

		// Popping the last element restores the empty state (front 0, tail -1), which Count and
		// PushBack depend on.
		if( front == tail )
		{	// 空
			front = 0;
			tail = -1;
		}

		return true;
	}

	public Type FrontObject()
	{
		return array[front];
	}

	public IEnumerator GetEnumerator() {
		// Count is read once at the start, so the walk covers the elements present when
		// enumeration began.
		int			count = Count();
		int			cursor = front;
		
		for( int i = 0; i < count; i++ )
		{
			yield return array[cursor];
			
			cursor = _next( cursor );
		}
	}

	/// <summary>
	/// Returns true if an Equals match already exists. Otherwise it appends and returns false, and
	/// that append may evict the oldest element when full.
	/// </summary>
	public bool FindorPushback( Type _obj )
	{
		foreach( Type _target in this )
		{
			if( _target.Equals( _obj ) )
			{
				return true;
			}
		}
		PushBack( _obj );
		
		return false;
	}

	private void Init( int _size )
	{
		array = new Type[_size];
		alloc_size = _size;
		front = 0;
		tail = -1;
	}
	
	private int _next( int _n ) {
		// Advances an index, wrapping to 0 at the end of the array.
		return (alloc_size <= _n + 1) ? 0 : (_n + 1);
	}

	//for Debug.
	public void Dump()
	{
		if( RingBuffer<Type>.stb_enable_dump )
		{
			int _cou = 0;
			foreach( Type _work in this )
			{
				Debug.Log( "[RBDump]" + _cou.ToString( "D3" ) + " = " + _work + " Count= " + Count() + " Front=" + FrontIndex() );
				_cou++;
			}
		}
	}
	//------------------------------------------------------------
	private const int DEFAULT_SIZE = 16;

	private Type[]		array;
	private int			alloc_size;
	private int			front;
	private int			tail;
}
