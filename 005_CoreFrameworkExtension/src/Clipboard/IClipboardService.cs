/*
 * Declares copying text to the clipboard and reading text back from it.
 */
namespace Core.Framework.Extension.Clipboard
{
    public interface IClipboardService
    {
        void CopyTextToClipboard(string text);

        string GetTextFromClipboard();
    }
}
