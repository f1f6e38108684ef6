/*
 * Dialog that creates a group or folder, renames a folder, or renames a group, depending on which
 * of folder and group the caller passes. The constructor builds a flat list of parent choices from
 * every category and its nested folders, and the selected choice decides whether the dialog is in
 * group mode. ValidateInput runs on load, on every input change and on OK; it enables OK only for
 * a non-blank name with no case-insensitive duplicate among the sibling groups or folders. After
 * OK sets DialogResult, the caller reads SelectedParent and FolderName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TextExp.Datas;

namespace TextExp.Windows
{
    /// <summary>
    /// Dialog used to create a new parent group/folder or rename an existing one.
    /// </summary>
    public partial class FolderPickerWindow : Window
    {
        private readonly Group editingGroup;
        private readonly Folder editingFolder;

        /// <summary>
        /// True only when the dash entry, the sole choice with IsGroup set, is selected; with no
        /// selection it is false.
        /// </summary>
        public bool IsGroupMode =>
            (parentComboBox.SelectedItem as ParentChoice)?.IsGroup == true;

        public FolderPickerWindow(
            FolderParent parent,
            Folder folder = null,
            Group group = null)
        {
            InitializeComponent();

            this.editingFolder = folder;
            this.editingGroup = group;
            List<ParentChoice> choices = new List<ParentChoice>();
            // The dash entry with no parent stands for a top-level group, so it is offered only
            // when no folder is being renamed; a folder rename can never switch to group mode.
            if (folder == null)
            {
                choices.Add(new ParentChoice
                {
                    Parent = null,
                    DisplayName = "—",
                    IsGroup = true
                });
            }

            foreach (Group category in MainViewModel.Instance.Categories)
            {
                ParentChoice choice = new ParentChoice
                {
                    Parent = category,
                    DisplayName = category.Name
                };
                choices.Add(choice);
                AddFolderChoices(category.Folders, category.Name, choices);
            }

            parentComboBox.ItemsSource = choices;
            // Falls back to the first choice when none matches parent: with a null parent and no
            // folder this is the dash entry, otherwise it is the first category.
            parentComboBox.SelectedItem = choices.FirstOrDefault(x => x.Parent == parent)
                ?? choices.FirstOrDefault();

            if (folder != null)
                nameTextBox.Text = folder.Name;
            if (group != null)
            {
                nameTextBox.Text = group.Name;
                // Parent cannot be changed in rename mode.
                parentComboBox.IsEnabled = false;
            }
        }

        private void AddFolderChoices(IEnumerable<Folder> folders, string prefix, List<ParentChoice> choices)
        {
            foreach (Folder folder in folders)
            {
                // Skipping the folder being renamed also skips its whole subtree, so it cannot be
                // placed under itself or under one of its descendants.
                if (folder == editingFolder)
                    continue;

                // Paths build up through the recursion; for example, category Work with folder
                // Mail holding Drafts gives Work / Mail and Work / Mail / Drafts.
                string displayName = prefix + " / " + folder.Name;
                choices.Add(new ParentChoice
                {
                    Parent = folder,
                    DisplayName = displayName
                });
                AddFolderChoices(folder.Folders, displayName, choices);
            }
        }

        public FolderParent SelectedParent =>
            (parentComboBox.SelectedItem as ParentChoice)?.Parent;

        /// <summary>
        /// Trimmed the same way as the name ValidateInput checks.
        /// </summary>
        public string FolderName =>
            nameTextBox.Text.Trim();

        public class ParentChoice
        {
            public FolderParent Parent { get; set; }
            public string DisplayName { get; set; }
            public bool IsGroup { get; set; }
            /// <summary>
            /// The combo box shows each choice's DisplayName through ToString.
            /// </summary>
            public override string ToString() => DisplayName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            nameTextBox.Focus();
            nameTextBox.SelectAll();
            ValidateInput();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK and Return both re-run validation, and DialogResult is set, which closes the
            // dialog, only when validation passes.
            ValidateInput();
            if (okButton.IsEnabled)
            {
                DialogResult = true;
            }
        }

        private void Input_Changed(object sender, EventArgs e)
        {
            ValidateInput();
        }

        private void ValidateInput()
        {
            // Handlers wired in markup can fire during InitializeComponent, before okButton is
            // assigned, so validation is skipped at that point.
            if (okButton == null)
                return;

            string name = nameTextBox.Text.Trim();

            if (string.IsNullOrWhiteSpace(name))
            {
                validationText.Text = IsGroupMode ? "Enter a group name." : "Enter a folder name.";
                okButton.IsEnabled = false;
                return;
            }

            if (IsGroupMode)
            {
                // Names are compared trimmed and ignoring case, so ' work ' clashes with 'Work';
                // the group being renamed is excluded so that keeping its own name stays valid.
                bool exists =
                    MainViewModel.Instance.Categories.Any(g =>
                        g != editingGroup &&
                        string.Equals(g.Name?.Trim(), name, StringComparison.OrdinalIgnoreCase));

                if (exists)
                {
                    validationText.Text = "A group with this name already exists.";
                    okButton.IsEnabled = false;
                    return;
                }
            }
            else
            {
                if (SelectedParent == null)
                {
                    validationText.Text = "Select a parent folder.";
                    okButton.IsEnabled = false;
                    return;
                }

                // Only siblings under the chosen parent are checked, so the same name may exist
                // under another parent; the folder being renamed is excluded.
                bool exists =
                    SelectedParent.Folders.Any(folder =>
                        folder != editingFolder &&
                        string.Equals(folder.Name?.Trim(), name, StringComparison.OrdinalIgnoreCase));

                if (exists)
                {
                    validationText.Text = "A folder with this name already exists here.";
                    okButton.IsEnabled = false;
                    return;
                }
            }

            validationText.Text = "";
            okButton.IsEnabled = true;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The handlers ignore sender and e, so null is passed for both.
                CancelButton_Click(null, null);
            }
            else if (e.Key == Key.Return)
            {
                OkButton_Click(null, null);
            }
        }
    }
}
