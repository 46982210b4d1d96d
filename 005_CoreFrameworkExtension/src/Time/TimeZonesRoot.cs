/*
 * Serializable holder for a time zone array, which starts empty rather than null.
 */
using System;

namespace Core.Framework.Extension.Time;

[Serializable]
public record TimeZonesRoot
{
    public TimeZoneInfo[] TimeZones { get; set; } = [];
}
