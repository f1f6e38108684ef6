/*
 * Shows a caller-filled list of snippets and removes the selected ones one at a time through a
 * service call on a background task. Each snippet leaves the local list only when the service
 * returns a non-null result. The "Removing..." text stays visible while removals run, and the
 * window closes itself once the list is empty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TextExp.Datas;
using TextExp.Datas.ISV;

namespace TextExp.Windows
{
    public partial class ManageSnippetsWindow : Window
    {
        /// <summary>
        /// The caller fills this before the window loads, and Window_Loaded binds it as the list's
        /// items source.
        /// </summary>
        public List<Snippet> Snippets = new List<Snippet>();

        public ManageSnippetsWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RemovingText.Visibility = Visibility.Hidden;
            // A plain List raises no change notifications, so the source is cleared and reassigned
            // to make the list redraw; the same pair runs after each removal.
            ItemsList.ItemsSource = null;
            ItemsList.ItemsSource = Snippets;
        }

        private async void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            RemovingText.Visibility = Visibility.Visible;
            // The selection is copied first because each removal reassigns ItemsSource, which
            // resets SelectedItems.
            List<Snippet> selected = new List<Snippet>();
            foreach (var item in ItemsList.SelectedItems)
            {
                selected.Add((Snippet)item);
            }

            foreach (Snippet snippet in selected)
            {
                // Each task is awaited, so snippets are handled strictly in order, the window keeps
                // drawing meanwhile, and a failed one stays in the list.
                if (await RemoveSnippet(snippet))
                {
                    Snippets.Remove(snippet);
                    ItemsList.ItemsSource = null;
                    ItemsList.ItemsSource = Snippets;
                }
            }
            RemovingText.Visibility = Visibility.Hidden;
            if (Snippets.Count == 0)
            {
                Close();
            }
        }

        private Task<bool> RemoveSnippet(Snippet snippet)
        {
            return Task.Run<bool>(delegate
            {
                try
                {
                    SnippetRequest request = new SnippetRequest
                    {
                        Shortcut = snippet.Abbreviation,
                        Text = snippet.Content,
                        Description = snippet.Title
                    };
                    // Any exception, whether from building the request or from the service, ends
                    // in false, just like a null result.
                    if (LicenseService.RemoveSnippet(snippet.Id, request).Result != null)
                    {
                        return true;
                    }
                }
                catch
                {
                }
                return false;
            });
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
