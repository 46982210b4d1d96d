using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Instrumentation
{
	/// <inheritdoc cref="ITimeZoneInfoProvider" />
	[Export(InstanceKind.SingleInstance, typeof(ITimeZoneInfoProvider))]
	public class TimeZoneInfoProvider : ITimeZoneInfoProvider
	{
		/// <inheritdoc />
		public string LocalComputerTimeZone => TimeZone.CurrentTimeZone.StandardName;
	}
}
