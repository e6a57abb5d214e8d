/*
 * Holds one mission-end result (mission data id, rank and order) in a lazily created singleton and
 * resends it over UDP. Callers record values with SetResultRankOrder and call Update each frame.
 * Update waits out a 0.25-second interval and skips sending until the id is non-zero and both rank
 * and order are non-negative. It then serializes an OtherSendCommInfo into the shared 255-byte
 * buffer and passes it to the OnlineBehaviour. Nothing here clears the stored result, so once it
 * is complete it goes out on every interval until ReleaseInstance drops the instance.
 */
using UnityEngine;

/// <summary>
/// ミッション終了送信
/// </summary>
public class OtherSendComm
{
    // 送信間隔
    public static readonly float SEND_INTERVAL = 0.25f;
    // 送信バッファサイズ
    public static readonly int SEND_BUFFER_SIZE = 255;
    // 送信処理の停止カウント
    private float interval_sec = 0;
    // 送信バッファ
    private byte[] a_buffer = new byte[SEND_BUFFER_SIZE];
    // ミッションデータID
    private int m_data_id = 0;
    // 勝敗送信
    private int result_rank = -1;
    /// <summary>
    /// A value of -1 marks rank or order as not yet set, and SetResultRankOrder accepts only the
    /// first non-negative value for each.
    /// </summary>
    private int result_order = -1;

    /// <summary>
    /// オンライン進捗送信データインナークラス
    /// </summary>
    public class OtherSendCommInfo
    {
        // ミッションデータID
        private int id;
        // 勝敗結果
        private int result_rank;
        private int result_order;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_id">ミッションデータID</param>
        /// <param name="_rank">結果</param>
        /// <param name="_order">順位</param>
        public OtherSendCommInfo(int _id, int _rank, int _order)
        {
            // IDが 0 になると、通信シリアライズでエラーになる
            if (_id == 0)
            {
                _id = -1;
            }
            id = _id;
            result_rank = _rank;
            result_order = _order;
        }

        /// <summary>
        /// シリアライズ処理
        /// </summary>
        /// <param name="_serialize">シリアライザ</param>
        public void CommSerialize(CommPacketUtil.CommSerializer _serialize)
        {
            // サービスコード
            int service_code = 3;
            // The fields are written in a fixed sequence: the constant 3, then id, rank and order,
            // each as Int32, so the packet layout depends on this call order.
            _serialize.SerializeInt32(ref service_code);
            // ミッションデータID
            _serialize.SerializeInt32(ref id);
            // 勝敗結果
            _serialize.SerializeInt32(ref result_rank);
            // 順位
            _serialize.SerializeInt32(ref result_order);
        }
    }


    // コンストラクタ
    // シングルトンなので外部から生成不可
    private OtherSendComm() { }
    // インスタンス
    private static OtherSendComm st_instance;
    public static OtherSendComm instance
    {
        get
        {
            if (st_instance == null)
            {
                st_instance = new OtherSendComm();
            }
            return st_instance;
        }
    }

    // インスタンス破棄処理
    public static void ReleaseInstance()
    {
        // The next access to instance builds a fresh object, so the stored result and the interval
        // timer start over.
        st_instance = null;
    }

    /// <summary>
    /// ミッション終了送信構造体のセット
    /// </summary>
    /// <param name="_id">ミッションデータID</param>
    /// <param name="_rank">勝敗結果</param>
    /// <param name="_order">順位</param>
    public void SetResultRankOrder(int _id, int _rank, int _order)
    {
        m_data_id = _id;
        // The id is overwritten on every call, but rank and order latch once set; for example,
        // calling with rank 1 and then with rank 0 leaves rank at 1.
        if(result_rank < 0 && 0 <= _rank)
        {
            result_rank = _rank;
        }
        if (result_order < 0 && 0 <= _order)
        {
            result_order = _order;
        }
    }

    /// <summary>
    /// オンライン更新
    /// </summary>
    /// <param name="_online_behav">オンライン行動クラス</param>
    /// <returns>true：処理完了</returns>
	public bool Update( OnlineBehaviour _online_behav )
    {
        // オンライン行動クラスが帰ってこないため、強制終了
        if((null == _online_behav))
        {
            return false;
        }
        // 送信処理
        interval_sec = interval_sec - Time.deltaTime;
        // The timer starts at 0, so the first call goes negative and proceeds at once. After that,
        // about 0.25 s of frame time must pass; for example, at 0.016 s per frame the 16th frame
        // reaches -0.006 and sends.
        if(0 < interval_sec)
        {
            return false;
        }
        // The timer resets before the readiness check, so incomplete data also waits a full
        // interval before it is checked again.
        interval_sec = SEND_INTERVAL;
        if( (0 == m_data_id) || (result_rank < 0) || (result_order < 0) )
        {
            return false;
        }
        CommPacketUtil.CommWriter writer = new CommPacketUtil.CommWriter( a_buffer );
        CommPacketUtil.CommSerializer serialize = new CommPacketUtil.CommSerializer( writer );
        //-- 送信データバッファ作成
        OtherSendCommInfo send_info = new OtherSendCommInfo(m_data_id, result_rank, result_order);
        send_info.CommSerialize(serialize);
        //-- 送信
        _online_behav.setUDPSendData( (byte)writer.size, ref a_buffer, 1 );
        return true;
    }
}
