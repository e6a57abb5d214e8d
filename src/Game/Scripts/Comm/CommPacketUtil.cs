/*
 * Moves integers, floats, bytes, bools and Unity vectors and quaternions between variables and a
 * byte array. CommWriter appends bytes from index 0 of an array the caller supplies and counts
 * them in size. CommReader reads forward from a start offset with its own cursor. CommSerializer
 * holds the one writer or reader passed to its constructor, so a single method that calls its
 * Serialize methods in a fixed order can both pack a record and unpack it. No field tags or
 * lengths are stored, so both sides must make the same calls with the same types in the same
 * order.
 */
using System;
using UnityEngine;

namespace CommPacketUtil
{
    /// <summary>
    /// 送受信用のシリアライザ基底クラス
    /// </summary>
    public class CommSerializer
    {
        //! 書き込み
        private CommWriter  m_writer; 

        //! 読み込み
        private CommReader  m_reader;

        //! 初期化:書き込み用
        public CommSerializer( CommWriter _writer )
        {
            // Only the writer is set, so every Serialize call packs its value and leaves the ref
            // argument unchanged.
            m_writer = _writer;
        }

        //! 初期化:読み込み用
        public CommSerializer( CommReader _reader )
        {
            // Only the reader is set, so every Serialize call overwrites the ref argument with the
            // next value from the buffer.
            m_reader = _reader;
        }

        //! 読み込み状態かどうか
        public bool isRead {
            get { return m_reader != null; }
        }

        //! 書き込み状態かどうか
        public bool isWrite {
            get { return m_writer != null; }
        }

        //! int型
        public void SerializeInt32( ref Int32 _value )
        {
            // The write branch is checked first. If the constructor was given null, both fields
            // are null and the call does nothing.
            if ( m_writer != null ) {
                m_writer.WriteInt32(_value);
            }
            if (m_reader != null) {
                _value = m_reader.ReadInt32();
            }
        }

        //! float型
        public void SerializeFloat( ref float _value )
        {
            if ( m_writer != null ) {
                m_writer.WriteFloat(_value);
            }
            if (m_reader != null) {
                _value = m_reader.ReadFloat();
            }
        }

        //! short型
        public void SerializeShort( ref Int16 _value )
        {
            if ( m_writer != null ) {
                m_writer.WriteInt16(_value);
            }
            if (m_reader != null) {
                _value = m_reader.ReadInt16();
            }
        }

        //! byte型
        public void SerializeByte( ref Byte _value )
        {
            if ( m_writer != null ) {
                m_writer.WriteByte(_value);
            }
            if (m_reader != null) {
                _value = m_reader.ReadByte();
            }
        }

        //! bool型
        public void SerializeBool( ref bool _value )
        {
            // Stored as one byte: 1 for true and 0 for false. When reading, any nonzero byte, such
            // as 0x02, gives true.
            byte boolByte = 0;
            if ( _value ) boolByte = 1;
            SerializeByte( ref boolByte ); // シリアライザが同じなら使える
            if ( m_reader != null ) {
                if (boolByte == 0) {
                    _value = false;
                } else {
                    _value = true;
                }
            }
        }

        //! Vector3型
        public void SerializeVector3( ref Vector3 _value )
        {
            // Packs 12 bytes as three floats in x, y, z order, which is the order ReadVector3
            // expects.
            if ( m_writer != null ) {
                m_writer.WriteVector3( _value );
            }

            if ( m_reader != null ) {
                _value = m_reader.ReadVector3();
            }
        }

        //! Quaternion型
        public void SerializeQuaternion( ref Quaternion _value )
        {
            // Packs 16 bytes in x, y, z, w order to match ReadQuaternion.
            if ( m_writer != null ) {
                m_writer.WriteQuaternion( _value );
            }

            if ( m_reader != null ) {
                _value = m_reader.ReadQuaternion();
            }
        }
    }

    /// <summary>
    /// 通信送受信用：書き込み
    /// </summary>
    public class CommWriter
    {
        /// <summary>
        /// Counts the bytes written so far, which is also the index where the next value goes.
        /// </summary>
        private int     m_size;
        private byte[]  m_array;

        //! 初期化
        public CommWriter( byte[] _array )
        {
            // The array is used in place and never grows. Writing past its end throws
            // IndexOutOfRangeException, so the caller must size it for the whole record.
            m_array = _array;
            m_size = 0;
        }

        // 配列サイズ
        public int size { get { return m_size; } }
        public int Length { get { return size; } }

        public void Clear()
        {
            // Rewinds so the array can be reused. Old bytes stay in place until they are
            // overwritten.
            m_size = 0;
        }

        public void Write( byte[] _src )
        {
            // Copies at the current end. For example, with size 6, a 4-byte value fills indices 6
            // to 9 and size becomes 10.
            int offset = m_size;
            for ( int i = 0; i < _src.Length; i++ ) {
                m_array[ offset + i ] = _src[ i ];
            }
            m_size += _src.Length;
        }

        public void WriteInt32( int _value )
        {
            // BitConverter uses the machine's byte order, and CommReader decodes with BitConverter
            // too, so both ends must share that order.
            Write( BitConverter.GetBytes( _value ) );
        }

        public void WriteInt16( Int16 _value )
        {
            Write( BitConverter.GetBytes( _value ) );
        }

        public void WriteFloat( float _value )
        {
            Write( BitConverter.GetBytes( _value ) );
        }

        public void WriteByte( byte _value )
        {
            m_array[ m_size ] = _value;
            m_size++;
        }

        //! Vector3を格納
        public void WriteVector3( Vector3 _v )
        {
            WriteFloat( _v.x );
            WriteFloat( _v.y );
            WriteFloat( _v.z );
        }

        //! Quaternionを格納
        public void WriteQuaternion( Quaternion _q )
        {
            WriteFloat( _q.x );
            WriteFloat( _q.y );
            WriteFloat( _q.z );
            WriteFloat( _q.w );
        }
    }

    /// <summary>
    /// 通信送受信用：読み込み
    /// </summary>
    public class CommReader
    {
        /// <summary>
        /// Bytes consumed since the start offset. Each read begins at the offset plus this count.
        /// </summary>
        private int     m_readSize;
        private int     m_offset;
        byte[]          m_array;

        //! 初期化
        public CommReader( byte[] _array, int _offset  )
        {
            m_array = _array;
            m_offset = _offset;
            m_readSize = 0; // 読み込み済みバッファサイズ
        }

        private int readPosition {
            // For example, with offset 8, after one float and one byte the next read starts at 8 +
            // 5 = 13.
            get { return m_readSize + m_offset; }
        }

        /// <summary>
        /// byte型
        /// </summary>
        public byte ReadByte()
        {
            byte type = m_array[ readPosition ];
            m_readSize += 1;

            return type;
        }

        /// <summary>
        /// float型
        /// </summary>
        public float ReadFloat()
        {
            // Throws if fewer than four bytes remain from the read position. The cursor advances
            // only after a read succeeds.
            float param = System.BitConverter.ToSingle( m_array, readPosition );
            m_readSize += 4;
            return param;
        }

        /// <summary>
        /// int型
        /// </summary>
        public int ReadInt32()
        {
            int param = System.BitConverter.ToInt32( m_array, readPosition );
            m_readSize += 4;
            return param;
        }

        /// <summary>
        /// short型
        /// </summary>
        public Int16 ReadInt16()
        {
            Int16 param = System.BitConverter.ToInt16( m_array, readPosition );
            m_readSize += 2;
            return param;
        }

        /// <summary>
        /// Vector3型
        /// </summary>
        public Vector3 ReadVector3()
        {
            // Reads three floats in x, y, z order, the order WriteVector3 writes them.
            float x = ReadFloat();
            float y = ReadFloat();
            float z = ReadFloat();
            return new Vector3( x, y, z );
        }

        /// <summary>
        /// Quaternion型
        /// </summary>
        public Quaternion ReadQuaternion()
        {
            float x = ReadFloat();
            float y = ReadFloat();
            float z = ReadFloat();
            float w = ReadFloat();
            return new Quaternion( x, y, z, w );
        }
    }

}
