/*
 * Builds a TextBlock's content from a format string with numbered placeholders such as "{0}" and a
 * list of Hyperlink objects. Changing either attached value reruns ApplyStringFormat. Text outside
 * the braces becomes plain inlines, and each single-digit placeholder is replaced by the hyperlink
 * at that index. A null format clears the text. With no hyperlinks, the format is shown verbatim.
 * Any exception shows the raw format and logs the failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.AttachedProperties
{
    public static class TextBlockProperties
    {
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.RegisterAttached(
            "StringFormat",
            typeof(string),
            typeof(TextBlock),
            new PropertyMetadata(null, (o, _) => ApplyStringFormat((TextBlock)o)));

        /// <summary>
        /// The default is an empty sequence, so until hyperlinks are supplied the format string is
        /// shown as plain text.
        /// </summary>
        public static readonly DependencyProperty HyperlinkArgsProperty = DependencyProperty.RegisterAttached(
            "HyperlinkArgs",
            typeof(IEnumerable<Hyperlink>),
            typeof(TextBlock),
            new PropertyMetadata(Enumerable.Empty<Hyperlink>(), (o, _) => ApplyStringFormat((TextBlock)o)));

        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(TextBlockProperties));

        private static void ApplyStringFormat(TextBlock textBlock)
        {
            string stringFormat = GetStringFormat(textBlock);

            if (stringFormat == null)
            {
                textBlock.Text = null;

                return;
            }

            // Copied to an array so it can be counted and indexed without re-enumerating the
            // source.
            Hyperlink[] hyperlinks = GetHyperlinkArgs(textBlock).ToArray();

            if (!hyperlinks.Any())
            {
                textBlock.Text = stringFormat;

                return;
            }

            // may throw a bunch of exceptions

            try
            {
                // Splitting on both braces drops the braces themselves. For example, "Read {0} or
                // {1}." becomes "Read ", "0", " or ", "1", ".". RemoveEmptyEntries discards the
                // empty piece between adjacent placeholders such as "{0}{1}".
                string[] textParts = stringFormat.Split( new[] { '{', '}' }, System.StringSplitOptions.RemoveEmptyEntries).ToArray();

                // Clearing first replaces any content built on an earlier property change.
                textBlock.Inlines.Clear();

                foreach (string textPart in textParts)
                {
                    // Only a part that is exactly one digit character counts as a placeholder.
                    // "{12}" therefore yields the literal text "12", so at most ten hyperlinks
                    // (indexes 0 to 9) can be referenced.
                    if (char.TryParse(textPart, out char c) && char.IsDigit(c))
                    {
                        int digit = (int)char.GetNumericValue(c);

                        // ElementAt throws when the digit is past the end, for example "{2}" with
                        // two hyperlinks; the catch block then handles it.
                        textBlock.Inlines.Add(hyperlinks.ElementAt(digit));
                    }
                    else
                    {
                        textBlock.Inlines.Add(textPart);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Setting Text replaces any inlines added before the failure, so a half-built
                // result does not stay on screen.
                textBlock.Text = stringFormat;

                Logger.Info("StringFormatProperty has invalid value: " + stringFormat);

                Logger.Error(e, nameof(TextBlockProperties));
            }
        }

        public static string GetStringFormat(UIElement element)
        {
            return (string)element.GetValue(StringFormatProperty);
        }

        public static void SetStringFormat(UIElement element, string value)
        {
            element.SetValue(StringFormatProperty, value);
        }

        public static IEnumerable<Hyperlink> GetHyperlinkArgs(UIElement element)
        {
            return (IEnumerable<Hyperlink>)element.GetValue(HyperlinkArgsProperty);
        }

        public static void SetHyperlinkArgs(UIElement element, IEnumerable<Hyperlink> value)
        {
            element.SetValue(HyperlinkArgsProperty, value);
        }
    }
}
