// Stand-in for Unity 4.x Space: real math.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
