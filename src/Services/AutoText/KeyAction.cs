/*
 * Names the kinds of key event KeySender can inject: a full press, or a lone key-down or key-up.
 */
namespace TextExp.Services.AutoText
{
    public enum KeyAction
    {
        /// <summary>
        /// A key-down followed by a key-up.
        /// </summary>
        KeyPress,
        KeyDown,
        KeyUp
    }
}
