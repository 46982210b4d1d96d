/*
 * Puts fixed numbers in front of report section keys. Two tables map each key to a two-digit
 * index, one table for exception reports and one for error reports. The string extension
 * AddIndexFrom looks up a key in whichever table it is given and puts that key's number in front
 * of it.
 */
namespace Core.obdaVia
{
	using System.Collections.Generic;

	internal static class ObdaViaReportKeyIndices
	{
		/// <summary>
		/// Indices 01 to 12 cover every section of an exception report. Because each index has two
		/// digits, sorting the labels as strings gives the same order as sorting by number.
		/// </summary>
		public static readonly Dictionary<string, string> ExceptionReportIndices = new Dictionary<string, string>
		                                                                           {
			                                                                           {ObdaViaReportKeys.Subject, "01"},
			                                                                           {ObdaViaReportKeys.Description, "02"},
			                                                                           {ObdaViaReportKeys.Application, "03"},
			                                                                           {ObdaViaReportKeys.Exception, "04"},
			                                                                           {ObdaViaReportKeys.Windows, "05"},
			                                                                           {ObdaViaReportKeys.Environment, "06"},
			                                                                           {ObdaViaReportKeys.TimeZone, "07"},
			                                                                           {ObdaViaReportKeys.Memory, "08"},
			                                                                           {ObdaViaReportKeys.Log, "09"},
			                                                                           {ObdaViaReportKeys.ApplicationState, "10"},
			                                                                           {ObdaViaReportKeys.CompressedLog, "11"},
			                                                                           {ObdaViaReportKeys.ContactEmail, "12"},
		                                                                           };

		/// <summary>
		/// Error reports have no exception section, so index 04 is skipped. Every other section
		/// keeps the same number it has in exception reports.
		/// </summary>
		public static readonly Dictionary<string, string> ErrorReportIndices = new Dictionary<string, string>
		                                                                       {
			                                                                       {ObdaViaReportKeys.Subject, "01"},
			                                                                       {ObdaViaReportKeys.Description, "02"},
			                                                                       {ObdaViaReportKeys.Application, "03"},
			                                                                       {ObdaViaReportKeys.Windows, "05"},
			                                                                       {ObdaViaReportKeys.Environment, "06"},
			                                                                       {ObdaViaReportKeys.TimeZone, "07"},
			                                                                       {ObdaViaReportKeys.Memory, "08"},
			                                                                       {ObdaViaReportKeys.Log, "09"},
			                                                                       {ObdaViaReportKeys.ApplicationState, "10"},
			                                                                       {ObdaViaReportKeys.CompressedLog, "11"},
			                                                                       {ObdaViaReportKeys.ContactEmail, "12"},
		                                                                       };

		/// <summary>
		/// Uses originalString itself as the lookup key, so it must be one of the table's keys. For
		/// example, Subject with either table gives "01. " followed by the Subject value. Exception
		/// with ErrorReportIndices throws KeyNotFoundException from the dictionary indexer.
		/// </summary>
		public static string AddIndexFrom(this string originalString, IDictionary<string, string> indices)
		{
			return $"{indices[originalString]}. {originalString}";
		}
	}
}
