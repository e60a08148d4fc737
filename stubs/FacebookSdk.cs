// Stand-in for the Facebook SDK (the sign-in service): the account that signs in is the one named by
// FB_USER_ID and FB_FIRST_NAME; with no FB_USER_ID the login is cancelled and nobody is signed in.
// Posts are printed, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET
    }

    public interface ILoginResult
    {
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string PostId { get; }
    }

    internal class Result : ILoginResult, IGraphResult, IShareResult
    {
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
        internal string FirstName { get; set; }
    }

    public static class FB
    {
        private static int postCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Does nothing here, while the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored here, unlike the SDK, which asks the user to grant them; the
        /// login ends at once with no dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
            AccessToken.CurrentAccessToken = string.IsNullOrEmpty(userId) ? null : new AccessToken { UserId = userId, FirstName = Environment.GetEnvironmentVariable("FB_FIRST_NAME") };
            callback(new Result { Cancelled = !IsLoggedIn });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me?fields=..." with those of the asked fields that the signed-in account has.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The HttpMethod argument is ignored and no request is sent, unlike the SDK's Graph
            // API call.
            AccessToken token = AccessToken.CurrentAccessToken;
            Dictionary<string, object> account = new Dictionary<string, object>();
            if (token != null)
            {
                account["id"] = token.UserId;
                if (!string.IsNullOrEmpty(token.FirstName))
                {
                    account["first_name"] = token.FirstName;
                }
            }
            string[] fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split(',') : new string[0];
            callback(new Result { ResultDictionary = account.Where(f => fields.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value) });
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("share: " + contentTitle + " " + contentDescription + " " + contentURL);
            Result result = new Result();
            if (IsLoggedIn)
            {
                postCount++;
                result.PostId = AccessToken.CurrentAccessToken.UserId + "_" + postCount;
            }
            else
            {
                result.Cancelled = true;
                result.Error = "Not signed in";
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken()
            {
            }
        }
    }
}
