/*
 * Forwards this player's result rank and order to OtherSendComm for the current lobby, and ticks
 * OtherSendComm every frame. Values given before the lobby number is known are cached in rank and
 * order and sent from Update once it is known. OnDestroy releases the OtherSendComm instance.
 */
using UnityEngine;

///////////////////////////////////////////////////
// リザルト他プレイヤー情報送信
///////////////////////////////////////////////////
public class ResultOtherInfoComm : MonoBehaviour {
	
	/* ----------------------------------------------- */
	/* メンバ変数 */
	/* ----------------------------------------------- */
	// OnlineBehaviour
	private OnlineBehaviour online_behaviour = null;
	// LOBBY_NOキャッシュ
	private int local_com_no = 0;
	// 順位キャッシュ
	// 一時キャッシュ
	private short rank = -1;
	private short order = -1;
	
	/* ----------------------------------------------- */
	/* ## 順位取得 */
	public void SetResultRankOrder(int _rank, int _order) {
		// キャッシュが取得できている？
		if( ( 0 < local_com_no ) && ( 0 <= _rank ) && ( 0 <= _order ) ){
			// Sent at once only with a lobby number and both values non-negative; otherwise both
			// are narrowed to short and cached, replacing any earlier pair.
			OtherSendComm.instance.SetResultRankOrder(local_com_no, _rank, _order);
		} else {
			rank = (short)_rank;
			order = (short)_order;
		}
	}
	
	/* ----------------------------------------------- */
	/* インスタンス */
	/* ----------------------------------------------- */
	private static ResultOtherInfoComm st_result_other_comm = null;
	public static ResultOtherInfoComm instance {
		get { return st_result_other_comm; }
	}
	
	/* ----------------------------------------------- */
	//initialize
	/* ----------------------------------------------- */
	void Awake() {
		// インスタンス
		st_result_other_comm = this;
		// クリア
		rank = -1;
		order = -1;
	}
	
	/* ----------------------------------------------- */
	// 起動
	/* ----------------------------------------------- */
	void Start() {
		
		GameObject gameobj = GameObject.Find("COMMObject");
		// If isLobby gives 0, the lobby number stays 0 and the reference is dropped, so cached
		// values are never sent.
		if (gameobj != null) {
			online_behaviour = gameobj.GetComponent<OnlineBehaviour>();
			if (online_behaviour != null) {
				// ロビー番号
				local_com_no = online_behaviour.isLobby();
				if (online_behaviour.isLobby() == 0) {
					online_behaviour = null;
					return;
				}
			}
		}
		
	}
	
	/* ----------------------------------------------- */
	// main loop
	/* ----------------------------------------------- */
	void Update() {
		//! 順位チェック
		if (( 0 <= rank ) || ( 0 <= order )) {
			//! IDがある？
			if( 0 < local_com_no ){
				// Sends when either value is set, then clears both to -1 so the pair goes out
				// once.
				OtherSendComm.instance.SetResultRankOrder(local_com_no, rank, order);
				rank = -1;
				order = -1;
			}
		}
		
		// Runs every frame, also while online_behaviour is null.
		OtherSendComm.instance.Update(online_behaviour);
	}
	
	/* ----------------------------------------------- */
	// 終了処理
	/* ----------------------------------------------- */
	void OnDestroy() {
		OtherSendComm.ReleaseInstance();
	}
	
	
}//class
