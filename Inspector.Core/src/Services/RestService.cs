/*
 * Sends HTTP GET and POST requests with HttpWebRequest and turns their JSON responses into typed
 * objects with Json.NET. Every request first passes the connectivity check, which reads the
 * connection state once, then tracks change events, and is skipped once disabled. The overloads
 * that take a separate parameter join it to the base url with a slash and delegate to the
 * single-url version. Response bodies are read as text, un-gzipped when the server says so for
 * POST, and stripped of one pair of wrapping quotes before deserialization.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using Common;
using Common.Extentions;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Inspector.Core.Services
{
    /// <inheritdoc />
    [UsedImplicitly]
    public class RestService : IRestService
    {
        /// <summary>
        /// 10 * 1000 = 10000, the span given to the timer that can abort a request while it is
        /// connecting.
        /// </summary>
        private const int ConnectionTimeOut = 10 * 1000;

        private bool disableInternetConnectionCheck;

        /// <summary>
        /// Null until the first check runs; after that it holds the last known state, updated by
        /// connectivity change events.
        /// </summary>
        private bool? internetConnected;

        private const string gzip = "gzip";

        /// <inheritdoc />
        public async Task<TResult> SendGetRequest<TResult>(string url, string getParam)
        {
            var newUrl = string.Format("{0}/{1}", url, getParam);

            return await SendGetRequest<TResult>(newUrl);
        }

        /// <summary>
        /// Normalizes the json string if needed.
        /// </summary>
        /// <param name="jsonString">The json string.</param>
        /// <returns>The normalized json string.</returns>
        private string NormalizeJsonStringIfNeeded([NotNull] string jsonString)
        {
            // Applies only when the body starts with a quote followed by a brace and ends with a
            // brace followed by a quote. For example, "{...}" wrapped in quotes loses the first
            // and last characters and becomes {...}. Characters inside the braces are left as they
            // are.
            if (jsonString.IndexOf(@"""{", StringComparison.Ordinal) == 0 &&
                jsonString.LastIndexOf(@"}""", StringComparison.Ordinal) == jsonString.Length - 2)
            {
                jsonString = jsonString.Remove(0, 1);
                jsonString = jsonString.Remove(jsonString.Length - 1, 1);
            }
            return jsonString;
        }

        public async Task<TResult> SendGetRequest<TResult>(string url)
        {
            CheckInternetConnection();
            var request = (HttpWebRequest)WebRequest.Create(url);

            request.ContentType = "text/html";
            request.Method = "GET";

            WebResponse response;
            // The timer covers only getting the response. It is disposed once that step finishes,
            // so reading the body below has no time limit.
            using (AbortRequestIfConnectionTimeout(request))
            {
                response = await request.GetResponseAsync();
            }

            var stream = response.GetResponseStream();
            stream.Flush();

            using (var sr = new StreamReader(stream))
            {
                var json = sr.ReadToEnd();
                
                json = NormalizeJsonStringIfNeeded(json);

                return JsonConvert.DeserializeObject<TResult>(json);
            }
        }

        /// <inheritdoc />
        public void SendGetRequestWithoutAnswer(string url, string getParam)
        {
            CheckInternetConnection();
            var request = (HttpWebRequest)WebRequest.Create($"{url}/{getParam}");

            request.ContentType = "text/html";
            request.Method = "GET";

            // ReSharper disable once MethodSupportsCancellation
            request.GetResponseAsync().Result.Dispose();
        }

        /// <inheritdoc />
        [NotNull]
        public async Task<TResult> SendPostRequest<TResult, TRequest>(string url, string getParam, TRequest postParam, bool acceptGzip = false)
        {
            var newurl = string.Format("{0}/{1}", url, getParam);
            return await SendPostRequest<TResult, TRequest>(newurl, postParam, acceptGzip);
        }

        /// <inheritdoc />
        [NotNull]
        public async Task<TResult> SendPostRequest<TResult, TRequest>(string url, TRequest postParam, bool acceptGzip = false)
        {
            CheckInternetConnection();
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (acceptGzip)
            {
                // This only asks for gzip. Whether the response is decompressed depends on the
                // response header checked below.
                request.Headers["Accept-Encoding"] = gzip;
            }
            request.ContentType = "application/json";
            request.Method = "POST";

            Stream requestStream;
            // Only opening the request stream is timed. The GetResponseAsync call further down has
            // no timer.
            using (AbortRequestIfConnectionTimeout(request))
            {
                requestStream = await request.GetRequestStreamAsync();
            }

            // Disposing the writer closes the request stream. This finishes the body before the
            // response is requested below.
            using (var sw = new StreamWriter(requestStream))
            {
                var json = JsonConvert.SerializeObject(postParam);
                sw.Write(json);
            }

            var response = await request.GetResponseAsync();
            var stream = response.GetResponseStream();
           
            var contentEncoding = response.Headers["Content-encoding"];
            string responseString;
            // Takes this branch when the Content-encoding header contains "gzip" in any letter
            // case, for example "GZIP".
            if (!contentEncoding.IsNullOrEmpty() && contentEncoding.ToLowerInvariant().Contains(gzip))
            {
                using (var gzipStream = new GZipStream(stream, CompressionMode.Decompress))
                using (var memoryStream = new MemoryStream())
                {
                    gzipStream.CopyTo(memoryStream);

                    var byteArray = memoryStream.ToArray();
                    // The decompressed bytes are decoded as UTF-8.
                    responseString = System.Text.Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
                }
            }
            else
            using (var sr = new StreamReader(stream))
            {
                responseString = sr.ReadToEnd();
            }

            responseString = NormalizeJsonStringIfNeeded(responseString);
            return JsonConvert.DeserializeObject<TResult>(responseString);
        }

        /// <summary>
        /// Disables the internet connection check.
        /// </summary>
        public void DisableInternetConnectionCheck()
        {
            disableInternetConnectionCheck = true;
        }

        //Be aware of IDisposable objects when using abort, Dispose methos is not automatically called after refernce to disposable object is lost(i.e. in case of exception)
        private IDisposable AbortRequestIfConnectionTimeout(WebRequest request)
        {
           return new Common.Timer(request.Abort, ConnectionTimeOut, 1);
        }

        /// <summary>
        /// Checks the internet connection synchronously
        /// </summary>
        /// <exception cref="System.Net.WebException"></exception>
        private void CheckInternetConnection()
        {
            // Once DisableInternetConnectionCheck has been called, the flag is never reset, so
            // every later request skips the check.
            if (disableInternetConnectionCheck)
            {
                return;
            }

            lock (checkInternetConnectionLock)
            {
                // A cached false makes every request fail fast with ConnectFailure until a change
                // event reports a connection again.
                if (internetConnected.HasValue)
                {
                    if (internetConnected == true)
                    {
                        return;
                    }
                    else
                    {
                        throw new WebException("No intrenet connection", WebExceptionStatus.ConnectFailure);
                    }
                }
                else
                {
                    // This branch runs only on the first call, because the value is set here. As a
                    // result the change handler is subscribed just once.
                    internetConnected = CrossConnectivity.Current.IsConnected;
                    CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
                    {
                        internetConnected = args.IsConnected;
                    };
                }
            }
        }

        /// <summary>
        /// Field initializers run at construction, so the lock object exists before any request can
        /// reach CheckInternetConnection.
        /// </summary>
        private object checkInternetConnectionLock = new object();
    }
}
