/*
 * Applies the chosen colour theme to the running program and registers the global hotkey that
 * switches monitoring. A dark theme overrides the system brush keys the standard controls use in
 * the application resources; a light theme removes those overrides again. "System" follows the
 * Windows apps setting. Only one hotkey is registered at a time, under HotkeyId, and the window
 * that owns it receives WM_HOTKEY with that id.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TextExp.Datas;
using TextExp.Services.AutoText;

namespace TextExp.Services
{
    public static class HotkeyRegistrar
    {
        public const int WM_HOTKEY = 0x0312;
        public const int HotkeyId = 1;

        private static IntPtr registeredWindow = IntPtr.Zero;

        /// <summary>
        /// "Dark" and "Light" are applied as named; anything else follows the Windows setting.
        /// </summary>
        public static void ReplaceTheme(string theme)
        {
            bool dark;
            if (theme == "Dark")
            {
                dark = true;
            }
            else if (theme == "Light")
            {
                dark = false;
            }
            else
            {
                dark = IsSystemDark();
            }

            // Window, control and menu backgrounds, then their texts.
            ResourceKey[] keys = { SystemColors.WindowBrushKey, SystemColors.ControlBrushKey, SystemColors.MenuBrushKey,
                SystemColors.WindowTextBrushKey, SystemColors.ControlTextBrushKey, SystemColors.MenuTextBrushKey };
            Brush[] brushes = { new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20)), new SolidColorBrush(Color.FromRgb(0x33, 0x33, 0x33)),
                new SolidColorBrush(Color.FromRgb(0x33, 0x33, 0x33)), Brushes.White, Brushes.White, Brushes.White };

            for (int i = 0; i < keys.Length; i++)
            {
                if (dark)
                {
                    Application.Current.Resources[keys[i]] = brushes[i];
                }
                else
                {
                    Application.Current.Resources.Remove(keys[i]);
                }
            }
        }

        /// <summary>
        /// AppsUseLightTheme is 0 for dark; a missing value counts as light.
        /// </summary>
        private static bool IsSystemDark()
        {
            object value = Microsoft.Win32.Registry.GetValue(
                @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize",
                "AppsUseLightTheme", null);
            return value is int && (int)value == 0;
        }

        /// <summary>
        /// Replaces any previously registered hotkey; a null hotkey or Key.None leaves none.
        /// </summary>
        public static bool Register(IntPtr hwnd, HotkeyInfo hotkey)
        {
            Unregister();

            if (hotkey == null || hotkey.Key == Key.None)
            {
                return false;
            }

            // ModifierKeys Alt, Control, Shift and Windows have the same values as MOD_ALT,
            // MOD_CONTROL, MOD_SHIFT and MOD_WIN.
            uint modifiers = (uint)hotkey.Modifiers;
            uint vk = (uint)KeyInterop.VirtualKeyFromKey(hotkey.Key);

            if (!NativeMethods.RegisterHotKey(hwnd, HotkeyId, modifiers, vk))
            {
                return false;
            }

            registeredWindow = hwnd;
            return true;
        }

        public static void Unregister()
        {
            if (registeredWindow != IntPtr.Zero)
            {
                NativeMethods.UnregisterHotKey(registeredWindow, HotkeyId);
                registeredWindow = IntPtr.Zero;
            }
        }
    }
}
