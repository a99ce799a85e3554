/*
 * Wraps the Facebook SDK for the game: Start initialises the SDK, and login either starts an SDK
 * login or reuses an existing session, and both paths fetch the player's profile before calling
 * back. Profile and friend requests ask the Graph API for first name, a square picture of
 * m_avatarSize pixels and id; with 100 the query holds picture.width(100).height(100). Replies are
 * reduced to dictionaries keyed by NAME_KEY, IMAGE_KEY and DEFAULTIMAGE_KEY, and the user profile
 * is cached in m_lastUserData after the first successful fetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class FacebookNetworkController:MonoBehaviour 
{
	public const string NAME_KEY = "name";
	public const string IMAGE_KEY = "image";
	public const string DEFAULTIMAGE_KEY = "defaultImage";

	public string m_inviteMessageText;
	public int m_avatarSize;

	private bool m_isLoaded;
	private bool m_isLogged;

	private string m_userId;
	private string m_userName;
	private string m_accessToken;

	private Action<bool> m_onLoginAction;

	private Dictionary<string,object> m_lastUserData;
	private Dictionary<string,Dictionary<string,object>> m_lastFriendsData;

	private void Start()
	{
		m_isLoaded = false;
		m_isLogged = false;

		m_lastFriendsData = null;
		m_lastUserData = null;

		// isLoaded stays false until onInitComplete runs; MainNetworkController waits on it before
		// logging in.
		FB.Init(onInitComplete,null);
	}

	public void login(Action<bool> onLoginAction =null)
	{		
		// Stored because onLogin, the SDK callback, reaches the caller only through this field.
		m_onLoginAction = onLoginAction;
		m_isLogged = false;

		// Cleared first so the getters return empty strings, not stale values, while a login is
		// pending or after it fails.
		m_accessToken = string.Empty;
		m_userId = string.Empty;

		if(!FB.IsLoggedIn)
		{
			FB.Login("email,public_profile,user_friends",onLogin);
		}
		else
		{
			m_accessToken = FB.AccessToken;
			m_userId = FB.UserId;

			// On this path the logged flag is set only once the profile request answers, and true
			// is reported even if that request failed and the name stays unset.
			getUserData((Dictionary<string, object> data) => 
			{
				if(data != null)
				{
					m_userName = (string)(data[NAME_KEY]);
				}

				m_isLogged = true;

				if(onLoginAction != null)
				{
					onLoginAction(true);
				}
			});	
		}
	}

	public Dictionary<string,object> getUserData(Action<Dictionary<string,object>> onGetUserData = null)
	{
		// A cached profile is handed to the callback synchronously; otherwise the request is
		// asynchronous and the returned value is the cache as it was, null until a fetch succeeds.
		if(m_lastUserData != null)
		{
			if(onGetUserData !=null)
			{
				onGetUserData(m_lastUserData);
			}
		}
		else
		{
			FB.API("me?fields=first_name,picture.width(" + m_avatarSize +").height("  + m_avatarSize +"),id",Facebook.HttpMethod.GET,
			(result) => 
			{
				if(result.Error != null)
				{
					Debug.Log("FAIL:" + result.Error);

					if(onGetUserData!=null)
					{
						onGetUserData(null);
					}
				}
				else
				{
					m_lastUserData = filterUserData(result.Text);

					if(onGetUserData!=null)
					{
						onGetUserData(m_lastUserData);
					}
				}
			});
		}

		return m_lastUserData;
	}

	public void getFacebookFriendsList(Action<Dictionary<string,Dictionary<string,object>>> onGetFriendsListAction =null)
	{	

		if(m_lastFriendsData != null)
		{
			// Cached friends skip the network; when not logged and nothing is cached, no request
			// is made and the callback is not called.
			onGetFriendsListAction(m_lastFriendsData);
		}
		else if(m_isLogged)
		{
			FB.API("/me/friends?fields=first_name,picture.width(" + m_avatarSize +").height("  + m_avatarSize +"),id",Facebook.HttpMethod.GET,
			(result) => 
			{
				if(result.Error != null)
				{
					if(onGetFriendsListAction !=null)
					{
						onGetFriendsListAction(null);
					}
				}
				else
				{				
					if(onGetFriendsListAction !=null)
					{
						onGetFriendsListAction(filterFriendsList(result.Text));
					}
				}
			});
		}
	}

	public void inviteFriends()
	{
		string inviteMessage = m_inviteMessageText;
		List<object> excludeIds= new List<object>();
		excludeIds.Add("app_non_users");

		// No callback is passed, so the request's outcome is not reported.
		FB.AppRequest(inviteMessage, null,excludeIds, null, null, "", "",null);
	}

	private void onInitComplete()
	{
		m_isLoaded = true;
		m_isLogged = FB.IsLoggedIn;
	}

	private void onLogin(FBResult result)
	{
		// An SDK error and a missing session afterwards, such as a cancelled login, both report
		// false.
		if(result !=null && result.Error !=null)
		{
			Debug.LogError("Error Response:\n" + result.Error);

			if(m_onLoginAction !=null)
			{
				m_onLoginAction(false);
			}
		}
		else if(!FB.IsLoggedIn)
		{
			Debug.LogWarning("Login cancelled by Player or internet conection fail. Logging out");

			if(m_onLoginAction !=null)
			{
				m_onLoginAction(false);
			}
		}
		else
		{
			m_accessToken = FB.AccessToken;
			m_userId = FB.UserId;

			m_isLogged = true;

			Debug.Log("Facebook user id =" + m_userId);

			getUserData( (Dictionary<string, object> data) => 
			{
				if(data != null)
				{
					m_userName = (string)(data[NAME_KEY]);
				}

				if(m_onLoginAction !=null)
				{
					m_onLoginAction(true);
				}
			});				
		}
	}

	public string getAccessToken()
	{
		return m_accessToken;
	}

	public string getUserId()
	{
		return m_userId;
	}

	public string getUserName()
	{
		return m_userName;
	}

	public bool isLoaded()
	{
		return m_isLoaded;
	}

	public bool isLogged()
	{
		return m_isLogged;
	}

	private Dictionary<string,object> filterUserData(string jsonData)
	{
		JSONNode jsonNodeData = JSON.Parse(jsonData);

		Dictionary<string,object> userData = new Dictionary<string,object>();
		userData.Add(NAME_KEY,jsonNodeData["first_name"].Value);
		userData.Add(IMAGE_KEY,jsonNodeData["picture"]["data"]["url"].Value);
		// True when the account has no picture of its own, so callers can show a default image.
		userData.Add(DEFAULTIMAGE_KEY,jsonNodeData["picture"]["data"]["is_silhouette"].AsBool);

		return userData;
	}

	private Dictionary<string,Dictionary<string,object>> filterFriendsList(string jsonData)
	{
		JSONNode jsonNodeData = JSON.Parse(jsonData);
		JSONArray friendsArray = (JSONArray)jsonNodeData["data"];

		Dictionary<string,Dictionary<string,object>> friendsData = new Dictionary<string,Dictionary<string,object>>();

		try
		{

			if(friendsArray !=null)
			{

				// An exception here, such as Add meeting a repeated friend id, is logged and the
				// friends added before it are returned.
				foreach(JSONNode friendNode in friendsArray.Childs)
				{
					Dictionary<string,object> friend = new Dictionary<string,object>();
					friend.Add(NAME_KEY,friendNode["first_name"].Value);
					friend.Add(IMAGE_KEY,friendNode["picture"]["data"]["url"].Value);
					friend.Add(DEFAULTIMAGE_KEY,friendNode["picture"]["data"]["is_silhouette"].AsBool);

					friendsData.Add(friendNode["id"].Value,friend);
				}
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}

		return friendsData;
	}
}
