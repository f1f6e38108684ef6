/*
 * Installs global low-level keyboard and mouse hooks and forwards their events to registered
 * callbacks. Every key event is passed on as its message, virtual-key code and scan code; mouse
 * button and wheel events as their message, screen position and mouse data, while plain moves are
 * dropped. The hooks are installed with the first registration and removed with the last one, and
 * the hook procedures are held in static fields so they are not collected while installed.
 */
using System;
using System.Runtime.InteropServices;

namespace TextExp.Services.AutoText
{
    public static class KeyboardMouseHook
    {
        const int WH_KEYBOARD_LL = 13;
        const int WH_MOUSE_LL = 14;
        const int WM_MOUSEMOVE = 0x200;

        static Action<int, int, int> keyCallbacks;
        static Action<int, int, int, int> mouseCallbacks;
        static NativeMethods.HookProc keyboardProc;
        static NativeMethods.HookProc mouseProc;
        static IntPtr keyboardHook;
        static IntPtr mouseHook;

        public static void Register(Action<int, int, int> keyCallback, Action<int, int, int, int> mouseCallback)
        {
            keyCallbacks += keyCallback;
            mouseCallbacks += mouseCallback;

            if (keyboardHook == IntPtr.Zero)
            {
                IntPtr module = NativeMethods.GetModuleHandle(null);
                keyboardProc = KeyboardHookProc;
                mouseProc = MouseHookProc;
                keyboardHook = NativeMethods.SetWindowsHookEx(WH_KEYBOARD_LL, keyboardProc, module, 0);
                mouseHook = NativeMethods.SetWindowsHookEx(WH_MOUSE_LL, mouseProc, module, 0);
            }
        }

        public static void Unregister(Action<int, int, int> keyCallback, Action<int, int, int, int> mouseCallback)
        {
            keyCallbacks -= keyCallback;
            mouseCallbacks -= mouseCallback;

            if (keyCallbacks == null && mouseCallbacks == null && keyboardHook != IntPtr.Zero)
            {
                NativeMethods.UnhookWindowsHookEx(keyboardHook);
                NativeMethods.UnhookWindowsHookEx(mouseHook);
                keyboardHook = IntPtr.Zero;
                mouseHook = IntPtr.Zero;
                keyboardProc = null;
                mouseProc = null;
            }
        }

        /// <summary>
        /// lParam points to a KBDLLHOOKSTRUCT, whose first two fields are vkCode and scanCode.
        /// </summary>
        static IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                int virtualKey = Marshal.ReadInt32(lParam, 0);
                int scanCode = Marshal.ReadInt32(lParam, 4);
                keyCallbacks?.Invoke((int)wParam, virtualKey, scanCode);
            }
            return NativeMethods.CallNextHookEx(keyboardHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// lParam points to an MSLLHOOKSTRUCT, which starts with the point's x and y followed by
        /// mouseData.
        /// </summary>
        static IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && (int)wParam != WM_MOUSEMOVE)
            {
                int x = Marshal.ReadInt32(lParam, 0);
                int y = Marshal.ReadInt32(lParam, 4);
                int mouseData = Marshal.ReadInt32(lParam, 8);
                mouseCallbacks?.Invoke((int)wParam, x, y, mouseData);
            }
            return NativeMethods.CallNextHookEx(mouseHook, nCode, wParam, lParam);
        }
    }
}
