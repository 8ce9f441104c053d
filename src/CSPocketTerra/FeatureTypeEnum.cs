using System;

namespace CSPocketTerra
{
	/// <summary>
	/// Kind of a feature of the map file; None when no feature is found.
	/// </summary>
	public enum FeatureTypeEnum
	{
		None,
		Place,
		WayPoint,
		Track
	}
}
