// Replacement of GeoFramework (GeoFramework.Gps.Nmea), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GeoFramework.Gps.Nmea
{
	/// <summary>
	/// Reads NMEA 0183 sentences (GGA, RMC, GSA, GSV) from BaseStream on a background thread once
	/// Start is called, and keeps the values they carry. Sentences are posted to the
	/// SynchronizationContext current at Start (else at construction), so values change and events
	/// are raised on the UI thread; without one they are on the reader's thread. Each event is
	/// raised when its value changes. Fixes whose horizontal dilution of precision is worse than
	/// MaximumHorizontalDilutionOfPrecision leave Position as it was (the vertical one likewise
	/// Altitude). Stop closes the stream and ends the fix as losing it does (FixLost), except at
	/// Dispose; nothing is raised after Stop or Dispose.
	/// </summary>
	public class NmeaInterpreter : IDisposable
	{
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
		private static readonly DilutionOfPrecision Unknown = (DilutionOfPrecision)0.0;

		private readonly object sync = new object();
		private SynchronizationContext context;
		private int run;
		private bool disposed;

		private Position position = Position.Empty;
		private Speed speed = Speed.AtRest;
		private Azimuth bearing = Azimuth.North;
		private Distance altitude = new Distance(0, DistanceUnit.Meters);
		private DilutionOfPrecision horizontalDop = Unknown, verticalDop = Unknown, meanDop = Unknown;
		private Longitude magneticVariation;
		private bool magneticVariationKnown;
		private DateTime utcDateTime = new DateTime(0, DateTimeKind.Utc);
		private DateTime? utcDate;
		private FixMethod fixMethod = FixMethod.Invalid;
		private FixQuality fixQuality = FixQuality.NoFix;
		private FixMode fixMode = FixMode.Automatic;
		private bool isFixed;
		private Satellites satellites = new Satellites(new int[0], new int[0]);
		private readonly List<int> inView = new List<int>();
		private List<int> used = new List<int>();

		public event DistanceEventHandler AltitudeChanged;
		public event DistanceEventHandler HorizontalPositionErrorChanged;
		public event DistanceEventHandler VerticalPositionErrorChanged;
		public event AzimuthEventHandler BearingChanged;
		public event EventHandler FixObtained;
		public event EventHandler FixLost;
		public event FixMethodEventHandler FixMethodChanged;
		public event FixModeEventHandler FixModeChanged;
		public event FixQualityEventHandler FixQualityChanged;
		public event DilutionOfPrecisionEventHandler HorizontalDilutionOfPrecisionChanged;
		public event DilutionOfPrecisionEventHandler VerticalDilutionOfPrecisionChanged;
		public event DilutionOfPrecisionEventHandler MeanDilutionOfPrecisionChanged;
		public event LongitudeEventHandler MagneticVariationAvailable;
		public event PositionEventHandler PositionChanged;
		public event SatelliteEventHandler SatelliteFixObtained;
		public event SatelliteEventHandler SatelliteFixLost;
		public event SpeedEventHandler SpeedChanged;
		public event DateTimeEventHandler UtcDateTimeChanged;

		public NmeaInterpreter()
		{
			context = SynchronizationContext.Current;
			MaximumHorizontalDilutionOfPrecision = DilutionOfPrecision.High;
			MaximumVerticalDilutionOfPrecision = DilutionOfPrecision.High;
		}

		public DilutionOfPrecision MaximumHorizontalDilutionOfPrecision { get; set; }
		public DilutionOfPrecision MaximumVerticalDilutionOfPrecision { get; set; }

		/// <summary>The device stream that Start reads.</summary>
		public Stream BaseStream { get; set; }

		/// <summary>The NmeaStream over BaseStream that the last Start made.</summary>
		public Stream ParsingStream { get; private set; }

		public ExecutionState State { get; private set; }

		public Position Position { get { return position; } }
		public Speed Speed { get { return speed; } }
		public Azimuth Bearing { get { return bearing; } }
		public Distance Altitude { get { return altitude; } }
		public Distance HorizontalPositionError { get { return horizontalDop.GetEstimatedError(); } }
		public DilutionOfPrecision HorizontalDilutionOfPrecision { get { return horizontalDop; } }
		public DilutionOfPrecision VerticalDilutionOfPrecision { get { return verticalDop; } }
		public DilutionOfPrecision MeanDilutionOfPrecision { get { return meanDop; } }
		public Longitude MagneticVariation { get { return magneticVariation; } }
		public DateTime UtcDateTime { get { return utcDateTime; } }
		public FixMethod FixMethod { get { return fixMethod; } }
		public FixQuality FixQuality { get { return fixQuality; } }
		public bool IsFixed { get { return isFixed; } }
		public Satellites Satellites { get { return satellites; } }

		/// <summary>Starts reading BaseStream in the background and returns; does nothing while started.</summary>
		public void Start()
		{
			if (BaseStream == null)
				throw new InvalidOperationException("BaseStream is not set.");
			if (State == ExecutionState.Started)
				return;
			int id;
			lock (sync)
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().Name);
				id = ++run;
			}
			if (SynchronizationContext.Current != null)
				context = SynchronizationContext.Current;
			NmeaStream stream = new NmeaStream(BaseStream);
			ParsingStream = stream;
			State = ExecutionState.Started;
			Thread reader = new Thread(delegate() { Read(id, stream); });
			reader.IsBackground = true;
			reader.Name = "NMEA reader";
			reader.Start();
		}

		/// <summary>
		/// Closes the stream without waiting for the reader: a read blocked on a silent device
		/// ends when the device next writes.
		/// </summary>
		public void Stop()
		{
			lock (sync)
				run++;
			// Closed once only: Mono throws on a second close while a read is still blocked.
			if (State != ExecutionState.Started)
				return;
			State = ExecutionState.Stopped;
			ParsingStream.Close();
			if (!disposed)
				SetFixed(false);
		}

		public void Dispose()
		{
			lock (sync)
				disposed = true;
			Stop();
		}

		private bool IsCurrent(int id)
		{
			lock (sync)
				return id == run && !disposed;
		}

		private void Read(int id, NmeaStream stream)
		{
			try
			{
				string sentence;
				while ((sentence = stream.ReadSentence()) != null && IsCurrent(id))
				{
					string s = sentence;
					SendOrPostCallback interpret = delegate
					{
						if (IsCurrent(id))
							Interpret(s);
					};
					if (context != null)
						context.Post(interpret, null);
					else
						interpret(null);
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		private void Interpret(string sentence)
		{
			string[] f = sentence.Substring(1, sentence.Length - 4).Split(',');
			string type = f[0].Length == 5 ? f[0].Substring(2) : f[0];
			if (type == "GGA" && f.Length > 9)
				InterpretGga(f);
			else if (type == "RMC" && f.Length > 9)
				InterpretRmc(f);
			else if (type == "GSA" && f.Length > 17)
				InterpretGsa(f);
			else if (type == "GSV" && f.Length > 3)
				InterpretGsv(f);
		}

		// $GPGGA,time,lat,N,lon,W,quality,satellites,HDOP,altitude,M,...
		// (here and in RMC the position comes last, so its handlers read the sentence's other values)
		private void InterpretGga(string[] f)
		{
			SetUtcDateTime(f[1], null);
			int quality;
			if (!int.TryParse(f[6], NumberStyles.Integer, Invariant, out quality) || quality < 0 || quality > (int)FixQuality.Simulated)
				return;
			SetFixQuality((FixQuality)quality);
			SetFixed(quality != 0);
			SetHorizontalDop(f[8]);
			if (quality == 0)
				return;
			double? metres = Number(f[9]);
			if (metres.HasValue && verticalDop.IsLessThanOrEqualTo(MaximumVerticalDilutionOfPrecision)
				&& Set(ref altitude, new Distance(metres.Value, DistanceUnit.Meters)) && AltitudeChanged != null)
				AltitudeChanged(this, new DistanceEventArgs(altitude));
			SetPosition(f[2], f[3], f[4], f[5]);
		}

		// $GPRMC,time,A|V,lat,N,lon,W,knots,course,ddmmyy,variation,E|W
		private void InterpretRmc(string[] f)
		{
			SetUtcDateTime(f[1], f[9]);
			bool active = f[2] == "A";
			SetFixed(active);
			if (!active)
				return;
			double? knots = Number(f[7]);
			if (knots.HasValue && Set(ref speed, new Speed(knots.Value, SpeedUnit.Knots)) && SpeedChanged != null)
				SpeedChanged(this, new SpeedEventArgs(speed));
			double? course = Number(f[8]);
			if (course.HasValue && Set(ref bearing, new Azimuth(course.Value)) && BearingChanged != null)
				BearingChanged(this, new AzimuthEventArgs(bearing));
			double? variation = f.Length > 11 ? Number(f[10]) : null;
			if (variation.HasValue)
			{
				Longitude value = new Longitude(f[11] == "W" ? -variation.Value : variation.Value);
				if (!magneticVariationKnown || value.DecimalDegrees != magneticVariation.DecimalDegrees)
				{
					magneticVariationKnown = true;
					magneticVariation = value;
					if (MagneticVariationAvailable != null)
						MagneticVariationAvailable(this, new LongitudeEventArgs(value));
				}
			}
			SetPosition(f[3], f[4], f[5], f[6]);
		}

		// $GPGSA,A|M,1|2|3,12 PRNs,PDOP,HDOP,VDOP
		private void InterpretGsa(string[] f)
		{
			if (Set(ref fixMode, f[1] == "M" ? FixMode.Manual : FixMode.Automatic) && FixModeChanged != null)
				FixModeChanged(this, new FixModeEventArgs(fixMode));
			if (isFixed)
				SetFixMethod(f[2] == "3" ? FixMethod.Fix3D : f[2] == "2" ? FixMethod.Fix2D : FixMethod.Invalid);
			used = new List<int>();
			for (int i = 3; i < 15; i++)
			{
				int prn;
				if (int.TryParse(f[i], NumberStyles.Integer, Invariant, out prn))
					used.Add(prn);
			}
			SetFixedSatellites();
			SetDop(ref meanDop, f[15], MeanDilutionOfPrecisionChanged);
			SetHorizontalDop(f[16]);
			if (SetDop(ref verticalDop, f[17], VerticalDilutionOfPrecisionChanged) && VerticalPositionErrorChanged != null)
				VerticalPositionErrorChanged(this, new DistanceEventArgs(verticalDop.GetEstimatedError()));
		}

		// $GPGSV,messages,number,in view,{PRN,elevation,azimuth,SNR} up to 4 times
		private void InterpretGsv(string[] f)
		{
			int messages, number;
			if (!int.TryParse(f[1], NumberStyles.Integer, Invariant, out messages) || !int.TryParse(f[2], NumberStyles.Integer, Invariant, out number))
				return;
			if (number == 1)
				inView.Clear();
			for (int i = 4; i + 3 < f.Length; i += 4)
			{
				int prn;
				double? snr = Number(f[i + 3]);
				if (int.TryParse(f[i], NumberStyles.Integer, Invariant, out prn) && snr > 0)
					inView.Add(prn);
			}
			if (number == messages)
			{
				satellites = new Satellites(inView.ToArray(), satellites.FixedSatellites);
				SetFixedSatellites();
			}
		}

		private void SetFixed(bool value)
		{
			if (!Set(ref isFixed, value))
				return;
			if (!value)
				SetFixMethod(FixMethod.Invalid);
			EventHandler handler = value ? FixObtained : FixLost;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void SetFixMethod(FixMethod value)
		{
			if (Set(ref fixMethod, value) && FixMethodChanged != null)
				FixMethodChanged(this, new FixMethodEventArgs(value));
		}

		private void SetFixQuality(FixQuality value)
		{
			if (Set(ref fixQuality, value) && FixQualityChanged != null)
				FixQualityChanged(this, new FixQualityEventArgs(value));
		}

		private void SetHorizontalDop(string field)
		{
			if (SetDop(ref horizontalDop, field, HorizontalDilutionOfPrecisionChanged) && HorizontalPositionErrorChanged != null)
				HorizontalPositionErrorChanged(this, new DistanceEventArgs(HorizontalPositionError));
		}

		private bool SetDop(ref DilutionOfPrecision dop, string field, DilutionOfPrecisionEventHandler changed)
		{
			double? value = Number(field);
			if (!value.HasValue || value.Value == dop.Value)
				return false;
			dop = (DilutionOfPrecision)value.Value;
			if (changed != null)
				changed(this, new DilutionOfPrecisionEventArgs(dop));
			return true;
		}

		/// <summary>A satellite has a fix while it is both used (GSA) and tracked (GSV), whichever came last.</summary>
		private void SetFixedSatellites()
		{
			IList<int> before = satellites.FixedSatellites;
			List<int> now = used.FindAll(satellites.TrackedSatellites.Contains);
			satellites = new Satellites(satellites.TrackedSatellites, now.ToArray());
			foreach (int prn in now)
				if (!before.Contains(prn) && SatelliteFixObtained != null)
					SatelliteFixObtained(this, new SatelliteEventArgs());
			foreach (int prn in before)
				if (!now.Contains(prn) && SatelliteFixLost != null)
					SatelliteFixLost(this, new SatelliteEventArgs());
		}

		private void SetPosition(string latitude, string northSouth, string longitude, string eastWest)
		{
			double? lat = Degrees(latitude), lon = Degrees(longitude);
			if (!lat.HasValue || !lon.HasValue || !horizontalDop.IsLessThanOrEqualTo(MaximumHorizontalDilutionOfPrecision))
				return;
			Position value = new Position(new Latitude(northSouth == "S" ? -lat.Value : lat.Value),
				new Longitude(eastWest == "W" ? -lon.Value : lon.Value));
			if (Set(ref position, value) && PositionChanged != null)
				PositionChanged(this, new PositionEventArgs(value));
		}

		/// <summary>Time "hhmmss.ss" on the date "ddmmyy" (or the last date seen; none yet: no change).</summary>
		private void SetUtcDateTime(string time, string date)
		{
			DateTime day;
			if (date != null && DateTime.TryParseExact(date, "ddMMyy", Invariant, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out day))
				utcDate = day;
			double? hms = Number(time);
			if (!utcDate.HasValue || !hms.HasValue)
				return;
			int whole = (int)hms.Value;
			DateTime value = utcDate.Value.AddHours(whole / 10000).AddMinutes(whole / 100 % 100).AddSeconds(hms.Value % 100);
			if (Set(ref utcDateTime, value) && UtcDateTimeChanged != null)
				UtcDateTimeChanged(this, new DateTimeEventArgs(value));
		}

		/// <summary>Stores value in field; true when it differs from what was there.</summary>
		private static bool Set<T>(ref T field, T value)
		{
			if (value.Equals(field))
				return false;
			field = value;
			return true;
		}

		private static double? Number(string field)
		{
			double value;
			return double.TryParse(field, NumberStyles.Float, Invariant, out value) ? value : (double?)null;
		}

		/// <summary>NMEA "dddmm.mmmm" as decimal degrees.</summary>
		private static double? Degrees(string field)
		{
			double? value = Number(field);
			if (!value.HasValue)
				return null;
			double degrees = Math.Floor(value.Value / 100);
			return degrees + (value.Value - degrees * 100) / 60;
		}
	}
}
