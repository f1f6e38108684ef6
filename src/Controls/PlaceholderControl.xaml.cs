/*
 * Loads its XAML, an empty grid, and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace TextExp.Controls
{
    /// <summary>
    /// PlaceholderControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlaceholderControl : UserControl
    {
        public PlaceholderControl()
        {
            InitializeComponent();
        }
    }
}
