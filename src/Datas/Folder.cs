/*
 * A folder in a group or in another folder; it holds snippets, in the order they were added.
 */
using System.Collections.Generic;
using TextExp.Services.Repositories;

namespace TextExp.Datas
{
    public class Folder : FolderParent
    {
        public List<Snippet> Snippets { get; set; } = new List<Snippet>();

        public override void AddSnippetsTo(List<Snippet> snippets)
        {
            snippets.AddRange(Snippets);
            base.AddSnippetsTo(snippets);
        }

        /// <summary>
        /// Stores the name and the parent, so a renamed or moved folder is read back as it is.
        /// </summary>
        public override void Save()
        {
            GroupRepository.Save(this);
        }
    }
}
