// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod): a sign-in service.
// Users, friendships and pictures come from the JSON file named by FacebookStandIn.UsersFile, the signed-in
// user from FacebookStandIn.UserId (null/empty: login is cancelled). The access token is
// "fbstandin-<facebook id>": it lets the PlayerIO server stand-in tell which Facebook user it is
// (it makes the PlayerIO user id "fb" + that id).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

/// <summary>Host settings of the stand-in (not part of the SDK).</summary>
public static class FacebookStandIn
{
    /// <summary>Users file: {"users":[{"id","first_name","picture","is_silhouette","friends":[ids]}]};
    /// a relative picture is resolved against the file's folder and handed out as a file:// URL.</summary>
    public static string UsersFile;
    /// <summary>Facebook id of the user who signs in; null/empty means the login is cancelled.</summary>
    public static string UserId;
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Error { get; private set; }
    public string Text { get; private set; }
}

public static class FB
{
    static string sUserId;

    public static bool IsLoggedIn { get { return !string.IsNullOrEmpty(sUserId); } }
    public static string UserId { get { return sUserId ?? ""; } }
    public static string AccessToken { get { return IsLoggedIn ? "fbstandin-" + sUserId : ""; } }

    /// <summary>Keeps the session of an earlier login only while the host still names that user.</summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (sUserId != FacebookStandIn.UserId) sUserId = null;
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        sUserId = string.IsNullOrEmpty(FacebookStandIn.UserId) ? null : FacebookStandIn.UserId;
        if (callback != null) callback(new FBResult(IsLoggedIn ? "{\"user_id\":\"" + sUserId + "\"}" : "{\"cancelled\":true}"));
    }

    /// <summary>Answers "me?fields=..." and "/me/friends?fields=..." in the Graph shape.</summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        FBResult result = Answer(query.TrimStart('/').Split('?')[0]);
        if (callback != null) callback(result);
    }

    static FBResult Answer(string path)
    {
        if (!IsLoggedIn) return new FBResult(null, "not logged in");
        if (string.IsNullOrEmpty(FacebookStandIn.UsersFile)) return new FBResult(null, "no users file");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FacebookStandIn.UsersFile)))
        {
            var users = new List<JsonElement>(doc.RootElement.GetProperty("users").EnumerateArray());
            JsonElement me = users.Find(u => Id(u) == sUserId);
            if (me.ValueKind != JsonValueKind.Object) return new FBResult(null, "unknown user " + sUserId);
            if (path != "me" && path != "me/friends") return new FBResult(null, "unknown path " + path);

            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                {
                    if (path == "me") WriteUser(w, me);
                    else
                    {
                        w.WriteStartObject();
                        w.WriteStartArray("data");
                        foreach (JsonElement u in users)
                            if (Id(u) != sUserId && (Lists(me, Id(u)) || Lists(u, sUserId))) WriteUser(w, u);
                        w.WriteEndArray();
                        w.WriteEndObject();
                    }
                }
                return new FBResult(Encoding.UTF8.GetString(ms.ToArray()));
            }
        }
    }

    static string Id(JsonElement u) { return u.GetProperty("id").GetString(); }

    static bool Lists(JsonElement u, string friendId)
    {
        JsonElement friends;
        if (!u.TryGetProperty("friends", out friends)) return false;
        foreach (JsonElement f in friends.EnumerateArray()) if (f.GetString() == friendId) return true;
        return false;
    }

    static void WriteUser(Utf8JsonWriter w, JsonElement u)
    {
        JsonElement p;
        string picture = u.TryGetProperty("picture", out p) ? p.GetString() : "";
        if (picture != "" && !picture.Contains("://"))
            picture = new System.Uri(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FacebookStandIn.UsersFile)), picture))).AbsoluteUri;
        w.WriteStartObject();
        w.WriteString("first_name", u.GetProperty("first_name").GetString());
        w.WriteString("id", Id(u));
        w.WriteStartObject("picture");
        w.WriteStartObject("data");
        w.WriteString("url", picture);
        w.WriteBoolean("is_silhouette", u.TryGetProperty("is_silhouette", out p) && p.GetBoolean());
        w.WriteEndObject();
        w.WriteEndObject();
        w.WriteEndObject();
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (!IsLoggedIn)
        {
            if (callback != null) callback(new FBResult(null, "not logged in"));
            return;
        }
        Debug.Log("[facebook] app request from " + sUserId + ": " + message);
        if (callback != null) callback(new FBResult(JsonSerializer.Serialize(new { to = to ?? new string[0] })));
    }
}
