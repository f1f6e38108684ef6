/*
 * Carries the fields of one listed activation when asking the licence server to remove it.
 */
using Newtonsoft.Json;

namespace TextExp.Datas.ISV
{
    public class SnippetRequest
    {
        [JsonProperty(PropertyName = "shortcut")]
        public string Shortcut { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }
}
