/*
 * Reads a chosen file as comma-separated text and turns every three consecutive fields into one
 * ImportItem, shown through the window's DataContext. Fields are counted across the whole file,
 * not per line.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using TextExp.Datas;
using TextExp.Datas.ISV;

namespace TextExp.Windows
{
    /// <summary>
    /// Window for importing TextExpansion data from a CSV file.
    /// </summary>
    public partial class ImportWindow : Window
    {
        public class ImportItem
        {
            public string Label { get; set; } = "";
            public string keywordText { get; set; } = "";
            public string fullTest { get; set; } = "";
        }

        /// <summary>
        /// Set as the DataContext on load; ImportButton_Click clears and refills it.
        /// </summary>
        public ObservableCollection<ImportItem> ImportedItems { get; set; } = new ObservableCollection<ImportItem>();

        public ImportWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = ImportedItems;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            if (dialog.ShowDialog().Value)
            {
                filePathTextBox.Text = dialog.FileName;
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            string content = File.ReadAllText(filePathTextBox.Text);
            // Each match is either a quoted field, where a doubled quote stands for one quote
            // character, or a run of non-comma characters, followed by a comma or, under
            // Multiline, a line end.
            string pattern =
                @"(?:(?:""((?:""""|[^""])+)""|([^,]*))(?:$|,))";
            RegexOptions options = RegexOptions.Multiline;

            List<string> fields = new List<string>();
            foreach (Match match in
                Regex.Matches(content, pattern, options))
            {
                fields.Add(match.Value);
            }
            // The column counter runs 0, 1, 2 and is set to -1 on the third field so the increment
            // returns it to 0; with seven fields, two items are added and the seventh field is
            // dropped.
            int column = 0;
            ImportedItems.Clear();
            ImportItem item = new ImportItem();
            foreach (string field in fields)
            {
                switch (column)
                {
                    case 0:
                        item.Label = field;
                        break;
                    case 1:
                        item.keywordText = field;
                        break;
                    case 2:
                        item.fullTest = field;
                        ImportedItems.Add(item);
                        item = new ImportItem();
                        column = -1;
                        break;
                }
                column++;
            }
        }

        private void CreditButton_Click(object sender, RoutedEventArgs e)
        {
        }



        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
