// Replacement of GeoFramework (GeoFramework.Controls), written from the project's callers.
using System;
using System.Windows.Forms;
using GeoFramework.IO;

namespace GeoFramework.Controls
{
	/// <summary>Lists the devices that Devices.Detect finds, one GpsDeviceItem each.</summary>
	public class GpsDeviceComboBox : ComboBox
	{
		public GpsDeviceComboBox()
		{
			Devices.DeviceDetected += OnDeviceDetected;
		}

		private void OnDeviceDetected(object sender, DeviceEventArgs e)
		{
			if (InvokeRequired)
				Invoke(new DeviceEventHandler(OnDeviceDetected), sender, e);
			else
				Items.Add(new GpsDeviceItem(e.Device.ToString(), e.Device));
		}

		protected override void Dispose(bool disposing)
		{
			Devices.DeviceDetected -= OnDeviceDetected;
			base.Dispose(disposing);
		}
	}

	public class GpsDeviceItem
	{
		public GpsDeviceItem(string text, Device item)
		{
			Text = text;
			Item = item;
		}

		public string Text { get; private set; }

		public Device Item { get; private set; }
	}
}
