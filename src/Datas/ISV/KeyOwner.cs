/*
 * Names the person a licence key was issued to: the owner's name and email, as the licence server
 * sends them and as they are kept in the stored activation data.
 */
using Newtonsoft.Json;

namespace TextExp.Datas.ISV
{
    public class KeyOwner
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
    }
}
