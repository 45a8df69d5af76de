// Stand-in for UnityEngine's WWW and WWWForm, doing real HTTP with System.Net.Http (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public Hashtable headers
        {
            get
            {
                var h = new Hashtable();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        /// <summary>url-encoded fields.</summary>
        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
            }
        }
    }

    /// <summary>POSTs the form (file:// URLs read the file); the request runs on a background task and isDone turns true when it ends.</summary>
    public sealed class WWW : IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds, while Unity's WWW has no timeout setting of its
        /// own.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int s_Pending;
        static readonly List<Task> s_Tasks = new List<Task>();

        readonly string m_Url;
        readonly Task m_Task;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url, WWWForm form) : this(url, form.data, ToPairs(form.headers)) { }

        WWW(string url, byte[] postData, IEnumerable<KeyValuePair<string, string>> headers)
        {
            m_Url = url;
            Interlocked.Increment(ref s_Pending);
            m_Task = Task.Run(() => Fetch(postData, headers.ToList()));
            lock (s_Tasks) s_Tasks.Add(m_Task);
        }

        static IEnumerable<KeyValuePair<string, string>> ToPairs(Hashtable h)
        {
            return h.Cast<DictionaryEntry>().Select(e => new KeyValuePair<string, string>(e.Key.ToString(), e.Value?.ToString() ?? ""));
        }

        async Task Fetch(byte[] postData, List<KeyValuePair<string, string>> headers)
        {
            try
            {
                if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(m_Url).LocalPath;
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path); else m_Error = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(HttpMethod.Post, m_Url);
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                foreach (var h in headers)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage resp = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) when (m_Cancel.IsCancellationRequested) { m_Error = "Aborted"; }
            catch (Exception e) { m_Error = (e.InnerException ?? e).Message; }
            finally
            {
                m_Done = true;
                Interlocked.Decrement(ref s_Pending);
            }
        }

        internal static bool WaitAll(int millisecondsTimeout)
        {
            Task[] tasks;
            lock (s_Tasks) { s_Tasks.RemoveAll(t => t.IsCompleted); tasks = s_Tasks.ToArray(); }
            try { Task.WaitAll(tasks, millisecondsTimeout); } catch (AggregateException) { }
            return s_Pending == 0;
        }

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }

        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
