/*
 * Creates and deletes libraries, folders and snippets, each time updating the in-memory tree
 * exposed by the view model and then the matching repository. Every create gives the item a fresh
 * Guid, attaches it to its parent collection, inserts it and returns it. Every delete detaches the
 * item and deletes it by Id, and libraries and folders clear their children first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TextExp.Services;
using TextExp.Services.Repositories;
using TextExp.Properties;

namespace TextExp.Datas
{
    /// <summary>
    /// テキスト置換のインスタンス生成および削除を管理
    /// </summary>
    public class SnippetActions
    {
        /// <summary>
        /// After a delete, the deleted snippets leave what the expander searches and the shown
        /// list.
        /// </summary>
        private static void RefreshSnippetLists()
        {
            MainViewModel.Instance.RebuildSearchList();
            MainViewModel.Instance.ReloadSnippets();
        }

        /// <summary>
        /// インスタンス生成
        /// </summary>
        internal static Group CreateLibrary(string name)
        {
            // A library is a top-level Group: Parent is null and it goes straight into the view
            // model's Categories list.
            var instance = new Group()
            {
                Id = Guid.NewGuid(),
                Name = name,
                IsExpanded = true,
                Parent = null
            };

            MainViewModel.Instance.Categories.Add(instance);

            SnippetLibraryRepository.Insert(instance);

            return instance;
        }

        /// <summary>
        /// テキスト置換のインスタンスの削除
        /// </summary>
        internal static void DeleteLibrary(Group library)
        {
            // The library's children are cleared before the library itself is removed and deleted
            // by Id.
            library.DeleteChildren();

            MainViewModel.Instance.Categories.Remove(library);

            SnippetLibraryRepository.Delete(library.Id);

            RefreshSnippetLists();
        }

        /// <summary>
        /// フォルダーのインスタンス生成
        /// </summary>
        public static Folder CreateGroup(string name, FolderParent parent)
        {
            var instance = new Folder()
            {
                Id = Guid.NewGuid(),
                Name = name,
                IsExpanded = true,
                Parent = parent
            };

            parent.Folders.Add(instance);

            GroupRepository.Insert(instance, parent);

            return instance;
        }

        /// <summary>
        /// フォルダーの削除
        /// </summary>
        internal static void DeleteGroup(Folder folder)
        {
            folder.DeleteChildren();
            // The null-conditionals skip a folder that has no Parent, or a parent whose Folders is
            // null, but the folder is still deleted from the repository below.
            folder.Parent?.Folders?.Remove(folder);

            GroupRepository.Delete(folder.Id);

            RefreshSnippetLists();
        }

        /// <summary>
        /// テキスト本文のインスタンス生成
        /// </summary>
        public static Snippet CreateSnippet(Folder folder, string abbreviation, string title, string content = "")
        {
            // Type is always "TEXT" here, and content is an empty string when the caller gives
            // none.
            var instance = new Snippet()
            {
                Id = Guid.NewGuid(),
                Title = title,
                Type = "TEXT",
                Abbreviation = abbreviation,
                Content = content,
                Group = folder
            };

            folder.Snippets.Add(instance);

            SnippetRepository.Insert(instance, folder);

            return instance;
        }

        /// <summary>
        /// テキスト本文のインスタンス削除
        /// </summary>
        public static void DeleteSnippet(Snippet snippet)
        {
            // There is no null check here, so snippet.Group must be set, as CreateSnippet sets it.
            snippet.Group.Snippets.Remove(snippet);

            SnippetRepository.Delete(snippet.Id);

            RefreshSnippetLists();
        }
    }
}
