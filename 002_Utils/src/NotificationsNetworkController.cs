/*
 * Registers the device for Google Cloud Messaging push notifications, keeps the registration id in
 * EncryptedPlayerPrefs, and builds push payloads for Android and iOS. YahooGamesNetworkController
 * waits for isLoaded and hasId, registers getId with the backend as an endpoint, and passes
 * createNotifications output to the backend's notification send.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerIOClient;

public class NotificationsNetworkController:MonoBehaviour
{
	public const string REGISTRATIONID_KEY = "registrationId";
	public const string ENDPOINTTYPE_ANDROID = "google-cloud-messaging";
	public const string ENDPOINTTYPE_IOS = "ios-push-notifications";

	public const string TITLEGCM_KEY="title";
	public const string SUBTITLEGCM_KEY="subtitle";
	public const string TICKETTEXTGCM_KEY="tickerText";
	public const string VIBRATEGCM_KEY="vibrate";
	public const string SOUNDGCM_KEY="sound";

	public const string MESSAGEIPN_KEY="alert";
	public const string BADGEIPN_KEY = "badge";
	public const string SOUNDIPN_KEY="sound";

	public string m_gcmSenderId;
	public string m_notificationsTitle;
	public bool m_notificationVibration;
	public bool m_notificationSound;

	private string m_registrationId;
	private bool m_isLoaded;

	private void Start()
	{
		m_isLoaded = false;
		initNotificationsSystem();
		// Set right after registration is requested, not when it completes, so hasId can still be
		// false while loaded is true.
		m_isLoaded = true;
	}

	private void Update()
	{

	}

	private void initNotificationsSystem()
	{
		
		m_registrationId = string.Empty;
		
		// Incoming notifications are only logged, one key:value pair per line.
		GoogleCloudMessagingManager.notificationReceivedEvent +=( Dictionary<string,object>  obj) => 
		{
			string notifications = "NOTIFICATION:\n";
			foreach(KeyValuePair<string,object> data in obj)
			{
				notifications += data.Key + ":" + data.Value +"\n";
			}
			Debug.Log(notifications);
		};
		
		if(EncryptedPlayerPrefs.hasKey(REGISTRATIONID_KEY))
		{
			m_registrationId = EncryptedPlayerPrefs.getString(REGISTRATIONID_KEY);
		}
		
		// checkExpiredRegistrationId returns true, so registration is requested on every start and
		// a success replaces the stored id.
		if(!EncryptedPlayerPrefs.hasKey(REGISTRATIONID_KEY) || checkExpiredRegistrationId())
		{
			GoogleCloudMessagingManager.registrationSucceededEvent += (string registrationId) => 
			{
				m_registrationId = registrationId;
				EncryptedPlayerPrefs.setString(REGISTRATIONID_KEY,m_registrationId);
			};
			
			GoogleCloudMessaging.register(m_gcmSenderId);
		}
	}
	
	public bool hasId()
	{
		// An empty string means no id yet; it is filled from prefs or by the registration success
		// event.
		return !m_registrationId.Equals(string.Empty);
	}

	public string getId()
	{
		return m_registrationId;
	}

	public string getNotificationTitle()
	{
		return m_notificationsTitle;
	}

	public PlayerIOClient.Notification[] createNotifications(string userId , string message)
	{
		// One notification per endpoint type for the same user, so whichever platform the
		// recipient registered receives it.
		PlayerIOClient.Notification[] notifications = new PlayerIOClient.Notification[2];
		
		//Notificacion para android
		
		notifications[0] = new PlayerIOClient.Notification(userId,ENDPOINTTYPE_ANDROID);
		notifications[0].Set(TITLEGCM_KEY,m_notificationsTitle);
		notifications[0].Set(SUBTITLEGCM_KEY,message);
		notifications[0].Set(TICKETTEXTGCM_KEY,message);
		// The vibration and sound flags are sent as the strings "1" or "0".
		notifications[0].Set(VIBRATEGCM_KEY,m_notificationVibration ? "1": "0");
		notifications[0].Set(SOUNDGCM_KEY,m_notificationSound? "1": "0");
		
		//Notificacion para IOS
		//Sound opcional
		
		notifications[1] = new PlayerIOClient.Notification(userId,ENDPOINTTYPE_IOS); 
		notifications[1].Set(MESSAGEIPN_KEY,message);
		// The badge is always set to 1, not incremented.
		notifications[1].Set(BADGEIPN_KEY,"1");
		
		// On iOS the sound key is added only when sound is enabled and is left out otherwise.
		if(m_notificationSound)
		{
			notifications[1].Set(SOUNDIPN_KEY,"default");
		}
		return notifications;
	}

	public bool isLoaded()
	{
		return m_isLoaded;
	}

	private bool checkExpiredRegistrationId()
	{
		return true;
	}
}
