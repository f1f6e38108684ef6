/*
 * Holds what the licence server returns on a successful activation. LicenseService keeps it in its
 * own JSON file, and the licence counts as active only while it is stored.
 */
using Newtonsoft.Json;

namespace TextExp.Datas.ISV
{
    public class ActivationData
    {
        [JsonProperty(PropertyName = "keyData")]
        public KeyData KeyData { get; set; }
    }
}
