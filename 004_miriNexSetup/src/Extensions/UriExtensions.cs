/*
 * Builds URIs either by standard relative resolution or by appending path segments with exactly
 * one slash between them.
 */
using System;
using System.Linq;

namespace miriNex.Setup.Extensions
{
    public static class UriExtensions
    {
        public static Uri Combine(this Uri baseUri, string relativeUri)
        {
            return new Uri(baseUri, relativeUri);
        }
        
        public static Uri Append(this Uri uri, params string[] paths)
        {
            // For a base ending in /a/ and paths b and /c/, this gives …/a/b/c/, and the final
            // trim drops the trailing slash.
            var firstUrl = paths.Aggregate(uri.AbsoluteUri, (current, path) => current.TrimEnd('/') + "/" + path.TrimStart('/'));
            
            return new Uri(firstUrl.TrimEnd('/'));
        }
        
        public static Uri AppendEscaped(this Uri uri, string relativeUri)
        {
            // EscapeDataString also escapes slashes, so the whole string becomes a single segment.
            relativeUri = Uri.EscapeDataString(relativeUri);
            
            return uri.Append(relativeUri);
        }
    }
}
