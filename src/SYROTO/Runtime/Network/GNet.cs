/*
 * Thin wrapper over UnityWebRequest. The Get and Post overloads build a request and set its
 * timeout. They then either return the async operation to the caller or hand the request to
 * SendRequest. SendRequest and SendRequestAsync wait for completion, copy the status code, URL,
 * method, error and body into a GNetResponse, invoke the callback and dispose of the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace SYROTO.Runtime.Network {
    public class GNet {
        /// <summary>
        /// Timeout in seconds that SendRequestAsync applies to every request it sends, and
        /// SendRequest to a request that has none set.
        /// </summary>
        public static int NETWORK_TIMEOUT = 20;

        /// <summary>
        /// Reads only Application.internetReachability, so any carrier or local network counts as
        /// available even when no server can be reached.
        /// </summary>
        public static bool IsAvailable {
            get {
                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    return false;
                }
                return true;
            }
        }

        public static void Get(string url, Action<GNetResponse> callback, int timeout = 20) {
            UnityWebRequest uwr = UnityWebRequest.Get(url);
            uwr.timeout = timeout;
            SendRequest(uwr, callback);
        }

        /// <summary>
        /// The request is not disposed here; the caller reaches it through the returned operation's
        /// webRequest and owns its disposal.
        /// </summary>
        public static UnityWebRequestAsyncOperation Get(string url, int timeout = 20) {
            UnityWebRequest uwr = UnityWebRequest.Get(url);
            uwr.timeout = timeout;
            return uwr.SendWebRequest();
        }

        public static void Post(string url, Dictionary<string, string> postData, Action<GNetResponse> callback, int timeout = 20) {
            UnityWebRequest uwr = UnityWebRequest.Post(url, postData);
            uwr.timeout = timeout;
            SendRequest(uwr, callback);
        }

        public static void Post(string url, WWWForm form, Action<GNetResponse> callback, int timeout = 20) {
            UnityWebRequest uwr = UnityWebRequest.Post(url, form);
            uwr.timeout = timeout;
            SendRequest(uwr, callback);
        }

        public static UnityWebRequestAsyncOperation Post(string url, Dictionary<string, string> postData, int timeout = 20) {
            UnityWebRequest uwr = UnityWebRequest.Post(url, postData);
            uwr.timeout = timeout;
            return uwr.SendWebRequest();
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it; the result arrives only
        /// through the callback.
        /// </summary>
        public static async void SendRequestAsync(UnityWebRequest request, Action<GNetResponse> callback) {
            request.timeout = NETWORK_TIMEOUT;
            await request.SendWebRequest();
            GNetResponse gNetResponse = new GNetResponse();
            // responseCode is 0 when no HTTP response arrived, as on a timeout or connection
            // failure, so Success is false in those cases.
            gNetResponse.code = (int)request.responseCode;
            gNetResponse.url = request.url;
            gNetResponse.method = request.method;
            gNetResponse.error = request.error;
            if (request.downloadHandler != null) {
                // The body is copied before Dispose, which also releases the download handler.
                gNetResponse.data = request.downloadHandler.data;
                gNetResponse.text = request.downloadHandler.text;
            }
            callback?.Invoke(gNetResponse);
            request.Dispose();
        }

        public static void SendRequest(UnityWebRequest request, Action<GNetResponse> callback) {
            // Keeps a timeout already set on the request, such as one from the Get and Post overloads.
            if (request.timeout <= 0) {
                request.timeout = NETWORK_TIMEOUT;
            }
            request.SendWebRequest().completed += delegate (AsyncOperation ao) {
                // completed fires once the operation has finished. The request is disposed whether
                // or not a response was built.
                if (ao.isDone) {
                    GNetResponse gNetResponse = new GNetResponse();
                    gNetResponse.code = (int)request.responseCode;
                    gNetResponse.url = request.url;
                    gNetResponse.method = request.method;
                    gNetResponse.error = request.error;
                    if (request.downloadHandler != null) {
                        gNetResponse.data = request.downloadHandler.data;
                        gNetResponse.text = request.downloadHandler.text;
                    }
                    callback?.Invoke(gNetResponse);
                }
                request.Dispose();
            };
        }
    }
}
