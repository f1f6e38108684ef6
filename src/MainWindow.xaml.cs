/*
 * Main window: the folder tree, the searchable snippet list and the snippet editor, all bound to
 * MainViewModel.Instance. It owns the AutoTextExpander and switches it on and off from the monitor
 * toggle or the global hotkey, which it receives as WM_HOTKEY on its own handle. It also owns the
 * tray icon: closing or minimizing can hide the window to the tray, and Exit, from the menu or the
 * tray, is the only way the program ends.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using TextExp.Datas;
using TextExp.Services;
using TextExp.Services.AutoText;
using TextExp.Windows;

namespace TextExp
{
    public partial class MainWindow : Window
    {
        private readonly AutoTextExpander expander;
        private readonly System.Windows.Forms.NotifyIcon trayIcon;
        private readonly IntPtr handle;
        /// <summary>
        /// Set once Exit is confirmed, so the closing caused by Shutdown is let through.
        /// </summary>
        private bool exiting;

        public MainWindow()
        {
            InitializeComponent();

            Title = Properties.Resources.AppName;
            MainViewModel.Instance.Window = this;
            DataContext = MainViewModel.Instance;

            // トレイアイコン
            var menu = new System.Windows.Forms.ContextMenuStrip();
            menu.Items.Add("Open", null, TrayOpen_Click);
            menu.Items.Add("Exit", null, TrayExit_Click);
            trayIcon = new System.Windows.Forms.NotifyIcon()
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = Properties.Resources.AppName,
                ContextMenuStrip = menu,
                Visible = true
            };
            trayIcon.DoubleClick += TrayOpen_Click;

            // The handle exists before Show, so the hotkey works while the window starts hidden.
            handle = new WindowInteropHelper(this).EnsureHandle();
            HwndSource.FromHwnd(handle).AddHook(WndProc);

            // IsSuspended starts false although no hook is registered, so it is set first for
            // Resume to register the hooks.
            expander = new AutoTextExpander()
            {
                IsSuspended = true,
                ExcludedWindow = handle
            };
            if (AppSettings.Instance.MonitorOnStartup)
            {
                expander.Resume();
            }
            UpdateMonitorStatus();
            MonitorToggle.MonitoringToggleRequested += MonitorToggle_MonitoringToggleRequested;

            HotkeyRegistrar.Register(handle, AppSettings.Instance.HotKey);
            AppSettings.Instance.PropertyChanged += AppSettings_PropertyChanged;
        }

        public void RefreshView()
        {
            MainViewModel.Instance.ReloadSnippets();
        }

        private void AppSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AppSettings.HotKey))
            {
                HotkeyRegistrar.Register(handle, AppSettings.Instance.HotKey);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == HotkeyRegistrar.WM_HOTKEY && wParam.ToInt32() == HotkeyRegistrar.HotkeyId)
            {
                ToggleMonitoring();
                handled = true;
            }
            return IntPtr.Zero;
        }

        private void MonitorToggle_MonitoringToggleRequested(object sender, EventArgs e)
        {
            ToggleMonitoring();
        }

        private void ToggleMonitoring()
        {
            if (expander.IsSuspended)
            {
                expander.Resume();
            }
            else
            {
                expander.Suspend();
            }

            AppSettings.Instance.PlayOnOffSound();
            UpdateMonitorStatus();
        }

        private void UpdateMonitorStatus()
        {
            MonitorToggle.StatusText.Text = expander.IsSuspended ? "Monitoring off" : "Monitoring on";
            MonitorToggle.StatusIndicator.Fill = expander.IsSuspended ? Brushes.Gray : Brushes.Green;
        }

        private void OpenFromTray()
        {
            Show();
            WindowState = WindowState.Normal;
            Activate();
        }

        private void ExitApplication()
        {
            if (AppSettings.Instance.ConfirmExit &&
                MessageBoxResult.Yes != MessageBox.Show(Properties.Resources.Question_Exit, Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                return;
            }

            exiting = true;
            expander.Suspend();
            trayIcon.Visible = false;
            trayIcon.Dispose();
            Application.Current.Shutdown();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (exiting)
            {
                return;
            }

            // The window stays open either way; a confirmed Exit closes it through Shutdown.
            e.Cancel = true;
            if (AppSettings.Instance.CloseToTray)
            {
                Hide();
            }
            else
            {
                ExitApplication();
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);

            if (WindowState == WindowState.Minimized && AppSettings.Instance.MinimizeToTray)
            {
                Hide();
            }
        }

        private void TrayOpen_Click(object sender, EventArgs e)
        {
            OpenFromTray();
        }

        private void TrayExit_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        private void NewGroup_Click(object sender, RoutedEventArgs e)
        {
            SnippetDialogs.ShowNewGroupDialog();
        }

        private void NewFolder_Click(object sender, RoutedEventArgs e)
        {
            SnippetDialogs.ShowNewFolderDialog(MainViewModel.Instance.SelectedContainer);
        }

        private void NewSnippet_Click(object sender, RoutedEventArgs e)
        {
            SnippetDialogs.ShowNewSnippetDialog(MainViewModel.Instance.SelectedContainer as Folder);
        }

        private void DeleteSnippet_Click(object sender, RoutedEventArgs e)
        {
            if (MainViewModel.Instance.SelectedSnippet != null)
            {
                SnippetActions.DeleteSnippet(MainViewModel.Instance.SelectedSnippet);
            }
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            new ImportWindow() { Owner = this }.ShowDialog();
        }

        private void Options_Click(object sender, RoutedEventArgs e)
        {
            AppLauncher.ShowSettingsWindow();
        }

        private void Licence_Click(object sender, RoutedEventArgs e)
        {
            new LicenseWindow() { Owner = this }.ShowDialog();
        }

        private void DownloadPage_Click(object sender, RoutedEventArgs e)
        {
            AppLauncher.OpenDownloadPage();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            ExitApplication();
        }
    }
}
