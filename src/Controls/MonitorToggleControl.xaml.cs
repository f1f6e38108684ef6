/*
 * Forwards button clicks as MonitoringToggleRequested without changing any state itself, so with
 * no subscriber attached a click does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TextExp.Controls
{
    /// <summary>
    /// MonitorToggleControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MonitorToggleControl : UserControl
    {
        public event EventHandler MonitoringToggleRequested;

        public MonitorToggleControl()
        {
            InitializeComponent();
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            MonitoringToggleRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
