// Stand-in for the Unity engine's UnityEngine.WWW and UnityEngine.WWWForm (not the real engine): a real
// HTTP request made with HttpClient, a GET, or a POST when post data is given; it runs in the
// background and a coroutine that yields it resumes once it is done. responseHeaders carries the
// engine's "STATUS" pseudo-header with the status line ("HTTP/1.1 200 OK"); error is null on success
// and holds the reason on a failed request or a status of 400 and above.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        private readonly Task task;

        private readonly object gate = new object();

        private byte[] body = new byte[0];

        private string failure;

        private Dictionary<string, string> headers = new Dictionary<string, string>();

        private Texture2D decodedTexture;

        private bool disposed;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Run(url, postData, headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers));
        }

        internal string url { get; private set; }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get
            {
                lock (gate)
                {
                    return isDone ? failure : null;
                }
            }
        }

        internal byte[] bytes
        {
            get
            {
                lock (gate)
                {
                    return isDone ? body : new byte[0];
                }
            }
        }

        public string text
        {
            // Always decoded as UTF-8, whatever charset the Content-Type names; Unity decodes by
            // that charset when one is given.
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                lock (gate)
                {
                    return isDone ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
                }
            }
        }

        /// <summary>The downloaded image; a blank 8x8 texture when it is no image.</summary>
        public Texture2D texture
        {
            get
            {
                if (decodedTexture == null)
                {
                    decodedTexture = new Texture2D(2, 2);
                    if (!decodedTexture.LoadImage(bytes))
                    {
                        decodedTexture = new Texture2D(8, 8);
                    }
                }
                return decodedTexture;
            }
        }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        internal static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder escaped = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
                {
                    escaped.Append(c);
                }
                else if (c == ' ')
                {
                    escaped.Append('+');
                }
                else
                {
                    escaped.Append('%').Append(((int)b).ToString("x2"));
                }
            }
            return escaped.ToString();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            cancellation.Cancel();
        }

        private async Task Run(string requestUrl, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, requestUrl))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        if (!requestHeaders.ContainsKey("Content-Type"))
                        {
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        }
                    }
                    foreach (KeyValuePair<string, string> header in requestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, cancellation.Token).ConfigureAwait(false))
                    {
                        byte[] content = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                        }
                        string statusLine = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        received["STATUS"] = statusLine;
                        lock (gate)
                        {
                            body = content;
                            headers = received;
                            if ((int)response.StatusCode >= 400)
                            {
                                failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                lock (gate)
                {
                    failure = "Request aborted";
                }
            }
            catch (Exception e)
            {
                lock (gate)
                {
                    failure = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
            }
        }
    }

    public class WWWForm
    {
        private readonly StringBuilder fields = new StringBuilder();

        private readonly Dictionary<string, string> formHeaders = new Dictionary<string, string>();

        public WWWForm()
        {
            formHeaders["Content-Type"] = "application/x-www-form-urlencoded";
        }

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
            {
                fields.Append('&');
            }
            fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? string.Empty));
        }

        /// <summary>The form, url-encoded.</summary>
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string>(formHeaders); }
        }
    }
}
