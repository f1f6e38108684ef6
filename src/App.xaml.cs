/*
 * Entry point. Applies the saved theme, creates the main window and shows it unless the program
 * is set to start minimized, in which case only the tray icon appears. The program ends only
 * through an explicit Shutdown, not when the window closes.
 */
using System.Windows;
using TextExp.Datas;
using TextExp.Services;

namespace TextExp
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            HotkeyRegistrar.ReplaceTheme(AppSettings.Instance.Theme);

            MainWindow window = new MainWindow();
            MainWindow = window;

            if (!AppSettings.Instance.StartMinimized)
            {
                window.Show();
            }
        }
    }
}
