/*
 * A top-level group of the library: it has no parent, and its folders, their folders and their
 * snippets are read from the database by LoadFolders.
 */
using TextExp.Services.Repositories;

namespace TextExp.Datas
{
    public class Group : FolderParent
    {
        public void LoadFolders()
        {
            GroupRepository.LoadFolders(this);
        }

        public override void Save()
        {
            SnippetLibraryRepository.Save(this);
        }
    }
}
