// Stand-in for the Facebook SDK (not the SDK): a plain sign-in service in memory. Login succeeds
// as the user that the start's settings name; the graph answers that user, a picture address
// and the scores posted to it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);
    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        // Settings of the start: the user, their token and friends, and where pictures are served.
        public static string userId = "1", firstName = "Player", token = "token", pictureBase = "http://127.0.0.1/picture/";
        public static Dictionary<string, string> friends = new Dictionary<string, string>();
        // Scores by user id, kept in memory.
        public static Dictionary<string, int> scores = new Dictionary<string, int>();
        // Set by a test: every graph request fails with it, as when the network is lost.
        public static string graphError;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = userId, TokenString = token };
            Debug.Log("[facebook] signed in as " + firstName);
            callback(new Result());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            callback(IsLoggedIn ? new Result() : new Result { Error = "not logged in" });

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[facebook] signed out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            string path = query.Split('?')[0];
            string[] parts = path.Trim('/').Split('/');
            if (!IsLoggedIn) result.Error = "not logged in";
            else if (graphError != null) result.Error = graphError;
            else if (path == "/me") { } // the login reads none of the user's fields
            else if (parts.Length == 2 && parts[1] == "picture")
                result.ResultDictionary["data"] = new Dictionary<string, object> { ["url"] = pictureBase + (parts[0] == "me" ? userId : parts[0]) };
            else if (path == "/me/scores" && method == HttpMethod.POST)
                scores[userId] = int.Parse(formData["score"]);
            else if (path == "/app/scores")
                result.ResultDictionary["data"] = scores.Where(s => s.Key == userId || friends.ContainsKey(s.Key))
                    .Select(s => (object)new Dictionary<string, object>
                    {
                        ["score"] = s.Value,
                        ["user"] = new Dictionary<string, object> { ["id"] = s.Key, ["name"] = s.Key == userId ? firstName : friends[s.Key] }
                    }).ToList();
            else result.Error = "unknown query " + query;
            callback(result);
        }
    }
}
