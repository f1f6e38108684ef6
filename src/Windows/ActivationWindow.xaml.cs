/*
 * Modal licence prompt in which the buy button opens the order page with the shell's default
 * handler and the licence button opens a nested licence dialog. DialogResult reports whether the
 * app ended up licensed.
 */
using System.Windows;
using Material.Icons;
using TextExp.Datas;
using TextExp.Services;

namespace TextExp.Windows
{
    /// <summary>
    /// アカウントライセンスキー入力ウィンドウ
    /// </summary>
    public partial class ActivationWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ActivationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// [購入する]クリック時に実行するハンドラ
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ButtonOrder_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Resources.UrlOrder);
        }

        /// <summary>
        /// [ライセンス認証]クリック時に実行するハンドラ
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ButtonLicens_Click(object sender, RoutedEventArgs e)
        {
            LicenseWindow wnd = new LicenseWindow
            {
                Owner = Application.Current.MainWindow
            };
            wnd.ShowDialog();
            // The stored licence flag is read again after the licence dialog closes; only a true
            // flag closes this prompt with DialogResult true, and otherwise it stays open for
            // another try.
            if (MainViewModel.Instance.LoadFlagFromSettings()) DialogResult = true;
        }

        /// <summary>
        /// キャンセルボタンを押下した時に実行するハンドラ
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
