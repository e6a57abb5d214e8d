/*
 * Each start point registers itself with StageStatic when it starts. GetStartPosition and
 * GetStartRotation both resolve a start for a comm number through GetStart. GetStart prefers a
 * start matching the selected mission's rank, then one with no rank, then any start with a
 * matching comm number. When nothing matches they fall back to Vector3.zero and
 * Quaternion.identity. Lookups only find starts whose Start has already run.
 */
using UnityEngine;

public sealed class PlayerStartPosition : MonoBehaviour
{
	public int m_commNo;

	/// <summary>
	/// -1 marks a start usable for any rank; only the second search pass takes such starts.
	/// </summary>
	public int m_bossLevel = -1;

	public int commNo
	{
		get { return m_commNo; }
	}

	public Vector3 position
	{
		 get { return this.transform.position; }
	}

	public Quaternion rotation
	{
		get { return this.transform.rotation; }
	}


	public void Start()
	{
		StageStatic.instance.AddPlayerStartPosition( this );
	}


	/// <summary>
	/// スタート地点取得
	/// </summary>
	static PlayerStartPosition GetStart( int _commNo )
    {
		if( StageStatic.instance.playerStartPosition == null )
		{
			return null;
		}

		MissionList.MissionInfo	currentMission = MissionRoomComm.selectMission;

		// With no selected mission the rank is -1, so the first pass already matches rank-free
		// starts.
		int	bossLevel = currentMission != null ? currentMission.rank : -1;

		// ボスレベル指定でスタート地点検索
		foreach( var start in StageStatic.instance.playerStartPosition )
		{
			if( start.m_bossLevel != bossLevel )
			{ continue; }

			// A comm number of 0 accepts any start, so the first registered start for the rank
			// wins.
			if( start.commNo == _commNo || _commNo == 0	)
			{
				return start;
			}
		}

		// ボスレベルをれていない場所を検索
		foreach( var start in StageStatic.instance.playerStartPosition )
		{
			if( start.m_bossLevel != -1 )
			{ continue; }

			if( start.commNo == _commNo || _commNo == 0	)
			{
				return start;
			}
		}


		DebugUtil.LogWarning( "現在のボスレベル用のプレイヤー開始地点がありません(Rank = " + bossLevel + ", commNo = " + _commNo );


		// ボスレベル検索に失敗したら初期化直後の場所に
		foreach( var start in StageStatic.instance.playerStartPosition )
		{
			if( start.commNo == _commNo || _commNo == 0	)
			{
				return start;
			}
		}


		// Reached when no registered start has a matching comm number.
		return null;
	}

	/// <summary>
	/// プレイヤー初期位置を取得(Global．commId)
	/// </summary>
	public static Vector3 GetStartPosition( int _commNo )
	{
		PlayerStartPosition	start = GetStart( _commNo );

		if( start == null )
		{
			return Vector3.zero;
		}

		return start.position;
	}

	/// <summary>
	/// プレイヤー初期回転を取得(Global．commId)
	/// </summary>
	public static Quaternion GetStartRotation( int _commNo )
	{
		PlayerStartPosition	start = GetStart( _commNo );

		if( start == null )
		{
			return Quaternion.identity;
		}

		return start.rotation;
    }

}
