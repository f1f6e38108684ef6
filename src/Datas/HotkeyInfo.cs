/*
 * A keyboard shortcut, kept in the settings: a key and its modifier keys, shown as text such as
 * Ctrl+Shift+F12.
 */
using System.Windows.Input;

namespace TextExp.Datas
{
    public class HotkeyInfo
    {
        public Key Key { get; set; }
        public ModifierKeys Modifiers { get; set; }

        /// <summary>
        /// Empty when no key is set.
        /// </summary>
        public override string ToString()
        {
            if (Key == Key.None)
                return "";

            string text = "";
            if (Modifiers.HasFlag(ModifierKeys.Control)) text += "Ctrl+";
            if (Modifiers.HasFlag(ModifierKeys.Alt)) text += "Alt+";
            if (Modifiers.HasFlag(ModifierKeys.Shift)) text += "Shift+";
            if (Modifiers.HasFlag(ModifierKeys.Windows)) text += "Win+";
            return text + Key;
        }
    }
}
