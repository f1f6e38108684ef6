/*
 * Lets the user pick a target folder and type a new keyword, enabling the Add button only when the
 * keyword is non-blank and not already used. The constructor flattens every group's folder tree
 * into labelled combo-box entries, loads the existing snippets once, and preselects the folder
 * passed in. Every input change runs the same validation, which writes the status text and the
 * button's enabled state. On success the dialog returns true, and the caller reads SelectedFolder
 * and Keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TextExp.Datas;

namespace TextExp.Windows {
    public partial class AddKeywordWindow : Window {
        /// <summary>
        /// Pairs a folder with its full path label, and ToString makes the combo box show that
        /// label.
        /// </summary>
        public class FolderChoice {
            public Folder Folder { get; set; }
            public String DisplayName { get; set; }

            public override String ToString() {
                return DisplayName;
            }
        }

        /// <summary>
        /// Snapshot taken once at construction, so snippets added elsewhere while the dialog is
        /// open are not seen by the duplicate check.
        /// </summary>
        private readonly List<Snippet> existingSnippets;
        /// <summary>
        /// Stays false until the keyword box changes, so no "missing" hints appear before the user
        /// has typed.
        /// </summary>
        private bool userInteracted = false;
        public Folder SelectedFolder => (folderComboBox.SelectedItem as FolderChoice)?.Folder;
        public String Keyword => keywordTextBox.Text.Trim();

        public AddKeywordWindow(Folder initialFolder) {
            InitializeComponent();

            var choices = new List<FolderChoice>();

            foreach (Group root in MainViewModel.Instance.Categories) {
                AddFolderChoices(root.Folders, root.Name, choices);
            }

            folderComboBox.ItemsSource = choices;

            existingSnippets = MainViewModel.Instance.GetAllSnippets();

            // Only the same Folder instance matches. If none matches, the first choice is used, or
            // none when the list is empty.
            var found = choices.FirstOrDefault(x => x.Folder == initialFolder);
            folderComboBox.SelectedItem = found ?? choices.FirstOrDefault();
        }

        /// <summary>
        /// Depth-first walk that adds each folder before its children, so subfolders follow their
        /// parent in the list. For example, group "Work" with folder "Mail" containing "Replies"
        /// gives "Work / Mail", then "Work / Mail / Replies". A blank prefix yields the bare folder
        /// name.
        /// </summary>
        private static void AddFolderChoices(IEnumerable<Folder> folders, string prefix, List<AddKeywordWindow.FolderChoice> choices) {
            foreach (var folder in folders) {
                string displayName = String.IsNullOrWhiteSpace(prefix)
                    ? folder.Name
                    : prefix + " / " + folder.Name;

                choices.Add(new FolderChoice { Folder = folder, DisplayName = displayName });
                // Passa a displayName atual como prefixo para a recursão
                AddFolderChoices(folder.Folders, displayName, choices);
            }
        }

        private void Window_Loaded(Object sender, RoutedEventArgs e) {
            keywordTextBox.Focus();
        }

        private void Input_Changed(object sender, EventArgs e) {
            if (sender == keywordTextBox) {
                userInteracted = true;
            }

            ValidateInput();
        }

        private void ValidateInput() {
            // Input handlers can fire while InitializeComponent is still building the window,
            // before addButton is assigned.
            if (addButton == null) return;

            String text = keywordTextBox.Text.Trim();

            if (SelectedFolder == null) {
                statusTextBlock.Text = userInteracted ? "Select a folder. If none are available, create a folder first." : "";
                addButton.IsEnabled = false;
                return;
            }

            if (String.IsNullOrWhiteSpace(text)) {
                statusTextBlock.Text = userInteracted ? "Enter a keyword." : "";
                addButton.IsEnabled = false;
                return;
            }

            // Both sides are trimmed and compared ignoring case, so an existing abbreviation " Sig
            // " blocks a typed "sig". Null abbreviations never match.
            if (existingSnippets.Any(x => String.Equals(x.Abbreviation?.Trim(), text, StringComparison.OrdinalIgnoreCase))) {
                statusTextBlock.Text = "This keyword already exists.";
                addButton.IsEnabled = false;
                return;
            }

            statusTextBlock.Text = "";
            addButton.IsEnabled = true;
        }

        /// <summary>
        /// Validates again so the Return key path, which skips the button's own enabled state,
        /// cannot accept invalid input.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e) {
            ValidateInput();

            if (addButton.IsEnabled) {
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        /// <summary>
        /// Escape cancels and Return tries to add. The handlers ignore their arguments, so passing
        /// null is fine.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                CancelButton_Click(null, null);
            } else if (e.Key == Key.Return) {
                AddButton_Click(null, null);
            }
        }
    }
}
