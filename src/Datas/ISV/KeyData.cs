/*
 * Describes an activated licence key: who owns it and its licence type, such as "LIFETIME". It is
 * part of the stored activation data and is sent back to the licence server on deactivation.
 */
using Newtonsoft.Json;

namespace TextExp.Datas.ISV
{
    public class KeyData
    {
        [JsonProperty(PropertyName = "owner")]
        public KeyOwner Owner { get; set; }

        [JsonProperty(PropertyName = "licenseType")]
        public string LicenseType { get; set; }
    }
}
