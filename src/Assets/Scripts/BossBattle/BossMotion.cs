/*
 * A base class that drives a legacy Animation component through integer states. A subclass maps
 * states to clip names in GetMotionString and calls InitMotionInfoParam with its tables:
 * request-to-state arrays, plus loop and normal connection pairs of from-state and to-state.
 * SetAnimation turns a request into a state and marks a change. UpdateMotion, run each frame,
 * cross-fades to the pending state. When the current clip has ended it follows the connection
 * tables, chaining until no change is pending. The previous request and state are kept for
 * callers.
 */
using UnityEngine;

/// <summary>
/// ボスモーション.
/// </summary>
public class BossMotion
{
	/// <summary>
	/// The tables are held as given. Connection arrays have two columns, the source state and the
	/// next state.
	/// </summary>
	public struct MotionInfo
	{
		private int[]	  Request;
		private int[]	  TransReqState;
		private int[,]	LoopConnect;
		private int[,]	NormalConnect;

		public MotionInfo( int[] _animationRequest, int[] _animationState
					, int[] _transReqState, int[,] _loopConnect, int[,] _normalConnect)
		{
			Request			= _animationRequest;
			TransReqState	= _transReqState;
			LoopConnect		= _loopConnect;
			NormalConnect	= _normalConnect;
		}

		/// <summary>
		/// When a transition array is supplied it replaces the plain request array. Both are
		/// indexed by request, so a request beyond their length throws.
		/// </summary>
		public int GetState( int _request_state )
		{
			int _state = Request[_request_state];
			if( TransReqState != null ){ _state = TransReqState[_request_state]; }
			return _state;
		}
		public bool isLoopConnectAnimation( int _anime_state ){ return isConnectAnimation( LoopConnect, _anime_state ); }
		public bool isNormalConnectAnimation( int _anime_state ){ return isConnectAnimation( NormalConnect, _anime_state ); }
		public bool isLoopConnect( int _anime_state ){ return isConnect( LoopConnect, _anime_state ); }
		public bool isNormalConnect( int _anime_state ){ return isConnect( NormalConnect, _anime_state ); }
		public int GetLoopNextState( int _anime_state ){ return GetNextState( LoopConnect, _anime_state ); }
		public int GetNormalNextState( int _anime_state ){ return GetNextState( NormalConnect, _anime_state ); }

		/// <summary>
		/// Length counts every cell, so a {{3,4},{5,6}} table has 2 rows. This method matches the
		/// destination column, and isConnect matches the source column.
		/// </summary>
		private bool isConnectAnimation( int[,] _connect, int _anime_state ){
			if( _connect != null ){
				for( int index=0; index < _connect.Length / 2; index++ ){
					if( _anime_state == _connect[index, 1] ){ return true; }
				}
			}
			return false;
		}
		private bool isConnect( int[,] _connect, int _anime_state ){
			if( _connect != null ){
				for( int index=0; index < _connect.Length / 2; index++ ){
					if( _anime_state == _connect[index, 0] ){ return true; }
				}
			}
			return false;
		}
		/// <summary>
		/// The first matching row wins, and a state with no row gives 0.
		/// </summary>
		private int GetNextState( int[,] _connect, int _anime_state ){
			if( _connect != null ){
				for( int index=0; index < _connect.Length / 2; index++ ){
					if( _anime_state == _connect[index, 0] ){ return _connect[index, 1]; }
				}
			}
			return 0;
		}
	}

	//================================================================
	// モーション.
	//================================================================
	private UnityEngine.Animation	m_Animation;					//!< アニメーションコンポーネント.
	private MotionInfo 				m_MotionInfo;
	private int				m_animeReqState;				//!< リクエストアニメーションステート.
	private int				m_old_animeReqState;			//!< 前回のリクエストアニメーションステート.
	private int				m_animeState;					//!< アニメーションステート.
	private int				m_old_animeState;				//!< 前回のアニメーションステート.
	private bool				m_animeChange;					//!< アニメーションを変更したか.

	/// <summary>
	/// Each SetAnimation call overwrites this value with its own fade time.
	/// </summary>
	private float				m_CrossFadeTime = 0.3f;
	//================================================================
	// デバッグ.
	//================================================================
	private bool				m_Debug;							//!< デバッグモード.

	//================================================================
	// アニメーションパラメータ.
	//================================================================
	public UnityEngine.Animation Animation{ get{ return m_Animation; } }
	public bool isPlaying{ get{ return !isPlayEnd(); } }
	public int NowRequestState{ get{ return m_animeReqState; } }
	public int OldRequestState{ get{ return m_old_animeReqState; } }
	public int NowState{ get{ return m_animeState; } }
	public int OldState{ get{ return m_old_animeState; } }
	public bool isLoopConnectAnimation{ get{ return m_MotionInfo.isLoopConnectAnimation( m_animeState ); } }
	public bool isNormalConnectAnimation{ get{ return m_MotionInfo.isNormalConnectAnimation( m_animeState ); } }
	public UnityEngine.AnimationState NowMotion{ get{ return m_Animation[GetMotionString( m_animeState )]; } }
	public string MotionString{ get{ return GetMotionString( m_animeState ); } }

	public bool DebugLog{ set{ m_Debug = value; } }


	protected void InitMotionInfoParam( int[] _animationRequest, int[] _animationState
					, int[] _transReqState, int[,] _loopConnect, int[,] _normalConnect )
	{
		m_MotionInfo = new MotionInfo( _animationRequest, _animationState, _transReqState, _loopConnect, _normalConnect );
	}

	/// <summary>
	/// モーション.
	/// </summary>
	public void UpdateMotion()
	{
		// Setting a connected state raises the change flag again, so the same frame cross-fades
		// into it and checks its connections in turn.
		do
		{
			// ここで次に変更するアニメーション.
			if( m_animeChange ){
				if( m_Debug ){ DebugUtil.LogZalvolio( "モーション切り替え : " + GetMotionString(m_old_animeState) + " -> " + GetMotionString(m_animeState) ); }
				m_animeChange = false;
				m_Animation.CrossFade( GetMotionString(m_animeState), m_CrossFadeTime );
			}
			// When a state appears in both tables, the normal connection takes priority over the
			// loop one.
			if( m_MotionInfo.isNormalConnect( m_animeState ) && !isPlaying ){
				if( m_Debug ){ DebugUtil.LogZalvolio( "Normalモーション切り替え設定" ); }
				SetAnimeState( m_MotionInfo.GetNormalNextState( m_animeState ) );
			} else if( m_MotionInfo.isLoopConnect( m_animeState ) && !isPlaying ){
				if( m_Debug ){ DebugUtil.LogZalvolio( "Loopモーション切り替え設定" ); DebugUtil.LogQualenix( "Loopモーション切り替え設定" ); }
				SetAnimeState( m_MotionInfo.GetLoopNextState( m_animeState ) );
			}
		} while( m_animeChange );
	}

	/// <summary>
	/// アニメーションのリクエスト(モーション.
	/// </summary>
	/// <param name="_request_state">Request state.</param>
	public void SetAnimation( int _request_state, float _CrossFadeTime=0.3f )
	{
		// Repeating the current request is ignored, and its fade time is not applied either.
		// ResetState or a different request is needed before it can run again.
		if( m_animeReqState == _request_state ){
			if( m_Debug ){ DebugUtil.LogZalvolio( "m_animeReqState == _request_state" ); }
			return;
		}
		if( m_Debug ){ DebugUtil.LogZalvolio( "SetAnimation _req_state : " + _request_state ); }
		m_old_animeReqState	= m_animeReqState;
		m_animeReqState		= _request_state;

		m_CrossFadeTime = _CrossFadeTime;

		SetAnimeState( m_MotionInfo.GetState( _request_state ) );
	}

	/// <summary>
	/// ステートをリセットさせる.
	/// </summary>
	public void ResetState(){
		// No change is flagged, so nothing is cross-faded. The next nonzero request will pass the
		// duplicate check.
		m_animeReqState		= m_old_animeReqState	= 0;
		m_animeState			= m_old_animeState		= 0;
	}

	/// <summary>
	/// モーション情報取得
	/// </summary>
	/// <returns></returns>
	public UnityEngine.AnimationState GetMotionState( int _anime_state ){ return m_Animation[GetMotionString( _anime_state )]; }

	public string MotionStr( int _anime_state ){ return GetMotionString( _anime_state ); }

	/// <summary>
	/// リクエストアニメーション.
	/// </summary>
	/// <param name="_state">State.</param>
	private void SetAnimeState(int _state)
	{
		// Only records the new state. The cross-fade happens in the next UpdateMotion.
		m_animeChange	= true;
		m_old_animeState	= m_animeState;
		m_animeState		= _state;
	}
	/// <summary>
	/// 再生が終了しているか確認.
	/// </summary>
	/// <returns><c>true</c> if this instance is play end; otherwise, <c>false</c>.</returns>
	private bool isPlayEnd()
	{
		// Once and Default clips count as ended when the whole component has stopped playing.
		// ClampForever counts as ended when time reaches the clip length. Other wrap modes, such
		// as Loop, never count as ended.
		bool _is_play_end = false;
		UnityEngine.AnimationState _nowMotion = this.NowMotion;

		switch( _nowMotion.wrapMode	)
		{
		case WrapMode.Once:
		case WrapMode.Default:
			_is_play_end	= !m_Animation.isPlaying;
			break;
		case WrapMode.ClampForever:
			_is_play_end	= _nowMotion.time >= _nowMotion.length;
			break;
		}
		return _is_play_end;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// モーション文字列を取得
	/// </summary>
	/// <returns>The motion string.</returns>
	/// <param name="_anime_state">anime state</param>
	protected virtual string GetMotionString( int _anime_state )
	{
		// The base class maps every state to an empty name, so subclasses must override it for any
		// clip lookup to work.
		return string.Empty;
	}

	/// <summary>
	/// InitMotionInfoParam has to be called before SetAnimation, because the default MotionInfo has
	/// no request array.
	/// </summary>
	public BossMotion( Animation _animation )
	{
		m_Animation = _animation;
	}
}
