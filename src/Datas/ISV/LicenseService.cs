/*
 * Client of the licence server. The single instance reads the stored activation data from its own
 * JSON file when it is created; the licence counts as active (FlagEnabled) only while that data
 * is held. ActivateAsync, DeactivateAsync and RemoveSnippet post plain JSON to the server through
 * HttpApiClient, each together with an id for this computer. A successful activation writes the
 * returned activation data to the file, and ResetActivationData deletes it. The HTTP calls run on
 * the thread pool and every await uses ConfigureAwait(false), so callers that block on .Result on
 * the UI thread do not deadlock. Errors from the server and failures to reach it give null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TextExp.Services;

namespace TextExp.Datas.ISV
{
    public class LicenseService
    {
        private static LicenseService instance;

        /// <summary>
        /// The stored activation data, or null when the product is not activated.
        /// </summary>
        public ActivationData ActivationData { get; private set; }

        /// <summary>
        /// True only while activation data is stored.
        /// </summary>
        public bool FlagEnabled
        {
            get
            {
                return ActivationData != null;
            }
        }

        private LicenseService()
        {
            string path = AppPaths.ActivationPath;

            // A missing file means not activated; so does a file that cannot be read or parsed.
            if (File.Exists(path))
            {
                try
                {
                    ActivationData = JsonConvert.DeserializeObject<ActivationData>(File.ReadAllText(path));
                }
                catch (Exception)
                {
                    ActivationData = null;
                }
            }
        }

        public static LicenseService GetInstance()
        {
            if (instance == null)
            {
                instance = new LicenseService();
            }
            return instance;
        }

        /// <summary>
        /// The licence state that LoadFlagFromSettings reads FlagEnabled from.
        /// </summary>
        public static LicenseService GetLicense()
        {
            return GetInstance();
        }

        /// <summary>
        /// An id for this computer and user that stays the same from run to run: the SHA-256 of
        /// the machine name and user name, as lower-case hex.
        /// </summary>
        public string GetDeviceId()
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                StringBuilder builder = new StringBuilder();
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Posts the activation request and returns the server's answer, or null when the server
        /// cannot be reached or answers with an error status. The activation data is stored when
        /// the answer is a successful ActivationOK that carries it.
        /// </summary>
        public static async Task<ActivationResponse> ActivateAsync(string email, string key, string version, string codeName)
        {
            string body = JsonConvert.SerializeObject(new
            {
                email = email,
                key = key,
                version = version,
                codeName = codeName,
                deviceId = GetInstance().GetDeviceId()
            });

            string answer = await PostAsync("activate", body).ConfigureAwait(false);
            if (answer == null)
            {
                return null;
            }

            ActivationResponse response = JsonConvert.DeserializeObject<ActivationResponse>(answer);
            if (response != null && response.Success
                && response.Result == ActivationResponse.ActivationResults.ActivationOK
                && response.ActivationData != null)
            {
                GetInstance().StoreActivationData(response.ActivationData);
            }
            return response;
        }

        /// <summary>
        /// Asks the server to deactivate this device's licence. The result has a value when the
        /// server accepted, and is null when it refused or could not be reached.
        /// </summary>
        public static async Task<bool?> DeactivateAsync(string deviceId, KeyData keyData)
        {
            string body = JsonConvert.SerializeObject(new
            {
                deviceId = deviceId,
                keyData = keyData
            });

            string answer = await PostAsync("deactivate", body).ConfigureAwait(false);
            if (answer == null)
            {
                return null;
            }
            return true;
        }

        /// <summary>
        /// Asks the server to remove one of the listed activations. The result is the server's
        /// answer body, or null when it refused or could not be reached.
        /// </summary>
        public static async Task<string> RemoveSnippet(Guid id, SnippetRequest request)
        {
            string body = JsonConvert.SerializeObject(new
            {
                id = id,
                snippet = request
            });

            return await PostAsync("remove", body).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes the stored file and clears the activation data.
        /// </summary>
        public void ResetActivationData()
        {
            string path = AppPaths.ActivationPath;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            ActivationData = null;
        }

        private void StoreActivationData(ActivationData data)
        {
            File.WriteAllText(AppPaths.ActivationPath, JsonConvert.SerializeObject(data, Formatting.Indented));
            ActivationData = data;
        }

        /// <summary>
        /// Posts the JSON body to the relative uri on the licence server and returns the answer
        /// body, or null on an error status, a failed connection or a timeout. HttpApiClient is
        /// run through Task.Run because its own awaits capture the caller's context.
        /// </summary>
        private static async Task<string> PostAsync(string uri, string body)
        {
            try
            {
                using (HttpApiClient client = new HttpApiClient(TextExp.Properties.Resources.UrlLicenseServer))
                {
                    return await Task.Run(() => client.PostJsonAsync(uri, body)).ConfigureAwait(false);
                }
            }
            catch (HttpRequestException)
            {
                return null;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }
    }
}
