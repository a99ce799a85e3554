// Stand-in of the Unity engine: WWW, real HTTP GET/POST (System.Net.Http) and file:// reads done on
// a worker task; isDone flips when the answer is in.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine;

public sealed class WWW
{
    static readonly HttpClient s_client = new HttpClient();
    volatile bool m_done;
    string m_error;
    byte[] m_bytes;

    public WWW(string url) : this(url, null, null) { }
    public WWW(string url, byte[] postData, Hashtable headers)
    {
        this.url = url;
        Task.Run(() => Fetch(url, postData, headers));
    }

    public string url { get; }
    public bool isDone => m_done;
    public string error => m_done ? m_error : null;
    public byte[] bytes => m_done ? m_bytes : null;
    public Texture2D texture
    {
        get
        {
            if (bytes == null) return null;
            var t = new Texture2D(2, 2);
            t.LoadImage(m_bytes);
            return t;
        }
    }

    async Task Fetch(string url, byte[] postData, Hashtable headers)
    {
        try
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            else
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (DictionaryEntry h in headers)
                    {
                        string name = h.Key.ToString(), value = h.Value?.ToString();
                        if (request.Content != null && name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(name);
                            request.Content.Headers.TryAddWithoutValidation(name, value);
                        }
                        else request.Headers.TryAddWithoutValidation(name, value);
                    }
                using (HttpResponseMessage response = await s_client.SendAsync(request))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        }
        catch (TaskCanceledException) { m_error = "The request timed out."; }
        catch (Exception e) { m_error = e.Message; }
        m_done = true;
    }
}
