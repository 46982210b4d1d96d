/*
 * Parses a named regex group's text as an int; non-numeric text throws.
 */
using System;
using System.Text.RegularExpressions;

namespace Core.Framework.Extension.Extensions
{
	public static class MatchExtensions
	{
		public static int GetInt(this Match match, string groupName)
		{
			return Int32.Parse(match.Groups[groupName].Value);
		}
	}
}
