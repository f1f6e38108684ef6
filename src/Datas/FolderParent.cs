/*
 * The common base of a group (a top-level library) and a folder: a named node of the snippet tree
 * that holds child folders. It walks its subtree to list folders and snippets or to find one by
 * id, deletes the folders beneath it, and stores itself through the repository of its kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TextExp.Services.Repositories;

namespace TextExp.Datas
{
    public abstract class FolderParent : ObservableObject
    {
        private string name;
        private bool isExpanded;
        private bool enabled = true;

        public Guid Id { get; set; }

        public string Name
        {
            get => name;
            set => this.SetProperty(ref name, value);
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set => this.SetProperty(ref isExpanded, value);
        }

        /// <summary>
        /// True unless set otherwise, so created groups and folders expand their snippets.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set => this.SetProperty(ref enabled, value);
        }

        /// <summary>
        /// The group or folder this one sits in; a group's is null.
        /// </summary>
        public FolderParent Parent { get; set; }

        public ObservableCollection<Folder> Folders { get; set; } = new ObservableCollection<Folder>();

        /// <summary>
        /// Deletes every folder beneath, with its snippets, from the database and the tree.
        /// </summary>
        public void DeleteChildren()
        {
            foreach (Folder folder in Folders)
            {
                folder.DeleteChildren();
                GroupRepository.Delete(folder.Id);
            }
            Folders.Clear();
        }

        /// <summary>
        /// Adds every folder beneath, depth first: each folder comes before its own children.
        /// </summary>
        public void GetAllGroups(List<Folder> folders)
        {
            foreach (Folder folder in Folders)
            {
                folders.Add(folder);
                folder.GetAllGroups(folders);
            }
        }

        /// <summary>
        /// Adds the snippets of every folder beneath; unless all is true, a disabled folder adds
        /// none of its own.
        /// </summary>
        public void CollectSnippets(List<Snippet> snippets, bool all)
        {
            List<Folder> folders = new List<Folder>();
            GetAllGroups(folders);
            snippets.AddRange(folders.Where(x => all || x.Enabled).SelectMany(x => x.Snippets));
        }

        /// <summary>
        /// The container's own snippets and all those beneath it: for a group, which holds none of
        /// its own, this is CollectSnippets(snippets, true).
        /// </summary>
        public virtual void AddSnippetsTo(List<Snippet> snippets)
        {
            CollectSnippets(snippets, true);
        }

        /// <summary>
        /// The folder or snippet beneath with that id, or null.
        /// </summary>
        public object FindById(Guid id)
        {
            List<Folder> folders = new List<Folder>();
            GetAllGroups(folders);
            return (object)folders.FirstOrDefault(x => x.Id == id) ?? folders.SelectMany(x => x.Snippets).FirstOrDefault(x => x.Id == id);
        }

        public abstract void Save();
    }
}
