/*
 * Tests the create, save, reload, delete and search paths of snippet libraries through
 * SnippetActions, SnippetLibraryRepository and the shared MainViewModel. A library is a Group
 * holding nested Folders, which hold Snippets. Tests build a tree in memory, then Reload reads it
 * back from the database, so assertions on the loaded copy show what was actually persisted. All
 * tests share one model and one database, so counts are compared as differences from values read
 * during the same test. After changing Enabled, the tests call RebuildSearchList before looking at
 * FilteredSnippets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TextExp.Datas;
using TextExp.Services.Repositories;
using Xunit;

namespace TextExp.Tests
{
    [Collection("App")]
    public class LibraryTests
    {
        private static MainViewModel Model => MainViewModel.Instance;

        /// <summary>
        /// Reads the group back from the database as the start does.
        /// </summary>
        private static Group Reload(Group group)
        {
            // Single throws if the library is missing or stored twice. LoadFolders fills the
            // folder tree of the freshly read group, so the returned object's Folders and Snippets
            // come from the database and not from the group passed in.
            Group loaded = SnippetLibraryRepository.GetAll().Single(x => x.Id == group.Id);
            loaded.LoadFolders();
            return loaded;
        }

        [Fact]
        public void CreatedLibraryIsReadBackWithItsTreeAndCounted()
        {
            // Baselines are taken first because other tests add to the same model.
            int snippets = Model.GetSnippetCount(), folders = Model.GetGroupCount();
            Group group = SnippetActions.CreateLibrary("Work");
            Folder mail = SnippetActions.CreateGroup("Mail", group);
            Folder replies = SnippetActions.CreateGroup("Replies", mail);
            SnippetActions.CreateSnippet(mail, "sig", "Signature", "Best regards");
            SnippetActions.CreateSnippet(replies, "ty", "Thanks", "Thank you");
            SnippetActions.CreateSnippet(replies, "np", "", "No problem");

            Group loaded = Reload(group);

            Assert.Equal("Work", loaded.Name);
            Folder loadedMail = Assert.Single(loaded.Folders);
            Assert.Equal("Mail", loadedMail.Name);
            // Assert.Same checks that the reload links each folder back to the very group object
            // it belongs to.
            Assert.Same(loaded, loadedMail.Parent);
            Assert.Equal(new[] { "sig:Best regards" }, loadedMail.Snippets.Select(x => x.Abbreviation + ":" + x.Content));
            Folder loadedReplies = Assert.Single(loadedMail.Folders);
            Assert.Equal("Replies", loadedReplies.Name);
            // Snippets come back in creation order.
            Assert.Equal(new[] { "ty", "np" }, loadedReplies.Snippets.Select(x => x.Abbreviation));
            // An empty title passed to CreateSnippet stays empty, unlike the CopyFrom path below,
            // which fills a blank title from the text.
            Assert.Equal(new[] { "Thanks", "" }, loadedReplies.Snippets.Select(x => x.Title));
            Assert.Same(loadedReplies, loadedReplies.Snippets[0].Group);
            // Three snippets and two folders were made. The library itself does not raise
            // GetGroupCount.
            Assert.Equal(snippets + 3, Model.GetSnippetCount());
            Assert.Equal(folders + 2, Model.GetGroupCount());
        }

        [Fact]
        public void RenamedAndMovedItemsAreReadBack()
        {
            Group group = SnippetActions.CreateLibrary("Old");
            Folder first = SnippetActions.CreateGroup("First", group);
            Folder second = SnippetActions.CreateGroup("Second", group);

            // A rename only reaches the database through Save on that item.
            group.Name = "New";
            group.Save();
            second.Name = "Moved";
            // A move has to update both Folders collections and Parent in memory. Saving second
            // stores its new name and parent; first needs no save.
            group.Folders.Remove(second);
            first.Folders.Add(second);
            second.Parent = first;
            second.Save();

            Group loaded = Reload(group);
            Assert.Equal("New", loaded.Name);
            Folder loadedFirst = Assert.Single(loaded.Folders);
            Assert.Equal("Moved", Assert.Single(loadedFirst.Folders).Name);
        }

        [Fact]
        public void EditedSnippetIsSavedWithATitleFromItsText()
        {
            Group group = SnippetActions.CreateLibrary("Edit");
            Folder folder = SnippetActions.CreateGroup("Folder", group);
            Snippet snippet = SnippetActions.CreateSnippet(folder, "old", "Old title", "old text");
            var draft = new Snippet();
            draft.CopyFrom(snippet);
            draft.Abbreviation = "new";
            // A whitespace-only title counts as blank, so CopyFrom derives one from Content. The
            // text is 150 x's, longer than the limit, so the title becomes the first 90 characters
            // plus "...".
            draft.Title = " ";
            draft.Content = new string('x', 150);

            snippet.CopyFrom(draft);
            snippet.Save();

            Snippet loaded = Assert.Single(Assert.Single(Reload(group).Folders).Snippets);
            Assert.Equal("new", loaded.Abbreviation);
            Assert.Equal(new string('x', 150), loaded.Content);
            Assert.Equal(new string('x', 90) + "...", loaded.Title);
        }

        [Fact]
        public void DeletesRemoveRowsAndExpandableSnippets()
        {
            Group group = SnippetActions.CreateLibrary("Delete");
            Folder folder = SnippetActions.CreateGroup("Folder", group);
            Folder inner = SnippetActions.CreateGroup("Inner", folder);
            Folder other = SnippetActions.CreateGroup("Other", group);
            Snippet single = SnippetActions.CreateSnippet(folder, "del1", "", "one");
            Snippet nested = SnippetActions.CreateSnippet(inner, "del2", "", "two");
            Snippet last = SnippetActions.CreateSnippet(other, "del3", "", "three");
            // The rebuild puts the new snippets into FilteredSnippets, and the baselines are read
            // after creation so each delete shows as an exact drop.
            Model.RebuildSearchList();
            int snippets = Model.GetSnippetCount(), folders = Model.GetGroupCount();

            // DeleteSnippet updates both the count and FilteredSnippets without a rebuild.
            SnippetActions.DeleteSnippet(single);
            Assert.Equal(snippets - 1, Model.GetSnippetCount());
            Assert.DoesNotContain(single, Model.FilteredSnippets);

            // Deleting a folder also removes its nested folder and that folder's snippet. That is
            // two folders and, with the earlier delete, two snippets fewer.
            SnippetActions.DeleteGroup(folder);
            Assert.Equal(snippets - 2, Model.GetSnippetCount());
            Assert.Equal(folders - 2, Model.GetGroupCount());
            Assert.DoesNotContain(nested, Model.FilteredSnippets);
            Assert.Contains(last, Model.FilteredSnippets);

            // Deleting the library removes the last folder, its snippet and the library row
            // itself.
            SnippetActions.DeleteLibrary(group);
            Assert.Equal(snippets - 3, Model.GetSnippetCount());
            Assert.Equal(folders - 3, Model.GetGroupCount());
            Assert.DoesNotContain(last, Model.FilteredSnippets);
            Assert.DoesNotContain(SnippetLibraryRepository.GetAll(), x => x.Id == group.Id);
        }

        [Fact]
        public void SearchFiltersTheSelectedContainerAndSkipsDisabledGroups()
        {
            Group group = SnippetActions.CreateLibrary("Search");
            Folder folder = SnippetActions.CreateGroup("Folder", group);
            Folder inner = SnippetActions.CreateGroup("Inner", folder);
            SnippetActions.CreateSnippet(folder, "Road", "", "road");
            SnippetActions.CreateSnippet(inner, "addr", "", "address");
            SnippetActions.CreateSnippet(inner, "zip", "", "zip code");

            Model.SelectedContainer = folder;
            // Matching ignores case and reaches snippets in nested folders: "AD" finds "addr" one
            // level down and "Road" directly in the folder.
            Model.SearchText = "AD";
            Assert.Equal(new[] { "addr", "Road" }, Model.SearchResults.Select(x => x.Abbreviation));
            // Empty search text lists every snippet under the selected container, nested ones
            // included.
            Model.SearchText = "";
            Assert.Equal(3, Model.SearchResults.Count);
            Model.SelectedContainer = inner;
            Assert.Equal(new[] { "addr", "zip" }, Model.SearchResults.Select(x => x.Abbreviation));
            Model.SelectedContainer = group;
            Assert.Equal(3, Model.SearchResults.Count);

            Model.RebuildSearchList();
            Assert.Contains(Model.FilteredSnippets, x => x.Abbreviation == "zip");
            // A disabled library keeps its snippets out of FilteredSnippets once the list is
            // rebuilt.
            group.Enabled = false;
            Model.RebuildSearchList();
            Assert.DoesNotContain(Model.FilteredSnippets, x => x.Abbreviation == "zip");
            // With no container selected, search results are empty.
            Model.SelectedContainer = null;
            Assert.Empty(Model.SearchResults);
        }

        [Fact]
        public void DefaultSnippetsAreStoredInOneFolderPerRunOfLines()
        {
            // LoadDefaultSnippets appends a library named "Default" as the last category and also
            // makes its snippets expandable.
            Model.LoadDefaultSnippets();

            Group group = Model.Categories.Last();
            Assert.Equal("Default", group.Name);
            Group loaded = Reload(group);
            Assert.Equal(new[] { "Greetings", "Signatures", "Dates" }, loaded.Folders.Select(x => x.Name));
            Assert.Equal(new[] { "hi", "ty" }, loaded.Folders[0].Snippets.Select(x => x.Abbreviation));
            Assert.Equal("Hello,", loaded.Folders[0].Snippets[0].Title);
            Assert.Contains(Model.FilteredSnippets, x => x.Abbreviation == "isod");
        }
    
        [Fact]
        public void ShortBlankTitleIsTheTextOnOneLine()
        {
            var snippet = new Snippet() { Title = "", Content = "" };
            snippet.CopyFrom(new Snippet() { Title = "", Content = " Dear Sir,\r\nthank you " + new string('x', 70) });

            // The leading space is trimmed and the line break becomes one space. That gives 20
            // characters plus 70 x's, 90 in all, which is short enough to be kept whole without
            // "...".
            Assert.Equal("Dear Sir, thank you " + new string('x', 70), snippet.Title);
        }

        [Fact]
        public void FindByIdLooksThroughEveryLevel()
        {
            Group group = SnippetActions.CreateLibrary("Find");
            Folder inner = SnippetActions.CreateGroup("Inner", SnippetActions.CreateGroup("Outer", group));
            Snippet snippet = SnippetActions.CreateSnippet(inner, "find", "", "found");

            Assert.Same(group, Model.FindById(group.Id));
            Assert.Same(inner, Model.FindById(inner.Id));
            Assert.Same(snippet, Model.FindById(snippet.Id));
            // An unknown id gives null rather than throwing.
            Assert.Null(Model.FindById(Guid.NewGuid()));
        }

        [Fact]
        public void DisabledFolderAddsNoSnippetsToExpand()
        {
            Group group = SnippetActions.CreateLibrary("Disabled");
            Folder off = SnippetActions.CreateGroup("Off", group);
            Snippet hidden = SnippetActions.CreateSnippet(off, "hidden", "", "hidden");
            Snippet shown = SnippetActions.CreateSnippet(SnippetActions.CreateGroup("On", group), "shown", "", "shown");
            off.Enabled = false;

            Model.RebuildSearchList();

            Assert.DoesNotContain(hidden, Model.FilteredSnippets);
            Assert.Contains(shown, Model.FilteredSnippets);
            // GetAllSnippets still includes snippets of disabled folders; only FilteredSnippets
            // leaves them out.
            Assert.Contains(hidden, Model.GetAllSnippets());
        }

        [Fact]
        public void MissingTitleAndTextAreReadAsEmpty()
        {
            Group group = SnippetActions.CreateLibrary("Nulls");
            Folder folder = SnippetActions.CreateGroup("Folder", group);
            // The raw insert leaves title and content NULL in the row. @p0 and @p1 are bound in
            // the order of the trailing arguments.
            DatabaseManager.Execute("INSERT INTO snippets (id, folder_id, abbreviation) VALUES (@p0, @p1, 'bare')", Guid.NewGuid().ToString(), folder.Id.ToString());

            Snippet loaded = Assert.Single(Assert.Single(Reload(group).Folders).Snippets);

            Assert.Equal("", loaded.Title);
            Assert.Equal("", loaded.Content);
        }
    }
}
