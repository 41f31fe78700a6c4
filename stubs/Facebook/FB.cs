// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init succeeds, app events are logged and a
// shared link completes.
using System;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    internal class ShareResult : IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string PostId { get; set; }
    }

    public static class FB
    {
        private static int s_postCount;

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // Unlike the Facebook SDK, which initializes asynchronously, this stub marks itself
            // initialized at once and calls onInitComplete before returning; onHideUnity is never
            // used.
            IsInitialized = true;
            Engine.Write("Facebook: Init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Engine.Write("Facebook: ActivateApp");
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Engine.Write("Facebook: ShareLink " + contentURL);
            if (callback != null)
            {
                callback(new ShareResult { PostId = "post_" + (++s_postCount) });
            }
        }
    }
}
