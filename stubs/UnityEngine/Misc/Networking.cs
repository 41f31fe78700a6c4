// Stand-in for the Unity engine's WWW and UnityEngine.Networking.UnityWebRequest: real GET requests through HttpClient that complete while frames run.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    public static class Web
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Maps each address the code requests to the one fetched (a setting of the player). Unset, or
        /// answering null, the request fails as unreachable without leaving the machine.
        /// </summary>
        public static Func<string, string> Redirect;

        internal sealed class Result { public byte[] data; public string error; }

        internal static Task<Result> Get(string url)
        {
            string target = Redirect?.Invoke(url);
            Engine.Write("[Web] GET " + url + (target != url ? " -> " + (target ?? "(blocked)") : ""));
            if (target == null) return Task.FromResult(new Result { error = "Cannot resolve destination host" });
            return Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await s_client.GetAsync(target))
                    {
                        byte[] body = await r.Content.ReadAsByteArrayAsync();
                        return new Result { data = body, error = r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase };
                    }
                }
                catch (Exception e) { return new Result { error = e.Message }; }
            });
        }

        internal static string Text(byte[] data) => data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }
}

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        readonly Task<Web.Result> m_task;

        public WWW(string url) { m_task = Web.Get(url); }

        /// <summary>A frame spent waiting for the response lets up to a frame of real time pass.</summary>
        public override bool keepWaiting => !m_task.Wait(17);
        public string error => m_task.IsCompleted ? m_task.Result.error : null;
        public string text => m_task.IsCompleted ? Web.Text(m_task.Result.data) : "";
        public void Dispose() { }

        /// <summary>The downloaded image decoded; bytes that aren't an image give a blank 8x8 texture.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                return m_task.IsCompleted && t.LoadImage(m_task.Result.data) ? t : new Texture2D(8, 8);
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public sealed class DownloadHandler
    {
        internal byte[] m_data;
        public byte[] data => m_data;
    }

    public sealed class UnityWebRequest
    {
        string m_url;
        AsyncOperation m_op;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { m_url = uri };

        /// <summary>Makes the request and waits for the response: the operation is done, the data in place, at once.</summary>
        public AsyncOperation Send()
        {
            if (m_op != null) return m_op;
            m_op = new AsyncOperation();
            downloadHandler.m_data = Web.Get(m_url).Result.data;
            m_op.Finish();
            return m_op;
        }

        public void Dispose() { }
    }
}
