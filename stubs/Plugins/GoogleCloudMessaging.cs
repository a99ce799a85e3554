// Stand-in for the Google Cloud Messaging plug-in (device push service): registering gives this device a
// registration id made from the sender id and the device (its data folder), raised through
// GoogleCloudMessagingManager.registrationSucceededEvent. From then on, while the game runs, a hidden
// object takes this device's deliveries from the PlayerIO server stand-in once a second (GET
// <GoogleCloudMessagingStandIn.ServerAddress>/push/<registration id>: a JSON array of key/value
// objects, each handed out once) and raises notificationReceivedEvent with each, inside a frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>Host settings of the stand-in (not part of the plug-in).</summary>
public static class GoogleCloudMessagingStandIn
{
    /// <summary>The PlayerIO server stand-in's web API address, where deliveries wait; null: none arrive.</summary>
    public static string ServerAddress;
}

public static class GoogleCloudMessaging
{
    public static void register(string senderId)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath ?? ""));
        string registrationId = "gcm-" + senderId + "-" + Convert.ToHexString(hash, 0, 4).ToLowerInvariant();
        GoogleCloudMessagingManager.Receive(registrationId);
        GoogleCloudMessagingManager.RaiseRegistrationSucceeded(registrationId);
    }
}

public static class GoogleCloudMessagingManager
{
    public static event Action<string> registrationSucceededEvent;
    public static event Action<Dictionary<string, object>> notificationReceivedEvent;

    static GoogleCloudMessagingReceiver s_receiver;

    internal static void RaiseRegistrationSucceeded(string registrationId)
    {
        if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId);
    }

    internal static void RaiseNotificationReceived(Dictionary<string, object> data)
    {
        if (notificationReceivedEvent != null) notificationReceivedEvent(data);
    }

    // Main thread only: the receiver object is made again after the engine destroyed the old one.
    internal static void Receive(string registrationId)
    {
        if (s_receiver == null)
        {
            var host = new GameObject("GoogleCloudMessagingManager");
            host.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(host);
            s_receiver = host.AddComponent<GoogleCloudMessagingReceiver>();
        }
        s_receiver.m_registrationId = registrationId;
    }
}

internal class GoogleCloudMessagingReceiver : MonoBehaviour
{
    internal string m_registrationId;
    private float m_wait;
    private WWW m_request;

    private void Update()
    {
        if (m_request == null)
        {
            m_wait -= Time.unscaledDeltaTime;
            if (m_wait > 0 || GoogleCloudMessagingStandIn.ServerAddress == null) return;
            m_wait = 1f;
            m_request = new WWW(GoogleCloudMessagingStandIn.ServerAddress.TrimEnd('/') + "/push/" + m_registrationId);
            return;
        }
        if (!m_request.isDone) return;
        WWW done = m_request;
        m_request = null;
        if (done.error != null) return;
        foreach (Dictionary<string, string> delivery in JsonSerializer.Deserialize<List<Dictionary<string, string>>>(done.bytes))
        {
            var data = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> field in delivery) data[field.Key] = field.Value;
            GoogleCloudMessagingManager.RaiseNotificationReceived(data);
        }
    }
}
