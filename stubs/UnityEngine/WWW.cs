// Stand-in for Unity's WWW and WWWForm over real HTTP (HttpClient); a downloaded asset bundle is a placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task task;
        readonly string url;
        byte[] m_bytes;
        string m_error;
        bool bundle;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(url, form);
            lock (pending) pending.Add(task);
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                m_bytes = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { m_error = e.Message; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url) { bundle = true }; }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return isDone && m_error == null ? new Texture2D { name = System.IO.Path.GetFileName(url) } : null; } }
        public AssetBundle assetBundle { get { return bundle && isDone && m_error == null ? new AssetBundle { names = text.Split('\n') } : null; } }

        // The host's frame waits for requests in flight, so a request made in one frame is done by the next.
        internal static void WaitPending()
        {
            Task[] all;
            lock (pending) { all = pending.ToArray(); pending.Clear(); }
            if (all.Length > 0) Task.WaitAll(all.Select(t => t.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(35));
        }
    }
}
