using UnityEngine;

/// <summary>
/// ダメージ送信データ
/// </summary>
public class PlayerAttackSendComm
{
    // ミッションデータID
    private int data_id;
    // ダメージ
    private int damage;
    private int life_damage;
    // 送信再試行カウント
    private int resend_count;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="_id">ミッションデータID</param>
    /// <param name="_damage">ダメージ</param>
    /// <param name="_life_damage">ライフダメージ</param>
    public PlayerAttackSendComm(int _id, int _damage, int _life_damage)
    {
        // IDが 0 になると、通信シリアライズでエラーになる
        if(_id == 0)
        {
            // Since a zero id becomes -1, isEmpty is never true for an object built through this
            // constructor.
            _id = -1;
        }
        data_id = _id;
        damage = _damage;
        life_damage = _life_damage;
        resend_count = 0;
    }

    // ダメージ送信データ内のIDが無効値
    public bool isEmpty
    {
        get{ return 0 == data_id; }
    }

    // 送信再試行カウント
    public int resendCount
    {
        get{ return resend_count; }
    }

    /// <summary>
    /// 再試行カウント加算
    /// </summary>
    /// <param name="_max">最大値</param>
    /// <returns>true:加算結果が最大値と同じまたは越えた場合</returns>
    public bool AddSendCount( int _max )
    {
        // Pre-increment: with _max 2, the first call returns false (count 1) and the second
        // returns true (count 2).
        return (_max <= ++resend_count);
    }

    /// <summary>
    /// シリアライズ処理
    /// </summary>
    /// <param name="_serialize">シリアライザ</param>
    /// <param name="_count">ダメージ送信カウント</param>
    public void CommSerialize(CommPacketUtil.CommSerializer _serialize, int _count)
    {
        // サービスコード
        int service_code = 2;
        // Packet header is service code 2 and then the entry count. Only the first entry in a
        // packet writes it, and every entry then adds id, damage and life damage.
        _serialize.SerializeInt32(ref service_code);
        // 送信データ数
        _serialize.SerializeInt32(ref _count);
        // 以降の部分を行なうため、別のクラスメソッドの呼び出し
        CommSerializeNext( _serialize );
    }

    /// <summary>
    /// シリアライズ処理
    /// ※サービスコード と 送信データ数 のシリアライズ処理を行わず
    /// 　ミッションIDとダメージ値のシリアライズ処理のみを行うメソッド
    /// </summary>
    /// <param name="_serialize">シリアライザ</param>
    public void CommSerializeNext(CommPacketUtil.CommSerializer _serialize)
    {
        // ミッションデータID
        _serialize.SerializeInt32(ref data_id);
        // ダメージ
        _serialize.SerializeInt32(ref damage);
        // ライフダメージ
        _serialize.SerializeInt32(ref life_damage);
    }
}
