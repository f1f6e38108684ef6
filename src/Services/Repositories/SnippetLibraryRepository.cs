/*
 * Stores the groups, the top level of the library, in the libraries table.
 */
using System;
using System.Collections.Generic;
using TextExp.Datas;

namespace TextExp.Services.Repositories
{
    public class SnippetLibraryRepository
    {
        /// <summary>
        /// Every stored group, in the order they were added, without their folders.
        /// </summary>
        public static List<Group> GetAll()
        {
            return DatabaseManager.Query("SELECT id, name FROM libraries ORDER BY rowid",
                reader => new Group() { Id = Guid.Parse(reader.GetString(0)), Name = reader.GetString(1) });
        }

        public static void Insert(Group group)
        {
            Save(group);
        }

        /// <summary>
        /// Adds the group or, when its id is stored already, changes its name.
        /// </summary>
        public static void Save(Group group)
        {
            DatabaseManager.Execute("INSERT INTO libraries (id, name) VALUES (@p0, @p1) ON CONFLICT(id) DO UPDATE SET name = excluded.name",
                group.Id.ToString(), group.Name);
        }

        public static void Delete(Guid id)
        {
            DatabaseManager.Execute("DELETE FROM libraries WHERE id = @p0", id.ToString());
        }
    }
}
