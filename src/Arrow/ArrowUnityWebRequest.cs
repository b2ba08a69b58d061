/*
 * Wraps one UnityWebRequest so that a failed send is also reported to the Android side. The
 * constructors and the static Get and Post factories all store a single UnityWebRequest in
 * mRequest, and the properties pass straight through to it. SendWebRequest awaits the transfer. On
 * a network or HTTP error it gathers the URL, method, request body, response text, error message
 * and status code and passes them to ArrowSDK.INSTANCE.common.AddApiError. The underlying request
 * is returned whether or not it failed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;

namespace Arrow
{
    public class ArrowUnityWebRequest
    {
        /// <summary>
        /// The wrapped request. It can be null only through the UnityWebRequest constructor; in
        /// that case the getters return 0 or null, the setters do nothing, and both error flags
        /// report true.
        /// </summary>
        private UnityWebRequest mRequest;

        public int timeout
        {
            get {return mRequest != null ? mRequest.timeout : 0;}
            set {if(mRequest != null) mRequest.timeout = value;}
        }

        public long responseCode => mRequest != null ? mRequest.responseCode : 0;

        public UploadHandler uploadHandler {
            get => mRequest != null ? mRequest.uploadHandler : null;
            set { if (mRequest != null) mRequest.uploadHandler = value; }
        }

        public DownloadHandler downloadHandler {
            get => mRequest != null ? mRequest.downloadHandler : null;
            set { if (mRequest != null) mRequest.downloadHandler = value; }
        }

        /// <summary>
        /// With no wrapped request this reports true. Code that checks only the error flags
        /// therefore treats a missing request as failed.
        /// </summary>
        public bool isHttpError {
            get => mRequest == null || mRequest.isHttpError;
        }

        public bool isNetworkError {
            get => mRequest == null || mRequest.isNetworkError;
        }

        public ArrowUnityWebRequest(string url){
            mRequest = new UnityWebRequest(url);
        }
        
        public ArrowUnityWebRequest(Uri uri) {
            mRequest = new UnityWebRequest(uri);
        }
        
        public ArrowUnityWebRequest(string url, string method) {
            mRequest = new UnityWebRequest(url, method);
        }
        
        public ArrowUnityWebRequest(Uri uri, string method) {
            mRequest = new UnityWebRequest(uri, method);
        }
        
        /// <summary>
        /// Adopts an already configured request as it is, which lets the static factories reuse
        /// Unity's own Get and Post builders. Passing null is accepted here, but SendWebRequest
        /// reads mRequest without a null check.
        /// </summary>
        public ArrowUnityWebRequest(UnityWebRequest request) {
            mRequest = request;
        }
        
        public UnityWebRequest GetUnityWebRequest() {
            return mRequest;
        }
        
        /// <summary>
        /// Awaits Unity's send and then checks both error flags. It never throws for a failed HTTP
        /// status, so callers must still check isNetworkError or isHttpError on the returned
        /// request.
        /// </summary>
        public async UniTask<UnityWebRequest> SendWebRequest() {
            await mRequest.SendWebRequest();
            if (mRequest.isNetworkError || mRequest.isHttpError) {
                // Collecting and reporting the error is wrapped in a try so that a failure there
                // is only logged and the request is still returned.
                try {
                    string resquestBody = "";
                    // The request body is decoded only when an upload handler with at least one
                    // byte exists; otherwise it stays "". Decoding uses Encoding.Default, the
                    // platform's default encoding, so non-text payloads become unreadable text.
                    if(mRequest.uploadHandler != null && mRequest.uploadHandler.data != null && mRequest.uploadHandler.data.Length > 0) {
                        resquestBody = Encoding.Default.GetString(mRequest.uploadHandler.data);
                    }
                    
                    // A null download handler gives an empty response body rather than an
                    // exception.
                    string responseBody = mRequest.downloadHandler != null ? mRequest.downloadHandler.text : "";
                    ArrowSDK.INSTANCE.common.AddApiError(mRequest.url, mRequest.method, resquestBody,
                        responseBody, mRequest.error, mRequest.responseCode);
                } catch(Exception e) {
                    Debug.LogException(e);
                }
            }
            // The same UnityWebRequest instance is returned on success and on failure.
            return mRequest;
        }
        
        /// <summary>
        /// Each factory builds the request with the matching UnityWebRequest.Get or Post overload
        /// and wraps it through the UnityWebRequest constructor.
        /// </summary>
        public static ArrowUnityWebRequest Get(Uri uri) {
            return new ArrowUnityWebRequest(UnityWebRequest.Get(uri));
        }
        
        public static ArrowUnityWebRequest Get(string uri) {
            return new ArrowUnityWebRequest(UnityWebRequest.Get(uri));
        }

        public static ArrowUnityWebRequest Post(Uri uri, Dictionary<string, string> formFields) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, formFields));
        }

        public static ArrowUnityWebRequest Post(Uri uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, multipartFormSections, boundary));
        }
        
        public static ArrowUnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, multipartFormSections, boundary));
        }
        
        public static ArrowUnityWebRequest Post(Uri uri, List<IMultipartFormSection> multipartFormSections) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, multipartFormSections));
        }
        
        public static ArrowUnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, multipartFormSections));
        }
        
        public static ArrowUnityWebRequest Post(Uri uri, WWWForm formData) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, formData));
        }
        
        public static ArrowUnityWebRequest Post(string uri, WWWForm formData) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, formData));
        }
        
        public static ArrowUnityWebRequest Post(Uri uri, string postData) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, postData));
        }
        
        public static ArrowUnityWebRequest Post(string uri, string postData) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, postData));
        }
        
        public static ArrowUnityWebRequest Post(string uri, Dictionary<string, string> formFields) {
            return new ArrowUnityWebRequest(UnityWebRequest.Post(uri, formFields));
        }
    }
}
