/*
 * Stores the snippets in the snippets table, each with the id of its folder.
 */
using System;
using TextExp.Datas;

namespace TextExp.Services.Repositories
{
    public class SnippetRepository
    {
        public static void Insert(Snippet snippet, Folder folder)
        {
            Save(snippet, folder);
        }

        /// <summary>
        /// Adds the snippet or, when its id is stored already, replaces its folder and texts.
        /// </summary>
        public static void Save(Snippet snippet, Folder folder)
        {
            DatabaseManager.Execute("INSERT INTO snippets (id, folder_id, abbreviation, title, type, content) VALUES (@p0, @p1, @p2, @p3, @p4, @p5) "
                + "ON CONFLICT(id) DO UPDATE SET folder_id = excluded.folder_id, abbreviation = excluded.abbreviation, title = excluded.title, type = excluded.type, content = excluded.content",
                snippet.Id.ToString(), folder.Id.ToString(), snippet.Abbreviation, snippet.Title, snippet.Type, snippet.Content);
        }

        public static void Delete(Guid id)
        {
            DatabaseManager.Execute("DELETE FROM snippets WHERE id = @p0", id.ToString());
        }

        public static int GetCount()
        {
            return DatabaseManager.Count("SELECT COUNT(*) FROM snippets");
        }

        /// <summary>
        /// Reads the folder's snippets in the order they were added; a missing title or text is
        /// read as empty.
        /// </summary>
        internal static void LoadSnippets(Folder folder)
        {
            folder.Snippets.AddRange(DatabaseManager.Query("SELECT id, abbreviation, title, type, content FROM snippets WHERE folder_id = @p0 ORDER BY rowid",
                reader => new Snippet()
                {
                    Id = Guid.Parse(reader.GetString(0)),
                    Abbreviation = reader.IsDBNull(1) ? "" : reader.GetString(1),
                    Title = reader.IsDBNull(2) ? "" : reader.GetString(2),
                    Type = reader.IsDBNull(3) ? "TEXT" : reader.GetString(3),
                    Content = reader.IsDBNull(4) ? "" : reader.GetString(4),
                    Group = folder
                }, folder.Id.ToString()));
        }
    }
}
