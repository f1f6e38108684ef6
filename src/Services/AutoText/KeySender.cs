/*
 * Injects keystrokes into the foreground window through SendInput, identified by virtual-key
 * code. A press sends the key-down and key-up together in one call.
 */
using System.Runtime.InteropServices;

namespace TextExp.Services.AutoText
{
    public static class KeySender
    {
        public static void Send(int virtualKey, KeyAction action)
        {
            NativeMethods.INPUT[] inputs;
            switch (action)
            {
                case KeyAction.KeyDown:
                    inputs = new[] { CreateKeyInput(virtualKey, 0) };
                    break;
                case KeyAction.KeyUp:
                    inputs = new[] { CreateKeyInput(virtualKey, NativeMethods.KEYEVENTF_KEYUP) };
                    break;
                default:
                    inputs = new[]
                    {
                        CreateKeyInput(virtualKey, 0),
                        CreateKeyInput(virtualKey, NativeMethods.KEYEVENTF_KEYUP)
                    };
                    break;
            }

            NativeMethods.SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(NativeMethods.INPUT)));
        }

        private static NativeMethods.INPUT CreateKeyInput(int virtualKey, uint flags)
        {
            var input = new NativeMethods.INPUT();
            input.type = NativeMethods.INPUT_KEYBOARD;
            input.u.ki.wVk = (ushort)virtualKey;
            input.u.ki.dwFlags = flags;
            return input;
        }
    }
}
