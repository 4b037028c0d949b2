// Stand-in for the Unity engine (UnityEngine): WWW over real HTTP. The WWW_BASE setting replaces
// the scheme and host of every address, so that no run reaches the addresses the code names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Sends a real HTTP request and sets text, error and isDone before the constructor returns,
    /// whereas Unity's WWW downloads in the background and isDone turns true only later.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        /// <summary>GET without data, POST with it; the request completes here.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                foreach (var header in headers ?? new Dictionary<string, string>())
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            try
            {
                using (var response = Client.Send(request))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    text = reader.ReadToEnd();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                text = string.Empty;
                error = e.Message;
            }
            isDone = true;
        }

        private static string Redirect(string address)
        {
            string target = Environment.GetEnvironmentVariable("WWW_BASE") ?? "http://127.0.0.1:5080";
            var uri = new Uri(address);
            return target.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
