/*
 * Stores the folders in the folders table, each with the id of the group or folder it sits in.
 */
using System;
using TextExp.Datas;

namespace TextExp.Services.Repositories
{
    public class GroupRepository
    {
        public static void Insert(Folder folder, FolderParent parent)
        {
            folder.Parent = parent;
            Save(folder);
        }

        /// <summary>
        /// Adds the folder or, when its id is stored already, changes its name and parent.
        /// </summary>
        public static void Save(Folder folder)
        {
            DatabaseManager.Execute("INSERT INTO folders (id, parent_id, name) VALUES (@p0, @p1, @p2) ON CONFLICT(id) DO UPDATE SET parent_id = excluded.parent_id, name = excluded.name",
                folder.Id.ToString(), folder.Parent.Id.ToString(), folder.Name);
        }

        /// <summary>
        /// Deletes the folder and its snippets; the folders beneath it are the caller's.
        /// </summary>
        public static void Delete(Guid id)
        {
            DatabaseManager.Execute("DELETE FROM snippets WHERE folder_id = @p0", id.ToString());
            DatabaseManager.Execute("DELETE FROM folders WHERE id = @p0", id.ToString());
        }

        public static int GetCount()
        {
            return DatabaseManager.Count("SELECT COUNT(*) FROM folders");
        }

        /// <summary>
        /// Reads the folders in the parent, in the order they were added, with their snippets and
        /// the folders beneath them.
        /// </summary>
        internal static void LoadFolders(FolderParent parent)
        {
            foreach (Folder folder in DatabaseManager.Query("SELECT id, name FROM folders WHERE parent_id = @p0 ORDER BY rowid",
                reader => new Folder() { Id = Guid.Parse(reader.GetString(0)), Name = reader.GetString(1), Parent = parent }, parent.Id.ToString()))
            {
                parent.Folders.Add(folder);
                SnippetRepository.LoadSnippets(folder);
                LoadFolders(folder);
            }
        }
    }
}
