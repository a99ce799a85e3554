// Stand-in for the Google Cloud Messaging plug-in (device push service): registering gives this device a
// registration id made from the sender id and the device (its data folder), raised through
// GoogleCloudMessagingManager.registrationSucceededEvent.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class GoogleCloudMessaging
{
    public static void register(string senderId)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath ?? ""));
        GoogleCloudMessagingManager.RaiseRegistrationSucceeded("gcm-" + senderId + "-" + Convert.ToHexString(hash, 0, 4).ToLowerInvariant());
    }
}

public static class GoogleCloudMessagingManager
{
    public static event Action<string> registrationSucceededEvent;
    public static event Action<Dictionary<string, object>> notificationReceivedEvent;

    internal static void RaiseRegistrationSucceeded(string registrationId)
    {
        if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId);
    }
}
