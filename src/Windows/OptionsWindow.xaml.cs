/*
 * Options window whose controls bind to the shared AppSettings.Instance through DataContext, while
 * the item lists for the trigger key, sound, on/off sound and theme pickers are fixed in code. A
 * theme change is applied and saved at once; the hotkey is copied from its editor, and settings
 * are saved, only when OK or Escape closes the window. The startup checkboxes add or remove a
 * value under the current user's Run registry key. The two Test buttons play the chosen sound file
 * if it exists on disk.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Material.Icons;
using TextExp.Datas;
using TextExp.Services;

namespace TextExp.Windows
{
    /// <summary>
    /// 設定ウィンドウ
    /// </summary>
    public partial class OptionsWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OptionsWindow()
        {
            InitializeComponent();

            // The item strings are also the stored values: the theme is saved as the selected
            // item's text, and a sound item is passed as a file name to AppPaths.GetSoundPath.
            KeyComboBox.ItemsSource = new[] { "All", "Space", "Tab", "Enter", };
            SoundComboBox.ItemsSource = new[] { "sound 1.wav", "sound 2.wav", "sound 3.wav", "sound 4.wav", "sound 5.wav", "sound 6.wav", "sound 7.wav" };
            OnOffSoundComboBox.ItemsSource = new[] { "onoff 1.wav", "onoff 2.wav" };
            ThemeComboBox.ItemsSource = new[] { "System", "Light", "Dark" };

            // 初期処理
            DataContext = AppSettings.Instance;
        }

        /// <summary>
        /// ウィンドウが読み込み完了時に実行するハンドラ
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// OKボタンを押下した時に実行するハンドラ
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // The HotkeyEditor only reads HotKey through its DataContext, so its value is copied
            // into settings by hand before saving.
            if (HotkeyBox != null)
                AppSettings.Instance.HotKey = HotkeyBox.Hotkey;

            AppSettings.Instance.SaveSettings();

            Close();
        }

        private void ThemeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ThemeComboBox.SelectedItem == null)
                return;

            AppSettings.Instance.Theme = ThemeComboBox.SelectedItem.ToString();
            // The string just stored, e.g. "Dark", is applied at once and saved straight away, so
            // the theme change is kept even without pressing OK.
            HotkeyRegistrar.ReplaceTheme(AppSettings.Instance.Theme);
            AppSettings.Instance.SaveSettings();
        }

        private void SetAutoStartup()
        {
            try
            {
                // The Run value is named after the assembly and holds the quoted executable path
                // followed by --startup, so a path containing spaces stays one argument; any
                // exception here is swallowed.
                using var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                runKey.SetValue(assembly.GetName().Name, "\"" + assembly.Location + "\" --startup");
            }
            catch
            {
            }
        }
        private void RemoveAutoStartup()
        {
            try
            {
                using var runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The value is deleted only if it exists, so unchecking when it was never set does
                // nothing.
                if (runKey.GetValue(assembly.GetName().Name) != null)
                {
                    runKey.DeleteValue(assembly.GetName().Name);
                }
            }
            catch
            {
            }
        }
        private void OptionStartup_Checked(object sender, RoutedEventArgs e)    // 毎回起動させるオプションチェック
        {
            SetAutoStartup();
        }
        private void OptionStartup_Unchecked(object sender, RoutedEventArgs e)  // 毎回起動させるオプションチェック解除
        {
            RemoveAutoStartup();
        }
        /// <summary>
        /// 音を鳴らすテストボタン　終了音
        /// </summary>
        private void SoundTestButton_Click(object sender, RoutedEventArgs e)
        {
            string path = AppPaths.GetSoundPath(SoundComboBox.SelectedItem?.ToString());
            if (File.Exists(path))
                new System.Media.SoundPlayer(path).Play();
        }
        /// <summary>
        /// 音を鳴らすテストボタン　切替音
        /// </summary>
        private void OnOffSoundTestButton_Click(object sender, RoutedEventArgs e)
        {
            string path = AppPaths.GetSoundPath(OnOffSoundComboBox.SelectedItem?.ToString());
            if (File.Exists(path))
                new System.Media.SoundPlayer(path).Play();
        }
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape takes the same path as OK, so closing with Escape still stores the hotkey and
            // saves settings; that handler never reads the null sender and event arguments.
            if (e.Key == System.Windows.Input.Key.Escape)
                ButtonOK_Click(null, null);
        }
    }

}
