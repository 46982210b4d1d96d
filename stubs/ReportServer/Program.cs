// Stands in for the report server: prints each part of a multipart/form-data post and answers 200.
using System.Net;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

var listener = new HttpListener();
listener.Prefixes.Add(args[0]);
listener.Start();
Console.WriteLine($"Listening on {args[0]}");

while (true)
{
    var context = await listener.GetContextAsync();
    var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(context.Request.ContentType).Boundary).Value;
    var reader = new MultipartReader(boundary, context.Request.InputStream);
    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url}");
    for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
    {
        var key = HeaderUtilities.RemoveQuotes(section.GetContentDispositionHeader().Name).Value;
        using var content = new MemoryStream();
        await section.Body.CopyToAsync(content);
        var text = Encoding.UTF8.GetString(content.ToArray());
        var isSmallText = content.Length <= 1024 && !text.Any(c => c == '\uFFFD' || (char.IsControl(c) && !char.IsWhiteSpace(c)));
        Console.WriteLine(isSmallText ? $"  {key} ({content.Length} bytes): {text}" : $"  {key} ({content.Length} bytes)");
    }

    context.Response.StatusCode = 200;
    context.Response.Close();
}
