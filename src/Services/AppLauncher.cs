/*
 * Static helpers that open the options dialog and web pages, and that gate create actions behind
 * the licence flag and the free-use limits.
 */
using System.Windows;
using TextExp.Datas;
using TextExp.Windows;

namespace TextExp.Services
{
    public class AppLauncher
    {
        /// <summary>
        /// 設定画面
        /// </summary>
        public static void ShowSettingsWindow()
        {
            new TextExp.Windows.OptionsWindow() {Owner = Application.Current.MainWindow}.ShowDialog();
        }

        /// <summary>
        /// Webサイトを開く
        /// </summary>
        /// <param name="url"></param>
        public static void OpenUrl(string url)
        {
            try
            {
                // Process.Start with a URL hands it to the shell's default handler; if that
                // throws, a second start names an executable with the URL as its argument, and a
                // failure there is ignored.
                System.Diagnostics.Process.Start(url);
            }
            catch
            {
                try
                {
                    System.Diagnostics.Process.Start("IExplore.exe", url);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// ダウンロードページへのリンク
        /// </summary>
        internal static void OpenDownloadPage()
        {
            OpenUrl(Properties.Resources.UrlDownload);
        }

        /// <summary>
        /// ライセンス情報確認
        /// </summary>
        /// <returns>true:利用可能 false:利用不可</returns>
        public static bool FnLicenseCheck()
        {
            // An unlicensed user passes while within the limits: 50 snippets and 10 groups still
            // return true, but 51 snippets or 11 groups opens the activation prompt. The flag is
            // read again afterwards, so activating in that prompt lets the current action go
            // ahead.
            if (!MainViewModel.Instance.LoadFlagFromSettings())
            {
                if (50 < MainViewModel.Instance.GetSnippetCount() || 10 < MainViewModel.Instance.GetGroupCount())
                {
                    new TextExp.Windows.ActivationWindow() {Owner = Application.Current.MainWindow}.ShowDialog();
                }
                else
                {
                    return true;
                }
            }
            return MainViewModel.Instance.LoadFlagFromSettings();
        }
    }
}
