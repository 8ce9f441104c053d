// Replacement of GeoFramework (GeoFramework.IO device detection), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GeoFramework.Gps.Nmea;
using GeoFramework.IO.Serial;

namespace GeoFramework.IO
{
	/// <summary>
	/// Finds GPS devices. Detect runs in the background over the serial ports that a GPS_COMn
	/// setting maps to a device file, times SerialBaudRates, and keeps those that send a valid
	/// NMEA sentence in GpsDevices. Its events are raised on the thread that called Detect (posted
	/// to its SynchronizationContext, if any): Started, then for each port and rate Attempted and
	/// then Detected, Failure or ExceptionOccurred, and Completed. None are raised after
	/// CancelDetection.
	/// </summary>
	public static class Devices
	{
		private static readonly TimeSpan ProbeTime = TimeSpan.FromSeconds(3);
		private static readonly object sync = new object();
		private static readonly List<Device> gpsDevices = new List<Device>();
		private static int run;
		private static bool inProgress;

		public static event EventHandler DeviceDetectionStarted;
		public static event EventHandler DeviceDetectionCompleted;
		public static event DeviceEventHandler DeviceDetected;
		public static event DeviceEventHandler DeviceDetectionAttempted;
		public static event DeviceEventHandler DeviceFailure;
		public static event ExceptionEventHandler DeviceDetectionExceptionOccurred;

		/// <summary>The rates Detect tries on each port.</summary>
		public static readonly List<BaudRate> SerialBaudRates = new List<BaudRate> { BaudRate.Baud4800, BaudRate.Baud9600 };

		/// <summary>The devices the last detection found.</summary>
		public static IEnumerable<Device> GpsDevices
		{
			get { lock (sync) return gpsDevices.ToArray(); }
		}

		public static bool IsDetectionInProgress
		{
			get { lock (sync) return inProgress; }
		}

		/// <summary>Kept for the callers; every probe opens its device file for reading only.</summary>
		public static bool AllowSharedGpsDeviceConnections { get; set; }

		public static void Detect()
		{
			int id;
			List<SerialDevice> candidates = new List<SerialDevice>();
			lock (sync)
			{
				if (inProgress)
					return;
				inProgress = true;
				gpsDevices.Clear();
				id = ++run;
				foreach (CommunicationPort port in Enum.GetValues(typeof(CommunicationPort)))
					if (SerialDevice.DeviceFileOf(port) != null)
						foreach (BaudRate rate in SerialBaudRates)
							candidates.Add(new SerialDevice(port, rate));
			}
			SynchronizationContext context = SynchronizationContext.Current;
			Thread worker = new Thread(delegate() { DetectAll(id, candidates, context); });
			worker.IsBackground = true;
			worker.Name = "GPS device detection";
			worker.Start();
		}

		public static void CancelDetection()
		{
			lock (sync)
			{
				run++;
				inProgress = false;
			}
		}

		private static void DetectAll(int id, List<SerialDevice> candidates, SynchronizationContext context)
		{
			Raise(id, context, delegate { if (DeviceDetectionStarted != null) DeviceDetectionStarted(null, EventArgs.Empty); });
			CommunicationPort? found = null;
			foreach (SerialDevice device in candidates)
			{
				if (device.Port == found)
					continue;
				lock (sync)
					if (id != run)
						return;
				DeviceEventArgs args = new DeviceEventArgs(device);
				Raise(id, context, delegate { if (DeviceDetectionAttempted != null) DeviceDetectionAttempted(null, args); });
				try
				{
					if (SendsNmea(device.GetHardwareStream()))
					{
						found = device.Port;
						lock (sync)
							if (id == run)
								gpsDevices.Add(device);
						Raise(id, context, delegate { if (DeviceDetected != null) DeviceDetected(null, args); });
					}
					else
						Raise(id, context, delegate { if (DeviceFailure != null) DeviceFailure(null, args); });
				}
				catch (Exception ex)
				{
					ExceptionEventArgs error = new ExceptionEventArgs(ex);
					Raise(id, context, delegate { if (DeviceDetectionExceptionOccurred != null) DeviceDetectionExceptionOccurred(null, error); });
				}
			}
			lock (sync)
			{
				if (id != run)
					return;
				inProgress = false;
			}
			Raise(id, context, delegate { if (DeviceDetectionCompleted != null) DeviceDetectionCompleted(null, EventArgs.Empty); });
		}

		/// <summary>
		/// Whether a sentence with a right checksum arrives within ProbeTime. The read runs on its own
		/// thread because a silent device file blocks it; closing the stream ends it once it returns.
		/// </summary>
		private static bool SendsNmea(Stream stream)
		{
			bool answered = false;
			Thread reader = new Thread(delegate()
			{
				try { answered = new NmeaStream(stream).ReadSentence() != null; }
				catch (IOException) { }
				catch (ObjectDisposedException) { }
			});
			reader.IsBackground = true;
			reader.Start();
			reader.Join(ProbeTime);
			stream.Close();
			return answered;
		}

		/// <summary>Runs the raise on the detecting caller's context unless the run was cancelled.</summary>
		private static void Raise(int id, SynchronizationContext context, Action raise)
		{
			SendOrPostCallback call = delegate
			{
				bool current;
				lock (sync)
					current = id == run;
				if (current)
					raise();
			};
			if (context != null)
				context.Post(call, null);
			else
				call(null);
		}
	}
}
