/*
 * Holds the application's single shared state: the loaded snippet groups, the current selection
 * and search, and the list of recognised template placeholders. The first read of Instance opens
 * the database, starts a background load of groups and their folders, registers the placeholder
 * names and builds the enabled-snippet list. The loaded groups replace Categories only when the
 * background work completes. Changing SelectedContainer or SearchText refills SearchResults from
 * the selected group or folder, filtered by abbreviation. Default snippets can be parsed from a
 * tab-separated resource into a new group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using TextExp.Properties;
using TextExp.Services;
using TextExp.Services.Repositories;

namespace TextExp.Datas
{
    public class MainViewModel : ObservableObject
    {
        private static MainViewModel instance;
        private bool flagEnabled = false;
        private FolderParent selectedContainer;
        private Snippet selectedSnippet = null;

        /// <summary>
        /// Each top-level group appends into one shared list, so the result spans every group
        /// whether enabled or not.
        /// </summary>
        internal List<Folder> GetAllGroups()
        {
            List<Folder> groups = new List<Folder>();

            foreach (Group group in Categories)
            {
                group.GetAllGroups(groups);
            }

            return groups;
        }

        public int GetSnippetCount()
        {
            return SnippetRepository.GetCount();
        }

        public int GetGroupCount()
        {
            return GroupRepository.GetCount();
        }

        /// <summary>
        /// Only enabled groups contribute here; FilteredSnippets is a plain list, so nothing is
        /// notified when it changes. GetAllSnippets differs by walking every group and passing true
        /// to CollectSnippets.
        /// </summary>
        public void RebuildSearchList()
        {
            FilteredSnippets.Clear();

            foreach (Group group in Categories.Where(x => x.Enabled))
            {
                group.CollectSnippets(FilteredSnippets, false);
            }
        }

        public List<Snippet> GetAllSnippets()
        {
            List<Snippet> snippets = new List<Snippet>();

            foreach (Group group in Categories)
            {
                group.CollectSnippets(snippets, true);
            }

            return snippets;
        }

        /// <summary>
        /// Top-level groups are checked first, then each group is asked to search its own contents;
        /// the first match wins and null means nothing matched anywhere.
        /// </summary>
        public object FindById(System.Guid id)
        {
            object found = Categories.FirstOrDefault(x => x.Id == id);
            if (null != found) { return found; }

            foreach (Group group in Categories)
            {
                found = group.FindById(id);
                if (null != found) { return found; }
            }

            return null;
        }

        internal void RefreshWindow()
        {
            Window?.RefreshView();
        }

        public static MainViewModel Instance
        {
            get
            {
                // Created lazily on first access, with steps in a fixed order: the database must
                // be open and the template variables known before the background load reads
                // snippets, whose Content setter looks them up. Because the load is asynchronous,
                // the RebuildSearchList here runs over a still-empty Categories; the completion
                // handler rebuilds it once groups arrive.
                if (null == instance)
                {
                    instance = new MainViewModel();

                    instance.InitializeDatabase();
                    instance.InitializeTemplateVariables();
                    instance.StartLoading();
                    instance.RebuildSearchList();
                }

                return instance;
            }
        }

        public static MainViewModel GetInstance()
        {
            return Instance;
        }

        public ObservableCollection<Group> Categories { get; set; } = new ObservableCollection<Group>();
        public MainWindow Window { get; set; }
        public bool FlagEnabled
        {
            get
            {
                return flagEnabled;
            }

            set
            {
                SetProperty(ref flagEnabled, value, nameof(FlagEnabled));
            }
        }

        public bool LoadFlagFromSettings()
        {
            // Assigned through the property so bound views receive a change notification.
            FlagEnabled = ISV.LicenseService.GetLicense().FlagEnabled;
            return FlagEnabled;
        }

        public List<Snippet> FilteredSnippets = new List<Snippet>();
        private string searchText = "";
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                SetProperty(ref searchText, value, nameof(SearchText));
                // Any change to the text re-filters the current container's snippets immediately.
                ReloadSnippets();
            }
        }

        public ObservableCollection<Snippet> SearchResults { get; set; } = new ObservableCollection<Snippet>();

        private void ApplySearch(List<Snippet> snippets)
        {
            SearchResults.Clear();

            // Matching is a case-insensitive substring test on Abbreviation, and results are
            // sorted by abbreviation; an empty SearchText matches every snippet. Example:
            // searching "ad" keeps "addr" and "Road", in that order.
            foreach (Snippet snippet in snippets.Where(x => x.Abbreviation.ToLower().Contains(SearchText.ToLower())).OrderBy(x => x.Abbreviation))
            {
                SearchResults.Add(snippet);
            }
        }

        public void ReloadSnippets()
        {
            // With nothing selected the result list is emptied rather than left showing the
            // previous container.
            if (null == SelectedContainer)
            {
                SearchResults.Clear();
                return;
            }

            List<Snippet> snippets = new List<Snippet>();
            // Groups and folders each gather their own snippets; any other FolderParent kind
            // yields an empty list and so empty results.
            if (SelectedContainer is Group)
            {
                (SelectedContainer as Group).AddSnippetsTo(snippets);
            }
            else if (SelectedContainer is Folder)
            {
                (SelectedContainer as Folder).AddSnippetsTo(snippets);
            }
            ApplySearch(snippets);
        }

        public FolderParent SelectedContainer
        {
            get
            {
                return selectedContainer;
            }

            set
            {
                SetProperty(ref selectedContainer, value, nameof(SelectedContainer));
                // SetProperty runs first so ReloadSnippets reads the new container.
                ReloadSnippets();
            }
        }

        public Snippet SelectedSnippet
        {
            get
            {
                return selectedSnippet;
            }

            set
            {
                SetProperty(ref selectedSnippet, value, nameof(SelectedSnippet));
            }
        }

        public List<TemplateVariable> TemplateVariables { get; set; } = new List<TemplateVariable>();

        public MainViewModel()
        {
        }

        private void StartLoading()
        {
            Status.Label = "Loading...";

            // BackgroundWorker runs OnLoadWork off the calling thread. When started from the UI
            // thread, RunWorkerCompleted is raised back on it, which lets OnLoadCompleted update
            // Categories and show message boxes.
            var loader = new BackgroundWorker();
            loader.DoWork += OnLoadWork;
            loader.RunWorkerCompleted += OnLoadCompleted;
            loader.RunWorkerAsync();
        }

        private void OnLoadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Status.Label = "Loading cancelled";
            }
            else if (e.Error != null)
            {
                // An exception thrown in OnLoadWork arrives here as e.Error, and Categories is
                // left untouched.
                Status.Label = "Loading failed: " + e.Error.Message;
                System.Windows.MessageBox.Show(e.Error.Message, Resources.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                // e.Result is the list built by OnLoadWork; the search list is rebuilt afterwards
                // because Categories has just changed. A database with no group yet, as at the
                // first start, gets the default snippets.
                Categories.Clear();
                foreach (Group group in (List<Group>)e.Result)
                {
                    Categories.Add(group);
                }
                if (0 == Categories.Count)
                {
                    LoadDefaultSnippets();
                }
                RebuildSearchList();

                Status.Label = "Ready";
            }
        }

        private void OnLoadWork(object sender, DoWorkEventArgs e)
        {
            List<Group> groups = new List<Group>();
            foreach (Group group in SnippetLibraryRepository.GetAll())
            {
                // Folders are loaded on the worker thread, so the UI thread only receives finished
                // groups.
                group.LoadFolders();
                groups.Add(group);
            }
            e.Result = groups;
        }

        public ExpansionOption Status { get; set; } = new ExpansionOption();

        private void InitializeDatabase()
        {
            // A missing database is created by copying the empty.db template from the Resources
            // folder beside the executing assembly; File.Copy throws if that template is absent.
            if (!File.Exists(AppPaths.DatabasePath))
            {
                File.Copy(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Resources", "empty.db"), AppPaths.DatabasePath);
            }
            if (File.Exists(AppPaths.DatabasePath))
            {
                DatabaseManager.GetInstance().Open(AppPaths.DatabasePath);
            }
            else
            {
                System.Windows.MessageBox.Show("Database not found: " + AppPaths.DatabasePath);
            }
        }

        private void InitializeTemplateVariables()
        {
            foreach (string name in new string[] { "%year%", "%month%", "%day%", "%date%", "%time%", "%longdate%", "%longtime%", "%Y%", "%y%", "%MMM%", "%MM%", "%MMMM%", "%DOW%", "%DOWF%", "%HH%", "%hh%", "%tt%", "%mm%", "%s%", "%guid%", "%GUID%", "%vars%", })
            {
                // Snippet.UpdateVariables looks these shared objects up whenever snippet content
                // changes.
                TemplateVariables.Add(new TemplateVariable() { Name = name });
            }
        }

        internal void LoadDefaultSnippets()
        {
            // Each line is expected to hold a folder name, an abbreviation and text separated by
            // tabs. Carriage returns are stripped so both line-ending styles split the same way.
            string[] lines = Resources.default_text_txt.Replace("\r", "").Split('\n');

            // The group, its folders and snippets are created and stored like any others.
            Group defaultGroup = SnippetActions.CreateLibrary("Default");

            Folder folder = null;
            foreach (string line in lines)
            {
                string[] parts = line.Trim().Split('\t');
                // Lines without exactly three fields are skipped. Trim runs before the split, so
                // trailing tabs are removed too: a line "Mail\tsig\t" becomes two fields and is
                // ignored.
                if (3 == parts.Length)
                {
                    // A new folder is started when the folder name changes, so only consecutive
                    // lines share a folder. Example: lines for Greetings, Greetings, Sign give a
                    // Greetings folder with two snippets, then a Sign folder; a later Greetings
                    // line would open a second folder of that name.
                    if (null == folder || parts[0] != folder.Name)
                    {
                        folder = SnippetActions.CreateGroup(parts[0], defaultGroup);
                    }
                    // The text serves as both title and content.
                    SnippetActions.CreateSnippet(folder, parts[1], parts[2], parts[2]);
                }
            }

            RebuildSearchList();
        }
    }
}
