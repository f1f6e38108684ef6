/*
 * A template value that snippet text names as a token such as [%date%]: Name is the part between
 * the brackets, and GetValue gives its current value in the current culture. Typed on its own, the
 * name expands too, through the snippet that GetHistoryItem makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TextExp.Datas
{
    public class TemplateVariable
    {
        /// <summary>
        /// Names whose value is the current time in a custom date and time format.
        /// </summary>
        private static readonly Dictionary<string, string> formats = new Dictionary<string, string>
        {
            { "%year%", "yyyy" }, { "%Y%", "yyyy" }, { "%y%", "yy" }, { "%month%", "MM" }, { "%day%", "dd" },
            { "%MM%", "MM" }, { "%MMM%", "MMM" }, { "%MMMM%", "MMMM" }, { "%DOW%", "ddd" }, { "%DOWF%", "dddd" },
            { "%HH%", "HH" }, { "%hh%", "hh" }, { "%tt%", "tt" }, { "%mm%", "mm" }, { "%s%", "ss" },
        };

        public string Name { get; set; }

        /// <summary>
        /// The placeholder as it stands in snippet text, such as [%date%].
        /// </summary>
        public string Token => "[" + Name + "]";

        public string GetValue()
        {
            DateTime now = DateTime.Now;
            switch (Name)
            {
                case "%date%": return now.ToShortDateString();
                case "%time%": return now.ToShortTimeString();
                case "%longdate%": return now.ToLongDateString();
                case "%longtime%": return now.ToLongTimeString();
                case "%guid%": return Guid.NewGuid().ToString().ToLower();
                case "%GUID%": return Guid.NewGuid().ToString().ToUpper();
                case "%vars%": return string.Join(Environment.NewLine, MainViewModel.Instance.TemplateVariables.Select(x => x.Token).Distinct());
            }
            return formats.TryGetValue(Name, out string format) ? now.ToString(format) : Token;
        }

        /// <summary>
        /// A snippet whose abbreviation is the name and whose text is the token, so replacing it
        /// erases what was typed and pastes the value.
        /// </summary>
        public Snippet GetHistoryItem()
        {
            return new Snippet() { Abbreviation = Name, Content = Token };
        }
    }
}
