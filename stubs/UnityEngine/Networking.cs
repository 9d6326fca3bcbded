// Stand-in for the engine's web requests (UnityEngine.Networking): only the "file://" audio-clip
// request that the game uses, reading the file into an AudioClip.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler { }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        internal AudioClip clip;

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAudioClip)?.clip;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public DownloadHandler downloadHandler;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                // Reads any URL as a local path, at once and without decoding. The clip keeps the
                // raw bytes, unlike Unity's asynchronous request, which decodes the audio.
                byte[] bytes = File.ReadAllBytes(path);
                if (downloadHandler is DownloadHandlerAudioClip audio)
                    audio.clip = new AudioClip { name = Path.GetFileName(path), data = bytes };
            }
            catch (Exception)
            {
                // A request that fails leaves no clip.
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip() };
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { }
}
