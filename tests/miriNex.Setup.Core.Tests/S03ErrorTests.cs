/*
 * Tests SetupError. Codes parse back to the same error, and each code carries its fatal flag and
 * English text. SetupException exposes its inner exception through its error. A reflection check
 * also confirms that every public static string property of Strings has non-blank text.
 */
using System.Reflection;
using miriNex.Setup.Errors;
using miriNex.Setup.Globalization;

namespace miriNex.Setup.Core.Tests;

public class S03ErrorTests
{
    [Fact]
    public void SetupErrorFormatsParsesBackAndCarriesItsException()
    {
        var exception = new SetupException(SetupError.HigherVersionInstalled, new IOException("locked"));

        var error = SetupError.Parse(exception.Error.Code);

        Assert.Equal(SetupError.HigherVersionInstalled, error);
        Assert.True(error.IsFatal);
        Assert.Same(exception.InnerException, exception.Error.Exception);
        // With an exception attached, formatting adds a new line, "Details:" and the exception's
        // message. The argument fills in the product name.
        Assert.Equal($"A higher version of miriNex is already installed.{Environment.NewLine}Details: locked", exception.Error.Format("miriNex"));
    }

    /// <summary>
    /// Code 0 gives empty text. Unknown codes such as 777 still parse, keep their number, and give
    /// the generic text.
    /// </summary>
    [Theory]
    [InlineData(0, false, "")]
    [InlineData(1, false, "An unexpected error occurred.")]
    [InlineData(10, false, "miriNex is not installed.")]
    [InlineData(13, true, "Another instance of the application is running. Please close it and try again.")]
    [InlineData(104, true, "Unable to download the application files: access was denied.")]
    [InlineData(2610, true, "An unexpected error occurred.")]
    [InlineData(777, true, "An unexpected error occurred.")]
    public void EachCodeParsesToItsErrorAndText(int code, bool isFatal, string text)
    {
        var error = SetupError.Parse(code);

        Assert.Equal(code, error.Code);
        Assert.Equal(isFatal, error.IsFatal);
        Assert.Equal(text, error.Format("miriNex"));
    }

    [Fact]
    public void EachStringsPropertyReturnsItsText()
    {
        var properties = typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(property => property.PropertyType == typeof(string)).ToArray();

        // The count pins the set of strings, so adding or removing a string property breaks this
        // assertion.
        Assert.Equal(40, properties.Length);
        Assert.All(properties, property => Assert.False(string.IsNullOrWhiteSpace((string)property.GetValue(null)), property.Name));
        Assert.Equal("Report Technical Issue", Strings.Report_Technical_Issue);
    }
}
