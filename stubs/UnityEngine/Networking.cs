// Stand-in for the engine's web requests (UnityEngine.Networking): file:// URLs and local paths
// are read when the request is sent; anything else fails with an error text.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www) => Texture2D.FromPng(www.downloadHandler.data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public string url { get; }
        public DownloadHandler downloadHandler { get; }
        public string error { get; private set; }

        UnityWebRequest(string url, DownloadHandler handler) { this.url = url; downloadHandler = handler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                // The file is read at once when the request is sent, so data or error is set
                // before the operation is returned; Unity downloads asynchronously and also serves
                // http URLs.
                string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                downloadHandler.data = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UriFormatException || e is ArgumentException || e is UnauthorizedAccessException)
            {
                error = "Cannot read " + url + ": " + e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }

        internal static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandlerTexture());
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.GetTexture(uri);
    }
}
