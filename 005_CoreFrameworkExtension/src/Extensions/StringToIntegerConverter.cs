/*
 * Parses non-negative decimal integers from strings once space characters are removed, through
 * try, throwing and default-value variants that all run through TryStringToInteger.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Core.Framework.Extension.Extensions;

public static partial class StringToIntegerConverter
{
    private static readonly Regex IntegerValidation = CreateIntegerValidationRegex();

    public static bool TryStringToInteger(this string source, out int result)
    {
        // Only ' ' is removed, not tabs or other whitespace, so "1 234" becomes "1234" and a null
        // source throws here.
        var cleanSource = source.Replace(" ", string.Empty, StringComparison.Ordinal);
        // Rejects empty text, signs, separators and decimal points, so "-5" or "1.0" fail before
        // parsing.
        if (!IntegerValidation.IsMatch(cleanSource))
        {
            result = 0;
            return false;
        }
                
        // Digits that pass the regex can still overflow, so "3000000000" makes TryParse return
        // false with a result of 0.
        return int.TryParse(
            cleanSource, 
            NumberStyles.None, 
            CultureInfo.InvariantCulture, 
            out result);
    }

    public static int StringToInteger(this string source)
    {
        if (!source.TryStringToInteger(out var result))
        {
            throw new FormatException("Error has occurred while parsing integer");
        }

        return result;
    }
        
    public static int StringToIntegerOrDefault(this string source, int defaultValue = 0)
    {
        return source.TryStringToInteger(out var result)
            ? result
            : defaultValue;
    }

    /// <summary>
    /// One or more ASCII digits, anchored at both ends.
    /// </summary>
    [GeneratedRegex(@"^[0-9]+$", RegexOptions.Compiled)]
    private static partial Regex CreateIntegerValidationRegex();
}
