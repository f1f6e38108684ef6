/*
 * Tests LicenseService's calls to the licence server, with an HttpListener on
 * Resources.UrlLicenseServer answering in the server's place. Each test starts the service call
 * first, then serves exactly one request with AnswerOnce and gets the request body back, and only
 * then awaits the call's task. Awaiting the call first would hang, since nothing would answer. The
 * checks cover refused answers, a server that no longer listens, and that the licence flag stays
 * off.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TextExp.Datas;
using TextExp.Datas.ISV;
using TextExp.Properties;
using Xunit;

namespace TextExp.Tests
{
    [Collection("App")]
    public class LicenseTests
    {
        /// <summary>
        /// Answers one request on the licence server's address as the stand-in would, and gives
        /// back the request's body.
        /// </summary>
        private static async Task<string> AnswerOnce(HttpListener listener, int status, string answer)
        {
            // Waits for the next single request. Closing the response lets the client's pending
            // await finish.
            HttpListenerContext context = await listener.GetContextAsync();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // Status and content type are set before the body is written, because headers go out
            // ahead of it.
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
            context.Response.Close();
            return body;
        }

        private static HttpListener Listen()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(Resources.UrlLicenseServer);
            listener.Start();
            return listener;
        }

        [Fact]
        public async Task RefusedOrUnreachableActivationLeavesTheLicenceOff()
        {
            // The licence starts off and must still be off after the refused activation below.
            Assert.False(MainViewModel.Instance.LoadFlagFromSettings());

            using (HttpListener listener = Listen())
            {
                Task<ActivationResponse> activation = LicenseService.ActivateAsync("me@example.com", "ABCD-1234", "1.0", "code");
                // A success flag of false with a result name is parsed into the matching
                // ActivationResults value.
                string request = await AnswerOnce(listener, 200, "{\"success\":false,\"result\":\"InvalidEmailOrProductKey\"}");
                ActivationResponse response = await activation;

                Assert.False(response.Success);
                Assert.Equal(ActivationResponse.ActivationResults.InvalidEmailOrProductKey, response.Result);
                Assert.Contains("me@example.com", request);
                Assert.Contains("ABCD-1234", request);
            }

            // The listener is disposed by now, so nothing answers and ActivateAsync returns null
            // instead of throwing.
            Assert.Null(await LicenseService.ActivateAsync("me@example.com", "ABCD-1234", "1.0", "code"));
            Assert.False(MainViewModel.Instance.LoadFlagFromSettings());
        }

        [Fact]
        public async Task RefusedDeactivationAndRemovalGiveNoValue()
        {
            using (HttpListener listener = Listen())
            {
                Task<bool?> deactivation = LicenseService.DeactivateAsync(LicenseService.GetInstance().GetDeviceId(), new KeyData());
                // A 403 answer makes DeactivateAsync give a bool? with no value.
                await AnswerOnce(listener, 403, "{}");
                Assert.False((await deactivation).HasValue);

                Task<string> removal = LicenseService.RemoveSnippet(System.Guid.NewGuid(), new SnippetRequest() { Shortcut = "sig" });
                // The removal request body carries the shortcut, and the refused answer makes
                // RemoveSnippet return null.
                Assert.Contains("sig", await AnswerOnce(listener, 403, "{}"));
                Assert.Null(await removal);
            }
        }
    }
}
