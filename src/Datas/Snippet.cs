/*
 * Represents one expandable snippet: its abbreviation, title and content, the folder it belongs
 * to, and the template variables its content uses. Setting Content rescans it for bracketed
 * placeholders and keeps the matching shared variables from MainViewModel. ExpandContent later
 * replaces those placeholders with current values and fills in clipboard text. Saving is delegated
 * to the snippet repository together with the owning folder.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace TextExp.Datas
{
    public class Snippet : ObservableObject
    {
        /// <summary>
        /// The owning folder; GroupId reads its Id, or Guid.Empty when it is unset.
        /// </summary>
        public Folder Group;
        public string Notes = "";
        private string title;
        public int Position;
        public System.Guid Id { get; set; } = System.Guid.Empty;
        public System.Guid GroupId
        {
            get
            {
                if (Group != null)
                    return Group.Id;
                return System.Guid.Empty;
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value, nameof(Title));
            }
        }
        private string abbreviation;
        public string Abbreviation
        {
            get
            {
                return abbreviation;
            }
            set
            {
                SetProperty(ref abbreviation, value, nameof(Abbreviation));
            }
        }
        public string Type { get; set; } = "TEXT";
        private string content;
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                SetProperty(ref content, value, nameof(Content));
                // Rescans after storing, since UpdateVariables reads the content field. The first
                // content set anywhere reaches MainViewModel.Instance, which triggers its full
                // initialization if that has not run yet.
                UpdateVariables();
            }
        }
        public List<TemplateVariable> Variables { get; set; } = new List<TemplateVariable>();
        /// <summary>
        /// Matches a placeholder such as [%date%]: letters, digits or hyphens between percent
        /// signs, all inside square brackets.
        /// </summary>
        private string variablePattern = "(\\[%[a-zA-Z0-9\\-]*%\\])";
        public Snippet()
        {
        }

        public void Save()
        {
            TextExp.Services.Repositories.SnippetRepository.Save(this, Group);
        }
        public void CopyFrom(Snippet other)
        {
            Group = other.Group;
            Title = other.Title;
            Abbreviation = other.Abbreviation;
            Type = other.Type;
            // Assigning Content also rebuilds Variables for the copied text.
            Content = other.Content;
            // A blank title is derived from the content: newlines become spaces, and text of 100
            // or more characters is cut to 90 plus "...". So 150 characters give a 93-character
            // title, while 99 characters stay whole.
            if (string.IsNullOrEmpty(Title.Trim()))
            {
                string text = Content.Trim().Replace("\r", "").Replace("\n", " ");
                Title = 100 <= text.Length ? text.Substring(0, 90) + "..." : text;
            }
        }
        internal void Reset()
        {
            Group = null;
            Title = "";
            Abbreviation = "";
            Type = "TEXT";
            // Clearing Content also empties Variables through its setter.
            Content = "";
        }
        public string ExpandContent()
        {
            string result = Content;
            foreach (TemplateVariable variable in Variables)
            {
                // Each variable's Name wrapped in brackets, such as %date% as [%date%], is
                // replaced everywhere at once, so a placeholder used twice is handled in one pass.
                result = result.Replace("[" + variable.Name + "]", variable.GetValue());
            }
            // [%clipboard%] is not in the template list, so it is handled here, and the clipboard
            // is read only when the token is present.
            if (0 <= result.IndexOf("[%clipboard%]"))
            {
                result = result.Replace("[%clipboard%]", TextExp.Services.AutoText.ClipboardHelper.GetClipboardText());
            }
            return result;
        }
        private void UpdateVariables()
        {
            Variables.Clear();
            foreach (Match match in Regex.Matches(content, variablePattern, RegexOptions.Multiline))
            {
                // Only placeholders whose text equals a known variable's Token are kept; unknown
                // ones stay in the content unexpanded.
                TemplateVariable variable = MainViewModel.Instance.TemplateVariables.FirstOrDefault(x => x.Token == match.Value);
                if (null != variable)
                {
                    Variables.Add(variable);
                }
            }
        }
    }
}
