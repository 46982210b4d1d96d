/*
 * Checks the CSV writer. Header and text cells are quoted, with inner quotes doubled. Numbers and
 * nulls go unquoted, every line ends with a bare newline, and dates use the milliseconds format
 * provider.
 */
using System.Globalization;
using System.Text;
using Core.Framework.Extension.Implementation.Reporting;

namespace Core.Framework.Extension.Tests;

public sealed class F28CsvFileWriterTests
{
    private readonly CsvFileWriter _writer = new(new DateTimeMillisecondsFormatProvider());

    [Fact]
    public void CsvFileWriterWritesQuotedHeadersAndRowsAndClosesTheStream()
    {
        var file = new MemoryStream();

        // A null becomes an empty cell, so the row for x ends with a comma.
        _writer.Write(file, ["Name", "Count"], [["say \"hi\"", 3], ["x", null]]);

        // CanRead false shows Write closed the stream it was given; MemoryStream.ToArray still
        // works after closing.
        Assert.False(file.CanRead);
        Assert.Equal("\"Name\",\"Count\"\n\"say \"\"hi\"\"\",3\n\"x\",\n", Encoding.UTF8.GetString(file.ToArray()));
    }

    [Fact]
    public void DatesTakeTheMillisecondsFormat()
    {
        var text = new StringWriter(CultureInfo.InvariantCulture);

        _writer.WriteRow(text, [new DateTime(2024, 3, 5, 14, 7, 9, 42)]);

        // Day-first date with milliseconds padded to three digits, so 42 ms prints as .042.
        Assert.Equal("05/03/2024 14:07:09.042\n", text.ToString());
    }

    [Theory]
    [InlineData("a\r\nb")]
    [InlineData("a\rb")]
    [InlineData("a\nb")]
    public void EveryLineBreakBecomesASpace(string value)
    {
        var text = new StringWriter();

        _writer.WriteRow(text, [value]);

        // CRLF, CR and LF each become one space, so a CRLF pair does not turn into two spaces.
        Assert.Equal("\"a b\"\n", text.ToString());
    }
}
