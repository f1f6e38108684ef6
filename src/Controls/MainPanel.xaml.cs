/*
 * Edits a snippet through a separate Draft copy: the DataContext snippet is copied into Draft, the
 * fields bind to Draft, and only Save writes Draft back and saves it. Save is enabled only while
 * the three text fields differ from the original. A Saved notice shows for two seconds after each
 * save. The isSyncing flag mutes Draft change handling while copies are made.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;

using TextExp.Datas;

namespace TextExp.Controls
{
    /// <summary>
    /// MainPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainPanel : UserControl
    {
        private readonly DispatcherTimer savedNoticeTimer;
        /// <summary>
        /// Set while code overwrites Draft so that Draft_PropertyChanged ignores the notifications
        /// this raises.
        /// </summary>
        private bool isSyncing;

        public Snippet Draft { get; set; } =
            new Snippet();

        public MainPanel()
        {
            InitializeComponent();

            Draft.PropertyChanged += Draft_PropertyChanged;
            savedNoticeTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(2)
            };
            savedNoticeTimer.Tick += SavedNoticeTimer_Tick;
        }

        private void MainPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            isSyncing = true;
            HideSavedNotice();

            Snippet snippet = this.DataContext as Snippet;
            if (snippet != null)
            {
                // Edits go to this copy, so switching snippets without saving leaves the original
                // untouched.
                Draft.CopyFrom(snippet);
                ContentGrid.DataContext = Draft;
            }
            else
            {
                ContentGrid.DataContext = null;
            }

            isSyncing = false;
            UpdateSaveButton();
        }

        private void MainPanel_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyWrapSetting();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Snippet snippet = this.DataContext as Snippet;
            if (snippet == null || !HasChanges())
                return;

            // After saving, Draft is recopied from the saved snippet so both match, HasChanges
            // returns false and Save is disabled.
            snippet.CopyFrom(Draft);
            snippet.Save();
            MainViewModel.Instance.RebuildSearchList();

            isSyncing = true;
            Draft.CopyFrom(snippet);
            isSyncing = false;

            UpdateSaveButton();
            ShowSavedNotice();
        }

        private void InsertTokenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Inserts the menu item's Tag, such as [%Y%]-[%month%]-[%day%], by pasting it through the
            // clipboard so it replaces the selection at the caret, then puts the previous
            // clipboard text back.
            string token = (sender as MenuItem).Tag.ToString();

            string previousText = Clipboard.GetText();
            Clipboard.SetText(token);
            ContentTextBox.Paste();
            Clipboard.SetText(previousText);
        }

        private void EnableToggle_Click(object sender, RoutedEventArgs e)
        {
            bool wrap = EnableToggle.IsChecked ?? false;
            // The stored value is inverted: a checked toggle saves "no", and ApplyWrapSetting
            // reads "no" as wrapping on.
            AppSettings.Instance.WrapText = wrap ? "no" : "yes";
            AppSettings.Instance.SaveSettings();

            ApplyWrapSetting();
        }

        private void ApplyWrapSetting()
        {
            bool wrap = "no" == AppSettings.Instance.WrapText;
            EnableToggle.IsChecked = wrap;
            ContentTextBox.TextWrapping = wrap ? TextWrapping.Wrap : TextWrapping.NoWrap;
            ToggleStateText.Text = wrap ? "On" : "Off";
        }

        private void Draft_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isSyncing)
                return;

            HideSavedNotice();
            UpdateSaveButton();
        }

        private bool HasChanges()
        {
            Snippet snippet = this.DataContext as Snippet;
            if (snippet == null)
                return false;

            // Compares ordinally with null treated as empty, so a null Title against "" is no
            // change while "abc" against "Abc" is a change.
            return !(string.Equals(
                snippet.Abbreviation ?? "",
                Draft.Abbreviation ?? "",
                StringComparison.Ordinal)
                && string.Equals(
                    snippet.Title ?? "",
                    Draft.Title ?? "",
                    StringComparison.Ordinal)
                && string.Equals(
                    snippet.Content ?? "",
                    Draft.Content ?? "",
                    StringComparison.Ordinal));
        }

        private void UpdateSaveButton()
        {
            SaveButton.IsEnabled = HasChanges();
        }

        private void ShowSavedNotice()
        {
            SavedNotice.Visibility = Visibility.Visible;
            // Stopping before starting restarts the two-second interval, so a second save keeps
            // the notice up for another full two seconds.
            savedNoticeTimer.Stop();
            savedNoticeTimer.Start();
        }

        private void HideSavedNotice()
        {
            // The timer is created after InitializeComponent, so this guards against calls made
            // before the constructor finishes.
            if (savedNoticeTimer == null)
                return;

            savedNoticeTimer.Stop();
            SavedNotice.Visibility = Visibility.Collapsed;
        }

        private void SavedNoticeTimer_Tick(object sender, EventArgs e)
        {
            HideSavedNotice();
        }
    }
}
