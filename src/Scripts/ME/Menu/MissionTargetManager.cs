/*
 * Builds a mission's objective text and checks whether the mission is complete, using per-mission
 * progress from OnlineBehaviour. The mission's condition selects a menu text template. Its
 * <Current> and <Max> markers are then replaced with the capped progress value and the mission's
 * completeValue.
 */
using System;
using System.Text.RegularExpressions;

// ミッションの状況確認を行う場所
[System.Serializable]
public sealed class MissionTargetManager
{



	public enum Factor
	{
		INVALID,
		DESTROY_COUNT,	// キル数
		DESTROY_TIME,	// 討伐時間
		IE_COUNT,		// ISゲージ
	}

	public MissionTargetManager()
	{
	}

	// 通信結果同期
	public void Sync()
	{
	}

	// 文章取得
	public string GetMissionSubjectString( MissionList.MissionInfo _info )
	{
		string _subjectStr = String.Empty;

		// An INVALID or unlisted condition leaves the string empty, so the replacements below have
		// nothing to change.
		switch ( _info.conditions )
		{
		case Factor.DESTROY_COUNT:
			_subjectStr = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU , 48 );
			break;
		case Factor.DESTROY_TIME:
			_subjectStr = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU , 47 );
			break;
		case Factor.IE_COUNT:
			_subjectStr = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU , 46 );
			break;
		}

		Regex _currentValueRegex = new Regex( "<Current>" );
		Regex _maxValueReged = new Regex( "<Max>" );

		_subjectStr = _currentValueRegex.Replace( _subjectStr , GetMissionCompleteCurrrentValue( _info ).ToString() );
		_subjectStr = _maxValueReged.Replace( _subjectStr , GetMissionCompleteCompleteValue( _info ).ToString() );

		return _subjectStr;
	}

	/// <summary>
	/// Because progress is capped at completeValue, this is true exactly when progress has reached
	/// the target.
	/// </summary>
	public bool IsCompleteMission( MissionList.MissionInfo _info )
	{
		int _currentValue = GetMissionCompleteCurrrentValue( _info );
		int _completeValue = GetMissionCompleteCompleteValue( _info );

		return _currentValue >= _completeValue;
	}

	public int GetMissionCompleteCompleteValue( MissionList.MissionInfo _info )
	{
		return _info.completeValue;
	}

	/// <summary>
	/// Widens each ushort into an int in a new array of the same length.
	/// </summary>
	static public int[] CloneArray( ushort[] _array )
	{
		int[] _clonArray = new int[_array.Length];

		for ( int i = 0 ; i < _array.Length ; i++ )
		{
			_clonArray[i] = _array[i];
		}

		return _clonArray;
	}

	/// <summary>
	/// Progress is indexed by missionNo - 1, so mission 1 reads element 0. The value is capped at
	/// completeValue: with 30 points and a target of 20, it returns 20.
	/// </summary>
	public int GetMissionCompleteCurrrentValue( MissionList.MissionInfo _info )
	{
		ushort[] _missionPoint = OnlineBehaviour.Instance().Get_mission_point();
		int _returnValue = _missionPoint[_info.missionNo - 1];

		// 上限で止める
		if ( _returnValue > GetMissionCompleteCompleteValue( _info ) )
		{
			_returnValue = GetMissionCompleteCompleteValue( _info );
		}
		
		return _returnValue;
	}
}
