using System.Text.RegularExpressions;

// ReSharper disable once CheckNamespace
namespace Core.Framework.Extension.Extensions
{
	/// <summary>
	/// Provides extensions for hiding secure information from string outputs.
	/// </summary>
	public static class SecurityExtensions
	{
		/// <summary>
		/// The core token regular expression - which supports uuid, JWT and other "conventional" tokens.
		/// Reference: https://stackoverflow.com/a/16709997
		/// </summary>
		private static readonly Regex TokenRegex = new Regex("Token\\=(?<token>[-a-zA-Z0-9._~+]+=*)", RegexOptions.IgnoreCase);

		private const string TokenGroupName = "token";

		/// <summary>
		/// Hides the tokens, based on the string, character types, and prefix.
		/// </summary>
		/// <param name="text">The text containing a token.</param>
		/// <param name="replacement">What to replace occurrences of tokens with. Default is identical to C++.</param>
		/// <returns>Modified text.</returns>
		/// <remarks>
		/// Does not recognise tokens in the URI path identified here: https://tools.ietf.org/html/rfc3986#section-2 (1. path).
		/// </remarks>
		public static string HideTokens(this string text, string replacement = "*****")
		{
			// Matches "token=" case-insensitively, followed by URL-safe and base64 characters plus
			// trailing '=' padding, so "Token=abc.def==" becomes "Token=*****".
			return TokenRegex.Replace(text, match =>
			{
				var tokenGroup = match.Groups[TokenGroupName];
				// The group is mandatory in the pattern, so this is a guard only.
				if (!tokenGroup.Success)
					return match.Value;

				// String Replace swaps every occurrence of the token text inside the match,
				// leaving the "Token=" prefix intact.
				return match.Value.Replace(tokenGroup.Value, replacement);
			});
		}

		public static string HideTokensWhen(this string text, bool condition, string replacement = "*****")
		{
			return condition ? text.HideTokens(replacement) : text;
		}
	}
}
