// Stands in for UnityEngine.Networking (UnityWebRequest on HttpClient, upload/download handlers, WWWForm, multipart sections).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        /// <summary>
        /// Keeps a reference to the caller's array, so changes made to it before SendWebRequest are
        /// sent; Unity's UploadHandlerRaw copies the bytes into its own native buffer when it is
        /// constructed.
        /// </summary>
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        internal byte[] received;
        public byte[] data => received;
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    // Fields only: sent url-encoded, as Unity does for a form without binary data.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(UnityWebRequest.UrlEncodeForm(fields));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    // Runs on HttpClient in the thread pool (counted in EngineLoop.PendingIO) and completes on the loop.
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT",
            kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        bool sent;

        public UnityWebRequest() : this((string)null) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(Uri uri) : this(uri?.AbsoluteUri) { }
        public UnityWebRequest(Uri uri, string method) : this(uri?.AbsoluteUri, method) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            sent = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            string u = url, m = method, type = uploadHandler?.contentType;
            byte[] body = uploadHandler?.data;
            var hs = headers.ToArray();
            int seconds = timeout;
            Interlocked.Increment(ref EngineLoop.PendingIO);
            Task.Run(async () =>
            {
                long code = 0; string err = null; byte[] got = null; var res = Result.Success;
                using (var cts = seconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(seconds)) : new CancellationTokenSource())
                {
                    try
                    {
                        using (var msg = new HttpRequestMessage(new HttpMethod(m ?? kHttpVerbGET), u))
                        {
                            if (body != null)
                            {
                                msg.Content = new ByteArrayContent(body);
                                msg.Content.Headers.TryAddWithoutValidation("Content-Type", type ?? "application/octet-stream");
                            }
                            foreach (var h in hs)
                            {
                                if (msg.Content != null && msg.Content.Headers.Contains(h.Key)) msg.Content.Headers.Remove(h.Key);
                                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            using (var resp = await client.SendAsync(msg, cts.Token))
                            {
                                code = (long)resp.StatusCode;
                                got = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                                if (code >= 400) { res = Result.ProtocolError; err = "HTTP/1.1 " + code + " " + resp.ReasonPhrase; }
                            }
                        }
                    }
                    catch (OperationCanceledException) { res = Result.ConnectionError; err = "Request timeout"; code = 0; got = null; }
                    catch (Exception)
                    {
                        // Every failure other than a timeout, including a failed name lookup,
                        // gives this one connection message here, while Unity reports such cases
                        // separately, for example as "Cannot resolve destination host".
                        res = Result.ConnectionError; err = "Cannot connect to destination host"; code = 0; got = null;
                    }
                }
                EngineLoop.Post(() =>
                {
                    responseCode = code; error = err; result = res;
                    if (downloadHandler != null) { downloadHandler.received = got; downloadHandler.isDone = true; }
                    isDone = true;
                    op.Finish();
                });
                Interlocked.Decrement(ref EngineLoop.PendingIO);
            });
            return op;
        }

        public void Dispose() { uploadHandler?.Dispose(); downloadHandler?.Dispose(); }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);

        public static UnityWebRequest Post(string uri, string postData)
            => Post(uri, Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData ?? "")), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(Uri uri, string postData) => Post(uri.AbsoluteUri, postData);
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = Post(uri, formData.data, null);
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            r.uploadHandler.contentType = formData.headers["Content-Type"];
            return r;
        }
        public static UnityWebRequest Post(Uri uri, WWWForm formData) => Post(uri.AbsoluteUri, formData);
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
            => Post(uri, Encoding.UTF8.GetBytes(UrlEncodeForm(formFields)), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(Uri uri, Dictionary<string, string> formFields) => Post(uri.AbsoluteUri, formFields);
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
            => Post(uri, multipartFormSections, GenerateBoundary());
        public static UnityWebRequest Post(Uri uri, List<IMultipartFormSection> multipartFormSections) => Post(uri.AbsoluteUri, multipartFormSections);
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary)
            => Post(uri, SerializeFormSections(multipartFormSections, boundary), "multipart/form-data; boundary=" + Encoding.UTF8.GetString(boundary));
        public static UnityWebRequest Post(Uri uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary)
            => Post(uri.AbsoluteUri, multipartFormSections, boundary);

        static UnityWebRequest Post(string uri, byte[] body, string contentType)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body) { contentType = contentType });

        internal static string UrlEncodeForm(IEnumerable<KeyValuePair<string, string>> fields)
            => string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value ?? "")));

        public static byte[] GenerateBoundary()
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var rng = new System.Random();
            return Encoding.ASCII.GetBytes(new string(Enumerable.Range(0, 40).Select(_ => chars[rng.Next(chars.Length)]).ToArray()));
        }

        public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            string b = Encoding.UTF8.GetString(boundary);
            var ms = new System.IO.MemoryStream();
            void W(string s) { var x = Encoding.UTF8.GetBytes(s); ms.Write(x, 0, x.Length); }
            foreach (var s in multipartFormSections)
            {
                W("--" + b + "\r\nContent-Disposition: form-data; name=\"" + s.sectionName + "\"");
                if (!string.IsNullOrEmpty(s.fileName)) W("; filename=\"" + s.fileName + "\"");
                W("\r\n");
                if (!string.IsNullOrEmpty(s.contentType)) W("Content-Type: " + s.contentType + "\r\n");
                W("\r\n");
                var d = s.sectionData ?? new byte[0];
                ms.Write(d, 0, d.Length);
                W("\r\n");
            }
            W("--" + b + "--\r\n");
            return ms.ToArray();
        }
    }
}
