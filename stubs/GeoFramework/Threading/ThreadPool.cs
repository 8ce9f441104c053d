// Replacement of GeoFramework (GeoFramework.Threading), written from the project's callers.
namespace GeoFramework.Threading
{
	public static class ThreadPool
	{
		/// <summary>
		/// Holds nothing to release: the replacement's readers and detection run on background
		/// threads that NmeaInterpreter.Stop/Dispose and Devices.CancelDetection already end.
		/// </summary>
		public static void Dispose()
		{
		}
	}
}
