/*
 * Queues up to four damage entries in a lazily created singleton and sends them in batched UDP
 * packets. Add places an entry in the first free slot, or else overwrites the entry sent most
 * often, and keeps the enabled count current. Update is called each frame and waits out a
 * 0.25-second interval. It then writes a header with the enabled count in front of the first entry
 * and only the bare fields for the rest, and sends the buffer. Each entry is dropped after its
 * second send, so every damage value goes out in two consecutive packets.
 */
using UnityEngine;

/// <summary>
/// ダメーじ送信管理クラス
/// 　攻撃時に送信情報のセット
/// </summary>
public class PlayerAttackSendCommManager 
{
    // 送信データ配列数
    public static readonly int ARRAY_SIZE = 4;
    // 再送信カウント
    public static readonly int RESEND_COUNT = 2;
    // 送信間隔
    public static readonly float SEND_INTERVAL = 0.25f;
    // 送信バッファサイズ
    public static readonly int SEND_BUFFER_SIZE = 255;
    // 送信処理の停止カウント
    private float interval_sec = 0;
    // 送信ダメージ情報配列
    private PlayerAttackSendComm[] a_data = new PlayerAttackSendComm[ARRAY_SIZE];
    // 送信バッファ
    private byte[] a_buffer = new byte[SEND_BUFFER_SIZE];
    // 有効配列数
    private int n_enable_count = 0;


    // コンストラクタ
    // シングルトンなので外部から生成不可
    private PlayerAttackSendCommManager() { }
    // インスタンス
    private static PlayerAttackSendCommManager st_instance;
    public static PlayerAttackSendCommManager instance
    {
        get
        {
            if (st_instance == null)
            {
                st_instance = new PlayerAttackSendCommManager();
            }
            return st_instance;
        }
    }

    /// <summary>
    /// ダメージのセット
    /// 　※空きがない場合は送信回数が最も多いデータを上書き
    /// </summary>
    /// <param name="_comm">ダメージ情報</param>
    public void Add(PlayerAttackSendComm _comm)
    {
        // 送信情報がNULL場合は追加できない
        if(_comm == null)
        {
            return;
        }
        // Tracks the slot with the highest resend count seen so far; the strict less-than keeps
        // the earliest slot on ties, so counts 1,0,1,0 pick slot 0.
        int old_order_element = -1;
        for(int i = 0; i < ARRAY_SIZE; i++)
        {
            // 送信情報がNULLまたは無効値のとき、配列要素にデータをセット
            if( (a_data[i] == null) || a_data[i].isEmpty )
            {
                a_data[i] = _comm;
                UpdateElementCount();
                return;
            }
            // 送信カウントが最大の配列要素を検索
            if(old_order_element < 0)
            {
                // 開始値
                old_order_element = i;
            }
            else if( a_data[old_order_element].resendCount < a_data[i].resendCount )
            {
                // 最大値
                old_order_element = i;
            }
        }
        // 送信回数が最も多い要素に上書き
        if( (0 <= old_order_element) && (old_order_element < ARRAY_SIZE) )
        {
            // Reaching this point means all four slots were occupied, so replacing an entry keeps
            // the count at four, and the overwritten entry loses any sends it still had left.
            a_data[old_order_element] = _comm;
        }
        UpdateElementCount();
    }

    /// <summary>
    /// 有効配列の数
    /// </summary>
    public int enableElementCount
    {
        get { return n_enable_count; }
    }

    /// <summary>
    /// Recounts the non-null, non-empty slots from scratch. Update reads only the cached value, so
    /// any change to the slots must be followed by this call.
    /// </summary>
    private int UpdateElementCount()
    {
        n_enable_count = 0;
        foreach (PlayerAttackSendComm comm in a_data)
        {
            if( (comm != null) && (comm.isEmpty == false) )
            {
                ++n_enable_count;
            }
        }
        return n_enable_count;
    }


    /// <summary>
    /// オンライン更新
    /// </summary>
    /// <param name="_online_behav">オンライン行動クラス</param>
    /// <returns>true：処理完了</returns>
    public bool Update(OnlineBehaviour _online_behav)
    {
        // オンライン行動クラスが帰ってこないため、強制終了
        if ((null == _online_behav))
        {
            return false;
        }
        // 送信処理
        interval_sec = interval_sec - Time.deltaTime;
        if (0 < interval_sec)
        {
            return false;
        }
        interval_sec = SEND_INTERVAL;
        if (enableElementCount <= 0)
        {
            return false;
        }
        CommPacketUtil.CommWriter writer = new CommPacketUtil.CommWriter( a_buffer );
        CommPacketUtil.CommSerializer serialize = new CommPacketUtil.CommSerializer( writer );
        // 1件以上削除した場合は true
        bool isDel = false;
        // 送信カウントがオーバーするまで通信バッファにセット
        bool isFirst = false;
        // enableElementCount is read before any removal in this loop and is refreshed only
        // afterwards, so the header count equals the number of entries serialized.
        for (int i = 0; i < ARRAY_SIZE; ++i)
        {
            if ( (a_data[i] == null) || a_data[i].isEmpty )
            {
                continue;
            }
            if(!isFirst)
            {
                a_data[i].CommSerialize( serialize, enableElementCount );
                isFirst = true;
            }
            else
            {
                a_data[i].CommSerializeNext( serialize );
            }

            // With RESEND_COUNT at 2, the first send raises the count to 1 and keeps the entry;
            // the second send raises it to 2 and frees the slot.
            if (a_data[i].AddSendCount(RESEND_COUNT))
            {
                a_data[i] = null;
                isDel = true;
            }
        }
        // 1件以上削除
        if (isDel)
        {
            UpdateElementCount();
        }
        // 送信
        _online_behav.setUDPSendData( (byte)writer.size, ref a_buffer, 1 );
        return true;
    }
}
