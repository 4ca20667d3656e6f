/*
 * Contract for HTTP GET and POST calls whose results are typed by the caller's type parameter,
 * plus a switch that turns off the connectivity check.
 */
using JetBrains.Annotations;
using System.Threading.Tasks;

namespace Inspector.Core.Interfaces
{
    public interface IRestService
    {
        /// <summary>
        /// The annotation promises a non-null Task, so callers may await it without a null check.
        /// </summary>
        [NotNull]
        Task<TResult> SendGetRequest<TResult>(string url, string getParam);

        [NotNull]
        Task<TResult> SendGetRequest<TResult>(string url);

        /// <summary>
        /// Sends a request without returning anything, so the caller gets no result.
        /// </summary>
        void SendGetRequestWithoutAnswer(string url, string getParam);

        /// <summary>
        /// Gzip is not accepted unless the caller asks for it.
        /// </summary>
        Task<TResult> SendPostRequest<TResult, TRequest>(string url, string getParam, TRequest postParam, bool acceptGzip = false);

        Task<TResult> SendPostRequest<TResult, TRequest>(string url, TRequest postParam, bool acceptGzip = false);

        void DisableInternetConnectionCheck();
    }
}
