/*
 * The licence server's answer to an activation request: whether it succeeded, the result code
 * (sent as its name), the activation data on success, and the existing activations when the
 * activation limit has been reached.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TextExp.Datas.ISV
{
    public class ActivationResponse
    {
        public enum ActivationResults
        {
            ActivationOK,
            InvalidEmailOrProductKey,
            KeyExpired,
            ActivationsLimit
        }

        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }

        [JsonProperty(PropertyName = "result")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ActivationResults Result { get; set; }

        [JsonProperty(PropertyName = "activationData")]
        public ActivationData ActivationData { get; set; }

        [JsonProperty(PropertyName = "activations")]
        public List<Snippet> Activations { get; set; } = new List<Snippet>();
    }
}
