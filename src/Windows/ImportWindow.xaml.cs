/*
 * Reads a chosen file as comma-separated text and turns every three consecutive fields into one
 * ImportItem, shown through the window's DataContext. Fields are counted across the whole file,
 * not per line. Save stores the shown items as snippets in the folder selected in the main tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using TextExp.Datas;
using TextExp.Datas.ISV;
using TextExp.Services;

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
            public string Keyword { get; set; } = "";
            public string Text { get; set; } = "";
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
            // Each match is a field followed by a comma, a line break or the end of the file. A
            // quoted field (group 1) may hold commas and line breaks, and a doubled quote in it
            // stands for one quote; a plain field (group 2) holds no comma and no line break.
            string pattern =
                @"(?:""((?:""""|[^""])*)""|([^,\r\n]*))(?:,|\r\n|\n|\r|\z)";

            List<string> fields = new List<string>();
            foreach (Match match in
                Regex.Matches(content, pattern))
            {
                // An empty plain field that neither follows nor ends with a comma is a blank line
                // or the empty match at the end of the file, not a field; "a,,b" and "a,b," still
                // give an empty field.
                if (match.Groups[1].Success || match.Groups[2].Length > 0 || match.Value.EndsWith(",")
                    || (match.Index > 0 && content[match.Index - 1] == ','))
                {
                    fields.Add(match.Groups[1].Success
                        ? match.Groups[1].Value.Replace("\"\"", "\"")
                        : match.Groups[2].Value);
                }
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
                        item.Keyword = field;
                        break;
                    case 2:
                        item.Text = field;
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
            Folder folder = MainViewModel.Instance.SelectedContainer as Folder;
            if (folder == null)
            {
                MessageBox.Show("Select a folder to save the snippets in.", Properties.Resources.AppName);
                return;
            }

            // Each snippet passes the licence check first; the first refusal stops the rest.
            foreach (ImportItem item in ImportedItems)
            {
                if (!AppLauncher.FnLicenseCheck()) break;
                SnippetActions.CreateSnippet(folder, item.Keyword, item.Label, item.Text);
            }

            MainViewModel.Instance.RebuildSearchList();
            MainViewModel.Instance.ReloadSnippets();
        }
    }
}
