/*
 * Static entry points that run the licence check, show a dialog owned by the main window, and pass
 * the confirmed input to SnippetActions or write it straight onto the model object. Each one
 * returns early, with null or no change, when ShowDialog gives false or null. FolderPickerWindow
 * serves create, rename and move, and which of its three constructor arguments are supplied
 * decides the case.
 */
using System.Collections.Generic;
using System.Windows;
using TextExp.Datas;
using TextExp.Services;

namespace TextExp.Windows
{
    public class SnippetDialogs
    {
        /// <summary>
        /// グループの新規登録
        /// </summary>
        /// <param name="parent">親</param>
        /// <returns>新規登録のグループ</returns>
        public static Folder ShowNewFolderDialog(FolderParent parent)
        {
            // ライセンスチェック
            if (!AppLauncher.FnLicenseCheck()) return null;

            // 新規登録画面の表示
            var wnd = new FolderPickerWindow(parent, null, null) {Owner = Application.Current.MainWindow};
            // GetValueOrDefault turns a dialog closed without a result (null) into false, so it
            // counts as a cancel.
            if (!wnd.ShowDialog().GetValueOrDefault()) return null;

            // ライブラリかグループか
            if (wnd.IsGroupMode)
            {
                // If the user switched the dialog to library mode, the library is still created,
                // but null is returned because this method returns only a Folder.
                SnippetActions.CreateLibrary(wnd.FolderName);
                return null;
            }

            // グループ登録実行
            return SnippetActions.CreateGroup(wnd.FolderName, wnd.SelectedParent);
        }

        /// <summary>
        /// ライブラリの新規登録
        /// </summary>
        /// <returns>新規登録のライブラリ</returns>
        public static Group ShowNewGroupDialog()
        {
            // ライセンスチェック
            if (!AppLauncher.FnLicenseCheck()) return null;

            // 新規登録画面の表示
            var wnd = new FolderPickerWindow(null, null, null) {Owner = Application.Current.MainWindow};
            if (!wnd.ShowDialog().GetValueOrDefault()) return null;

            // ライブラリかグループか
            if (wnd.IsGroupMode)
            {
                return SnippetActions.CreateLibrary(wnd.FolderName);
            }
            else
            {
                // グループ登録実行
                SnippetActions.CreateGroup(wnd.FolderName, wnd.SelectedParent);
                // The group is still created here, but the caller gets null because this method
                // returns only a Group.
                return null;
            }
        }
        /// <summary>
        /// ライブラリ名の変更
        /// </summary>
        /// <param name="group">変更するライブラリ</param>
        public static void ShowRenameGroupDialog(Group group)
        {
            var wnd = new FolderPickerWindow(null, null, group) {Owner = Application.Current.MainWindow};
            if (!wnd.ShowDialog().GetValueOrDefault()) return;

            // データ取得
            group.Name = wnd.FolderName;

            // 保存
            group.Save();
        }

        /// <summary>
        /// グループの移動と名前の変更
        /// </summary>
        /// <param name="folder">対象のグループ</param>
        public static void ShowMoveFolderDialog(Folder folder)
        {
            var oldParent = folder.Parent;

            // 表示
            var wnd = new FolderPickerWindow(oldParent, folder, null) {Owner = Application.Current.MainWindow};
            if (!wnd.ShowDialog().GetValueOrDefault()) return;

            // 親の変更
            var newParent = wnd.SelectedParent;
            // Reference comparison: the folder is moved only when a different parent object was
            // picked, and picking the same parent just renames it.
            if (!object.ReferenceEquals(oldParent, newParent))
            {
                // Removing comes before adding so the folder is never listed under both parents;
                // oldParent may be null.
                oldParent?.Folders.Remove(folder);
                newParent.Folders.Add(folder);
                folder.Parent = newParent;
            }

            folder.Name = wnd.FolderName;
            folder.Save();
        }

        /// <summary>
        /// キーワードの新規登録
        /// </summary>
        /// <param name="folder">登録先のグループ</param>
        /// <returns>登録結果</returns>
        public static Snippet ShowNewSnippetDialog(Folder folder = null)
        {
            // ライセンスチェック
            if (!AppLauncher.FnLicenseCheck()) return null;

            // 登録画面
            var wnd = new AddKeywordWindow(folder) {Owner = Application.Current.MainWindow};
            if (!wnd.ShowDialog().GetValueOrDefault()) return null;

            // 登録
            var snippet = SnippetActions.CreateSnippet(wnd.SelectedFolder, wnd.Keyword, "", "");
            // The order is: select the new snippet's folder, reload the list, then select the
            // snippet, so the selection is made in the reloaded list.
            MainViewModel.Instance.SelectedContainer = wnd.SelectedFolder;

            // 一覧の再読み込み
            MainViewModel.Instance.ReloadSnippets();

            // 選択
            MainViewModel.Instance.SelectedSnippet = snippet;

            return snippet;
        }
    }
}
