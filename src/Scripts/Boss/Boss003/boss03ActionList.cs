/// <summary>
/// Builds the action list for one boss rank from every Boss003 state parameter row whose rank
/// matches and whose state pattern is 0. It copies those rows into a StateParam array and passes it
/// to AnalizeBaseList.
/// </summary>
public class boss03ActionList : BossActionList
{
  public boss03ActionList( int _rank )
  {
    var param_list = new FlexArray< StateParam >();
    for ( int i = 0; i < Boss003StateParamCollection.GetCount(); ++i )
    {
      var param = Boss003StateParamCollection.Get( i );
      if ( param.boss_rank != _rank )
      {
        continue;
      }
      if ( param.state_pattern != 0 )
      {
        continue;
      }
        param_list.PushBack( new StateParam( param ) );
    }
    var param_array = new StateParam[ param_list.length ];
    for ( int i = 0; i < param_list.length; ++i )
    {
      param_array[ i ] = param_list[ i ];
    }
    AnalizeBaseList( param_array );
  }
}
