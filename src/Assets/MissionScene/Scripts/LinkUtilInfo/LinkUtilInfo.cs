using UnityEngine;

namespace LinkUtilInfo
{
	public enum WatchLoop
	{
		YES,
		NO,
	};

	public enum Attach
	{
		YES,
		NO,
	};

	public enum Disp
	{
		YES,
		NO,
	};
	public enum Deletable
	{
		YES,
		NO,
	};
	public enum PlayInfo
	{
		PL3D,
		PL2D
	};
}
