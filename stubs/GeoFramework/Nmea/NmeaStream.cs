// Replacement of GeoFramework (GeoFramework.Gps.Nmea), written from the project's callers.
using System;
using System.IO;
using System.Text;

namespace GeoFramework.Gps.Nmea
{
	/// <summary>
	/// Reads NMEA 0183 sentences from a device stream; ReadSentence gives only those whose
	/// checksum is right. Closing it closes the device stream.
	/// </summary>
	public class NmeaStream : Stream
	{
		private readonly Stream baseStream;
		private readonly byte[] buffer = new byte[512];
		private int count, next;
		private TimeSpan readTimeout = System.Threading.Timeout.InfiniteTimeSpan;

		public NmeaStream(Stream baseStream)
		{
			this.baseStream = baseStream;
		}

		/// <summary>Passed to the device stream when it supports read time-outs.</summary>
		public new TimeSpan ReadTimeout
		{
			get { return readTimeout; }
			set
			{
				readTimeout = value;
				if (baseStream.CanTimeout)
					baseStream.ReadTimeout = (int)value.TotalMilliseconds;
			}
		}

		/// <summary>The next sentence with a right checksum, without CR LF; null at the stream's end.</summary>
		internal string ReadSentence()
		{
			StringBuilder line = new StringBuilder();
			while (true)
			{
				if (next == count)
				{
					count = baseStream.Read(buffer, 0, buffer.Length);
					next = 0;
					if (count <= 0)
						return null;
				}
				char c = (char)buffer[next++];
				if (c == '\n')
				{
					string sentence = line.ToString().TrimEnd('\r');
					if (HasValidChecksum(sentence))
						return sentence;
					line.Length = 0;
				}
				else if (line.Length < 200)
					line.Append(c);
			}
		}

		/// <summary>"$body*hh": hh is the hex XOR of the body's characters.</summary>
		internal static bool HasValidChecksum(string sentence)
		{
			int star = sentence.LastIndexOf('*');
			if (!sentence.StartsWith("$") || star < 0 || star != sentence.Length - 3)
				return false;
			int sum = 0;
			for (int i = 1; i < star; i++)
				sum ^= sentence[i];
			int given;
			return int.TryParse(sentence.Substring(star + 1), System.Globalization.NumberStyles.AllowHexSpecifier, null, out given)
				&& given == sum;
		}

		public override string ToString()
		{
			return baseStream.ToString();
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] array, int offset, int length)
		{
			if (next < count)
			{
				int n = Math.Min(length, count - next);
				Array.Copy(buffer, next, array, offset, n);
				next += n;
				return n;
			}
			return baseStream.Read(array, offset, length);
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] array, int offset, int length) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				baseStream.Dispose();
			base.Dispose(disposing);
		}
	}
}
