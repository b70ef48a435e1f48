// Stand-in for Unity's WWW (the Unity engine is not rebuilt): a real HTTP GET, or POST when data
// is given, through HttpClient, which follows the usual proxy variables (http_proxy) — the
// setting that points it at this machine. A coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            task = Send(url, postData);
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get; private set; }
        public string text { get; private set; } = "";

        async Task Send(string url, byte[] postData)
        {
            try
            {
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await client.GetAsync(url);
                }
                else
                {
                    var content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await client.PostAsync(url, content);
                }
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }
    }
}
