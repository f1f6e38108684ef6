/*
 * Reads the clipboard's text for the [%clipboard%] placeholder. Must be called on an STA thread,
 * such as the UI thread.
 */
using System.Windows.Forms;

namespace TextExp.Services.AutoText
{
    public static class ClipboardHelper
    {
        /// <summary>
        /// Returns an empty string when the clipboard holds no text.
        /// </summary>
        public static string GetClipboardText()
        {
            if (!Clipboard.ContainsText())
            {
                return "";
            }
            return Clipboard.GetText();
        }
    }
}
