/*
 * Loads a fixed list of time zones from a gzip-compressed text resource embedded in this assembly,
 * with one serialized TimeZoneInfo per line. The first read of Items parses the list and caches
 * the array in a field, and later reads return that same array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Time
{
	[Export(typeof (IHardCodedTimeZonesProvider))]
	public class HardCodedTimeZonesProvider : IHardCodedTimeZonesProvider
	{
		private TimeZoneInfo[] _timeZones;

		private static readonly ILogger Logger = LoggerFactory.GetClassLogger("HardCodedTimeZonesProvider");

		#region IHardCodedTimeZonesProvider Members

		public IEnumerable<TimeZoneInfo> Items
		{
			// If Load throws, nothing is cached, so the next read of Items tries again.
			get { return _timeZones ?? (_timeZones = Load()); }
		}

		#endregion

		private static TimeZoneInfo[] Load()
		{
			Assembly currentAssembly = Assembly.GetExecutingAssembly();

			// The resource name is the assembly name followed by .timezones.txt.gz; for example,
			// an assembly named Foo gives Foo.timezones.txt.gz.
			string resourceName = currentAssembly.GetName().Name + ".timezones.txt.gz";

			using (Stream stream = currentAssembly.GetManifestResourceStream(resourceName))
			{
				if(stream == null)
				{
					throw new ArgumentException("Cannot get timezones.txt.gz stream");
				}

				using (var zipStream = new GZipStream(stream, CompressionMode.Decompress))
				{
					using (var reader = new StreamReader(zipStream))
					{
						string data = reader.ReadToEnd();
						try 
                        {
							// Splits on the platform newline only and drops empty lines. Each
							// remaining line must be accepted by
							// TimeZoneInfo.FromSerializedString, and one bad line fails the whole
							// load.
							return data.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries)
								.Select(TimeZoneInfo.FromSerializedString).ToArray();
						}
						catch(Exception exception)
						{
							// Logs the failure with the current stack, then rethrows the original
							// exception so callers still see it.
							Logger.Warn(exception, ".timezones.txt.gz deserialize exception. Stacktrace: " + Environment.StackTrace, false);
							throw;
						}
					}
				}
			}
		}
	}
}
