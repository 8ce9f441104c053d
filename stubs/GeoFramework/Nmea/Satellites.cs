// Replacement of GeoFramework (GeoFramework.Gps satellites), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GeoFramework.Gps
{
	/// <summary>The satellites a receiver reports, by pseudorandom number.</summary>
	public class Satellites
	{
		internal Satellites(IList<int> tracked, IList<int> fixedSatellites)
		{
			TrackedSatellites = new ReadOnlyCollection<int>(tracked);
			FixedSatellites = new ReadOnlyCollection<int>(fixedSatellites);
		}

		/// <summary>Satellites in view whose signal is received (GSV).</summary>
		public ReadOnlyCollection<int> TrackedSatellites { get; private set; }

		/// <summary>Satellites used in the fix (GSA) that are tracked.</summary>
		public ReadOnlyCollection<int> FixedSatellites { get; private set; }
	}

	public class SatelliteEventArgs : EventArgs
	{
	}

	public delegate void SatelliteEventHandler(object sender, SatelliteEventArgs e);
}
