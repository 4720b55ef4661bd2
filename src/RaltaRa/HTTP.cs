/*
 * Builds HTTP requests on Unity's WWW and drives them with coroutines on the HTTP singleton.
 * Static factories on HTTP create an HTTPRequest with verb, URL, headers and body, optionally
 * adding an auth token. HTTPRequest.Send stores the callbacks, stamps override and request-id
 * headers, creates the WWW and hands off to HTTP.Send. Without a timeout callback, TrySend waits,
 * lets ShouldRetry rebuild the WWW after transient errors, then calls Finish; with one,
 * TrySendTimeout polls each frame and calls TimeOut past the limit. Finish fires the success or
 * failure callback and clears inFlight, which Wait polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using RaltaRa.LitJson;
using UnityEngine;

namespace RaltaRa
{
    public class HTTPResponse
    {
        public HTTPResponse(HTTPRequest req)
        {
            this.Request = req;
        }

        public HTTPRequest Request { get; private set; }

        private WWW www { get { return this.Request.www; } }

        public bool RequestFailed {
            get { return !String.IsNullOrEmpty(www.error); }
        }

        public string Error {
            get { return www.error; }
        }

        public string Body {
            get { return www.text; }
        }

        /// <summary>
        /// Reads the status code as the second space-separated token of the STATUS header; for
        /// "HTTP/1.1 503 Service Unavailable" that is 503. With no STATUS header the fallback line
        /// yields 408, which counts as transient.
        /// </summary>
        public int Status {
            get {
                string status = "HTTP/1.1 408 Gateway Error";
                if (www.responseHeaders.ContainsKey("STATUS")) {
                    status = www.responseHeaders["STATUS"];
                }
                return Convert.ToInt32(status.Split(' ')[1]);
            }
        }

        /// <summary>
        /// Any 2xx or 3xx code with no WWW error counts, e.g. 200 or 304 but not 404.
        /// </summary>
        public bool Success {
            get {
                return !RequestFailed && Status >= 200 && Status < 400;
            }
        }

        public bool TransientFailure {
            get {
                // Codes here make ShouldRetry rebuild and resend; anything else, such as 500, ends
                // the request after its first failure.
                var transientCodes = new List<int>() { 408, 444, 499, 502, 503, 504, 507 };
                return transientCodes.Contains(this.Status);
            }
        }

        public T ToObject<T>() {
            return JsonMapper.ToObject<T>(Body);
        }
    }

    public class HTTPRequest
    {
        public int SecondsBetweenRetries = 3;
        public int MaxRetries = 3;
        /// <summary>
        /// Starts as a copy of the singleton's DefaultHeaders (User-Agent), so HTTP.Instance must
        /// exist when a request is built, and per-request edits leave the defaults unchanged.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>(HTTP.Instance.DefaultHeaders);

        private bool inFlight = false;
        private Action<HTTPResponse> OnSuccess;
        private Action<HTTPResponse> OnFailure;
        private Action OnTimeout;
        private int retries = 0;


        public HTTPRequest(string method, string url) {
            this.Method = method;
            this.URL = url;
        }

        public WWW www { get; private set; }

        public string URL { get; private set; }

        public string Method { get; private set; }

        public byte[] PostData { get; set; }

        /// <summary>
        /// requestTimeout only takes effect when a timeout callback is given, since HTTP.Send picks
        /// the timed coroutine only then.
        /// </summary>
        public void Send(Action<HTTPResponse> success=null, Action<HTTPResponse> failure=null, Action timeout = null, float requestTimeout=10f) {
            OnSuccess = success;
            OnFailure = failure;
            OnTimeout = timeout;
            seal();
            prepareWWW();

            // A request that HTTP.Send will skip for a missing token is never marked in flight, so
            // Wait ends at once and no callback ever fires.
            inFlight = !HTTP.Instance.HTTPRequestMissingAuthToken(this);
            HTTP.Instance.Send(this, requestTimeout);
        }

        public void Cancel() {
            if (www != null) {
                www.Dispose();
            }
        }

        public bool HasTimeOutHandler() {
            return !(OnTimeout == null);
        }

        /// <summary>
        /// Runs the timeout callback, then disposes the WWW; neither the success nor the failure
        /// callback fires for a timed-out request.
        /// </summary>
        public void TimeOut() {
            if (OnTimeout != null) {
                OnTimeout();
            }
            Cancel();
            inFlight = false;
        }
        
        /// <summary>
        /// Returns null without calling back if the WWW was never created or is still running;
        /// otherwise a non-null error string routes the response to OnFailure and anything else to
        /// OnSuccess.
        /// </summary>
        public HTTPResponse Finish() {
            if (www == null) {
                Debug.LogError("Invalid Request: " + URL);
                inFlight = false;
                return null;
            }
            if (!www.isDone) {
                Debug.LogError("Request hasn't finished: " + URL);
                inFlight = false;
                return null;
            }

            var httpResponse = new HTTPResponse(this);

            if (www.error != null) {
                if (OnFailure != null){
                    OnFailure(httpResponse);
                }
            }
            else {
                if (OnSuccess != null) {
                    OnSuccess(httpResponse);
                }
            }
            inFlight = false;
            return httpResponse;
        }

        /// <summary>
        /// Reads the token when the request is built, not when it is sent; an empty token still
        /// sets the header, which makes Send skip the request.
        /// </summary>
        public HTTPRequest EnableAuth() {
            Headers["Authorization"] = "Token " + Settings.Instance.AuthToken;
            return this;
        }

        /// <summary>
        /// Counts a failure before checking the limit, so with MaxRetries 3 the third failure
        /// returns false: three attempts in all. Successes and non-transient errors stop at once; a
        /// retry rebuilds the WWW with the same headers, including the same request id.
        /// </summary>
        public bool ShouldRetry() {
            if(!www.isDone) {
                Debug.LogError("Trying to check http status on active request: " + URL);
                return false;
            }

            if (string.IsNullOrEmpty(www.error)) {
                return false;
            }

            retries++;

            if (retries >= MaxRetries) {
                return false;
            }

            var httpResponse = new HTTPResponse(this);

            if (!httpResponse.TransientFailure) {
                return false;
            }

            prepareWWW();

            return true;
        }

        public IEnumerator Wait() {
            while (true) {
                if (inFlight) {
                    yield return new WaitForSeconds(1);
                } else {
                    yield break;
                }
            }
        }

        private void seal() {
            // WWW sends POST when there is a body and GET otherwise, so the real verb travels in
            // this header; the request id is a fresh GUID on each Send.
            Headers["X-HTTP-Method-Override"] = Method;
            Headers["X-Velrilix-Request-Id"] = Guid.NewGuid().ToString();
        }

        private void prepareWWW() {
            www = new WWW(URL, PostData, Headers);
        }
    }

    public class HTTP : SingletonMonoBehaviour<HTTP>
    {
        public Dictionary<string, string> DefaultHeaders = new Dictionary<string, string>();

        void Awake() {
            DefaultHeaders.Add("User-Agent", Device.UserAgent);
        }

        public static string URLFor(string path) {
            return Settings.Instance.URLFor(path);
        }

        public static byte[] ToByteArray(string str) {
            return Encoding.UTF8.GetBytes(str);
        }

        public static HTTPRequest GET(string url, WWWForm queryString = null) {
            var urlParts = new StringBuilder(url);
            if (queryString != null) {
                urlParts.Append("?");
                // WWWForm.data holds url-encoded fields, so fields a=1 and b=2 give url?a=1&b=2.
                urlParts.Append(Encoding.UTF8.GetChars(queryString.data));
            }
            return new HTTPRequest("GET", urlParts.ToString());
        }

        public static HTTPRequest DELETE(string url) {
            return new HTTPRequest("DELETE", url);
        }

        public static HTTPRequest POST(string url, WWWForm form) {
            var request = new HTTPRequest("POST", url);
            foreach (var p in form.headers) {
                // Dictionary.Add throws if a form header key is already among the request's
                // headers; PUT uses the indexer and overwrites instead.
                request.Headers.Add(p.Key, p.Value);
            }
            request.PostData = form.data;
            return request;
        }

        public static HTTPRequest POSTJson(string url, object toEncode) {
            // This initializer adds Content-Type to the header dictionary copied from the defaults
            // rather than replacing it.
            var request = new HTTPRequest("POST", url) {
                Headers = { { "Content-Type", "application/json" } },
                PostData = ToByteArray(JsonMapper.ToJson(toEncode))
            };
            return request;
        }

        public static HTTPRequest PUT(string url, WWWForm form) {
            var request = new HTTPRequest("PUT", url);
            if (form != null) {
                foreach (var p in form.headers) {
                    request.Headers[p.Key] = p.Value;
                }
                request.PostData = form.data;
            }
            return request;
        }

        public static HTTPRequest AuthGET(string url, WWWForm queryString = null) {
            return GET(url, queryString).EnableAuth();
        }

        public static HTTPRequest AuthDELETE(string url) {
            return DELETE(url).EnableAuth();
        }

        public static HTTPRequest AuthPOST(string url, WWWForm form) {
            return POST(url, form).EnableAuth();
        }

        public static HTTPRequest AuthPUT(string url, WWWForm form) {
            return PUT(url, form).EnableAuth();
        }

        public static HTTPRequest AuthPOSTJson(string url, object toEncode) {
            return POSTJson(url, toEncode).EnableAuth();
        }

        /// <summary>
        /// Timeout handling and retries are exclusive: the timed coroutine never retries, and the
        /// untimed one never times out.
        /// </summary>
        public void Send(HTTPRequest request, float timeout) {
            if (HTTPRequestMissingAuthToken(request)) {
                Debug.Log("Skipping HTTPRequest with URL: " + request.URL + " since it is missing its auth token.");
                return;
            }
            if (request.HasTimeOutHandler()) {
                StartCoroutine(TrySendTimeout(request, timeout));
            }
            else {
                StartCoroutine(TrySend(request));
            }
        }

        internal bool HTTPRequestMissingAuthToken(HTTPRequest request) {
            return request.Headers.ContainsKey("Authorization") && string.IsNullOrEmpty(Settings.Instance.AuthToken);
        }

        private IEnumerator TrySend(HTTPRequest request) {
            while (true) {
                // Yielding the WWW suspends until it completes; after a retry, ShouldRetry has
                // already replaced request.www, so the next pass waits on the new one.
                yield return request.www;

                if (!request.ShouldRetry()) {
                    request.Finish();
                    yield break;
                }

                yield return new WaitForSeconds(request.SecondsBetweenRetries);
            }
        }

        private IEnumerator TrySendTimeout(HTTPRequest request, float requestTimeout) {
            float timer = 0;
            // The loop ends once the WWW is done or reports an error; timer sums frame times, so a
            // 10-second limit at 60 frames per second is about 600 frames.
            while (!request.www.isDone && string.IsNullOrEmpty(request.www.error)) {
                timer += Time.deltaTime;
                if (timer >= requestTimeout) {
                    request.TimeOut();
                    yield break;
                }
                yield return null;
            }
            request.Finish();
        }
    }
}
