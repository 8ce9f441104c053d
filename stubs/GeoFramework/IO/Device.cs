// Replacement of GeoFramework (GeoFramework.IO devices), written from the project's callers.
using System;
using System.IO;

namespace GeoFramework.IO
{
	/// <summary>A GPS device that can give the stream its NMEA sentences arrive on.</summary>
	public abstract class Device
	{
		/// <summary>Opens the device; throws when it cannot be opened.</summary>
		public abstract Stream GetHardwareStream();
	}

	public class DeviceEventArgs : EventArgs
	{
		public DeviceEventArgs(Device device)
		{
			Device = device;
		}

		public Device Device { get; private set; }
	}

	public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
