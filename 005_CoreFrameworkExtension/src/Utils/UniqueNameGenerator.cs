/*
 * Returns desiredName unchanged if no listed name equals it ignoring case. Otherwise it appends a
 * parenthesized number one above the highest such suffix found in the existing names.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Framework.Extension.Utils
{
    public static class UniqueNameGenerator
    {
        public static string Generate(string[] existingNameList, string desiredName)
        {
            if(!existingNameList.Contains(desiredName, StringComparer.OrdinalIgnoreCase))
            {
                return desiredName;

            }

            var escapedDesiredName = GetEscapeRegexpString(desiredName);
            // Unanchored, so "Report (3)" also matches inside "Old Report (3) copy"; case is
            // ignored, as in the check above.
            var regExp = new Regex(escapedDesiredName + " \\((\\d*)\\)", RegexOptions.IgnoreCase);
            var matches = existingNameList
                .Select(existingName => regExp.Match(existingName))
                .Where(match => match.Success)
                .Select(match => match.Groups[1].Value)
                .ToArray();

            if(matches.Any())
            {
                // \d* can capture an empty suffix, as in "Report ()", or digits too large for int.
                // Such a suffix is folded into the name and the search restarts, so ["Report",
                // "Report ()"] yields "Report () (2)".
                var noNumberMatch = matches.FirstOrDefault(suffix => !int.TryParse(suffix, out _));
                if(noNumberMatch != null)
                {
                    return Generate(existingNameList, desiredName + " (" + noNumberMatch + ")");
                }

                // For ["Report", "Report (2)", "report (5)"], the suffixes are 2 and 5, so the
                // result is "Report (6)".
                var max = matches.Select(int.Parse).Max();

                // With checked, a maximum of int.MaxValue throws OverflowException instead of
                // wrapping.
                return desiredName + $" ({checked(max + 1)})";
            }

            // Reached when the name exists but no numbered variant does; for example, ["Report"]
            // gives "Report (2)".
            return desiredName + " (2)";
        }

        private static string GetEscapeRegexpString(string desiredName)
        {
            return Regex.Escape(desiredName);
        }
    }
}
