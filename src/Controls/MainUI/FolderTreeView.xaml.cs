/*
 * Handles the navigation tree's events: selecting a node sets the shared current container,
 * context-menu items open dialogs or confirm and delete, and group check boxes add or remove every
 * snippet in the group's folder subtree from the filtered list. Folder dragging runs across
 * handlers in order: mouse down records the start point and pressed folder, mouse move starts the
 * drag once past the system threshold, and DragOver and Drop test the target with the same rules
 * before the folder is relinked and saved. Only folders are ever dragged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using TextExp.Datas;
using TextExp.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using TextExp.Properties;

namespace TextExp.Controls.MainUI
{
    public partial class FolderTreeView : UserControl
    {
        /// <summary>
        /// Press position in NavigationTree coordinates, compared on each move to decide when a
        /// drag begins.
        /// </summary>
        Point _dragStartPoint;
        /// <summary>
        /// Folder under the last left press, or null when the press hit a group or empty space;
        /// only a non-null value arms a drag.
        /// </summary>
        Folder _dragFolderTarget = null;

        public FolderTreeView()
        {
            InitializeComponent();
        }

        private void NavigationTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected item that is not a FolderParent sets the container to null.
            MainViewModel.Instance.SelectedContainer = e.NewValue as FolderParent;
        }

        private void NewFolder_Click(object sender, RoutedEventArgs e)
        {
            var result = SnippetDialogs.ShowNewFolderDialog(MainViewModel.Instance.SelectedContainer);
            MainViewModel.Instance.SelectedContainer = result;
        }

        private void MoveFolder_Click(object sender, RoutedEventArgs e)
        {
            SnippetDialogs.ShowMoveFolderDialog((sender as MenuItem)?.Tag as Folder);
        }

        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {
            // The Add Folder item has no Tag, so the clicked node comes from its ContextMenu,
            // whose Tag is bound to that node; this lets one handler serve both group and folder
            // menus.
            FolderParent parent = ((sender as MenuItem)?.Parent as ContextMenu)?.Tag as FolderParent;
            if (parent != null)
            {
                SnippetDialogs.ShowNewFolderDialog(parent);
            }
        }

        private void RemoveFolder_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
                return;

            Folder folder = item.Tag as Folder;
            if (folder == null)
                return;

            // The resource text is expected to hold a {TEXT} placeholder that becomes the folder
            // name; nothing is deleted unless the user answers Yes.
            var message = Properties.Resources.QuestionDeleteFolder.Replace("{TEXT}", folder.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(message, Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                SnippetActions.DeleteGroup(folder);
            }
        }

        private void RemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
                return;

            Group group = item.Tag as Group;
            if (group == null)
                return;

            // Same confirmation as for folders, using the group text and name.
            var message = Properties.Resources.QuestionDeleteGroup.Replace("{TEXT}", group.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(message, Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                SnippetActions.DeleteLibrary(group);
            }
        }

        private void AddSnippet_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
                return;

            Folder folder = item.Tag as Folder;
            if (folder == null)
                return;
            SnippetDialogs.ShowNewSnippetDialog(folder);
        }

        private void GroupCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check == null)
                return;

            Group group = check.Tag as Group;
            if (group == null)
                return;

            // Collects every folder beneath the group so snippets in nested folders are included
            // too.
            List<Folder> folders = new List<Folder>();
            group.GetAllGroups(folders);

            // The Contains check keeps a snippet from being listed twice when it is already in the
            // filtered list, for example from another checked group.
            foreach (Snippet snippet in folders.SelectMany(x => x.Snippets).ToList())
            {
                if (!MainViewModel.Instance.FilteredSnippets.Contains(snippet))
                    MainViewModel.Instance.FilteredSnippets.Add(snippet);
            }

            this.ApplyFilter();
        }

        private void GroupCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check == null)
                return;

            Group group = check.Tag as Group;
            if (group == null)
                return;

            List<Folder> folders = new List<Folder>();
            group.GetAllGroups(folders);

            // Each snippet of the subtree is removed; one that is not in the list is simply not
            // found.
            foreach (Snippet snippet in folders.SelectMany(x => x.Snippets).ToList())
            {
                MainViewModel.Instance.FilteredSnippets.Remove(snippet);
            }

            this.ApplyFilter();
        }

        private void ApplyFilter()
        {

        }

        private void RenameGroup_Click(object sender, RoutedEventArgs e)
        {
            var group = (sender as MenuItem)?.Tag as Group;
            if (group != null)
                SnippetDialogs.ShowRenameGroupDialog(group);
        }

        private void ThisTreeView_StartFolderDrag(object sender, MouseButtonEventArgs e)
        {
            // Runs on the tunnelling preview event, so the position and folder are captured before
            // the tree item handles the click. Every press resets the target, so a folder from an
            // earlier press can't start a drag.
            _dragStartPoint = e.GetPosition(this.NavigationTree);

            _dragFolderTarget = null;

            // 사용자가 클릭한 요소에서 시작하여 트리를 거슬러 올라가 TreeViewItem 찾기
            var treeViewItem = FindAncestor<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                // treeViewItem의 DataContext에서 폴더 객체 얻기
                var folder = treeViewItem.DataContext as Folder;
                if (folder != null)
                {
                    _dragFolderTarget = folder;
                }
            }
        }

        private void ThisTreeView_TryFolderDragging(object sender, MouseEventArgs e)
        {
            // 왼쪽 마우스 버튼이 눌린 상태인지 확인
            if (_dragFolderTarget != null && e.LeftButton == MouseButtonState.Pressed)
            {
                // Example: pressing at (10,10) and moving to (13,16) gives a diff of (-3,-6); if
                // the vertical minimum were 4, the absolute 6 exceeds it and the drag begins.
                Vector diff = _dragStartPoint - e.GetPosition(this.NavigationTree);
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // 드래그 작업 시작
                    var draggedItem = _dragFolderTarget;
                    // Cleared before DoDragDrop, which blocks until the drop ends, so later moves
                    // with the button still held don't start a second drag.
                    _dragFolderTarget = null;

                    DragDrop.DoDragDrop(this.NavigationTree, draggedItem, DragDropEffects.Move);
                }
            }
        }

        private void ThisTreeView_CheckFolderDrag(object sender, DragEventArgs e)
        {
            // Starting from None and Handled means every early return shows the no-drop cursor.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            if (!e.Data.GetDataPresent(typeof(Folder)))
                return;

            // 드래그되는 항목 가져오기
            Folder draggedFolder = e.Data.GetData(typeof(Folder)) as Folder;

            // 마우스 위치 확인하여 드롭 위치 결정
            var target = FindFolderOnDrag(e.OriginalSource as DependencyObject);
            // Dropping a folder on itself is refused, and so is dropping it on its current parent,
            // where the move would change nothing.
            if (target != null && target != draggedFolder && target != draggedFolder.Parent)
            {
                // Refuses targets inside the dragged folder's own subtree, which would make the
                // folder its own ancestor.
                if (IsDescendant(draggedFolder, target))
                    return;

                e.Effects = DragDropEffects.Move;
            }
        }

        private void ThisTreeView_DropFolder(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(Folder)))
                return;

            // 드래그되는 항목 가져오기
            Folder draggedFolder = e.Data.GetData(typeof(Folder)) as Folder;

            // 마우스 위치 확인하여 드롭 위치 결정
            var target = FindFolderOnDrag(e.OriginalSource as DependencyObject);
            // Repeats the DragOver checks so the tree is never changed for a target DragOver would
            // refuse.
            if (target == null || target == draggedFolder || target == draggedFolder.Parent)
                return;

            if (IsDescendant(draggedFolder, target))
                return;

            // Unlinks from the old parent before adding to the target and updating Parent, so the
            // folder is not listed under both; a folder without a parent is only added. Save runs
            // last, once the new parent is set.
            draggedFolder.Parent?.Folders.Remove(draggedFolder);
            target.Folders.Add(draggedFolder);
            draggedFolder.Parent = target;

            draggedFolder.Save();
        }

        private FolderParent FindFolderOnDrag(DependencyObject source)
        {
            // Maps the element under the mouse to the data of its TreeViewItem; any FolderParent
            // node, not only a Folder, can be returned as a target.
            return FindAncestor<TreeViewItem>(source)?.DataContext as FolderParent;
        }

        /// <summary>
        /// 주어진 객체가 조상인지 확인
        /// </summary>
        private bool IsDescendant(FolderParent ancestor, FolderParent node)
        {
            // Starts at the node's parent, not the node itself; the callers rule out node equal to
            // ancestor beforehand. Example: with A containing B containing C, IsDescendant(A, C)
            // visits B, then A, and returns true, so A can't be dropped into C.
            for (FolderParent current = node.Parent; current != null; current = current.Parent)
            {
                if (current == ancestor)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 주어진 자식 컨트롤의 특정 타입 조상 요소 찾기
        /// </summary>
        private T FindAncestor<T>(DependencyObject child) where T : DependencyObject
        {
            // Checks the starting element itself first, then climbs visual parents; returns null
            // once the root is passed with no match, such as a press on empty tree space.
            while (child != null)
            {
                if (child is T)
                    return (T)child;
                child = VisualTreeHelper.GetParent(child);
            }
            return null;
        }

    }
}
