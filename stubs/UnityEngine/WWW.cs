// Stand-in for Unity's WWW: real HTTP through HttpClient (which honours http_proxy); GET without a body,
// POST with one. The host's loop waits for open requests before it runs the next frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        internal static HttpClient client;
        internal static List<WWW> open = new List<WWW>();
        internal static int started;
        Task task;
        public string error;
        public string text = string.Empty;
        public byte[] bytes = new byte[0];

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            started++;
            open.Add(this);
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                // One HttpClient, made on the first request, is shared by all requests.
                using (HttpResponseMessage response = await (client ??= new HttpClient()).SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    text = Encoding.UTF8.GetString(bytes);
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public Texture2D texture { get { return new Texture2D(bytes); } }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        internal static void WaitOpen()
        {
            // Blocks until every listed request ends, so none stays pending across a frame as it
            // can in Unity.
            foreach (WWW w in open.ToArray())
                w.task.Wait();
            open.Clear();
        }
    }
}
