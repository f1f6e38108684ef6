/*
 * Thin wrapper over one HttpClient for calls to a fixed server. Each method appends its relative
 * uri to the server address, sends the request, throws on a non-success status and returns the
 * response body as a string. The User-Agent is set once in the constructor, and headers added
 * through AddDefaultHeader go with every later request. Dispose releases the underlying
 * HttpClient.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;

namespace TextExp.Services
{
    public class HttpApiClient : IDisposable
    {
        /// <summary>
        /// httpクライアント
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// サーバーアドレス
        /// </summary>
        private readonly string _serverAddress;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serverAddress">サーバーアドレス</param>
        public HttpApiClient(string serverAddress)
        {
            // 引数チェック
            _serverAddress = serverAddress ?? throw new ArgumentNullException(nameof(serverAddress));

            // httpクライアント生成
            _httpClient = new HttpClient();
            // The User-Agent is made of the app name, " v.", the version and the code name in
            // parentheses; ParseAdd throws if the result is not a valid header value.
            _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(Properties.Resources.AppName + " v." 
                                                    + Helpers.AppInfo.Version
                                                    + " (" + Properties.Resources.AppCodeName + ")");
        }

        /// <summary>
        /// 任意のuriへ非同期でGET実行
        /// </summary>
        /// <param name="uri">uri</param>
        /// <returns></returns>
        public async Task<string> GetTextAsync(string uri) 
        {
            // The address is joined by plain string concatenation, so exactly one of the server
            // address and the uri should supply the slash between them.
            var response = await _httpClient.GetAsync(_serverAddress+uri);
            // EnsureSuccessStatusCode throws HttpRequestException for any non-2xx status, so
            // callers only receive bodies of successful responses.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// 任意のuriへ非同期でPOST実行
        /// </summary>
        /// <param name="uri">uri</param>
        /// <param name="jsonString">bodyのjson化</param>
        /// <returns></returns>
        public async Task<string> PostJsonAsync(string uri, string jsonString)
        {
            // The body is sent as given, UTF-8 encoded with content type application/json, and is
            // not checked as JSON here.
            StringContent content = new StringContent(jsonString, System.Text.Encoding.UTF8, @"application/json");
            var response = await _httpClient.PostAsync(_serverAddress+uri, content);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// 任意のuriへ非同期でPUT実行
        /// </summary>
        /// <param name="uri">uri</param>
        /// <param name="jsonString">bodyのjson化</param>
        /// <returns></returns>
        public async Task<string> PutJsonAsync(string uri, string jsonString)
        {
            StringContent content = new StringContent(jsonString, System.Text.Encoding.UTF8, @"application/json");
            var response = await _httpClient.PutAsync(_serverAddress + uri, content);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// 任意のuriへ非同期でDELETE実行
        /// </summary>
        /// <param name="uri">uri</param>
        /// <returns></returns>
        public async Task<string> DeleteTextAsync(string uri)
        {
            var response = await _httpClient.DeleteAsync(_serverAddress + uri);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// 任意のヘッダ情報を付与
        /// </summary>
        /// <param name="name">ヘッダ名</param>
        /// <param name="value">値</param>
        public void AddDefaultHeader(string name, string value)
        {
            // A header added here goes with every later request from this client, not just the
            // next one.
            _httpClient.DefaultRequestHeaders.Add(name, value);
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }

}
