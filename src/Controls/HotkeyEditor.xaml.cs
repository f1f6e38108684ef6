/*
 * Captures a keyboard shortcut into the Hotkey property from key presses in a read-only text box
 * that shows the current value. Each key press either records a new HotkeyInfo, clears the value,
 * or is ignored. The value is also reset whenever the control's DataContext changes.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

using TextExp.Datas;

namespace TextExp.Controls
{
    /// <summary>
    /// HotkeyEditor.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HotkeyEditor : UserControl
    {
        /// <summary>
        /// Binds two-way by default, so a captured or cleared shortcut flows back to the bound
        /// source without setting Mode=TwoWay in XAML.
        /// </summary>
        public static readonly DependencyProperty HotkeyProperty =
            DependencyProperty.Register(
                nameof(Hotkey), typeof(HotkeyInfo), typeof(HotkeyEditor),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public HotkeyInfo Hotkey
        {
            get { return (HotkeyInfo)GetValue(HotkeyProperty);  }
            set { SetValue(HotkeyProperty, value); }
        }

        public HotkeyEditor()
        {
            InitializeComponent();
        }

        private void HotkeyTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            ModifierKeys modifiers = Keyboard.Modifiers;
            Key key = e.Key;
            // Alt combinations arrive as Key.System, so for Alt+F the real key F is read from
            // SystemKey.
            if (key == Key.System)
                key = e.SystemKey;

            // Delete, Backspace or Escape pressed alone clears the shortcut; with a modifier held
            // they are recorded like any other key.
            if (modifiers == ModifierKeys.None &&
                (Key.Delete == key || Key.Back == key || Key.Escape == key))
            {
                Hotkey = null;
            }
            else if (key == Key.LeftCtrl || key == Key.RightCtrl ||
                key == Key.LeftAlt || key == Key.RightAlt ||
                key == Key.LeftShift || key == Key.RightShift ||
                key == Key.LWin || key == Key.RWin ||
                key == Key.Clear || key == Key.OemClear ||
                key == Key.Apps)
            { }
            else
            {
                Hotkey = new HotkeyInfo()
                { Key = key, Modifiers = modifiers };
            }
        }

        private void RootView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that is not a HotkeyInfo, including null, clears the shortcut.
            Hotkey = (this.DataContext as HotkeyInfo);
        }
    }
}
