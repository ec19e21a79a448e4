using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Wired_In.model;
using Wired_In.Properties;

namespace Wired_In.services
{
    /// <summary>
    /// Posts the chosen preset to Settings.webHookURL in the form of a chat service's incoming
    /// webhook.
    /// </summary>
    public class HookService
    {
        private static HttpClient client = new HttpClient();

        /// <summary>
        /// Nothing is sent while no URL is set. The request is not awaited, so the calling UI
        /// thread is not blocked; only an error thrown at once, such as a malformed URL, reaches
        /// the caller.
        /// </summary>
        public void sendHook(SignButton button)
        {
            String url = Settings.Default.webHookURL;
            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            String body = JsonConvert.SerializeObject(new Dictionary<String, String>
            {
                { "username", Settings.Default.webHookDisplayName },
                { "text", button.Emoji + " " + button.Name }
            });
            client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"));
        }
    }
}
