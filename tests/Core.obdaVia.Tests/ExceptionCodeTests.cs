/*
 * Checks exception codes. The same throw site always yields the same code, wrapping an exception
 * keeps the inner code, and a different throw site changes it. The code prints as eight hex digits
 * after #, with an optional prefix, and it also appears in the report title.
 */
using Core.obdaVia.Extensions;

namespace Core.obdaVia.Tests;

public class ExceptionCodeTests
{
    [Fact]
    public void CodeIsStableFormattedAndInTheTitle()
    {
        var exception = Thrown();
        var code = exception.CalculateCode();

        Assert.Equal(code, Thrown().CalculateCode());
        // The wrapper's code equals that of the exception it wraps, so the code follows the inner
        // exception.
        Assert.Equal(code, new Exception("wrapper", exception).CalculateCode());
        Assert.NotEqual(code, new InvalidOperationException().CalculateCode());
        // 0x1A2B pads to eight upper-case hex digits; a null prefix drops both the prefix and its
        // space.
        Assert.Equal("#00001A2B", ExceptionExtensions.FormatCode(0x1A2B, null));
        Assert.Equal("Err #00001A2B", ExceptionExtensions.FormatCode(0x1A2B, "Err"));
        Assert.Equal($"Err #{code:X8}", exception.ToFormattedCode("Err"));
        Assert.Equal($"Exception #{code:X8} in App 1.0:", new ObdaViaExceptionSerializer("App 1.0").ComposeTitle(exception));
        Assert.Equal("M, Parameters: (int, string)", new ObdaViaMethodSignature("M", ["int", "string"]).ToString());
    }

    /// <summary>
    /// Throwing and catching gives a stack trace from one fixed site, so repeated calls produce
    /// equal codes.
    /// </summary>
    private static Exception Thrown()
    {
        try
        {
            throw new InvalidOperationException("thrown");
        }
        catch (Exception exception)
        {
            return exception;
        }
    }
}
