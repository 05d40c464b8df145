// Stand-in for Unity's WWW download class (and the UnityEngine.Networking namespace the game imports):
// plain replacement so the game's code runs without Unity. file:// URLs read a local file; http:// and
// https:// URLs are fetched with HttpClient from this machine only (localhost); anything else fails.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A file:// request is done at construction; a server request runs on a background task and isDone turns true when it ends. A
    /// caller may poll isDone over frames, or read text, bytes or error at once, which waits for the
    /// request to finish.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        volatile bool done;
        bool disposed;

        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            // A local file is read at once; a server request runs on a background task.
            bool local = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
            task = local ? Task.CompletedTask : Task.Run(Fetch);
            if (local) Fetch();
        }

        public bool isDone => done;

        /// <summary>Null on success, else the reason the request failed.</summary>
        public string error
        {
            get { Wait(); return m_Error; }
        }

        public byte[] bytes
        {
            get { Wait(); return m_Bytes; }
        }

        /// <summary>The body as UTF-8 text (a leading byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                Wait();
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public void Dispose()
        {
            disposed = true;
        }

        void Wait()
        {
            if (!disposed) task.Wait();
        }

        void Fetch()
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    ReadFile(LocalPath(url.Substring("file://".Length)));
                else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
                    Get(url);
                else
                    m_Error = "unsupported URL: " + url;
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                done = true;
            }
        }

        /// <summary>"/C:/a" (Windows form) becomes "C:/a"; "//a" becomes "/a".</summary>
        static string LocalPath(string path)
        {
            path = Uri.UnescapeDataString(path);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':') return path.Substring(1);
            while (path.StartsWith("//")) path = path.Substring(1);
            return path;
        }

        void ReadFile(string path)
        {
            if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; return; }
            m_Bytes = File.ReadAllBytes(path);
        }

        void Get(string address)
        {
            var uri = new Uri(address);
            if (!uri.IsLoopback) { m_Error = "Cannot connect to destination host"; return; }
            using (HttpResponseMessage response = http.GetAsync(uri).GetAwaiter().GetResult())
            {
                m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unity's web request; the game imports this namespace but makes its requests with WWW, so
    /// only the type's name is here.
    /// </summary>
    public class UnityWebRequest
    {
    }
}
