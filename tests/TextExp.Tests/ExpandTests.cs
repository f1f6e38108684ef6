/*
 * Tests how [%name%] tokens in a snippet's Content are replaced by ExpandContent, using the one
 * shared MainViewModel.Instance and its TemplateVariables (collection "App"). Date results are
 * checked against DateTime.Now formatted with the same pattern. A final check reads the editor's
 * XAML menu, so every token that menu inserts is known to the expander.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TextExp.Datas;
using Xunit;

namespace TextExp.Tests
{
    [Collection("App")]
    public class ExpandTests
    {
        /// <summary>
        /// First throws InvalidOperationException when no variable has exactly this name. The
        /// comparison is case-sensitive, so "%guid%" and "%GUID%" are two different variables.
        /// </summary>
        private static TemplateVariable Variable(string name)
        {
            return MainViewModel.Instance.TemplateVariables.First(x => x.Name == name);
        }

        [Fact]
        public void ExpandContentFillsKnownTokensAndKeepsUnknownOnes()
        {
            // [%Y%] appears twice to show that every occurrence is replaced. [%nope%] names no
            // variable, so it must come through unchanged, brackets included.
            var snippet = new Snippet() { Content = "[%Y%]-[%month%] [%nope%] [%Y%]" };

            string year = DateTime.Now.ToString("yyyy");
            // The expected text is a four-digit year, a dash, a two-digit month, the untouched
            // unknown token and the year again.
            Assert.Equal(year + "-" + DateTime.Now.ToString("MM") + " [%nope%] " + year, snippet.ExpandContent());
        }

        [Fact]
        public void TypedVariableNameExpandsToItsValue()
        {
            // GetHistoryItem wraps the variable as a snippet whose abbreviation is the bare
            // variable name, so typing "%y%" expands to the two-digit year.
            Snippet item = Variable("%y%").GetHistoryItem();

            Assert.Equal("%y%", item.Abbreviation);
            Assert.Equal(DateTime.Now.ToString("yy"), item.ExpandContent());
        }

        [Fact]
        public void VariablesGiveTheirOwnKindOfValue()
        {
            string guid = Variable("%guid%").GetValue();
            Assert.True(Guid.TryParse(guid, out _));
            // The lower-case name must give lower-case hex, while the upper-case variant below
            // gives upper-case hex with dashes, 36 characters in all.
            Assert.Equal(guid.ToLower(), guid);
            Assert.Matches("^[0-9A-F-]{36}$", Variable("%GUID%").GetValue());
            Assert.Matches("^(0[1-9]|1[0-2])$", Variable("%hh%").GetValue());
            Assert.Equal(DateTime.Now.ToString("dddd"), Variable("%DOWF%").GetValue());
            // %vars% lists the usable tokens one per line. The list must include the bracketed
            // date token and hold no duplicates.
            string[] tokens = Variable("%vars%").GetValue().Split(Environment.NewLine);
            Assert.Contains("[%date%]", tokens);
            Assert.Equal(tokens.Length, tokens.Distinct().Count());
        }
    
        [Fact]
        public void EveryTokenTheEditorMenuInsertsExpands()
        {
            // The caret marker, the clipboard and the tab are handled by ReplaceText and ExpandContent
            // themselves, the clipboard on Windows only.
            DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output folder to the folder that holds src. If no ancestor
            // has the file, Parent becomes null and the loop throws.
            while (!File.Exists(Path.Combine(folder.FullName, "src", "Controls", "MainPanel.xaml")))
            {
                folder = folder.Parent;
            }
            // Every element with a Tag attribute is treated as a menu insert. The three excluded
            // tags are not expanded by ExpandContent on a plain snippet.
            var tags = XDocument.Load(Path.Combine(folder.FullName, "src", "Controls", "MainPanel.xaml"))
                .Descendants().Select(x => (string)x.Attribute("Tag")).Where(x => x != null && x != "[%|]" && x != "[%clipboard%]" && x != "\t").ToList();

            // A fixed count makes a menu entry that is added or removed fail here, so this list
            // gets revisited.
            Assert.Equal(19, tags.Count);
            foreach (string tag in tags)
            {
                // No "[%" left after expansion means the expander recognised the token.
                Assert.DoesNotContain("[%", new Snippet() { Content = tag }.ExpandContent());
            }
        }
    }
}
